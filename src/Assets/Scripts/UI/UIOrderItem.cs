/*
 * Drives one order card in the main window. It builds an order from generated order data or
 * restores one from saved user data, and shows a countdown panel while the order is waiting. It
 * then switches to a normal panel with up to three product icons. While waiting, a coroutine ticks
 * once a second and feeds the remaining seconds through the OnWaitingProcessChange delegate into
 * onWaitingProcessChange, which updates the label or, at zero, ends the wait and asks the main
 * window for another card. InitUI compares required counts with the stock reported by GameData to
 * mark the card collectable, and it reruns whenever GameData reports a product or full data
 * change. State changes are pushed to GameData, where the order stays registered until DestorySelf
 * removes it.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIOrderItem : MonoBehaviour
{
    /// <summary>
    /// Receives the remaining waiting seconds; zero or negative means the wait is over.
    /// </summary>
    public delegate void OnWaitingProcessChangeEvent(int dt); /* 等待过程改变事件回调 */
    /// <summary>
    /// Public delegate invoked on every coroutine tick; Awake subscribes onWaitingProcessChange,
    /// and other listeners may add themselves.
    /// </summary>
    public OnWaitingProcessChangeEvent OnWaitingProcessChange; /* 事件 */
    private Button _HeadBtn;
    private Text _text;
    private Image _Fruit1;
    private Image _Fruit2;
    private Image _Fruit3;
    private Transform _normalPanel;
    private Transform _waitingPanel;
    /// <summary>
    /// Handle of the running countdown coroutine, kept so the loop can stop itself once the
    /// remaining time reaches zero.
    /// </summary>
    private Coroutine _waitingCoroutine;
    private Text _waitingCoolDownLabel;

    private bool _isWaiting = false; /* 是否处于等待状态 */
    private int _orderID; //订单ID 序列号
    /// <summary>
    /// Absolute finish time in the seconds returned by TimeHelper.GetTotalSecond, compared against
    /// the current value rather than counted down.
    /// </summary>
    private int _waitingFinishTime; /* 等待完成时间戳 */
    /// <summary>
    /// The default of 10 seconds is replaced by the order data's "time" value in initOrderAndUI;
    /// restored orders use the saved finish time and leave this unchanged.
    /// </summary>
    private int _waitingTime = 10; //等待时间
    private JsonData _orderData; //订单数据
    private string _AName; //第一个产品的名称
    private string _BName; //第二个产品的名称
    private string _CName; //第三个产品的名称
    private int _ACount; //第一个产品的数量
    private int _BCount; //第二个产品的数量
    private int _CCount; //第三个产品的数量
    private int _price; //全部此订单获得的钱数
    private int _exp; //全部此订单获得的经验

    /// <summary>
    /// Set only by InitUI, and true only when stock covers every required product count.
    /// </summary>
    private bool _canCollect;//是否可以点击收获

    /// <summary>
    /// Product numbers index the product base table; 0 for B or C means that slot is empty, as
    /// RefreshInfo checks.
    /// </summary>
    private int _ANumber;//产品1的编号
    private int _BNumber;//产品2的编号
    private int _CNumber;//产品3的编号

    private string  _Des;//订单描述

    #region 属性
    public bool IsWaiting
    {
        get
        {
            return _isWaiting;
        }
    }

    public int OrderID
    {
        get { return _orderID; }
    }
    public int WaitingFinishTime
    {
        get
        {
            return _waitingFinishTime;
        }
    }
    public JsonData OrderData
    {
        get
        {
            return _orderData;
        }
    }
    public string AName
    {
        get
        {
            return _AName;
        }
    }
    public string BName
    {
        get
        {
            return _BName;
        }
    }
    public string CName
    {
        get
        {
            return _CName;
        }
    }
    public int ACount
    {
        get
        {
            return _ACount;
        }
    }
    public int BCount
    {
        get
        {
            return _BCount;
        }
    }
    public int CCount
    {
        get
        {
            return _CCount;
        }
    }
    public int Price
    {
        get
        {
            return _price;
        }
    }
    public int Exp
    {
        get
        {
            return _exp;
        }
    }
    public bool CanCollect
    {
        get
        {
            return _canCollect;
        }
    }

    public int ANumber
    {
        get
        {
            return _ANumber;
        }
    }

    public int BNumber
    {
        get
        {
            return _BNumber;
        }
    }

    public int CNumber
    {
        get
        {
            return _CNumber;
        }
    }

    public string Des
    {
        get
        {
            return _Des;
        }
    }
    #endregion

    #region MonoBehaviour method
    void Awake()
    {
        // Paths are relative to this card's prefab; a missing child makes Find return null and the
        // GetComponent call throw.
        _HeadBtn = transform.Find("NormalPanel/HeadBtn").GetComponent<Button>();
        _Fruit1 = transform.Find("NormalPanel/OrderImg/Fruit1").GetComponent<Image>();
        _Fruit2 = transform.Find("NormalPanel/OrderImg/Fruit2").GetComponent<Image>();
        _Fruit3 = transform.Find("NormalPanel/OrderImg/Fruit3").GetComponent<Image>();
        _text = transform.Find("Text").GetComponent<Text>();

        // Both the button click and the touch callback route to HeadTouch, so either input opens
        // the same detail panel.
        _HeadBtn.onClick.AddListener(() => { HeadTouch(); });
        _HeadBtn.GetComponent<UISamsungTouch>().SetTouchCallback(() => { HeadTouch(); });
        _waitingCoolDownLabel = transform.Find("WaitingPanel/OrderImg/Time").GetComponent<Text>();
        _normalPanel = transform.Find("NormalPanel");
        _waitingPanel = transform.Find("WaitingPanel");
        // The coroutine invokes this delegate without a null check, so a subscriber has to be in
        // place before the first tick.
        OnWaitingProcessChange += onWaitingProcessChange;
    }

    private void Start()
    {
        // Subscribed here and removed in both OnDestroy and DestorySelf; removing a handler that
        // is no longer attached leaves the delegate unchanged.
        Singleton<GameData>.Instance.OnGameDataChange += onGameDataChange;
    }

    private void OnDestroy()
    {
        Singleton<GameData>.Instance.OnGameDataChange -= onGameDataChange;
    }

    private void Update()
    {
    }
    #endregion

    #region public method
    public void CreateOrder(int index)
    {
        // The ID must be set before initOrderAndUI, which derives the description group and the
        // head image from it.
        _orderID = Singleton<GameManage>.Instance.newFruitID();
        initOrderAndUI();
        _text.text = index.ToString();
        _normalPanel.gameObject.SetActive(false);
        _waitingPanel.gameObject.SetActive(true);
        _isWaiting = true;
        // _waitingTime was just set from the order's "time" entry by initOrderAndUI; for example,
        // with time 30 and a current total of 1000 the order finishes at 1030.
        _waitingFinishTime = TimeHelper.GetTotalSecond() + _waitingTime;
        _waitingCoroutine = StartCoroutine(waitForOneSecond());
        // Registered after the waiting flag and finish time are set, so GameData receives an
        // object already in its waiting state.
        Singleton<GameData>.Instance.AddOrderOBJData(this);
    }
    /* 创建新订单 无需等待 */
    public void CreateOrderIM(int index)
    {
        _orderID = Singleton<GameManage>.Instance.newFruitID();
        initOrderAndUI();
        _text.text = index.ToString();
        // Added to GameData before finishWaiting, which sends an update for this same order.
        Singleton<GameData>.Instance.AddOrderOBJData(this);
        finishWaiting();
    }

    public void ModifyFirstFruitCount(int count)
    {
        // Only the count changes; the icons and collectable state stay as they are until InitUI
        // runs again, for example on the next product data change.
        _ACount = count;
        Singleton<GameData>.Instance.UpdateOrderOBJData(this);
    }
    #endregion

    #region private method
    private IEnumerator waitForOneSecond()
    {
        while (true)
        {
            // Recomputed from the clock each tick rather than decremented, so a late tick still
            // gives the true remaining time.
            var cooldown = _waitingFinishTime - TimeHelper.GetTotalSecond();
            // The callback fires before the zero check, so the final tick with a value of 0 or
            // less still reaches the handler that ends the wait.
            OnWaitingProcessChange(cooldown);
            if (cooldown <= 0)
            {
                StopCoroutine(_waitingCoroutine);
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void onWaitingProcessChange(int dt)
    {
        if (dt <= 0)
        {
            // Ends the wait, then asks the main window to add a further order card, so each
            // countdown that finishes here produces one new card.
            finishWaiting();
            UIMainWindow mainwindow = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
            mainwindow.AddOrderItem();
        }
        else
        {
            // Reached only for a positive remainder, which TimeHelper.GetGameTimeStr formats for
            // the label.
            _waitingCoolDownLabel.text = TimeHelper.GetGameTimeStr(dt);
        }
    }


    private void finishWaiting()
    {
        _normalPanel.gameObject.SetActive(true);
        _waitingPanel.gameObject.SetActive(false);
        _isWaiting = false;
        // Pushes the now non-waiting state to GameData; shared by CreateOrderIM, the countdown
        // handler and refleshTime.
        Singleton<GameData>.Instance.UpdateOrderOBJData(this);
    }
    #endregion

    /* 恢复订单数据 */
    public void RefreshInfo(UserDataObj userdata)
    {
        // The saved "oid" serves both as the label text and as the order ID; missing keys fall
        // back to 0.
        _text.text = userdata.GetInt("oid", 0).ToString();
        _orderID = userdata.GetInt("oid", 0);
        _ACount = userdata.GetInt("ACount", 0);
        _ANumber = userdata.GetInt("AID", 0);
        _BCount = userdata.GetInt("BCount", 0);
        _BNumber = userdata.GetInt("BID", 0);
        _CCount = userdata.GetInt("CCount", 0);
        _CNumber = userdata.GetInt("CID", 0);
        _price = userdata.GetInt("price", 0);
        _exp = userdata.GetInt("exp", 0);
        _Des = userdata.GetString("Des", string.Empty);
        // A missing "isWaiting" entry defaults to true, so with the default finish time of 0,
        // refleshTime ends the wait at once whenever the current total is at least 0.
        _isWaiting = userdata.GetBool("isWaiting", true);
        _waitingFinishTime = userdata.GetInt("waitFinishedTime", 0);

        //获取名称
        _AName = GameBaseData.GetProductDataByNumber(_ANumber)["productName"].ToString();
        // Names are looked up from the product table by number rather than saved; product A is
        // always looked up, while B and C treat 0 as no product and get an empty name.
        if (_BNumber == 0)
        {
            _BName = string.Empty;
        }
        else
        {
            _BName = GameBaseData.GetProductDataByNumber(_BNumber)["productName"].ToString();
        }
        if (_CNumber == 0)
        {
            _CName = string.Empty;
        }
        else
        {
            _CName = GameBaseData.GetProductDataByNumber(_CNumber)["productName"].ToString();
        }
        // Panel state is settled first, then InitUI redraws the icons and the collectable state
        // from the restored counts.
        refleshTime();
        InitUI();
    }


    /* 刷新时间 判断订单等待是否结束 */
    private void refleshTime()
    {
        int totalSecond = TimeHelper.GetTotalSecond();

        if (_isWaiting)
        {
            if (totalSecond >= _waitingFinishTime)
            {
                // Finish time already passed: the wait ends directly and, unlike the coroutine
                // path, no new order card is requested here.
                finishWaiting();
            }
            else
            {
                _normalPanel.gameObject.SetActive(false);
                _waitingPanel.gameObject.SetActive(true);
                // The coroutine's first tick runs at once, before StartCoroutine returns, so the
                // countdown label is filled immediately.
                _waitingCoroutine = StartCoroutine(waitForOneSecond());
            }
        }
        else
        {
            _normalPanel.gameObject.SetActive(true);
            _waitingPanel.gameObject.SetActive(false);
        }
    }

    public void DestorySelf()
    {
        // Removes the data listener now because Destroy takes effect only later in the frame, and
        // a data change in between could still call InitUI on this card.
        Singleton<GameData>.Instance.OnGameDataChange -= onGameDataChange;
        Singleton<GameData>.Instance.DeleteOrderOBJData(this);
        // Detaching at once takes the card out of its parent's children before the deferred
        // Destroy completes.
        transform.SetParent(null);
        Destroy(gameObject);
    }



    private void initOrderAndUI()
    {
        //获取数据 订单的表现层数据
        _orderData = GameBaseData.CreateOrder();
        // GameBaseData.CreateOrder supplies names, counts, product numbers, reward and waiting
        // time; the casts expect integer entries for the count, price, exp, time and ID keys.
        _AName = _orderData["AName"].ToString();
        _ACount = (int)_orderData["ACount"];
        _BName = _orderData["BName"].ToString();
        _BCount = (int)_orderData["BCount"];
        _CName = _orderData["CName"].ToString();
        _CCount = (int)_orderData["CCount"];
        _price = (int)_orderData["price"];
        _exp = (int)_orderData["exp"];
        _waitingTime = (int)_orderData["time"];
        _ANumber = (int)_orderData["AID"];
        _BNumber = (int)_orderData["BID"];
        _CNumber = (int)_orderData["CID"];

        JsonData peopleNames = GameBaseData.OrderNameBaseData["people"];
        JsonData actionNames = GameBaseData.OrderNameBaseData["action"];

        // The order ID modulo 14 picks the customer group here and the head image in InitUI,
        // keeping the two consistent; for example, ID 23 gives 9, which is above 6, so the name
        // comes from entries 15 to 25 and the head is img_head_10.
        int icon = _orderID % 14;
        int rem = icon > 6 ? 1 : 0;
        int rndPeople = 0;

        if (rem == 0)
        {
            // Random.Range with int arguments excludes the upper bound, so this picks 0 to 14; the
            // other branch picks 15 to 25, and the action picks 0 to 9.
            rndPeople = UnityEngine.Random.Range(0, 15);
        }
        else
        {
            rndPeople = UnityEngine.Random.Range(15, 26);
        }

        int rndAct = UnityEngine.Random.Range(0, 10);
        string P = peopleNames[rndPeople].ToString();
        string A = actionNames[rndAct].ToString();

        // The description is the person name and the action name joined by one space.
        _Des = P + " " + A;

        InitUI();
    }



    void InitUI()
    {
        // A always counts, plus one each for B and C with a positive count; for example, BCount 2
        // and CCount 0 give two icons.
        int count = 1;
        if (BCount > 0)
        {
            count += 1;
        }
        if (CCount > 0)
        {
            count += 1;
        }
        if (count == 1)
        {
            string path1 = "Products/" + AName;
            _Fruit1.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path1);
            _Fruit1.SetNativeSize();
            _Fruit1.gameObject.SetActive(true);
        }
        else if (count == 2)
        {
            string path1 = "Products/" + AName;
            _Fruit1.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path1);
            _Fruit1.gameObject.SetActive(true);
            _Fruit1.SetNativeSize();
            // Two icons sit at x -40 and 40, keeping their current y.
            _Fruit1.transform.localPosition = new Vector2(-40, _Fruit1.transform.localPosition.y);

            string path2 = "Products/" + BName;
            _Fruit2.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path2);
            _Fruit2.gameObject.SetActive(true);
            _Fruit2.SetNativeSize();
            _Fruit2.transform.localPosition = new Vector2(40, _Fruit2.transform.localPosition.y);

        }
        else if (count == 3)
        {
            string path1 = "Products/" + AName;
            _Fruit1.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path1);
            _Fruit1.SetNativeSize();
            _Fruit1.gameObject.SetActive(true);
            // Three icons go at -80, Fruit2's existing x, and 80, and both order backgrounds are
            // widened to 250 by 84 to fit them.
            _Fruit1.transform.localPosition = new Vector2(-80, _Fruit1.transform.localPosition.y);

            string path2 = "Products/" + BName;
            _Fruit2.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path2);
            _Fruit2.SetNativeSize();
            _Fruit2.gameObject.SetActive(true);

            string path3 = "Products/" + CName;
            _Fruit3.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path3);
            _Fruit3.SetNativeSize();
            _Fruit3.gameObject.SetActive(true);
            _Fruit3.transform.localPosition = new Vector2(80, _Fruit3.transform.localPosition.y);

            (transform.Find("NormalPanel/OrderImg/OrderNotBuy") as RectTransform).sizeDelta = new Vector2(250, 84);
            (transform.Find("NormalPanel/OrderImg/OrderCanBuy") as RectTransform).sizeDelta = new Vector2(250, 84);
        }

        // Collectable only if GameData's stock meets every required count; for example, needing 3
        // of product A with 2 in stock clears the flag. A is always checked, B and C only when
        // their counts are positive.
        bool isbuy = true;
        var fruitNum = Singleton<GameData>.Instance.GetFruitProduct(AName);
        if (fruitNum < ACount)
        {
            isbuy = false;
        }
        if (BCount > 0)
        {
            var fruitNum2 = Singleton<GameData>.Instance.GetFruitProduct(BName);
            if (fruitNum2 < BCount)
            {
                isbuy = false;
            }
        }
        if (CCount > 0)
        {
            var fruitNum3 = Singleton<GameData>.Instance.GetFruitProduct(CName);
            if (fruitNum3 < CCount)
            {
                isbuy = false;
            }
        }

        if (isbuy)
        {
            transform.Find("NormalPanel/OrderImg/OrderCanBuy").gameObject.SetActive(true);
            transform.Find("NormalPanel/ShineImg").gameObject.SetActive(true);
            // A price of 50 shows as "+50".
            transform.Find("NormalPanel/OrderImg/OrderCanBuy/SellPriceTxt").GetComponent<Text>().text = "+" + _price.ToString();
            // The product icons are hidden while the collectable panel shows.
            _Fruit1.gameObject.SetActive(false);
            _Fruit2.gameObject.SetActive(false);
            _Fruit3.gameObject.SetActive(false);
            _canCollect = true;

            UIMainWindow MW = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
            // Runs on every InitUI pass that finds the order collectable, including passes caused
            // by repeated product data changes.
            MW.Fitter.PushforwardItem();
        }
        else
        {
            transform.Find("NormalPanel/OrderImg/OrderCanBuy").gameObject.SetActive(false);
            transform.Find("NormalPanel/ShineImg").gameObject.SetActive(false);
            _canCollect = false;
        }

        // Same remainder as in initOrderAndUI; adding 1 maps 0 to 13 onto head images 1 to 14.
        int headIndex = _orderID % 14;
        string  headPath = "UIImage/img_head_" + (headIndex + 1);
        _HeadBtn.GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(headPath);

    }

    public void onGameDataChange(DataType type)
    {
        // Only product or full data changes can alter stock, so other types leave the card
        // untouched.
        switch (type)
        {
            case DataType.Products:
            case DataType.Everything:
                InitUI();
                break;
            default:
                break;
        }
    }


    public void HeadTouch()
    {
        UIOrderDetailPanel detailWindow = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>().UIOrderDetailPanel;
        detailWindow.Open();
        // Places the detail panel one world unit below this card before filling it with this
        // order.
        detailWindow.transform.position = new Vector2(transform.position.x, transform.position.y - 1);
        detailWindow.RefreshInfo(this);
    }
}
