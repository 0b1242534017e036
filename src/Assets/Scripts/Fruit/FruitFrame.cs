/*
 * Base behaviour for draggable fruit and factory items placed on owned land tiles. Awake hooks the
 * drag callbacks. Begin-drag lifts the item under the main window, enlarges it, plays a sound and
 * darkens every placed item it can't merge with. Drag makes the item follow the pointer. End-drag
 * restores all items and resolves the drop through LandData: move onto empty tiles, merge, swap,
 * or snap back. Subclasses supply the virtual hooks (Upgrade, RewardAll, ReProduct, ChangeToBlack
 * and others) that the drop logic calls, and SetNameAndLevel must set the footprint before the
 * item is dragged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ZalvaLor.UI;

public class FruitFrame : MonoBehaviour
{
    /// <summary>
    /// Collider prefabs, one per footprint. SetNameAndLevel instantiates the one matching occupied
    /// land 1, 2 or 4 as a child of this item.
    /// </summary>
    public GameObject UIColider2D1;
    public GameObject UIColider2D2;
    public GameObject UIColider2D3;
    public int PosY;

    //当前的等级
    protected int _currentLevel;
    protected string _name;
    protected int _fruitID;
    /// <summary>
    /// Number of tiles the item covers. The shown code handles 1, 2 and 4; any other value gets no
    /// collider and a drop query at position zero.
    /// </summary>
    protected int _occupiedLand;
    //水果生产的总时间
    protected int _buildFinishTime;
    //水果产出是否完成（完成时才可以被领取）
    protected bool _isBuildFinished;
    /// <summary>
    /// Merge ceiling: two items merge only while Level is below this value.
    /// </summary>
    protected int _topLevel;
    //是否被拖拽了
    protected bool _isDrag;
    /// <summary>
    /// When true, OnDrag doesn't move the item, and both drag handlers return before scaling,
    /// sound, highlighting and drop resolution. The reparenting and the guide sort-order changes
    /// still happen.
    /// </summary>
    protected bool _cantDrag;
    protected bool _cantAutoProduct;

    protected Image _currentImage;
    protected Text _levelText;
    protected bool _isDraging;

    /// <summary>
    /// Parent restored in OnEndDrag after the item was moved under the main window for dragging.
    /// </summary>
    protected Transform _parent;

    public bool CantDrag
    {
        get { return _cantDrag; }
        set
        {
            _cantDrag = value;
        }
    }

    public bool CantAutoProduct
    {
        get { return _cantAutoProduct; }
        set
        {
            _cantAutoProduct = value;
        }
    }

    public int Level
    {
        get { return _currentLevel; }
    }

    public int TopLevel
    {
        get { return _topLevel; }
    }
    public string Name
    {
        get { return _name; }
    }
    public int FruitID
    {
        get { return _fruitID; }
    }

    public int OccupiedLand
    {
        get { return _occupiedLand; }
    }

    public int BuildFinishedTime
    {
        get
        {
            return _buildFinishTime;
        }
    }

    public bool IsBuildFinished
    {
        get { return _isBuildFinished; }
    }

    /// <summary>
    /// _isBuildFinished starts false, so no merge can happen until a subclass marks production
    /// finished.
    /// </summary>
    public void Awake()
    {
        _currentImage = transform.GetComponent<Image>();
        _isBuildFinished = false;
        EventTriggerListener.Get(gameObject).onDrag += OnDrag;
        EventTriggerListener.Get(gameObject).onBeginDrag += OnBeginDrag;
        EventTriggerListener.Get(gameObject).onEndDrag += OnEndDrag;
    }

    void Start()
    {
    }

    void Update()
    {
        Debug.Log("----------------");
    }

    /// <summary>
    /// Converts the pointer's screen position into the parent's local space, then lifts the item 90
    /// units so it stays visible above the finger. For example, a pointer at local (100,200) places
    /// the item at (100,290).
    /// </summary>
    private void OnDrag(GameObject go, BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;

        if (_cantDrag)
        {
            return;
        }

        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, pointerData.position, pointerData.pressEventCamera, out localPoint);
        transform.localPosition = localPoint + new Vector2(0, 90f);

        _isDrag = true;
    }

    private void OnBeginDrag(GameObject go, BaseEventData data)
    {
        _isDraging = true;
        UIMainWindow mainWindow = GameManage.Instance.GetUIWindow<UIMainWindow>();

        // Reparenting under the main window lets the item draw over the other land items while it
        // moves.
        transform.parent = mainWindow.transform;

        // During guide steps 11 and 12, the canvas sort order is raised to 4 here, and OnEndDrag
        // puts it back to 3.
        if (!GameData.Instance.GuideFront)
        {
            if (GuideManage.Instance.DoingGuideStep == 11 || GuideManage.Instance.DoingGuideStep == 12)
            {
                transform.GetComponent<Canvas>().sortingOrder = 4;
            }
        }

        if (!GameData.Instance.GuideFront)
        {
            //新手引导第11步
            if (GuideManage.Instance.DoingGuideStep == 11)
            {
                UIGuideNormalWindow guideNormalWindow = GameManage.Instance.GetUIWindow<UIGuideNormalWindow>();
                guideNormalWindow.CloseHandDrag();
            }
        }

        if (_cantDrag)
        {
            return;
        }

        // Enlarges the item to 1.35 and makes it the last sibling so it renders on top while held.
        transform.localScale = new Vector3(1.35f, 1.35f, 1.0f);
        transform.SetAsLastSibling();
        _isDrag = false;

        if (this is FruitOBJ)
        {
            SoundManage.Instance.PlaySound("fruit_onDragBegin_sfx");
        }
        else if (this is FactoryOBJ)
        {
            // Factories pick their begin-drag sound by Name, and unknown names fall back to the
            // fruit sound.
            if (Name == "JUICE_F")
            {
                SoundManage.Instance.PlaySound("juice_preducing_sfx");
            }
            else if (Name == "COW_R")
            {
                SoundManage.Instance.PlaySound("cow_sfx");
            }
            else if (Name == "CHICKEN_R")
            {
                SoundManage.Instance.PlaySound("chicken_sfx");
            }
            else
            {
                SoundManage.Instance.PlaySound("fruit_onDragBegin_sfx");
            }
        }

        // The keys are copied so the dictionary can be walked by index. Another item stays normal
        // only if it has the same name and level and both it and this item have finished
        // producing; every other placed item is darkened, leaving only valid merge targets lit.
        List<int> keyList = new List<int>(LandData.Instance.OwnedLandList.Keys);

        for (int i = 0; i < LandData.Instance.OwnedLandList.Count; i++)
        {
            LandFrame landFrame = LandData.Instance.OwnedLandList[keyList[i]];

            if (landFrame.CurrentFrame != null && landFrame.CurrentFrame != this)
            {
                if (landFrame.CurrentFrame.Name == Name && landFrame.CurrentFrame.Level == Level && landFrame.CurrentFrame.IsBuildFinished && IsBuildFinished)
                {
                    continue;
                }
                landFrame.CurrentFrame.ChangeToBlack();
            }
        } 

    }

    private void OnEndDrag(GameObject go, BaseEventData data)
    {
        transform.parent = _parent;

        if (!GameData.Instance.GuideFront)
        {
            if (GuideManage.Instance.DoingGuideStep == 11 || GuideManage.Instance.DoingGuideStep == 12)
            {
                transform.GetComponent<Canvas>().sortingOrder = 3;
            }
        }

        _isDraging = false;

        if (_cantDrag)
        {
            return;
        }

        // Restores every placed item, this one included, before the drop is resolved.
        List<int> keyList = new List<int>(LandData.Instance.OwnedLandList.Keys);

        for (int i = 0; i < LandData.Instance.OwnedLandList.Count; i++)
        {
            LandFrame landFrame = LandData.Instance.OwnedLandList[keyList[i]];

            if (landFrame.CurrentFrame != null)
            {
                landFrame.CurrentFrame.ChangeToNormal();
            }
        }

        _isDrag = false;
        transform.localScale = new Vector3(1f, 1f, 1f);

        // Items covering 2 or 4 tiles are queried 60 units lower than their anchor. For example,
        // an anchor of (300,500) is looked up at (300,440), while a 1-tile item uses its anchor as
        // is.
        Vector2 myPos = Vector2.zero;
        if (OccupiedLand == 1)
        {
            myPos = (transform as RectTransform).anchoredPosition;
        }
        else if (OccupiedLand == 2)
        {
            myPos = (transform as RectTransform).anchoredPosition - new Vector2(0f, 60f);
        }
        else if (OccupiedLand == 4)
        {
            myPos = (transform as RectTransform).anchoredPosition - new Vector2(0f, 60f);
        }

        // A null result means the point doesn't map onto owned land for this footprint, so the
        // item snaps back.
        List<LandFrame> landFrameList = LandData.Instance.GetLandFrameByPosition(myPos, _occupiedLand);
        //表示你丢弃到了无效地块上了
        if (landFrameList == null)
        {
            BackToLandNow();
            UIMainWindow mainWindow = GameManage.Instance.GetUIWindow<UIMainWindow>();
            mainWindow.UpdateSiblingIndex();
            return;
        }

        bool isAllEmpty = true;
        bool isSameFruit = true;
        bool isSameOccupy = true;

        FruitFrame targetFruitFrame = null;

        //表示获取有需要的空地块的可用性
        for (int i = 0; i < landFrameList.Count; i++)
        {
            if (landFrameList[i].CurrentFrame != null && landFrameList[i].CurrentFrame != this)
            {
                isAllEmpty = false;

                if (landFrameList[i].CurrentFrame.OccupiedLand != OccupiedLand)
                {
                    isSameOccupy = false;
                }
                else
                {
                    targetFruitFrame = landFrameList[i].CurrentFrame;
                }
            }

            if (landFrameList[i].CurrentFrame == null || landFrameList[i].CurrentFrame == this)
            {
                isSameFruit = false;
            }
        }

        //表示直接移动到空地块上
        if (isAllEmpty)
        {
            // LandData records the new tiles first, then the item snaps to the location computed
            // from them.
            LandData.Instance.MoveToLandComplex(landFrameList, this);
            (transform as RectTransform).anchoredPosition = LandData.Instance.GetComplexLocation(LandData.Instance.GetBelongLandsComplex(this));
            UIMainWindow mainWindow = GameManage.Instance.GetUIWindow<UIMainWindow>();
            mainWindow.UpdateSiblingIndex();

            if (this is FruitOBJ)
            {
                SoundManage.Instance.PlaySound("fruit_onDragEnd_sfx");
            }
            else
            {
                SoundManage.Instance.PlaySound("fruit_onDragEnd_sfx");
            }
        }
        //表示与别的水果合成
        else if (isSameOccupy && targetFruitFrame != this && targetFruitFrame.Name == Name && targetFruitFrame.Level == Level && isSameFruit && IsBuildFinished && targetFruitFrame.IsBuildFinished && Level < _topLevel)
        {
            if (targetFruitFrame is FruitOBJ)
            {
                // Rewards are collected from both items before the target is upgraded and
                // restarted with an empty product name, and only then is this item destroyed.
                targetFruitFrame.RewardAll();
                RewardAll();
                targetFruitFrame.Upgrade();
                targetFruitFrame.ReProduct(string.Empty);
                DestorySelf();

                //处理新手引导中的特殊情况
                if (!GameData.Instance.GuideFront)
                {
                    // Guide step 11 completes on the first merge. Step 12 completes on the third
                    // merge counted in MergeCount.
                    if (GuideManage.Instance.DoingGuideStep == 11)
                    {
                        GuideManage.Instance.SetGuideSucc();
                    }
                }

                if (!GameData.Instance.GuideFront)
                {
                    if (GuideManage.Instance.DoingGuideStep == 12)
                    {
                        GuideManage.Instance.MergeCount++;
                        if (GuideManage.Instance.MergeCount == 3)
                        {
                            GuideManage.Instance.SetGuideSucc();
                        }
                    }
                }
            }
            else if (targetFruitFrame is FactoryOBJ)
            {
                //如果工厂之间有一个不是空闲状态，则合并失败
                if ((targetFruitFrame as FactoryOBJ).ProductingName == string.Empty && (this as FactoryOBJ).ProductingName == string.Empty)
                {
                    targetFruitFrame.RewardAll();
                    RewardAll();
                    targetFruitFrame.Upgrade();
                    DestorySelf();
                }
                else
                {
                    BackToLandNow();
                    MUJIUIPage.ShowPage<UINoticeWindow>();
                    UINoticeWindow noticeWindow = GameManage.Instance.GetUIWindow<UINoticeWindow>();
                    noticeWindow.SetInfoText(GameBaseData.GetStringByKey("buildingMerge"));
                }
            }
        }
        //表示地块替换
        else if (isSameOccupy && isSameFruit)
        {
            // LandData exchanges the tile assignments, then both items move to their new
            // locations. Only this item plays the landing sound through BackToLandNow.
            LandData.Instance.SwapFruitComplex(this, targetFruitFrame);
            BackToLandNow();
            targetFruitFrame.BackToLandAnimation();

            UIMainWindow mainWindow = GameManage.Instance.GetUIWindow<UIMainWindow>();
            mainWindow.UpdateSiblingIndex();
        }
        else
        {
            // Mixed footprints, partly empty tiles, or items that can't merge: this item returns
            // silently to its own tiles.
            BackToLandAnimation();
            UIMainWindow mainWindow = GameManage.Instance.GetUIWindow<UIMainWindow>();
            mainWindow.UpdateSiblingIndex();
        }
    }

    /// <summary>
    /// Sets the identity and footprint and adds the matching collider as a child, centred at local
    /// zero.
    /// </summary>
    public void SetNameAndLevel(string name,int level,int occ)
    {
        _name = name;
        _currentLevel = level;
        _occupiedLand = occ;

        if (occ == 1)
        {
            GameObject obj = Object.Instantiate<GameObject>(UIColider2D1);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector2.zero;
        }
        else if (occ == 2)
        {
            GameObject obj = Object.Instantiate<GameObject>(UIColider2D2);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector2.zero;
        }
        else if (occ == 4)
        {
            GameObject obj = Object.Instantiate<GameObject>(UIColider2D3);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector2.zero;
        }
    }


    #region 虚函数
    /// <summary>
    /// Default no-ops. The merge path calls Upgrade on the target and DestorySelf on the dragged
    /// item.
    /// </summary>
    public virtual void Upgrade()
    {
    }

    public virtual void DestorySelf()
    {
    }

    #endregion

    /// <summary>
    /// Moves the item immediately to the location LandData computes for its currently assigned
    /// tiles, without a sound.
    /// </summary>
    public void BackToLandAnimation()
    {
        (transform as RectTransform).anchoredPosition = LandData.Instance.GetComplexLocation(LandData.Instance.GetBelongLandsComplex(this));
    }

    /// <summary>
    /// Same placement as BackToLandAnimation, plus the drag-end sound; both branches play the same
    /// sound.
    /// </summary>
    public void BackToLandNow()
    {
        (transform as RectTransform).anchoredPosition = LandData.Instance.GetComplexLocation(LandData.Instance.GetBelongLandsComplex(this));

        if (this is FruitOBJ)
        {
            SoundManage.Instance.PlaySound("fruit_onDragEnd_sfx");
        }
        else
        {
            SoundManage.Instance.PlaySound("fruit_onDragEnd_sfx");
        }
    }

    public virtual void InitData()
    {
    }

    public virtual void RefleshData(UserDataObj data)
    {
    }

    /// <summary>
    /// Default returns true; the drop logic ignores the return value.
    /// </summary>
    public virtual bool RewardAll()
    { return true; }

    public virtual void ReProduct(string name)
    {
    }

    /// <summary>
    /// Called on every placed item at begin-drag to dim items that are not merge targets;
    /// ChangeToNormal undoes it at end-drag.
    /// </summary>
    public virtual void ChangeToBlack()
    {
    }

    public virtual void ChangeToNormal()
    {
    }

    public virtual void SamsungHandle()
    {
    }

    public virtual void ChangeToGuideTarget() {}

    public virtual void ResumeToGuideTarget() {}

    public virtual void AddRaycast() { }

    public virtual void RemoveRaycast() { }

}
