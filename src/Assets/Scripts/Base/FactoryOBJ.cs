/*
 * Runs a placed factory through a timed build phase and then through timed production batches that
 * the player collects. Both phases are stored as absolute finish times in seconds from
 * TimeHelper.GetTotalSecond. A coroutine polls each finish time once a second and raises
 * OnBuildProcessChange or OnProductProcessChange, whose handlers refresh labels, the diamond
 * speed-up cost and the amount ready to collect. Static settings come from GameBaseData by _name,
 * through InitData for a new factory or RefleshData for a saved one. Each change of state is
 * written back through GameData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FactoryOBJ : FruitFrame
{
    /// <summary>
    /// Receives the seconds left until the build ends, which can be zero or negative once the time
    /// has passed.
    /// </summary>
    public delegate void OnBuildProcessChangeEvent(int dt);

    /// <summary>
    /// Awake subscribes onBuildProcessChange here, and waitForOneSecond invokes the delegate
    /// without a null check.
    /// </summary>
    public OnBuildProcessChangeEvent OnBuildProcessChange;

    private Text _buildCoolDownLabel;

    /// <summary>
    /// Kept so the build loop can stop itself once the countdown reaches zero.
    /// </summary>
    private Coroutine _buildCoroutine;

    public int CurOrderRewardCount => _curOrderRewardCount;

    public string ProductedName => _productedName;

    public int PerSecond => _perSecond;

    public int CurFruitAmount => _curFruitAmount;

    public int MaxFruitAmount => _maxFruitAmount;


    public delegate void OnProductProcessChangeEvent(int dt);

    /// <summary>
    /// Awake subscribes onProductProcessChange, and waitForOneSecondProduct invokes it every
    /// second.
    /// </summary>
    public OnProductProcessChangeEvent OnProductProcessChange;


    public string ProductingName
    {
        get => _productingName;
        set => _productingName = value;
    }

    public int ProductionFinishTime => _productionFinishTime;

    public int UnlockLevel => _unlockLevel;

    public int CurSpeedUPDiamond => _curSpeedUPDiamond;

    /// <summary>
    /// Kept so ReProduct and finishProduct can stop the running production loop before another one
    /// starts.
    /// </summary>
    private Coroutine _productCoroutine;

    private Coroutine _rewardAnimatCoroutine;


    private JsonData _factoryBaseData;
    private int _unlockLevel;
    private int _buildTime = 45;
    private int _factoryType;

    private JsonData _productData;

    private int _price;
    private int _curFruitAmount;
    /// <summary>
    /// Placeholder until ReProduct or RefleshData reads the per-level "reserve" value, which is the
    /// batch size.
    /// </summary>
    private int _maxFruitAmount = 10;
    /// <summary>
    /// Units already collected from the current batch, at the undoubled count; ReProduct resets it
    /// to 0.
    /// </summary>
    private int _curOrderRewardCount;
    /// <summary>
    /// Used as seconds per unit: it divides the remaining time and multiplies the batch size to
    /// give the batch duration.
    /// </summary>
    private int _perSecond = 2;
    private string _productedName = string.Empty; //生产出来的果实名字 可领取
    private string _productingName = string.Empty; //生产中的 
    private Transform _showProductPanel;
    private Image _showProductImage;
    private Text _showProductText;

    private Tweener _growTweener;

    /// <summary>
    /// Absolute second at which the current batch is complete.
    /// </summary>
    private int _productionFinishTime;

    /// <summary>
    /// Recomputed on every tick as the remaining seconds divided by GameBaseData.PerDiamondSecond,
    /// rounded up.
    /// </summary>
    private int _curSpeedUPDiamond;

    /// <summary>
    /// Caches the child label and panel references and wires both progress handlers once. A click
    /// opens the detail window only when the press did not turn into a drag.
    /// </summary>
    public void Awake()
    {
        base.Awake();
        _topLevel = 5;
        _buildCoolDownLabel = transform.Find("BuildTxt").GetComponent<Text>();
        OnBuildProcessChange += onBuildProcessChange;
        OnProductProcessChange += onProductProcessChange;
        transform.GetComponent<Button>().onClick.AddListener(delegate()
        {
            if (!_isDrag)
            {
                PopDetail();
            }
        });
        _showProductPanel = transform.Find("ShowProduct");
        _showProductImage = transform.Find("ShowProduct/ProductImg").GetComponent<Image>();
        _showProductText = transform.Find("ShowProduct/AmountTxt").GetComponent<Text>();
    }

    private void Start()
    {
        _parent = transform.parent;
    }

    /// <summary>
    /// While the object is being dragged, scrolls the main view by 0.01 normalized position per
    /// frame if the object sits in the outer 15% of the screen. On a 1920-pixel-wide screen, x
    /// below 288 scrolls left and x above 1632 scrolls right.
    /// </summary>
    private void Update()
    {
        if (_isDraging)
        {
            var coord = Camera.main.WorldToScreenPoint(transform.position);
            if ((coord.x / Screen.width) < 0.15f)
            {
                var m = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
                // A step is taken only if it stays within 0..1, so a position such as 0.005 does
                // not move at all.
                if (m.MainView.normalizedPosition.x - 0.01f >= 0)
                {
                    m.MainView.normalizedPosition = new Vector2(m.MainView.normalizedPosition.x - 0.01f,
                        m.MainView.normalizedPosition.y);
                }
            }
            else if ((coord.x / Screen.width) > 0.85f)
            {
                var m = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
                if (m.MainView.normalizedPosition.x + 0.01f <= 1f)
                {
                    m.MainView.normalizedPosition = new Vector2(m.MainView.normalizedPosition.x + 0.01f,
                        m.MainView.normalizedPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// Sets up a newly placed factory. Base data must load before StartBuild because StartBuild
    /// reads _buildTime.
    /// </summary>
    public override void InitData()
    {
        UnityEngine.Debug.Log("FactoryOBJ init data");
        _fruitID = Singleton<GameManage>.Instance.newFruitID();
        Debug.Log("FactoryOBJ Awake With ID:" + _fruitID);
        _factoryBaseData = GameBaseData.GetFactoryBaseDataByName(_name);
        _unlockLevel = (int)_factoryBaseData["unlockLevel"];
        _buildTime = (int)_factoryBaseData["buildTime"];
        _factoryType = (int)_factoryBaseData["factoryType"];
        _productData = _factoryBaseData["productData"];
        _price = (int)_factoryBaseData["price"];
        StartBuild();
        Singleton<GameData>.Instance.AddFactoryOBJData(this);
    }

    /// <summary>
    /// Raises the level and loads the sprite "Products/{name}_{level}". No check against _topLevel
    /// is made here.
    /// </summary>
    public override void Upgrade()
    {
        _currentLevel++;
        var path = "Products/" + _name + "_" + _currentLevel;
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _currentImage.SetNativeSize();
        playGrowAnimation();
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
    }

    /// <summary>
    /// Clears CurrentFrame on each land this object occupies, then removes its save record before
    /// destroying the GameObject.
    /// </summary>
    public override void DestorySelf()
    {
        var belongLands = Singleton<LandData>.Instance.GetBelongLandsComplex(this);
        if (belongLands != null)
        {
            for (int i = 0; i < belongLands.Count; i++)
            {
                belongLands[i].CurrentFrame = null;
            }
        }
        Singleton<GameData>.Instance.DeleteFactoryOBJData(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Restores a saved factory. _currentLevel is not read here, so the level already set picks the
    /// sprite and the gradeData entry (level 1 uses index 0).
    /// </summary>
    public override void RefleshData(UserDataObj data)
    {
        _fruitID = data.GetInt("fid");
        _buildFinishTime = data.GetInt("buildFinishedTime");
        _isBuildFinished = data.GetBool("isBuildFinished", true);
        _productionFinishTime = data.GetInt("productionFinishTime");
        _productingName = data.GetString("productingName", string.Empty);
        _productedName = data.GetString("productedName", string.Empty);
        _curOrderRewardCount = data.GetInt("curOrderCount", 0);

        _factoryBaseData = GameBaseData.GetFactoryBaseDataByName(_name);
        _unlockLevel = (int)_factoryBaseData["unlockLevel"];
        _buildTime = (int)_factoryBaseData["buildTime"];
        _factoryType = (int)_factoryBaseData["factoryType"];
        _productData = _factoryBaseData["productData"];
        _price = (int)_factoryBaseData["price"];
        // A running batch needs both reserve and productTime to resume timing. A finished,
        // uncollected batch only needs reserve to compute the amount ready.
        if (_productingName != string.Empty)
        {
            var cp = getCurrentProduct(_productingName);
            _maxFruitAmount = (int)cp["gradeData"][_currentLevel - 1]["reserve"];
            _perSecond = (int)cp["gradeData"][_currentLevel - 1]["productTime"];
        }
        else if (_productedName != string.Empty)
        {
            var cp = getCurrentProduct(_productedName);
            _maxFruitAmount = (int)cp["gradeData"][_currentLevel - 1]["reserve"];
        }

        var path = "Products/" + _name + "_" + _currentLevel;
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _currentImage.SetNativeSize();
        //如果还在构建时间范围内
        refleshTime();
    }

    /// <summary>
    /// Brings a restored factory up to date with the current clock: it finishes or resumes the
    /// build, then finishes or resumes production.
    /// </summary>
    private void refleshTime()
    {
        var nowSec = TimeHelper.GetTotalSecond();
        if (!_isBuildFinished) //建造中
        {
            if (nowSec >= _buildFinishTime)
            {
                finishBuild();
            }
            else
            {
                _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs("factoryBuilding");
                _currentImage.SetNativeSize();
                _buildCoroutine = StartCoroutine(waitForOneSecond());
            }
        }
        else //建造完成
        {
            _buildCoolDownLabel.gameObject.SetActive(false);
            if (_productedName != string.Empty && (nowSec >= _productionFinishTime))
            {
                finishProduct();
            }
            else if (_productingName != string.Empty && nowSec < _productionFinishTime)
            {
                var dt = _productionFinishTime - nowSec;
                var producedAmount = _maxFruitAmount - (dt / _perSecond) - 1;
                _curFruitAmount = producedAmount - _curOrderRewardCount;
                showProductInFactory(false);
                _productCoroutine = StartCoroutine(waitForOneSecondProduct());
                transform.Find("ProductingPanel").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Starts at 0.6 width and 0 height and grows to full size in 0.2 s with an overshoot.
    /// SetUpdate(true) runs it on unscaled time, so it still plays when Time.timeScale is 0.
    /// </summary>
    private void playGrowAnimation()
    {
        transform.localScale = new Vector3(0.6f, 0f, 1f);
        DOTween.Sequence().Append(
            _growTweener = transform.DOScale(1f, 0.2f).SetUpdate(true).SetAutoKill(true).SetEase(Ease.OutBack)).Play();
    }

    /// <summary>
    /// Finish time is now plus _buildTime, so a 45-second build started at second 1000 ends at
    /// 1045.
    /// </summary>
    private void StartBuild()
    {
        _buildFinishTime = TimeHelper.GetTotalSecond() + _buildTime;
        _buildCoroutine = StartCoroutine(waitForOneSecond());
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs("factoryBuilding");
        _currentImage.SetNativeSize();

        playGrowAnimation();
    }


    /// <summary>
    /// Reports the remaining seconds once a second. When the count reaches zero, the handler has
    /// already called finishBuild and the loop ends.
    /// </summary>
    private IEnumerator waitForOneSecond()
    {
        _buildCoolDownLabel.gameObject.SetActive(true);
        while (true)
        {
            var cooldown = _buildFinishTime - TimeHelper.GetTotalSecond();
            OnBuildProcessChange(cooldown);
            if (cooldown <= 0)
            {
                StopCoroutine(_buildCoroutine);
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// A non-positive dt ends the build. Otherwise, if PerDiamondSecond were 60, 61 seconds left
    /// would cost 2 diamonds.
    /// </summary>
    private void onBuildProcessChange(int dt)
    {
        if (dt <= 0)
        {
            finishBuild();
            return;
        }

        _buildCoolDownLabel.text = TimeHelper.GetGameTimeStr(dt);
        _curSpeedUPDiamond = (int)Math.Ceiling((double)dt / GameBaseData.PerDiamondSecond);
    }

    /// <summary>
    /// The guard makes repeat calls harmless, for example when FastBuilding completes the build and
    /// the still-running loop reports zero on its next tick.
    /// </summary>
    private void finishBuild()
    {
        if (_isBuildFinished)
        {
            return;
        }

        var path = "Products/" + _name + "_" + _currentLevel;
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _currentImage.SetNativeSize();
        playGrowAnimation();
        _isBuildFinished = true;
        _buildCoolDownLabel.gameObject.SetActive(false);
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
    }

    /// <summary>
    /// Starts a new batch from the product's gradeData entry for the current level. Ten units at 2
    /// s each finish 20 s from now. Both names are set to the product and the collected count
    /// resets to zero.
    /// </summary>
    public override void ReProduct(string productName)
    {
        if (productName == string.Empty) return;
        var singleProduct = getCurrentProduct(productName);

        _perSecond = (int)singleProduct["gradeData"][_currentLevel - 1]["productTime"];
        _maxFruitAmount = (int)singleProduct["gradeData"][_currentLevel - 1]["reserve"];
        _productionFinishTime = TimeHelper.GetTotalSecond() + (_maxFruitAmount * _perSecond);
        _productingName = productName;
        _productedName = _productingName;
        _curOrderRewardCount = 0;
        // Stops any earlier loop so that two loops never tick the same timer.
        if (_productCoroutine != null)
        {
            StopCoroutine(_productCoroutine);
        }

        _productCoroutine = StartCoroutine(waitForOneSecondProduct());
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
        transform.Find("ProductingPanel").gameObject.SetActive(true);
    }

    private IEnumerator waitForOneSecondProduct()
    {
        while (true)
        {
            var cooldown = _productionFinishTime - TimeHelper.GetTotalSecond();
            OnProductProcessChange(cooldown);
            if (cooldown <= 0)
            {
                StopCoroutine(_productCoroutine);
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// With reserve 10, 2 s per unit, 7 s left and 2 collected: ceil(3.5) = 4 units remain, 6 are
    /// produced and 4 are shown. The slider value (20 - 7) / 20 = 0.65 is rescaled to 0.72, so the
    /// bar never shows below 0.2.
    /// </summary>
    private void onProductProcessChange(int dt)
    {
        if (dt <= 0)
        {
            finishProduct();
            return;
        }

        int remainingAmount = (int)Math.Ceiling((double)dt / _perSecond);

        var producedAmount = _maxFruitAmount - remainingAmount;

        _curFruitAmount = producedAmount - _curOrderRewardCount;
        showProductInFactory();
        _curSpeedUPDiamond = (int)Math.Ceiling((double)dt / GameBaseData.PerDiamondSecond);
        transform.Find("ProductingPanel/TimeTxt").GetComponent<Text>().text =
            TimeHelper.GetGameTimeStr(dt);
        var totalTime = _maxFruitAmount * _perSecond;
        var progress = (float) (totalTime - dt) / totalTime;
        progress = (progress * 0.8f) + 0.2f;
        transform.Find("ProductingPanel/Slider").GetComponent<Slider>().value = progress;
    }

    /// <summary>
    /// Makes the whole batch, minus units already collected, available. Only the producing name is
    /// cleared; _productedName stays so the batch can still be collected.
    /// </summary>
    private void finishProduct()
    {
        if (_productCoroutine != null)
        {
            StopCoroutine(_productCoroutine);
        }
        _curFruitAmount = _maxFruitAmount - _curOrderRewardCount;
        _productingName = string.Empty;
        transform.Find("ProductingPanel").gameObject.SetActive(false);
        showProductInFactory();
        Singleton<SoundManage>.Instance.PlaySound("factory_produce_finish_sfx");
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
    }

    /// <summary>
    /// Returns false when nothing is ready. The product is granted twice over when DoubleReward is
    /// set, but only the undoubled amount is added to _curOrderRewardCount. Later ticks subtract
    /// that count, so after 6 of 8 produced are taken, 2 show as ready.
    /// </summary>
    public override bool RewardAll()
    {
        if (_curFruitAmount <= 0)
        {
            return false;
        }
        int rewardFactor = 0;
        if (Singleton<GameData>.Instance.DoubleReward)
        {
            rewardFactor = 2;
        }
        else
        {
            rewardFactor = 1;
        }
        Singleton<GameData>.Instance.AddFruitProduct(_productedName, _curFruitAmount * rewardFactor);
        _curOrderRewardCount = _curOrderRewardCount + _curFruitAmount;
        var total = _curFruitAmount;
        _curFruitAmount = 0;
        // The amount is copied before it is zeroed so the animation still knows how many items to
        // spawn.
        _rewardAnimatCoroutine = StartCoroutine(rewardAnima(total));
        // 说明正在生产的和被获取的产品是一样的
        if (_productingName != string.Empty &&
            _productingName == _productedName)
        {
            // 暂时无事发生
        }
        else
        {
            // 清空待领取
            _productedName = string.Empty;
        }

        // The amount is now 0, so this hides the product panel.
        showProductInFactory();

        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
        return true;
    }

    /// <summary>
    /// Spawns one flying item per collected unit, 0.12 s apart. Every item in one call shares a
    /// single random value from 1 to 3, because Random.Range excludes the integer upper bound. The
    /// loop runs once because getRangeNum starts at 0.
    /// </summary>
    private IEnumerator rewardAnima(int count)
    {
        int getRangeNum = 0;
        int rangeRadomNum = 0;
        do
        {
            rangeRadomNum = Random.Range(1, 4);
        } while (getRangeNum == rangeRadomNum);

        getRangeNum = rangeRadomNum;
        // StartCoroutine runs this body up to the first yield, so the name is read before
        // RewardAll can clear _productedName.
        var pname = _productedName;
        while (true)
        {
            if (count <= 0)
            {
                break;
            }

            var ffy = GameObject.Instantiate(Singleton<GameManage>.Instance.FruitFlyPrefab).transform;
            ffy.SetParent(Singleton<GameManage>.Instance.UIMainWindow.transform);
            ffy.localScale = new Vector3(1f, 1f, 1f);
            ffy.position = _showProductImage.transform.position;
            ffy.GetComponent<FruitFly>().StartFly(pname, getRangeNum);
            count--;
            yield return new WaitForSeconds(0.12f);
        }
    }


    /// <summary>
    /// Linear search by "productName". Returns null when no entry matches.
    /// </summary>
    private JsonData getCurrentProduct(string name)
    {
        for (int i = 0; i < _productData.Count; i++)
        {
            if (_productData[i]["productName"].ToString() == name)
            {
                return _productData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Shows the "Products/{name}" icon and the count only while at least one unit is ready to
    /// collect.
    /// </summary>
    private void showProductInFactory(bool isPlayzoom = true)
    {
        if (_curFruitAmount > 0)
        {
            _showProductPanel.gameObject.SetActive(true);
            var path = "Products/" + _productedName;
            _showProductImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
            _showProductImage.SetNativeSize();
            _showProductText.text = _curFruitAmount.ToString();
        }
        else
        {
            _showProductPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the finish time earlier and refreshes at once. If no time is left, the handler
    /// completes the batch and stops the loop.
    /// </summary>
    public void FastProduction(int second)
    {
        _productionFinishTime = _productionFinishTime - second;
        onProductProcessChange(ProductionFinishTime - TimeHelper.GetTotalSecond());
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
    }

    /// <summary>
    /// Moves the build end earlier and refreshes through the same handler, which finishes the build
    /// when no time is left.
    /// </summary>
    public void FastBuilding(int second)
    {
        _buildFinishTime = _buildFinishTime - second;
        onBuildProcessChange(BuildFinishedTime - TimeHelper.GetTotalSecond());
        Singleton<GameData>.Instance.UpdateFactoryOBJData(this);
    }

    /// <summary>
    /// Pays 2^(level-1) × price × 0.5, truncated. For a price of 100, level 1 pays 50 and level 3
    /// pays 200. GetSellingPrice uses the same formula, so the displayed price matches the payout.
    /// </summary>
    public void Selling()
    {
        var coin = Math.Pow(2, _currentLevel - 1) * _price * 0.5;
        Singleton<GameData>.Instance.AddCoin((int)coin);
        Singleton<GameManage>.Instance.PlayAddCoinEffect(transform.position, (int)coin);
        DestorySelf();
    }

    public int GetSellingPrice()
    {
        var coin = Math.Pow(2, _currentLevel - 1) * _price * 0.5;
        return (int)coin;
    }

    /// <summary>
    /// Tints the image dark grey (50/255 per channel) at full alpha; ChangeToNormal restores white.
    /// </summary>
    public override void ChangeToBlack()
    {
        GetComponent<Image>().color = new Color(50f / 255, 50f / 255, 50f / 255, 255f / 255);
    }


    public override void ChangeToNormal()
    {
        GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
    }

    public override void SamsungHandle()
    {
        PopDetail();
    }

    /// <summary>
    /// The build state picks the window: an unfinished build shows the speed-up window, otherwise
    /// the production window. The page is shown before the window instance is fetched and filled.
    /// </summary>
    private void PopDetail()
    {
        if (!_isBuildFinished) //建造中 显示强制建造
        {
            MUJIUIPage.ShowPage<UIBuildingFactoryWindow>();
            var fw = Singleton<GameManage>.Instance.GetUIWindow<UIBuildingFactoryWindow>();
            fw.RefreshInfo(this);
        }
        else
        {
            MUJIUIPage.ShowPage<UIProcessingFactoryWindow>();
            var fw = Singleton<GameManage>.Instance.GetUIWindow<UIProcessingFactoryWindow>();
            fw.RefreshInfo(this);
        }
    }

    /// <summary>
    /// Gives the object its own Canvas with override sorting at order 2 so it draws above other
    /// content. ResumeToGuideTarget removes that Canvas.
    /// </summary>
    public override void ChangeToGuideTarget()
    {
        gameObject.AddComponent<Canvas>();
        GetComponent<Canvas>().overrideSorting = true;
        GetComponent<Canvas>().sortingOrder = 2;
    }

    public override void ResumeToGuideTarget()
    {
        DestroyImmediate(GetComponent<Canvas>());
    }

    /// <summary>
    /// A nested Canvas needs its own GraphicRaycaster to receive clicks. RemoveRaycast does nothing
    /// if there is none.
    /// </summary>
    public override void AddRaycast()
    {
        gameObject.AddComponent<GraphicRaycaster>();
    }

    public override void RemoveRaycast()
    {
        var raycaster = transform.GetComponent<GraphicRaycaster>();
        if (raycaster != null)
        {
            DestroyImmediate(raycaster);
        }
    }
}
