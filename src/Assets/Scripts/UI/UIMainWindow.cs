/*
 * Builds and runs the game's main screen, with its land grid, the objects placed on it, the
 * producer and order strips, and the coin, diamond and experience header. Awake finds the child
 * widgets and subscribes to GameManage and GameData events. It creates the land grid, places the
 * saved fruit, factory and ornament objects on their land groups, fills both scroll strips, then
 * draws the header and wires the buttons. Afterwards OnGameDataChange and the countdown handlers
 * keep the display current, and AddOrderItem and RemoveOrderItem keep _orderItemList and the
 * content fitter in step. While GameData.GuideFront is false, GuideFront and OnGuideSucc take the
 * player through a tutorial one step at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extension;
using ZalvaLor.UI;
using LitJson;
using DG.Tweening;

/// <summary>
/// Main page of the game; handlers in this file also reach it through
/// GameManage.GetUIWindow&lt;UIMainWindow&gt;() rather than through a stored reference.
/// </summary>
public class UIMainWindow : MUJIUIPage
{
    /// <summary>
    /// Live order items in creation order; AddOrderItem caps it at 10, and RemoveOrderItem takes an
    /// entry out before the item is destroyed.
    /// </summary>
    private List<UIOrderItem> _orderItemList = new List<UIOrderItem>();
    private UICommonList _uiLandList;
    /// <summary>
    /// Parent of every fruit, factory and ornament object placed on the land; UpdateSiblingIndex
    /// reorders its FruitFrame children to set drawing order.
    /// </summary>
    private Transform _uiFruitList;
    private UICommonList _uiFruitScrollList;
    private UICommonList _uiOrderList;
    private UIOrderDetailPanel _orderDetailPanel;
    private ScrollRect _orderScrollView;
    private RectTransform _mask;
    /// <summary>
    /// Layout helper for the order strip's content; every order item added to or removed from
    /// _orderItemList is also added to or removed from it.
    /// </summary>
    private UIContentSizeFitter _fitter;
    /// <summary>
    /// First item of the producer strip (index 0 of FruitBaseData), used as the arrow and highlight
    /// target in guide steps 3 and 5.
    /// </summary>
    private GameObject _fruitMaker_wheat;
    /// <summary>
    /// First order item, set only when no saved orders exist and ten new ones are made; guide step
    /// 13 points its arrow at it.
    /// </summary>
    private GameObject _firstOrder;
    private GameObject _first_wheat2;
    /// <summary>
    /// Basket image; its parent (BasketBg) holds DoubleRewardBtn, whose Double and NotDouble
    /// children are switched by UpdateDoubleReward.
    /// </summary>
    private GameObject _basket;
    private ScrollRect _mainView;
    private int _shopType = 0;
    private Dictionary<string, Button> _fruitBtnDic;
    private Text _coinTxt;
    private Text _diamondTxt;
    private Text _expTxt;
    private Text _gradeTxt;
    public int shopType
    {
        get
        {
            return _shopType;
        }
        set
        {
            _shopType = value;
        }
    }
    public GameObject FirstWheat2
    {
        get
        {
            return _first_wheat2;
        }
        set
        {
            _first_wheat2 = value;
        }
    }
    public ScrollRect MainView
    {
        get
        {
            return _mainView;
        }
    }
    public UIContentSizeFitter Fitter
    {
        get
        {
            return _fitter;
        }
    }

    public Transform UIFruitList
    {
        get
        {
            return _uiFruitList;
        }
    }
    public UIOrderDetailPanel UIOrderDetailPanel
    {
        get
        {
            return _orderDetailPanel;
        }
    }
    /// <summary>
    /// Registers the page as a Normal page that does nothing to other pages on show and has no
    /// background collider; uiPath names the prefab this page is built from.
    /// </summary>
    public UIMainWindow() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPrefabs/UIMainWindow";
    }
    // Use this for initialization
    public override void Awake(GameObject go)
    {
        // Starts the background music and hands this page's GameObject to GameManage before any
        // child lookup, so later code can reach the window through GameManage.
        Singleton<SoundManage>.Instance.PlayBGMusic();
        Singleton<GameManage>.Instance.UIMainWindow = gameObject;
        // Every transform.Find path below must match the prefab hierarchy exactly; a renamed child
        // makes Find return null and the chained GetComponent throws.
        Transform landScrollTra = transform.Find("MainView/Viewport/Content/LandView");
        _uiLandList = landScrollTra.GetComponent<UICommonList>();

        _uiFruitList = transform.Find("MainView/Viewport/Content/FruitView");
        _uiFruitScrollList = transform.Find("FruitScrollView").GetComponent<UICommonList>();
        _uiOrderList = transform.Find("OrderScrollView").GetComponent<UICommonList>();

        _orderDetailPanel = transform.Find("OrderDetailPanel").GetComponent<UIOrderDetailPanel>();
        // The order detail panel starts hidden; dragging the order strip (OnBeginDrag) or pressing
        // the Mask (OnDown) closes it again.
        _orderDetailPanel.gameObject.SetActive(false);
        _orderScrollView = transform.Find("OrderScrollView").GetComponent<ScrollRect>();
        _fitter = transform.Find("OrderScrollView/Viewport/Content").GetComponent<UIContentSizeFitter>();
        EventTriggerListener.Get(_orderScrollView.gameObject).onBeginDrag += OnBeginDrag;
        _mask = transform.Find("Mask").GetComponent<RectTransform>();
        EventTriggerListener.Get(_mask.gameObject).onDown += OnDown;
        _basket = transform.Find("BasketBg/Basket").gameObject;
        _mainView = transform.Find("MainView").GetComponent<ScrollRect>();

        // coin exp
        _coinTxt = transform.Find("CoinPanel/CoinTxt").GetComponent<Text>();
        _diamondTxt = transform.Find("DiamondPanel/DiamondTxt").GetComponent<Text>();
        _expTxt = transform.Find("GradePanel/ExpTxt").GetComponent<Text>();
        _gradeTxt = transform.Find("GradePanel/Img_exp/GradeTxt").GetComponent<Text>();

        // The countdown and discovery handlers are subscribed before the lists are built, so any
        // event raised while saved objects are restored already reaches this page.
        Singleton<GameManage>.Instance.OnDoubleRwardProcessChange += onDoubleRewardProcessChange;
        Singleton<GameManage>.Instance.OnDoubleBuildProcessChange += onDoubleBuildProcessChange;
        Singleton<GameData>.Instance.OnNewFruitDiscovery += onNewFruitDiscovery;

        // Order matters: initLandList registers every LandFrame with LandData first, and the
        // fruit, factory and ornament passes then ask LandData for the land group of each saved
        // object.
        initLandList();
        initFruitList();
        initFactoryList();
        initOrnamentList();
        initFruitScrollView();
        initOrderScrollView();

        // Draws both double markers once from the current GameData flags; later changes arrive
        // through OnGameDataChange.
        UpdateDoubleReward();
        UpdateDoubleBuild();
        // Runs only after all placed objects exist under _uiFruitList, so the first drawing order
        // already covers every fruit, factory and ornament.
        UpdateSiblingIndex();

        int coin = Singleton<GameData>.Instance.UserCoin;
        // Header values are set here without the scroll animation; only later changes go through
        // the animated paths.
        UpdateCoinTxt(coin);
        UpdateDiamondTxt(Singleton<GameData>.Instance.UserDiamond);
        UpdateExpTxt(Singleton<GameData>.Instance.Exp);
        UpdateGradeTxt(Singleton<GameData>.Instance.UserGrade);

        // Runs the shop page through one show and close before the coin or diamond buttons can
        // open it and fetch it through GameManage.GetUIWindow.
        MUJIUIPage.ShowPage<UIShopWindow>();
        MUJIUIPage.ClosePage<UIShopWindow>();

        // Adds 1000 diamonds and one grade on each click; the grade change comes back through
        // OnGameDataChange and shows the unlock window.
        transform.Find("TestSaveBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<GameData>.Instance.AddDiamond(1000);
            Singleton<GameData>.Instance.AddGrade();
        });

        transform.Find("TestCoinBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Asks for an empty group of 4 land frames; a null result means no room, and the
            // notice window reports this with the "buildingNoEmpty" string.
            List<LandFrame> complex = Singleton<LandData>.Instance.GetEmptyLandFrame(4);
            if (complex != null)
            {
                // Builds a fountain ornament covering 4 lands, puts it under the placed-object
                // layer at scale 1, moves it to the centre of the land group, then hands the group
                // and its frame to LandData.
                Transform ornamentOBJ = Singleton<GameManage>.Instance.NewOrnamentOBJ("Fountain_O", 4).transform;
                Transform fruitList = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIFruitList;
                ornamentOBJ.SetParent(fruitList);
                ornamentOBJ.localScale = new Vector3(1, 1, 1);
                (ornamentOBJ as RectTransform).anchoredPosition = Singleton<LandData>.Instance.GetComplexLocation(complex);
                FruitFrame frame = ornamentOBJ.GetComponent<FruitFrame>();
                frame.InitData();
                Singleton<LandData>.Instance.MoveToLandComplex(complex, frame);
            }
            else
            {
                MUJIUIPage.ShowPage<UINoticeWindow>();
                UINoticeWindow window = Singleton<GameManage>.Instance.GetUIWindow<UINoticeWindow>();
                window.SetInfoText(GameBaseData.GetStringByKey("buildingNoEmpty"));
            }

        });

        transform.Find("SettingBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ShowPage<UISettingWindow>();
        });

        transform.Find("Test2Btn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<GameData>.Instance.DoubleBuild = true;
        });

        // The coin and diamond add buttons share the same flow and differ only in the enter type
        // passed to the shop (1 for coins, 2 for diamonds) before mUpdate redraws it.
        transform.Find("CoinPanel/Btn_addCoin").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ShowPage<UIShopWindow>();
            UIShopWindow window = Singleton<GameManage>.Instance.GetUIWindow<UIShopWindow>();
            window.setEnterType(1);
            window.mUpdate();
            Singleton<GameSdkManage>.Instance.RequestVid();
        });

        transform.Find("DiamondPanel/Btn_addDiamond").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ShowPage<UIShopWindow>();
            UIShopWindow window = Singleton<GameManage>.Instance.GetUIWindow<UIShopWindow>();
            window.setEnterType(2);
            window.mUpdate();
            Singleton<GameSdkManage>.Instance.RequestVid();
        });

        transform.Find("WarehouseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ShowPage<UIStorageWindow>();
        });
        transform.Find("FactoryBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ShowPage<UIBuildingWindow>();
        });

        // Does nothing while a double reward is already running; otherwise opens the offer window
        // and asks the SDK manager for a video.
        transform.Find("BasketBg/DoubleRewardBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (Singleton<GameData>.Instance.DoubleReward)
            {
                return;
            }
            MUJIUIPage.ShowPage<UIDoubleRewardWindow>();
            Singleton<GameSdkManage>.Instance.RequestVid();
        });
        // Same pattern as the double reward button, gated on GameData.DoubleBuild.
        transform.Find("DoubleBuildBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (Singleton<GameData>.Instance.DoubleBuild)
            {
                return;
            }
            MUJIUIPage.ShowPage<UIDoubleBuildWindow>();
            Singleton<GameSdkManage>.Instance.RequestVid();
        });
        PreloadSounds();

        // Subscribed after the header is drawn, so values changed later come in as scroll
        // animations through OnGameDataChange.
        Singleton<GameData>.Instance.OnGameDataChange += OnGameDataChange;

        // 引导
        if (!Singleton<GameData>.Instance.GuideFront)
        {
            Singleton<GuideManage>.Instance.OnGuideSucc += OnGuideSucc;
            GuideFront();
        }

    }

    /// <summary>
    /// Adds nothing to the base page refresh.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
    }

    /// <summary>
    /// Discovery popups are held back while the tutorial is unfinished, so they cannot cover the
    /// guide window.
    /// </summary>
    private void onNewFruitDiscovery(FruitOBJ obj)
    {
        if (!Singleton<GameData>.Instance.GuideFront)
        {
            return;
        }
        MUJIUIPage.ShowPage<UIFruitDiscoveryWindow>();
        UIFruitDiscoveryWindow window = Singleton<GameManage>.Instance.GetUIWindow<UIFruitDiscoveryWindow>();
        // The window is shown first and then fetched from GameManage, so SetDiscoveryFruit acts on
        // the shown instance.
        window.SetDiscoveryFruit(obj);
    }

    //初始化土地列表
    private void initLandList()
    {
        Dictionary<int, UserDataObj> jsonDataList = Singleton<GameData>.Instance.LoadUserLandData();
        int key = 0;
        for (int i = 0; i < 27; i++)
        {
            for (int j = 0; j < LandData.RowCount; j++)
            {
                Transform go = _uiLandList.CreateItem(key);
                (go as RectTransform).anchoredPosition = new Vector2(94 + 188 * i, -94 -188 * j);
                LandFrame frame = go.GetComponent<LandFrame>();
                frame.SetKey(key);
                frame.Location = (go as RectTransform).anchoredPosition;
                // With no saved land data, or no entry for this key, the frame keeps whatever
                // default state SetKey gives it.
                if (jsonDataList != null)
                {
                    if (jsonDataList.ContainsKey(key))
                    {
                        frame.SetJsonData(jsonDataList[key]);
                    }
                }
                Singleton<LandData>.Instance.AddLandItem(key, frame);
                ++key;
            }
        }

        // Keys are copied into a list before the loop so the owned-land dictionary is read by
        // index; the neighbour check runs only after every land frame exists, since it may look at
        // frames with other keys.
        List<int> keyList = new List<int>(Singleton<LandData>.Instance.OwnedLandList.Keys);
        for (int i = 0; i < Singleton<LandData>.Instance.OwnedLandList.Count; ++i)
        {
            LandFrame frame = Singleton<LandData>.Instance.OwnedLandList[keyList[i]];
            frame.CheckNerghborSelling();
        }
    }
    //初始化水果列表
    private void initFruitList()
    {
        // Saved fruit are keyed by id; each entry is rebuilt from its "fid", "name" and "level"
        // fields.
        Dictionary<int, UserDataObj> jsonDataList = Singleton<GameData>.Instance.UserFruitOBJList;
        if (jsonDataList.Count > 0)
        {
            List<int> keyList = new List<int>(jsonDataList.Keys);
            for (int i = 0; i < jsonDataList.Count; ++i)
            {
                UserDataObj jsonData = jsonDataList[keyList[i]];

                int fid = jsonData.GetInt("fid",0);
                string name = jsonData.GetString("name", string.Empty);
                int level = jsonData.GetInt("level", 0);
                // For fruit the number of lands taken comes from the base data table for that
                // name, while factories and ornaments read "occLand" from their saved entry.
                int occLand = (int)GameBaseData.GetFruitBaseDataByName(name)["occLand"];
                List<LandFrame> complex = Singleton<LandData>.Instance.GetBelongLandsComplex(fid);
                Transform fruitOBJ = Singleton<GameManage>.Instance.NewFruitOBJ(name, level, occLand).transform;
                fruitOBJ.SetParent(_uiFruitList);
                fruitOBJ.localScale = new Vector3(1, 1, 1);
                (fruitOBJ as RectTransform).anchoredPosition = Singleton<LandData>.Instance.GetComplexLocation(complex);
                FruitFrame frame =  fruitOBJ.GetComponent<FruitFrame>();
                frame.RefleshData(jsonData);
                Singleton<LandData>.Instance.MoveToLandComplex(complex, frame);
            }
        }
    }
    //初始化工厂列表
    private void initFactoryList()
    {
        // Same rebuild path as initFruitList, using NewFactoryOBJ and the saved "occLand" value.
        Dictionary<int, UserDataObj> jsonDataList = Singleton<GameData>.Instance.UserFactoryOBJList;
        if (jsonDataList.Count > 0)
        {
            List<int> keyList = new List<int>(jsonDataList.Keys);
            for (int i = 0; i < jsonDataList.Count; ++i)
            {
                UserDataObj jsonData = jsonDataList[keyList[i]];
                int fid = jsonData.GetInt("fid", 0);
                string name = jsonData.GetString("name", string.Empty);
                int level = jsonData.GetInt("level", 0);
                int occLand = jsonData.GetInt("occLand", 0);
                List<LandFrame> complex = Singleton<LandData>.Instance.GetBelongLandsComplex(fid);
                Transform fruitOBJ = Singleton<GameManage>.Instance.NewFactoryOBJ(name, level, occLand).transform;
                fruitOBJ.SetParent(_uiFruitList);
                fruitOBJ.localScale = new Vector3(1, 1, 1);
                (fruitOBJ as RectTransform).anchoredPosition = Singleton<LandData>.Instance.GetComplexLocation(complex);
                FruitFrame frame = fruitOBJ.GetComponent<FruitFrame>();
                frame.RefleshData(jsonData);
                Singleton<LandData>.Instance.MoveToLandComplex(complex, frame);
            }
        }
    }
    //初始化装饰物列表
    private void initOrnamentList()
    {
        Dictionary<int, UserDataObj> jsonDataList = Singleton<GameData>.Instance.UserOrnamentOBJList;
        if (jsonDataList.Count > 0)
        {
            List<int> keyList = new List<int>(jsonDataList.Keys);
            for (int i = 0; i < jsonDataList.Count; ++i)
            {
                UserDataObj jsonData = jsonDataList[keyList[i]];
                int fid = jsonData.GetInt("fid", 0);
                string name = jsonData.GetString("name", string.Empty);
                int level = jsonData.GetInt("level", 0);
                int occLand = jsonData.GetInt("occLand", 0);
                List<LandFrame> complex = Singleton<LandData>.Instance.GetBelongLandsComplex(fid);
                // Ornaments whose land group cannot be found are skipped, so nothing is built for
                // them.
                if (complex == null)
                    continue;
                Transform fruitOBJ = Singleton<GameManage>.Instance.NewOrnamentOBJ(name, occLand).transform;
                fruitOBJ.SetParent(_uiFruitList);
                fruitOBJ.localScale = new Vector3(1, 1, 1);
                (fruitOBJ as RectTransform).anchoredPosition = Singleton<LandData>.Instance.GetComplexLocation(complex);
                FruitFrame frame = fruitOBJ.GetComponent<FruitFrame>();
                frame.RefleshData(jsonData);
                Singleton<LandData>.Instance.MoveToLandComplex(complex, frame);
            }
        }
    }

    //初始化生产者列表
    private void initFruitScrollView()
    {
        // One producer item per FruitBaseData row, laid out left to right from x = 280 in steps of
        // 188; row 3 sits at x = 844.
        int count = GameBaseData.FruitBaseData.Count;
        for (int i = 0; i < count; ++i)
        {
            Transform item = _uiFruitScrollList.CreateItem(i);
            (item as RectTransform).anchoredPosition = new Vector2(280 + 188 * i, 0);
            item.GetComponent<UIFruitMaker>().RefreshInfo(GameBaseData.FruitBaseData[i]);
            // Preloads the sprite of each producer's product by name, "Products/" followed by the
            // row's productName.
            Singleton<GameManage>.Instance.PreLoadSpriteByPrefabs("Products/" + GameBaseData.FruitBaseData[i]["productName"].ToString());
            if (i == 0)
            {
                _fruitMaker_wheat = item.gameObject;
            }
        }
    }
    //初始化订单列表
    private void initOrderScrollView()
    {
        // Saved orders are rebuilt in key order. With none saved, ten fresh orders are made with
        // CreateOrderIM and the first has its first fruit count set to 4.
        Dictionary<int, UserDataObj> jsonDataList = Singleton<GameData>.Instance.UserOrderOBJList;
        List<int> keyList = new List<int>(jsonDataList.Keys);
        if (jsonDataList.Count > 0)
        {
            for (int i = 0; i < jsonDataList.Count; ++i)
            {
                Transform item = _uiOrderList.CreateItem(i);
                // Each item is also registered with the content fitter so the order strip's
                // content size follows the number of orders.
                _fitter.AddItem(item.GetComponent<UIOrderItem>());
                item.GetComponent<UIOrderItem>().RefreshInfo(jsonDataList[keyList[i]]);
                _orderItemList.Add(item.GetComponent<UIOrderItem>());
            }
        }
        else
        {
            int _orderNum = 10;
            for (int i = 0; i < _orderNum; ++i)
            {
                Transform item = _uiOrderList.CreateItem(i);
                _fitter.AddItem(item.GetComponent<UIOrderItem>());
                item.GetComponent<UIOrderItem>().CreateOrderIM(i);
                _orderItemList.Add(item.GetComponent<UIOrderItem>());
                if (i == 0)
                {
                    _firstOrder = item.gameObject;
                    item.GetComponent<UIOrderItem>().ModifyFirstFruitCount(4);
                }
            }
        }
    }
    /// <summary>
    /// Removes the item from the list and the fitter before destroying it, so neither keeps a
    /// reference to a destroyed item.
    /// </summary>
    public void RemoveOrderItem(UIOrderItem orderItem)
    {
        _orderItemList.Remove(orderItem);
        _fitter.RemoveItem(orderItem);
        orderItem.DestorySelf();
    }
    /// <summary>
    /// Adds one new order and returns true. It returns false without change when 10 orders already
    /// exist or when any current order reports IsWaiting. With 9 orders and none waiting, a new
    /// item is created at index 9 and the count becomes 10.
    /// </summary>
    public bool AddOrderItem()
    {
        if (_orderItemList.Count >= 10)
        {
            return false;
        }
        bool haveWaitOrder = false;
        // The loop has no early exit; one waiting order is enough to block a new one.
        for (int i = 0; i < _orderItemList.Count; ++i)
        {
            if (_orderItemList[i].IsWaiting)
            {
                haveWaitOrder = true;
            }
        }
        if (haveWaitOrder)
        {
            return false;
        }
        int num = _orderItemList.Count;
        Transform item = _uiOrderList.CreateItem(num);
        _fitter.AddItem(item.GetComponent<UIOrderItem>());
        item.GetComponent<UIOrderItem>().CreateOrder(num);
        _orderItemList.Add(item.GetComponent<UIOrderItem>());
        return true;
    }
    // coinExp
    private void UpdateCoinTxt(int coin, bool isScroll = false)
    {
        if (!isScroll)
        {
            _coinTxt.text = coin.ToString();
        }
        else
        {
            _coinTxt.transform.GetComponent<UIScrollText>().PlayCoinScroll(coin);
        }

    }
    private void UpdateDiamondTxt(int diamond)
    {
        _diamondTxt.text = diamond.ToString();
    }
    /// <summary>
    /// The grade table call returns a pair for the given exp, shown as "first/second" and used as
    /// the slider fraction; for [30, 100] the text is "30/100" and the slider 0.3. With isScroll
    /// true, UIScrollExp on GradePanel updates the display after a delay.
    /// </summary>
    private void UpdateExpTxt(int exp, bool isScroll = false)
    {
        if (! isScroll)
        {
            List<int> gradeData = GameBaseData.GetNeighborGradeDataByExp(exp);
            _expTxt.GetComponent<Text>().text = gradeData[0].ToString() + "/" + gradeData[1].ToString();
            transform.Find("GradePanel/Slider").GetComponent<Slider>().value = (float)gradeData[0] / (float) gradeData[1];
        }
        else
        {
            transform.Find("GradePanel").GetComponent<UIScrollExp>().UpdateExpTextDelay(exp);
        }

    }
    private void UpdateGradeTxt(int grade)
    {
        _gradeTxt.text = grade.ToString();
    }

    // 修改土地，水果层级
    public void UpdateSiblingIndex()
    {
        FruitFrame[] frames = _uiFruitList.GetComponentsInChildren<FruitFrame>();
        List<FruitFrame> listTemp = new List<FruitFrame>();
        foreach (var frame in frames)
        {
            int pos = (int)Mathf.Abs((frame.transform as RectTransform).anchoredPosition.y);
            frame.PosY = pos;
            listTemp.Add(frame);
        }

        // List.Sort is not stable, so frames with equal PosY may end in any order among
        // themselves.
        listTemp.Sort(
            delegate (FruitFrame x, FruitFrame y)
        {
            return x.PosY.CompareTo(y.PosY);
        }
            );

        for (int j = 0; j < listTemp.Count; j++)
        {
            listTemp[j].transform.SetSiblingIndex(j);
        }
    }
    // 购买双倍奖励提示
    private void UpdateDoubleReward()
    {
        if (Singleton<GameData>.Instance.DoubleReward)
        {
            string imagePath = "UIImage/btn_lanzi_2";
            _basket.GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(imagePath);
            _basket.GetComponent<Image>().SetNativeSize();
            _basket.transform.parent.Find("DoubleRewardBtn/Double").gameObject.SetActive(true);
            _basket.transform.parent.Find("DoubleRewardBtn/NotDouble").gameObject.SetActive(false);
        }
        else
        {
            string imagePath = "UIImage/btn_lanzi";
            _basket.GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(imagePath);
            _basket.GetComponent<Image>().SetNativeSize();
            _basket.transform.parent.Find("DoubleRewardBtn/Double").gameObject.SetActive(false);
            _basket.transform.parent.Find("DoubleRewardBtn/NotDouble").gameObject.SetActive(true);
        }
    }
    // 购买双倍建造提示
    private void UpdateDoubleBuild()
    {
        if (Singleton<GameData>.Instance.DoubleBuild)
        {
            transform.Find("DoubleBuildBtn/Double").gameObject.SetActive(true);
            transform.Find("DoubleBuildBtn/NotDouble").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("DoubleBuildBtn/Double").gameObject.SetActive(false);
            transform.Find("DoubleBuildBtn/NotDouble").gameObject.SetActive(true);
        }
    }

    //游戏数据发生改变的回调事件
    public void OnGameDataChange(DataType type)
    {

        switch (type)
        {
            case DataType.Coins:
                UpdateCoinTxt(Singleton<GameData>.Instance.UserCoin, true);
                break;
            case DataType.Diamonds:
                UpdateDiamondTxt(Singleton<GameData>.Instance.UserDiamond);
                break;
            case DataType.Exp:
                UpdateExpTxt(Singleton<GameData>.Instance.Exp, true);
                break;
            case DataType.Grade:
                UpdateGradeTxt(Singleton<GameData>.Instance.UserGrade);
                HandleUpGrade(Singleton<GameData>.Instance.UserGrade);
                break;
            case DataType.DoubleReward:
                UpdateDoubleReward();
                break;
            case DataType.DoubleBuild:
                UpdateDoubleBuild();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starting a drag on the order strip closes the order detail panel.
    /// </summary>
    public void OnBeginDrag(GameObject go, UnityEngine.EventSystems.BaseEventData eventData)
    {
        UIOrderDetailPanel panel = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIOrderDetailPanel;
        panel.Close();
    }
    /// <summary>
    /// Pressing the Mask also closes the order detail panel.
    /// </summary>
    public void OnDown(GameObject go, UnityEngine.EventSystems.BaseEventData eventData)
    {
        UIOrderDetailPanel panel = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIOrderDetailPanel;
        panel.Close();
    }
    // 购买双倍奖励倒计时
    void onDoubleRewardProcessChange(int dt)
    {
        if (dt <= 0)
            return;
        _basket.transform.parent.Find("DoubleRewardBtn/Double").GetComponent<Text>().text = TimeHelper.GetGameTimeStr(dt);
    }

    // 购买双倍建造倒计时
    void onDoubleBuildProcessChange(int dt)
    {
        if (dt <= 0)
            return;
        transform.Find("DoubleBuildBtn/Double").GetComponent<Text>().text = TimeHelper.GetGameTimeStr(dt);
    }

    /// <summary>
    /// Called when a guide step succeeds. Most branches close the guide window, undo what
    /// GuideFront did for that step, report the step to the SDK manager, and call GuideFront again,
    /// which reads GuideManage.CurGuideStep for the next step.
    /// </summary>
    public void OnGuideSucc(int step)
    {
        if (step == 1)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 2)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 3)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            // Removes the extra canvas that GuideFront step 3 put on the first producer item.
            Singleton<GameManage>.Instance.RemoveCanvas(_fruitMaker_wheat.transform);
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 4)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 5)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            // Clears the land highlights added in step 4 and the producer highlight added in step
            // 5, then takes each land's current frame out of raycasts and out of guide-target
            // mode.
            Dictionary<int, LandFrame> complex = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(complex.Keys);
            for (int i = 0; i < complex.Count; i++)
            {
                LandFrame frame = complex[keys[i]];
                Singleton<GameManage>.Instance.RemoveCanvas(frame.transform);
                frame.CurrentFrame.RemoveRaycast();
                frame.CurrentFrame.ResumeToGuideTarget();
            }
            Singleton<GameManage>.Instance.RemoveCanvas(_fruitMaker_wheat.transform);
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 6)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 7)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 8)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            // Undoes step 8: lowers the lands and the basket, and lowers and re-enables the
            // warehouse button that step 8 disabled.
            Dictionary<int, LandFrame> complex = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(complex.Keys);
            for (int i = 0; i < complex.Count; i++)
            {
                LandFrame frame = complex[keys[i]];
                Singleton<GameManage>.Instance.RemoveCanvas(frame.transform);
                frame.CurrentFrame.ResumeToGuideTarget();
            }
            Transform tra = transform.Find("BasketBg/Basket");
            Singleton<GameManage>.Instance.RemoveCanvas(tra);

            Transform tra2 = transform.Find("WarehouseBtn");
            Singleton<GameManage>.Instance.RemoveCanvas(tra2);
            tra2.GetComponent<Button>().enabled = true;

            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 9)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 10)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 11)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 12)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            // Lowers the lands raised in step 11; here lands without a current frame are skipped
            // before their frame is restored.
            Dictionary<int, LandFrame> frames = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(frames.Keys);
            for (int i = 0; i < frames.Count; i++)
            {
                LandFrame frame = frames[keys[i]];
                Singleton<GameManage>.Instance.RemoveCanvas(frame.transform);
                if (frame.CurrentFrame != null)
                {
                    frame.CurrentFrame.RemoveRaycast();
                    frame.CurrentFrame.ResumeToGuideTarget();
                }
            }
            GuideFront();
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 13)
        {
            MUJIUIPage.ClosePage<UIGuideNormalWindow>();
            GuideFront();
            // Turns main view scrolling back on, which step 3 turned off.
            transform.Find("MainView").GetComponent<ScrollRect>().enabled = true;
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
        else if (step == 14)
        {
            // Last step: plays the guide window's close instead of showing another step, and sets
            // GuideFront so the tutorial is not started again and fruit discovery popups are
            // allowed.
            UIGuideNormalWindow  _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.PlayClose();
            Singleton<GameData>.Instance.GuideFront = true;
            Singleton<GameSdkManage>.Instance.TDfinishGuide(step);
        }
    }

    //刷新
    public void GuideFront()
    {
        if (Singleton<GuideManage>.Instance.CurGuideStep == 1)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide1"));
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(-80, 300));
            _window.SetTextWidthAndHeightAndScale(800, 100, 1);
            _window.SetTextPosition(new Vector2(119, -11f));
            _window.ResetPlay();
            _window.Play(0.5f);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 2)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide2"));
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(-80, 300));
            _window.SetTextWidthAndHeightAndScale(700, 200, 1);
            _window.SetTextPosition(new Vector2(58, -48f));
            _window.PlayDesTxt();
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 3)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide3"));
            _window.SetTextWidthAndHeightAndScale(850, 100, 1);
            _window.SetTextPosition(new Vector2(-136, -18f));
            // Steps 3 and 5 use SetCantSkip and point the arrow 2 units above the first producer
            // item; step 3 also stops main view scrolling until step 13.
            _window.Reverse();
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetCantSkip();
            _window.SetArrowPosition(_fruitMaker_wheat.transform.position + new Vector3(0, 2f, 0));
            Singleton<GameManage>.Instance.AddCanvas(_fruitMaker_wheat.transform, 2);
            transform.Find("MainView").GetComponent<ScrollRect>().enabled = false;
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 4)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(600, 250, new Vector2(-80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide4"));
            _window.SetTextWidthAndHeightAndScale(500, 100, 1);
            _window.SetTextPosition(new Vector2(136, -13f));
            _window.CloseArrow();
            _window.Reverse();
            _window.ResetPlay();
            _window.Play(0f);
            // Raises every owned land one layer so it shows above the guide window; OnGuideSucc
            // step 5 lowers them.
            Dictionary<int, LandFrame> frames = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(frames.Keys);
            for (int i = 0; i < frames.Count; i++)
            {
                LandFrame frame = frames[keys[i]];
                Singleton<GameManage>.Instance.AddCanvas(frame.transform, 2);
            }
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 5)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide5"));
            _window.SetTextWidthAndHeightAndScale(600, 200, 1);
            _window.SetTextPosition(new Vector2(-27, -9f));
            _window.Reverse();
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetCantSkip();
            _window.SetArrowPosition(_fruitMaker_wheat.transform.position + new Vector3(0f, 2f, 0f));
            Singleton<GameManage>.Instance.AddCanvas(_fruitMaker_wheat.transform, 2);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 6)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(600, 250, new Vector2(-80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide6"));
            _window.SetTextWidthAndHeightAndScale(500, 100, 1);
            _window.SetTextPosition(new Vector2(136, -13f));
            _window.CloseArrow();
            _window.Reverse();
            _window.ResetPlay();
            _window.Play(0f);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 7)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(900, 500, new Vector2(-140, 700));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide7"));
            _window.SetTextWidthAndHeightAndScale(850, 100, 1);
            _window.SetTextPosition(new Vector2(86, 142f));
            _window.SetDesBgPosY(-144);
            _window.CloseArrow();
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetArm1Active(true);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 8)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetArm1Active(false);
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide8"));
            _window.SetTextWidthAndHeightAndScale(600, 100, 1);
            _window.SetTextPosition(new Vector2(-47, 14f));
            _window.Reverse();
            _window.SetDesBgPosY(-40);
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetCantSkip();
            // 更改底下物品的层次
            Dictionary<int, LandFrame> complex = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(complex.Keys);
            for (int i = 0; i < complex.Count; i++)
            {
                LandFrame frame = complex[keys[i]];
                Singleton<GameManage>.Instance.AddCanvas(frame.transform, 2);
                // Besides raising the lands, basket and warehouse button, this step puts each
                // land's current frame in guide-target mode and disables the warehouse button so
                // only the shown drag can be done.
                frame.CurrentFrame.ChangeToGuideTarget();
            }
            Transform tra = transform.Find("BasketBg/Basket");
            Singleton<GameManage>.Instance.AddCanvas(tra, 3);

            Transform tra2 = transform.Find("WarehouseBtn");
            Singleton<GameManage>.Instance.AddCanvas(tra2, 2);
            tra2.GetComponent<Button>().enabled = false;

            // Shows a hand moving from the basket to land key 100; the owned-land dictionary must
            // hold key 100 or the indexer throws.
            _window.ShowHandDrag(tra.position, complex[100].transform.position, 0f);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 9)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(600, 250, new Vector2(-80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide9"));
            _window.SetTextWidthAndHeightAndScale(500, 100, 1);
            _window.SetTextPosition(new Vector2(136, -13f));
            _window.Reverse();
            _window.ResetPlay();
            _window.Play(0f);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 10)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(900, 500, new Vector2(-140, 700));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide10"));
            _window.SetTextWidthAndHeightAndScale(750, 100, 1);
            _window.SetTextPosition(new Vector2(19, 142f));
            _window.SetDesBgPosY(-144);
            _window.CloseArrow();
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetArm2Active(true);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 11)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetArm2Active(false);
            _window.SetBgWidthAndHeightAndPosition(800, 300, new Vector2(80, 400));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide11"));
            _window.SetTextWidthAndHeightAndScale(600, 200, 1);
            _window.SetTextPosition(new Vector2(-9, -32f));
            _window.Reverse();
            _window.SetDesBgPosY(-40);
            _window.ResetPlay();
            _window.Play(0f);
            _window.SetCantSkip();
            Dictionary<int, LandFrame> frames = Singleton<LandData>.Instance.OwnedLandList;
            List<int> keys = new List<int>(frames.Keys);
            for (int i = 0; i < frames.Count; i++)
            {
                LandFrame frame = frames[keys[i]];
                Singleton<GameManage>.Instance.AddCanvas(frame.transform, 2);
                // Lands are raised and made targets that accept raycasts, and the hand drags from
                // land 93 to land 100; both keys must be present in the owned-land list.
                frame.CurrentFrame.ChangeToGuideTarget();
                frame.CurrentFrame.AddRaycast();
            }
            _window.ShowHandDrag(frames[93].transform.position, frames[100].transform.position, 0f);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 12)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(800, 250, new Vector2(80, 400));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide12"));
            _window.SetTextWidthAndHeightAndScale(600, 100, 1);
            _window.SetTextPosition(new Vector2(2, 10f));
            _window.PlayDesTxt();
            _window.SetCantSkip();
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 13)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            _window.SetBgWidthAndHeightAndPosition(800, 300, new Vector2(80, 300));
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide13"));
            _window.SetTextWidthAndHeightAndScale(620, 200, 1);
            _window.SetTextPosition(new Vector2(-17, -2f));
            _window.PlayDesTxt();
            _window.SetCantSkip();
            // Points the arrow 2.5 units above the first order item and raises it; this step needs
            // _firstOrder to be set.
            _window.SetArrowPosition(_firstOrder.transform.position + new Vector3(0f, 2.5f, 0f));
            Singleton<GameManage>.Instance.AddCanvas(_firstOrder.transform, 2);
        }
        else if (Singleton<GuideManage>.Instance.CurGuideStep == 14)
        {
            Singleton<GuideManage>.Instance.SetGuideBegin();
            MUJIUIPage.ShowPage<UIGuideNormalWindow>();
            UIGuideNormalWindow _window = Singleton<GameManage>.Instance.GetUIWindow<UIGuideNormalWindow>();
            // Step 14 reads the "guide15" string key.
            _window.SetDesTxt(GameBaseData.GetStringByKey("guide15"));
            _window.SetBgWidthAndHeightAndPosition(900, 400, new Vector2(-150, 300));
            _window.SetTextWidthAndHeightAndScale(700, 300, 1);
            _window.SetTextPosition(new Vector2(21, -45f));
            _window.SetDesBgPosY(-92);
            _window.Reverse();
            _window.CloseArrow();
            _window.ResetPlay();
            _window.Play(0f);
        }
        // Reports the start of the current step to the SDK manager after any branch, or none.
        Singleton<GameSdkManage>.Instance.TDbeginGuide(Singleton<GuideManage>.Instance.CurGuideStep);
    }

    // 预先读取一些需要的音频资源
    private void PreloadSounds()
    {
        Singleton<SoundManage>.Instance.PreloadAudio("button_normal_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("fruit_preducing_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("juice_preducing_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("juice_preducing_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("cow_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("chicken_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("factory_produce_finish_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("finish_order_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("into_storage_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("upgrade_1_sfx");
        Singleton<SoundManage>.Instance.PreloadAudio("upgrade_2_sfx");
    }
    // 升级时提示界面和通知SDK经验值
    private void HandleUpGrade(int grade)
    {
        Debug.Log("HandleUpGrade:" + grade);
        MUJIUIPage.ShowPage<UIUnlockedWindow>();
        Singleton<GameSdkManage>.Instance.TDsetMission(grade);
    }

    // 弹出评价提示
    public void PopupRateWindow()
    {
        MUJIUIPage.ShowPage<UIRateUsWindow>();
    }
}
