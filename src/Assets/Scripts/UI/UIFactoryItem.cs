/*
 * Drives one product row inside the factory processing window. The row shows the product's icon,
 * name and unlock level, plus the materials that the factory's current level needs, and lets the
 * player start production or speed it up. RefreshInfo binds the row to a parent window, a
 * FactoryOBJ and the product's JSON data, then rebuilds every widget from them; the parameterless
 * overload and the money-change handler reuse that stored triple, so the full overload must run
 * first. While this product is in production, ReProduct attaches the row to the factory's
 * countdown event and onProductProcessChange redraws the timer, or asks the parent to refresh all
 * rows once it reaches zero. Destory removes both event subscriptions before destroying the
 * object.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIFactoryItem : MonoBehaviour
{
    private Text _productTimeTxt; //生产倒计时
    
    //data
    private FactoryOBJ _fobj;           //建筑实体
    /// <summary>
    /// JSON entry for the product; the code reads productName, unlockLevel and a gradeData array
    /// indexed by factory level minus one.
    /// </summary>
    private JsonData _currentProductData; //绑定的产品数据
    
    private Text _nameTxt; //产品名名称
    private Text _gradeTxt; //工厂类型等级
    private Image _productImg; //产品Icon
    private Image _lockProductImg; //未解锁产品Icon
    
    private Button _produceBtn; //生产按钮
    private Transform _productingPanel; //生产中面板
    private Transform _productShowPanel; //显示面板
    private UIProcessingFactoryWindow _curParent; //绑定生产中界面
    private Button _fastByDiamondBtn; //使用钻石加速
    private Button _fastByVidBtn; //观看广告加速
    
    private int _lockLevel; // 工厂解锁等级
    private bool _isCanProduct; //是否能生产这个产品
    private Transform _unlockPanel;
    private Transform _lockPanel;

    private void Awake()
    {
        _unlockPanel = transform.Find("UnlockPanel");
        _lockPanel = transform.Find("LockPanel");
        // Every lookup below assumes the prefab has UnlockPanel and LockPanel children with
        // exactly this hierarchy; a missing path makes Find return null and the following
        // GetComponent call throws.
        _productTimeTxt = _unlockPanel.transform.Find("ProductingPanel/ProductingTime").GetComponent<Text>();
        _nameTxt = _unlockPanel.transform.Find("NameTxt").GetComponent<Text>();
        _productImg = _unlockPanel.transform.Find("ProductImg").GetComponent<Image>();
        _lockProductImg = _lockPanel.transform.Find("ProductImg").GetComponent<Image>();
        _produceBtn = _unlockPanel.transform.Find("ProductShowPanel/ProduceBtn").GetComponent<Button>();
        _productingPanel = _unlockPanel.transform.Find("ProductingPanel");
        _productShowPanel = _unlockPanel.transform.Find("ProductShowPanel");
        _fastByDiamondBtn = _productingPanel.transform.Find("FastByDiamondBtn").GetComponent<Button>();
        _fastByDiamondBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("complete");
        _fastByVidBtn = _productingPanel.transform.Find("FastByVidBtn").GetComponent<Button>();
        _fastByVidBtn.transform.Find("TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("speedup");
        _gradeTxt = _lockPanel.transform.Find("GradeTxt").GetComponent<Text>();
        // Each button is wired twice, through the standard onClick and through the UISamsungTouch
        // callback, and both paths call the same handler.
        _produceBtn.onClick.AddListener(()=> { ProduceTouch(); });
        _produceBtn.GetComponent<UISamsungTouch>().SetTouchCallback(() => { ProduceTouch(); });
        _fastByDiamondBtn.onClick.AddListener(() => { FastByDiamondTouch(); });
        _fastByDiamondBtn.GetComponent<UISamsungTouch>().SetTouchCallback(() => { FastByDiamondTouch(); });
        _fastByVidBtn.onClick.AddListener(() => { FastByVid(); });
        _fastByVidBtn.GetComponent<UISamsungTouch>().SetTouchCallback(() => { FastByVid(); });
    }

    /// <summary>
    /// Called only when under 300 seconds remain; until then the video button keeps the disabled
    /// state set by RefreshInfo or ProduceTouch, so the 300-second video skip is offered only when
    /// it would end the countdown.
    /// </summary>
    private void onProductFastChange()
    {
        _fastByVidBtn.interactable = GameSdkManage.Instance.VidReady;
    }

    // Use this for initialization
    void Start()
    {
       
        // Subscribed here and removed in Destory; the row has to be torn down through Destory
        // rather than a plain Destroy, or the GameData event keeps referencing it.
        GameData.Instance.OnGameDataChange += onGameDataChange;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Destory()
    {
        // _fobj is only set by RefreshInfo, so a row destroyed before being bound skips the
        // factory unsubscribe.
        if (_fobj != null)
        {
            _fobj.OnProductProcessChange -= onProductProcessChange;
        }
        GameData.Instance.OnGameDataChange -= onGameDataChange;
        Destroy(gameObject);
    }

    #region Init & Refresh

    public void RefreshInfo(UIProcessingFactoryWindow curParent, FactoryOBJ fobj, JsonData FIData)
    {
        // Starts disabled on every rebuild; onProductProcessChange re-enables it only under 300
        // remaining seconds.
        _fastByVidBtn.interactable = false;
        _curParent = curParent;

        _fobj = fobj;
        _currentProductData = FIData;
        string name = _currentProductData["productName"].ToString();
        string spriteName = "Products/" + name;
        _productImg.sprite = GameManage.Instance.LoadSpriteByPrefabs(spriteName);
        _productImg.SetNativeSize();
        _lockProductImg.sprite = GameManage.Instance.LoadSpriteByPrefabs(spriteName);
        _lockProductImg.SetNativeSize();
        _nameTxt.text = GameBaseData.GetStringByKey(name);
        _lockLevel = (int) _currentProductData["unlockLevel"];
        _gradeTxt.text = _lockLevel.ToString();
        
        // Material and reserve data come from the entry for the factory's current level, e.g.
        // Level 1 reads gradeData[0]; a level beyond the array length throws.
        JsonData curGradeData = _currentProductData["gradeData"][_fobj.Level - 1];
        int reserveAmount = int.Parse(curGradeData["reserve"].ToString());

        Transform produceTxt = _produceBtn.transform.Find("ProduceTxt");
        // Caption shows the batch size from reserve, e.g. reserve 3 gives the localized produce
        // text followed by " X3".
        produceTxt.GetComponent<Text>().text = GameBaseData.GetStringByKey("produce")+" X"+reserveAmount.ToString();
        //是否可以开始生产 or 结束材料
        if (_fobj.ProductingName != String.Empty)
        {
            // Production is blocked while the factory is busy with any product; the steps below
            // can only turn the button off again, never back on.
            SetProductActive(false);
        }
        else
        {
            SetProductActive(true);
        }

        //初始化材料
        JsonData stuffs = curGradeData["stuff"];
        // Slots are matched by position: the i-th material fills Stuff{i+1}, StuffCount{i+1} and
        // Checkmark{i+1}, so the prefab needs at least as many slots as the longest material list.
        for (int i = 0; i < stuffs.Count; i++)
        {
            string stuffName = stuffs[i]["stuffName"].ToString();
            string amount = stuffs[i]["amount"].ToString();
            string spName = "Products/" + stuffName;
            _unlockPanel.transform.Find("ProductShowPanel/Stuff" + (i + 1)).GetComponent<Image>().sprite =
                GameManage.Instance.LoadSpriteByPrefabs(spName);
            _unlockPanel.transform.Find("ProductShowPanel/Stuff" + (i + 1)).gameObject.SetActive(true);
            _unlockPanel.transform.Find("ProductShowPanel/Stuff" + (i + 1)).GetComponent<Image>().SetNativeSize();
            //现有量
            int ownedAmount = GameData.Instance.GetFruitProduct(stuffName);
            _unlockPanel.transform.Find("ProductShowPanel/StuffCount" + (i + 1))
                .GetComponent<Text>().text = ownedAmount + "/" + amount;
            _unlockPanel.transform.Find("ProductShowPanel/StuffCount" + (i + 1)).gameObject.SetActive(true);

            if (ownedAmount < int.Parse(amount))
            {
                //如果不足 数量标红并隐藏对号
                _unlockPanel.transform.Find("ProductShowPanel/StuffCount" + (i + 1)).GetComponent<Text>().color =
                    new Color(255 / 255f, 76 / 255f, 28 / 255f);
                // A single shortfall is enough to disable the produce button for the whole row.
                SetProductActive(false);
                _unlockPanel.transform.Find("ProductShowPanel/Checkmark" + (i+1)).gameObject.SetActive(false);
            }               
            else
                _unlockPanel.transform.Find("ProductShowPanel/Checkmark" + (i+1)).gameObject.SetActive(true);
           
        }

        // A match between the factory's current product and this row swaps to the countdown panel,
        // keeps producing disabled and attaches the timer through ReProduct.
        if (_fobj.ProductingName != _currentProductData["productName"].ToString())
        {
            _productShowPanel.gameObject.SetActive(true);
            _productingPanel.gameObject.SetActive(false);
        }
        else
        {
            _productShowPanel.gameObject.SetActive(false);
            _productingPanel.gameObject.SetActive(true);
            SetProductActive(false);
            ReProduct();
        }

        // Runs last, so a grade below the unlock level overrides the panel choices above by hiding
        // the whole unlocked panel.
        SwitchLockState();
    }

    public void RefreshInfo()
    {
        // Only valid after the full overload has stored the parent, factory and data; before that
        // those fields are null.
        RefreshInfo(_curParent, _fobj, _currentProductData);
    }

    public void ReProduct()
    {
        // Removing first keeps the handler attached exactly once however often ReProduct runs;
        // removing an absent handler is a no-op in C#.
        _fobj.OnProductProcessChange -= onProductProcessChange;
        _fobj.OnProductProcessChange += onProductProcessChange;
        // Draws the current state at once instead of waiting for the next event; the argument is
        // the remaining seconds, finish time minus now.
        onProductProcessChange(_fobj.ProductionFinishTime - TimeHelper.GetTotalSecond());
    }

    private void onProductProcessChange(int dt)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so events
        // still delivered after destruction stop here.
        if (this == null)
        {
            return;
        }

        if (dt <= 0)
        {
            // At zero or below the countdown is over, and the parent rebuilds every row instead of
            // this row updating itself.
            _curParent.RefreshAllItems(true);
            return;
        }

        _productingPanel.Find("FastByDiamondBtn/DiamondCountTxt").GetComponent<Text>().text =
            _fobj.CurSpeedUPDiamond.ToString();
        _productTimeTxt.text = TimeHelper.GetGameTimeStr(dt);
        if (dt < 300)
        {
            onProductFastChange();
        }
    }

    /// <summary>
    /// Only toggles interactability and switches the caption and shadow between an active and a
    /// greyed-out palette; it checks neither materials nor factory state.
    /// </summary>
    public void SetProductActive(bool active)
    {
        _produceBtn.interactable = active;
        if (active)
        {
            _produceBtn.transform.Find("ProduceTxt").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            _produceBtn.transform.Find("ProduceTxt").GetComponent<Shadow>().effectColor =
                new Color(48 / 255f, 111 / 255f, 4 / 255f, 1f);
        }
        else
        {
            _produceBtn.transform.Find("ProduceTxt").GetComponent<Text>().color =
                new Color(94 / 255f, 94 / 255f, 94 / 255f, 1f);
            _produceBtn.transform.Find("ProduceTxt").GetComponent<Shadow>().effectColor =
                new Color(220 / 255f, 220 / 255f, 220 / 255f, 1f);
        }
    }

    #endregion

    #region Handle Data Change 监听数据变化

    public void onGameDataChange(DataType type)
    {
        // Only money changes trigger a rebuild; every other DataType is ignored.
        switch (type)
        {
            case DataType.kUserMoney: //监听金钱变化
                RefreshInfo(_curParent, _fobj, _currentProductData);
                break;
            default:
                break;
        }
    }

    //根据等级切换锁定未锁定状态
    public void SwitchLockState()
    {
        // Example: unlockLevel 5 with UserGrade 4 shows the lock panel; grade 5 or above shows the
        // unlocked content.
        if (GameData.Instance.UserGrade < _lockLevel)
        {
            _unlockPanel.gameObject.SetActive(false);
            _lockPanel.gameObject.SetActive(true);
        }
        else
        {
            _unlockPanel.gameObject.SetActive(true);
            _lockPanel.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Touch Callbacks 点击回调区域

    public void ProduceTouch()
    {
        // Reset before anything else, even when the material check below returns early.
        _fastByVidBtn.interactable = false;
        // RewardAll runs before the material check, so it happens on every press whether or not
        // production then starts.
        _fobj.RewardAll();
        //减材料
        JsonData curGradeData = _currentProductData["gradeData"][_fobj.Level - 1];
        JsonData stuffs = curGradeData["stuff"];
        // Every requirement is checked before any is consumed, so a shortage of a later material
        // returns before earlier ones are spent.
        for (int i = 0; i < stuffs.Count; i++)
        {
            if (GameData.Instance.GetFruitProduct(stuffs[i]["stuffName"].ToString()) < int.Parse(stuffs[i]["amount"].ToString()))
            {
                return;
            }
        }
        for (int i = 0; i < stuffs.Count; i++)
        {
            string stuffName = stuffs[i]["stuffName"].ToString();
            string amount = stuffs[i]["amount"].ToString();
            // A failed consume returns without starting production or refreshing the row.
            if (!GameData.Instance.ConsumeFruitProduct(stuffName, int.Parse(amount)))
            {
                return;
            }
        }
        _curParent.PlayProducingSound();
        string productName = _currentProductData["productName"].ToString();
        // The factory starts the new product first so that RefreshInfo and ReProduct read its
        // updated state.
        _fobj.ReProduct(productName);
        RefreshInfo(_curParent, _fobj, _currentProductData);
        ReProduct();

        //去除其他道具页面
        _curParent.RefreshAllItems(false);
    }

    public void FastByDiamondTouch()
    {
        // Costs the factory's current CurSpeedUPDiamond; on success the whole remaining time is
        // skipped before the redraw.
        if (GameData.Instance.UseDiamond(_fobj.CurSpeedUPDiamond))
        {
            _fobj.FastProduction(_fobj.ProductionFinishTime - TimeHelper.GetTotalSecond());
            onProductProcessChange(_fobj.ProductionFinishTime - TimeHelper.GetTotalSecond());
        }
    }

    public void FastByVid()
    {
        // The callback runs when the video ends: a finished video skips 300 seconds, otherwise it
        // only logs.
        GameSdkManage.Instance.PlayVid((result) =>
        {
            if (result)
            {
                Debug.Log("Video is finished in FastByVid!!!!!!!");
                _fobj.FastProduction(300);
                onProductProcessChange(_fobj.ProductionFinishTime - TimeHelper.GetTotalSecond());
            }
            else
            {
                Debug.Log("Video is Not finished in FastByVid!!!!!!!");
            }
        });
        // Runs right after requesting the video, independent of its result, redrawing with the
        // current remaining time.
        onProductProcessChange(_fobj.ProductionFinishTime - TimeHelper.GetTotalSecond());
    }

    #endregion
}
