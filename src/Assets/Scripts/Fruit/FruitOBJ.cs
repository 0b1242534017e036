/*
 * A fruit tree that first grows for a build time and then fills up with produce. Both phases are
 * stored as absolute finish times in seconds from TimeHelper. One coroutine per phase polls once a
 * second and passes the seconds left to onBuildProcessChange or onProductProcessChange. Those
 * handlers update the countdown label, the ready count and the diamond cost to speed up. Because
 * only finish times are saved, RefleshData can restore a tree and count the time that passed while
 * the game was closed. RewardAll harvests, ReProduct restarts the production timer, and each state
 * change is pushed to GameData.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FruitOBJ : FruitFrame
{
    public delegate void OnBuildProcessChangeEvent(int dt);

    /// <summary>
    /// Awake subscribes the tree's own handler. The coroutines invoke this delegate without a null
    /// check, so they depend on that subscription.
    /// </summary>
    public OnBuildProcessChangeEvent OnBuildProcessChange;

    public delegate void OnProductProcessChangeEvent(int dt);

    public OnProductProcessChangeEvent OnProductProcessChange;

    /// <summary>
    /// Countdown text shown while the tree grows. It is hidden once the build is finished.
    /// </summary>
    private Text _buildCoolDownLabel;

    /// <summary>
    /// Kept so that ReProduct can stop the running production loop before starting a new one, and
    /// two loops never update the same tree.
    /// </summary>
    private Coroutine _productCoroutine;

    public string ProductName => _productName;

    public int PerSecond => _perSecond;

    public int CurFruitAmount => _curFruitAmount;

    public int MaxFruitAmount => _maxFruitAmount;

    public int ProductionFinishTime => _productionFinishTime;

    public int CurSpeedUPDiamond => _curSpeedUPDiamond;

    private JsonData _fruitBaseData;
    private string _productName = string.Empty;
    private int _buildTime = 10;
    private int _price;
    private int _curFruitAmount;
    /// <summary>
    /// These defaults are replaced by readGradeData from the entry for the current level.
    /// </summary>
    private int _maxFruitAmount = 10;
    /// <summary>
    /// Used as the seconds needed for each fruit: the full production time is _maxFruitAmount *
    /// _perSecond.
    /// </summary>
    private int _perSecond = 2;
    private int _productionFinishTime;
    private int _curSpeedUPDiamond;

    private Transform _showProductPanel;
    private Image _showProductImage;
    private Text _showProductText;

    public void Awake()
    {
        base.Awake();
        _topLevel = 10;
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
    /// For a newly placed tree: it takes a fresh id, reads its base data, starts growing, then
    /// registers in GameData and records the level for achievements.
    /// </summary>
    public override void InitData()
    {
        _fruitID = Singleton<GameManage>.Instance.newFruitID();
        Debug.Log("FruitOBJ Awake With ID:" + _fruitID);
        readBaseData();
        StartBuild();
        Singleton<GameData>.Instance.AddFruitOBJData(this);
        Singleton<GameData>.Instance.UpdateUserAchievementData(this, _currentLevel);
    }

    public override void RefleshData(UserDataObj data)
    {
        _fruitID = data.GetInt("fid", 0);
        // isBuildFinished defaults to true, so a save that lacks the key resumes in production.
        _buildFinishTime = data.GetInt("buildFinishedTime", 0);
        _isBuildFinished = data.GetBool("isBuildFinished", true);
        _productionFinishTime = data.GetInt("productionFinishTime", 0);
        readBaseData();
        setFruitImage();
        refleshTime();
    }

    private void readBaseData()
    {
        _fruitBaseData = GameBaseData.GetFruitBaseDataByName(_name);
        _productName = _fruitBaseData["productName"].ToString();
        _price = (int)_fruitBaseData["price"];
        _buildTime = (int)_fruitBaseData["buildTime"];
        readGradeData();
    }

    private void readGradeData()
    {
        // The entry is indexed by level - 1, so level 1 reads the first entry; _currentLevel must
        // lie between 1 and the number of entries.
        JsonData gradeData = _fruitBaseData["gradeData"][_currentLevel - 1];
        _maxFruitAmount = (int)gradeData["reserve"];
        _perSecond = (int)gradeData["productTime"];
    }

    private void setFruitImage()
    {
        var path = "Products/" + _name + "_" + _currentLevel;
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _currentImage.SetNativeSize();
    }

    private void refleshTime()
    {
        var nowSec = TimeHelper.GetTotalSecond();
        if (!_isBuildFinished) //生长中
        {
            // The build time already passed while the game was closed. finishBuild then recomputes
            // the production finish time from _buildFinishTime, replacing the value that was
            // restored.
            if (nowSec >= _buildFinishTime)
            {
                finishBuild();
            }
            else
            {
                StartCoroutine(waitForOneSecond());
            }
        }
        else //生长完成 按存档的结束时间继续生产（关闭期间的产出也算上）
        {
            _buildCoolDownLabel.gameObject.SetActive(false);
            _productCoroutine = StartCoroutine(waitForOneSecondProduct());
        }
    }

    private void playGrowAnimation()
    {
        // The sprite starts flat and eases with OutBack to full size in 0.2 s. SetUpdate(true)
        // runs the tween on unscaled time, so it still plays when timeScale is 0.
        transform.localScale = new Vector3(0.6f, 0f, 1f);
        DOTween.Sequence().Append(
            transform.DOScale(1f, 0.2f).SetUpdate(true).SetAutoKill(true).SetEase(Ease.OutBack)).Play();
    }

    private void StartBuild()
    {
        // For example, now = 1000 and buildTime = 60 give a finish time of 1060.
        _buildFinishTime = TimeHelper.GetTotalSecond() + _buildTime;
        StartCoroutine(waitForOneSecond());
        setFruitImage();
        playGrowAnimation();
    }

    private IEnumerator waitForOneSecond()
    {
        _buildCoolDownLabel.gameObject.SetActive(true);
        while (true)
        {
            // The last value sent is zero or negative; the handler then calls finishBuild, and the
            // loop ends.
            var cooldown = _buildFinishTime - TimeHelper.GetTotalSecond();
            OnBuildProcessChange(cooldown);
            if (cooldown <= 0)
            {
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void onBuildProcessChange(int dt)
    {
        if (dt <= 0)
        {
            finishBuild();
            return;
        }

        _buildCoolDownLabel.text = TimeHelper.GetGameTimeStr(dt);
        // The cost rounds up, so each started block of PerDiamondSecond seconds costs one diamond.
        _curSpeedUPDiamond = (int)Math.Ceiling((double)dt / GameBaseData.PerDiamondSecond);
    }

    private void finishBuild()
    {
        // This guard keeps the build from finishing twice when the coroutine, refleshTime and
        // FastBuilding reach this method.
        if (_isBuildFinished)
        {
            return;
        }

        _isBuildFinished = true;
        _buildCoolDownLabel.gameObject.SetActive(false);
        playGrowAnimation();
        //长成时开始生产
        _productionFinishTime = _buildFinishTime + (_maxFruitAmount * _perSecond);
        _productCoroutine = StartCoroutine(waitForOneSecondProduct());
        Singleton<GameData>.Instance.UpdateFruitOBJData(this);
    }

    public override void ReProduct(string productName)
    {
        // Grade data is read again because Upgrade changes the level without touching the reserve
        // or timing. Then a full cycle starts from now.
        readGradeData();
        _productionFinishTime = TimeHelper.GetTotalSecond() + (_maxFruitAmount * _perSecond);
        if (_productCoroutine != null)
        {
            StopCoroutine(_productCoroutine);
        }

        _productCoroutine = StartCoroutine(waitForOneSecondProduct());
        Singleton<GameData>.Instance.UpdateFruitOBJData(this);
    }

    private IEnumerator waitForOneSecondProduct()
    {
        while (true)
        {
            var cooldown = _productionFinishTime - TimeHelper.GetTotalSecond();
            OnProductProcessChange(cooldown);
            if (cooldown <= 0)
            {
                break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void onProductProcessChange(int dt)
    {
        if (dt <= 0)
        {
            finishProduct();
            return;
        }

        // A fruit counts only after its whole interval has passed. For example, with max 10, 2 s
        // each and dt = 5, ceil(2.5) = 3 fruits remain, so 7 are ready.
        int remainingAmount = (int)Math.Ceiling((double)dt / _perSecond);
        _curFruitAmount = _maxFruitAmount - remainingAmount;
        showProductInFruit();
        _curSpeedUPDiamond = (int)Math.Ceiling((double)dt / GameBaseData.PerDiamondSecond);
    }

    private void finishProduct()
    {
        // Once the timer passes, the reserve is full. The coroutine has stopped, and only
        // ReProduct starts a new cycle.
        _curFruitAmount = _maxFruitAmount;
        showProductInFruit();
    }

    private void showProductInFruit()
    {
        if (_curFruitAmount > 0)
        {
            _showProductPanel.gameObject.SetActive(true);
            var path = "Products/" + _productName;
            _showProductImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
            _showProductImage.SetNativeSize();
            _showProductText.text = _curFruitAmount.ToString();
        }
        else
        {
            _showProductPanel.gameObject.SetActive(false);
        }
    }

    public override bool RewardAll()
    {
        if (_curFruitAmount <= 0)
        {
            return false;
        }
        // DoubleReward doubles the products credited to GameData, but the flying animation below
        // uses the count before doubling.
        int rewardFactor = 0;
        if (Singleton<GameData>.Instance.DoubleReward)
        {
            rewardFactor = 2;
        }
        else
        {
            rewardFactor = 1;
        }
        Singleton<GameData>.Instance.AddFruitProduct(_productName, _curFruitAmount * rewardFactor);
        Singleton<GameData>.Instance.SaveFruitProduct();
        // The count is saved before it is reset, so the animation gets the number harvested.
        var total = _curFruitAmount;
        _curFruitAmount = 0;
        StartCoroutine(rewardAnima(total));
        showProductInFruit();
        Singleton<GameData>.Instance.UpdateFruitOBJData(this);
        return true;
    }

    private IEnumerator rewardAnima(int count)
    {
        // Unity's integer Range leaves out the upper bound, so this gives 1 to 3. One value is
        // picked per harvest and used for every flying fruit.
        int getRangeNum = Random.Range(1, 4);
        var pname = _productName;
        var from = _showProductImage.transform.position;
        while (true)
        {
            if (count <= 0)
            {
                break;
            }

            var ffy = GameObject.Instantiate(Singleton<GameManage>.Instance.FruitFlyPrefab).transform;
            ffy.SetParent(Singleton<GameManage>.Instance.UIMainWindow.transform);
            ffy.localScale = new Vector3(1f, 1f, 1f);
            ffy.position = from;
            ffy.GetComponent<FruitFly>().StartFly(pname, getRangeNum);
            count--;
            // One fruit is spawned every 0.12 s, so 7 fruits take about 0.84 s.
            yield return new WaitForSeconds(0.12f);
        }
    }

    public override void Upgrade()
    {
        _currentLevel++;
        setFruitImage();
        playGrowAnimation();
        Singleton<SoundManage>.Instance.PlaySound("upgrade_1_sfx");
        Singleton<GameData>.Instance.UpdateFruitOBJData(this);
        Singleton<GameData>.Instance.UpdateUserAchievementData(this, _currentLevel, true);
    }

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
        Singleton<GameData>.Instance.DeleteFruitOBJData(this);
        Destroy(gameObject);
    }

    public void FastProduction(int second)
    {
        // The finish time moves earlier by second, and the handler runs at once, so the label and
        // count update without waiting for the next tick. A result at or below zero fills the
        // reserve right away.
        _productionFinishTime = _productionFinishTime - second;
        onProductProcessChange(ProductionFinishTime - TimeHelper.GetTotalSecond());
        Singleton<GameData>.Instance.UpdateFruitOBJData(this, true);
    }

    public void FastBuilding(int second)
    {
        // As with production: if the finish time drops to now or earlier, the handler calls
        // finishBuild at once, and production starts.
        _buildFinishTime = _buildFinishTime - second;
        onBuildProcessChange(BuildFinishedTime - TimeHelper.GetTotalSecond());
        Singleton<GameData>.Instance.UpdateFruitOBJData(this, true);
    }

    public void Selling()
    {
        // The value doubles with each level and is halved on sale. For example, price 10 at level
        // 3 gives 2^2 * 10 * 0.5 = 20 coins.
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

    private void PopDetail()
    {
        MUJIUIPage.ShowPage<UIFruitDetailWindow>();
        var fw = Singleton<GameManage>.Instance.GetUIWindow<UIFruitDetailWindow>();
        fw.RefreshInfo(this);
    }

    public override void ChangeToGuideTarget()
    {
        // A Canvas of its own with overrideSorting and order 2 draws the tree above other
        // elements. ResumeToGuideTarget removes it with DestroyImmediate, so the change takes
        // effect in the same frame.
        gameObject.AddComponent<Canvas>();
        GetComponent<Canvas>().overrideSorting = true;
        GetComponent<Canvas>().sortingOrder = 2;
    }

    public override void ResumeToGuideTarget()
    {
        DestroyImmediate(GetComponent<Canvas>());
    }

    public override void AddRaycast()
    {
        // A Canvas that overrides sorting needs its own GraphicRaycaster for the tree to receive
        // clicks.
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
