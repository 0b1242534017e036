/*
 * Lets the player drag a basket over the farm to harvest fruit. While dragging, Update scrolls the
 * main view when the basket nears a screen edge, and OnDrag collects from any tile under the
 * basket whose product is ready. During guide step 8 it also hides the drag hint. Once four or
 * fewer owned tiles still hold fruit, it marks the step done after a delay. Letting go puts the
 * basket back and saves the fruit data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using ZalvaLor.UI;

public class UIBasket : MonoBehaviour
{
    private bool _isDraging = false;
    private Vector3 _originPosition;
    private bool _guideFinishing = false;
    // Use this for initialization
    void Awake()
    {
        // The start position is kept so OnEndDrag can snap the basket back.
        _originPosition = this.transform.localPosition;
        EventTriggerListener.Get(this.gameObject).onDrag += OnDrag;
        EventTriggerListener.Get(this.gameObject).onBeginDrag += OnBeginDrag;
        EventTriggerListener.Get(this.gameObject).onEndDrag += OnEndDrag;


    }

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (_isDraging)
        {
            // Edge scrolling runs only while GuideFront is true.
            if (!Singleton<GameData>.Instance.GuideFront) return;
            Vector2 screePos = Camera.main.WorldToScreenPoint(this.transform.position);
            // With the basket in the left or right 10% of the screen, the view moves 0.01 per
            // frame. The checks keep x within 0 to 1, so at x = 0.005 it does not move left.
            if (screePos.x/Screen.width < 0.1f)
            {
                UIMainWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
                if (uiWin.MainView.normalizedPosition.x - 0.01f >= 0)
                {
                    uiWin.MainView.normalizedPosition = new Vector2(uiWin.MainView.normalizedPosition.x - 0.01f, uiWin.MainView.normalizedPosition.y);
                }
                
            }
            else if (screePos.x / Screen.width > 0.9f)
            {
                UIMainWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
                if (uiWin.MainView.normalizedPosition.x + 0.01f <= 1)
                {
                    uiWin.MainView.normalizedPosition = new Vector2(uiWin.MainView.normalizedPosition.x + 0.01f, uiWin.MainView.normalizedPosition.y);
                }
                
            }
        }

    }

    void OnDrag(GameObject go, BaseEventData data)
    {
        PointerEventData peData = data as PointerEventData;

        Vector2 localPos = Vector2.one;
        // The pointer is converted into the parent's local space so the basket follows the finger
        // inside its container.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.parent as RectTransform, peData.position, peData.pressEventCamera, out localPos);
        this.transform.localPosition = localPos;

        LandFrame lframe = Singleton<LandData>.Instance.GetLandFrameByWorldPosition(this.transform.position);

        // Harvests only when RewardAll returns true, then restarts production with an empty
        // argument.
        if (lframe != null && lframe.CurrentFrame != null && lframe.CurrentFrame.RewardAll())
        {
            lframe.CurrentFrame.ReProduct(string.Empty);
            Singleton<SoundManage>.Instance.PlaySound("fruit_reward_sfx");

            if (!Singleton<GameData>.Instance.GuideFront)
            {
                
                if (Singleton<GuideManage>.Instance.DoingGuideStep == 8)
                {
                    // Counts owned tiles whose object still has fruit; each owned tile's current
                    // object is cast to FruitOBJ here.
                    int landsWithFruit = 0;
                    Dictionary<int, LandFrame> ownedLands = Singleton<LandData>.Instance.OwnedLandList;
                    List<int> landKeys = new List<int>(ownedLands.Keys);

                    for (int j = 0; j < ownedLands.Count; j++)
                    {
                        LandFrame lobj = ownedLands[landKeys[j]];
                        if (lobj.CurrentFrame != null && ((FruitOBJ)lobj.CurrentFrame).CurFruitAmount > 0)
                        {
                            landsWithFruit++;
                        }
                    }
                    // With four or fewer such tiles the guide step finishes. The flag is never
                    // reset, so only the first qualifying harvest starts the coroutine.
                    if (landsWithFruit <= 4)
                    {
                        if (!_guideFinishing)
                        {
                            _guideFinishing = true;
                        }
                        else
                        {
                            return;
                        }

                        StartCoroutine(finishGuideDelay());
                    }
                }
                
            }
        }


    }

    IEnumerator finishGuideDelay()
    {
        // Guide success is reported two seconds after the harvest that triggered it.
        yield return new WaitForSeconds(2.0f);
        Singleton<GuideManage>.Instance.SetGuideSucc();
    }

    void OnBeginDrag(GameObject go, BaseEventData data)
    {
        _isDraging = true;

        if (!Singleton<GameData>.Instance.GuideFront)
        {
            if (Singleton<GuideManage>.Instance.DoingGuideStep == 8)
            {
                UIGuideNormalWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
                uiWin.CloseHandDrag();
            }
        }
    }

    void OnEndDrag(GameObject go, BaseEventData data)
    {
        this.transform.localPosition = _originPosition;
        // Fruit product and user fruit data are saved once per drag, not once per harvest.
        Singleton<GameData>.Instance.SaveFruitProduct();
        Singleton<GameData>.Instance.SaveUserFruitOBJData();
        _isDraging = false;
    }

}
