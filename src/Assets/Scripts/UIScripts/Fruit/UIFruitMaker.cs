/*
 * Drives one fruit's buy button in the shop. RefreshInfo reads the name, land count, unlock level,
 * price and product name from JSON, fills the labels and icon, hooks the click to MakeFruit and
 * sets the lock state. The lock state follows the user's grade and is checked again whenever
 * GameData reports a Grade change. MakeFruit checks for free land and charges coins, then Build
 * places a new fruit on the main window's fruit list and binds it to LandData. Both methods also
 * advance guide steps 3 and 5. A press followed by a drop close to it also counts as a tap.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UIFruitMaker : MonoBehaviour, IDropHandler, IPointerDownHandler {

    private Transform _fruitBtn;
    private int _lockLevel;
    private Transform _unlockPanel;
    private Transform _lockPanel;
    /// <summary>
    /// The number of land frames the fruit needs, passed to GetEmptyLandFrame and NewFruitOBJ.
    /// </summary>
    private int _occland;
    private string _fname;
    private string _pname;
    private int _price;
    /// <summary>
    /// The world points of the press and the drop, compared in OnDrop to tell a tap from a drag.
    /// </summary>
    private Vector3 m_StartDrag, m_EndDrag;
    public Material BlackGaryMaterial;

    void Awake()
    {
        _fruitBtn = transform.Find("FruitBtn");
        _unlockPanel = transform.Find("UnlockPanel");
        _lockPanel = transform.Find("LockPanel");

        // The handler is subscribed here and removed in OnDestroy, so a destroyed button gets no
        // more grade updates.
        Singleton<GameData>.Instance.OnGameDataChange += OnGameDataChange; 
    }

    void OnDestroy()
    {
        Singleton<GameData>.Instance.OnGameDataChange -= OnGameDataChange;
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Must run before any click or lock check, because it fills the fields they read.
    /// </summary>
    public void RefreshInfo(JsonData fruitData)
    {
        _fname = fruitData["name"].ToString();
        _occland = (int)fruitData["occLand"];
        _lockLevel = (int)fruitData["unlockLevel"];
        int price = (int)fruitData["price"];
        _price = price;
        _pname = fruitData["productName"].ToString();
        _unlockPanel.Find("FruitPrice").GetComponent<Text>().text = price.ToString();
        _lockPanel.Find("GradeLevel").GetComponent<Text>().text = ((int)fruitData["unlockLevel"]).ToString();
        _fruitBtn.GetComponent<Image>().sprite = GameManage.Instance.LoadSpriteByPrefabs("Products/" + _pname);
        _fruitBtn.GetComponent<Image>().SetNativeSize();
        this.GetComponent<Button>().onClick.AddListener(() =>
        {
            MakeFruit();
        });
        SwitchLockState();

    }
    public void SwitchLockState()
    {
		// The button is locked while the grade is below the unlock level: grade 4 with unlockLevel
		// 5 locks, and grade 5 unlocks. When locked it shows the "_black" sprite and the level
		// label and disables the button.
		if (Singleton<GameData>.Instance.UserGrade < _lockLevel)
        {
			_fruitBtn.GetComponent<Image>().material = null;
			_fruitBtn.GetComponent<Image>().sprite = GameManage.Instance.LoadSpriteByPrefabs("Products/" + _pname+"_black");
            this.GetComponent<Button>().interactable = false;
            _unlockPanel.gameObject.SetActive(false);
            _lockPanel.gameObject.SetActive(true);
            _fruitBtn.Find("LockMark").gameObject.SetActive(true);
        }
		else
        {
			_fruitBtn.GetComponent<Image>().material = null;
			_fruitBtn.GetComponent<Image>().sprite = GameManage.Instance.LoadSpriteByPrefabs("Products/" + _pname);
			_fruitBtn.GetComponent<Image>().SetNativeSize();
            this.GetComponent<Button>().interactable = true;
            _fruitBtn.Find("LockMark").gameObject.SetActive(false);
            _unlockPanel.gameObject.SetActive(true);
            _lockPanel.gameObject.SetActive(false);
        }
    }

    public void OnGameDataChange(DataType type)
    {
        if (type == DataType.Grade)
        {
            SwitchLockState();
        }
    }

    public void Build()
    {
        // A null list means there is no room; otherwise the list holds the frames the new fruit
        // will take.
        List<LandFrame> needFrame = Singleton<LandData>.Instance.GetEmptyLandFrame(_occland);
        if (needFrame != null)
        {
            int lv;
            // With DoubleBuild set, new fruits start at level 2 instead of 1.
            if (Singleton<GameData>.Instance.DoubleBuild)
            {
                lv = 2;
            }
            else
            {
                lv = 1;
            }
            Transform fruitObj = Singleton<GameManage>.Instance.NewFruitOBJ(_fname, lv, _occland).transform;
            Transform fruitList = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIFruitList;
            fruitObj.SetParent(fruitList);
            // SetParent keeps the world scale, so the local scale is reset to 1 under the fruit
            // list.
            fruitObj.localScale = new Vector3(1, 1, 1);
            (fruitObj as RectTransform).anchoredPosition = Singleton<LandData>.Instance.GetComplexLocation(needFrame);
            FruitFrame fruitFrame = fruitObj.GetComponent<FruitFrame>();
            fruitFrame.InitData();
            Singleton<LandData>.Instance.MoveToLandComplex(needFrame, fruitFrame);
			// During guide step 3 or 5, while GuideFront is false, the new fruit becomes the guide
			// target.
			if (Singleton<GameData>.Instance.GuideFront == false)
			{
				
				if (Singleton<GuideManage>.Instance.DoingGuideStep == 3 || Singleton<GuideManage>.Instance.DoingGuideStep == 5)
				{
					fruitFrame.ChangeToGuideTarget ();
				}
			}
        }
        else
        {
            ZalvaLor.UI.MUJIUIPage.ShowPage<UINoticeWindow>();
            UINoticeWindow wind = Singleton<GameManage>.Instance.GetUIWindow<UINoticeWindow>();
            wind.SetInfoText(GameBaseData.GetStringByKey("buildingNoEmpty"));
        }
    }
    public void MakeFruit()
    {
        // Space is checked before paying, so no coins are spent when nothing fits.
        List<LandFrame> needFrame = Singleton<LandData>.Instance.GetEmptyLandFrame(_occland);
        if (needFrame != null)
        {
            // Build runs when UseCoin returns true, or later through the callback, whose argument
            // is ignored. A false return on its own builds nothing here.
            if (Singleton<GameData>.Instance.UseCoin(_price, (ispay) =>
            {
                Build();
            }))
            {
                Build();
            }
            else
            { 
		
            }

        }
        else
        {
            ZalvaLor.UI.MUJIUIPage.ShowPage<UINoticeWindow>();
            UINoticeWindow wind = Singleton<GameManage>.Instance.GetUIWindow<UINoticeWindow>();
            wind.SetInfoText(GameBaseData.GetStringByKey("buildingNoEmpty"));
        }

		// Guide step 5 completes for wheat only once no space for another wheat remains.
		if (Singleton<GameData> .Instance.GuideFront == false)
		{

			if (Singleton<GuideManage>.Instance.DoingGuideStep == 5 &&_fname=="WHEAT_P")
			{
		
				List<LandFrame> needFrame1 = Singleton<LandData>.Instance.GetEmptyLandFrame(_occland);
				if (needFrame1 == null)
				{
					Singleton<GuideManage>.Instance.SetGuideSucc();
				}
			}
		}
		// Guide step 3 completes on any wheat attempt, whether or not the wheat was built.
		if (Singleton<GameData> .Instance.GuideFront == false)
		{
			if(Singleton<GuideManage>.Instance.DoingGuideStep==3)
			{

				if (_fname=="WHEAT_P")
				{
					Singleton<GuideManage>.Instance.SetGuideSucc();
				}
			}
		}
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_StartDrag);
    }
    public void OnDrop(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.enterEventCamera, out m_EndDrag);
        float dis = Vector3.Distance(m_StartDrag, m_EndDrag);
        // A drop within 0.2 world units of the press counts as a tap: a press at (0,0) and a drop
        // at (0.1,0.1) are about 0.14 apart, so the fruit is made if the button is unlocked.
        if(dis<0.2f)
        {
            if(GetComponent<Button>().interactable)
            {
                MakeFruit();
            }
        }
    }
}
