/*
 * Popup that shows a FruitOBJ's detail, either its building countdown or its production state. It
 * includes an evolution strip of ten stage icons, along with harvest, sell and speed-up actions.
 * Awake finds the widgets once and wires every button; RefreshInfo then binds a fruit object,
 * subscribes to its production and build countdown events, and draws everything. The two countdown
 * handlers update the timer texts, and when a countdown reaches zero they call updataUI(false) to
 * switch panels. The close, mask and confirmed-sell paths each close the page and unsubscribe both
 * events, so the handlers stop receiving ticks for a fruit no longer shown.
 */
using ZalvaLor.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFruitDetailWindow : MUJIUIPage
{
    /// <summary>
    /// Set by RefreshInfo; every handler wired in Awake reads it, so RefreshInfo must run before
    /// any button is pressed.
    /// </summary>
    private FruitOBJ _FOBJ;
    private Text _produceTxt;
    private Text _productivityTxt;
    private Text _productTimeTxt;
    private Text _buildProductivityTxt;
    private Text _buildTimeTxt;
    private Transform _productPanel;
    private Transform _buildingPanel;

    private UICommonList _uiFruitBarList;
    private Button _HarvestBtn;
    private Button _productFastByDiamondBtn;
    private Button _productFastByVidBtn;
    private Button _buildFastByDiamondBtn;
    private Button _buildFastByVidBtn;

    /// <summary>
    /// Stage slots in level order: entry i stands for level i+1.
    /// </summary>
    private List<Transform> _fruitBar = new List<Transform>();
    public UIFruitDetailWindow() : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIFruitDetailWindow";
    }

    public override void Awake(GameObject go)
    {
        // The page is closed first and both countdown events are then removed, matching the +=
        // done in RefreshInfo.
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIFruitDetailWindow>();
            _FOBJ.OnProductProcessChange -= onProductProcessChange;
            _FOBJ.OnBuildProcessChange -= onBuildProcessChange;
            
        });

        // Opens the selling window with the fruit's price and a confirm callback; only on
        // confirmation is the fruit sold, its events removed and both windows closed.
        transform.Find("DeleteBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowPage<UISellingWindow>();
            UISellingWindow uisellingWindow = GameManage.Instance.GetUIWindow<UISellingWindow>();
            uisellingWindow.SetSellingCallback(_FOBJ.GetSellingPrice(), () =>
            {
                _FOBJ.Selling();
                _FOBJ.OnProductProcessChange -= onProductProcessChange;
                _FOBJ.OnBuildProcessChange -= onBuildProcessChange;
                ClosePage<UIFruitDetailWindow>();
                ClosePage<UISellingWindow>();
            });
        });

        // Tapping the backdrop behaves the same as the close button.
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIFruitDetailWindow>();
            _FOBJ.OnProductProcessChange -= onProductProcessChange;
            _FOBJ.OnBuildProcessChange -= onBuildProcessChange;
        });

        _productPanel = transform.Find("FruitDetail/Bg/ProductPanel");
        _buildingPanel = transform.Find("FruitDetail/Bg/BuildingPanel");
        //get component
        _produceTxt = _productPanel.Find("ProduceTxt").GetComponent<Text>();
        _productivityTxt = _productPanel.Find("ProductivityTxt").GetComponent<Text>();
        _productTimeTxt = _productPanel.Find("ProductTimeTxt").GetComponent<Text>();
        _buildProductivityTxt = _buildingPanel.Find("ProductivityTxt").GetComponent<Text>();
        _buildTimeTxt = _buildingPanel.Find("BuildingTimeTxt").GetComponent<Text>();

        _HarvestBtn = _productPanel.Find("HarvestBtn").GetComponent<Button>();
        _HarvestBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("harvest");
        _productFastByDiamondBtn = _productPanel.Find("FastByDiamondBtn").GetComponent<Button>();
        _productFastByDiamondBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("complete");
        _productFastByVidBtn = _productPanel.Find("FastByVidBtn").GetComponent<Button>();
        _productFastByVidBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("speedup");

        _buildFastByDiamondBtn = _buildingPanel.Find("FastByDiamondBtn").GetComponent<Button>();
        _buildFastByDiamondBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("complete");
        _buildFastByVidBtn = _buildingPanel.Find("FastByVidBtn").GetComponent<Button>();
        _buildFastByVidBtn.transform.Find("TitleTxt").GetComponent<Text>().text =
            GameBaseData.GetStringByKey("speedup");
        _uiFruitBarList = _productPanel.Find("FruitBar").GetComponent<UICommonList>();
        // Ten slots are built once and reused by every RefreshInfo, which only changes their
        // sprites, scale and lock state.
        for (int i = 0; i < 10; i++)
        {
            Transform item = _uiFruitBarList.CreateItem(i);
            _fruitBar.Add(item);
        }
        _HarvestBtn.onClick.AddListener(() =>
        {
            // RewardAll's result gates the whole harvest; on failure nothing changes.
            if (_FOBJ.RewardAll())
            {
                // Both video buttons are disabled again; they return only once a countdown drops
                // under 300 seconds.
                _productFastByVidBtn.interactable = false;
                _buildFastByVidBtn.interactable = false;
                //生产另外一个产品
                _FOBJ.ReProduct("");
                // Redraws with the countdown re-read, then saves the fruit data.
                updataUI(true);
                GameData.Instance.SaveUserFruitOBJData();
            }
        });

        _productFastByDiamondBtn.onClick.AddListener(() =>
        {
            //使用钻石加速
            if (GameData.Instance.UseDiamond(_FOBJ.CurSpeedUPDiamond))
            {
                // Costs CurSpeedUPDiamond, the same number shown on the button; on success the
                // full remaining time is skipped, and when the redraw sees zero it switches panels
                // through updataUI(false).
                _FOBJ.FastProduction(_FOBJ.ProductionFinishTime - TimeHelper.GetTotalSecond());
                onProductProcessChange(_FOBJ.ProductionFinishTime - TimeHelper.GetTotalSecond());
            }
        });

        _productFastByVidBtn.onClick.AddListener(() =>
        {
            // A finished video skips a fixed 300 seconds; the redraw at the end of the click runs
            // at once, independent of the video result.
            GameSdkManage.Instance.PlayVid((result) =>
            {
                if (result)
                {
                    Debug.Log("Video is finished in _productFastByVidBtn!!!!!!!");
                    _FOBJ.FastProduction(300);
                    onProductProcessChange(_FOBJ.ProductionFinishTime - TimeHelper.GetTotalSecond());
                }
                else
                {
                    Debug.Log("Video is Not finished in _productFastByVidBtn!!!!!!!");
                }
            });
            onProductProcessChange(_FOBJ.ProductionFinishTime - TimeHelper.GetTotalSecond());
        });


        _buildFastByDiamondBtn.onClick.AddListener(() =>
        {
            //使用钻石加速
            if (GameData.Instance.UseDiamond(_FOBJ.CurSpeedUPDiamond))
            {
                // Same pattern as the production speed-ups, applied to BuildFinishedTime and the
                // build countdown.
                _FOBJ.FastBuilding(_FOBJ.BuildFinishedTime - TimeHelper.GetTotalSecond());
                onBuildProcessChange(_FOBJ.BuildFinishedTime - TimeHelper.GetTotalSecond());
            }
        });
        _buildFastByVidBtn.onClick.AddListener(() =>
        {
            GameSdkManage.Instance.PlayVid((result) =>
            {
                if (result)
                {
                    Debug.Log("Video is finished in _buildFastByVidBtn!!!!!!!");
                    _FOBJ.FastBuilding(300);
                    onBuildProcessChange(_FOBJ.BuildFinishedTime - TimeHelper.GetTotalSecond());
                }
                else
                {
                    Debug.Log("Video is Not finished in _buildFastByVidBtn!!!!!!!");
                }
            });
            onBuildProcessChange(_FOBJ.BuildFinishedTime - TimeHelper.GetTotalSecond());
        });


        // Added once here; RefreshInfo fetches it and plays it on every show.
        go.AddComponent<UIWindowOpenAnimation>();
    }



    /// <summary>
    /// Called only when the build countdown is under 300 seconds; until then the video button stays
    /// in the disabled state set by RefreshInfo or the harvest handler.
    /// </summary>
    private void onBuildFastChange()
    {
        _buildFastByVidBtn.interactable = GameSdkManage.Instance.VidReady;
    }
    /// <summary>
    /// Production counterpart of onBuildFastChange, called only under 300 remaining seconds.
    /// </summary>
    private void onProductFastChange()
    {

        _productFastByVidBtn.interactable = GameSdkManage.Instance.VidReady;
    }

    public override void Refresh()
    {
      
        base.Refresh();
    }

    public void RefreshInfo(FruitOBJ fobj)
    {
        _FOBJ = fobj;
        fobj.OnProductProcessChange += onProductProcessChange;
        fobj.OnBuildProcessChange += onBuildProcessChange;
        _productFastByVidBtn.interactable = false;
        _buildFastByVidBtn.interactable = false;

        // Stays 0 unless one of the two OccupiedLand branches matches the fruit's level; it feeds
        // the scroll position below.
        int curLevelNum = 0;
        for (int i = 0; i < _fruitBar.Count; i++)
        {
            // Stage sprites follow Products/<ProductName>_P_<stage>, e.g. stage 3 loads
            // Products/<ProductName>_P_3.
            string path = "Products/" + fobj.ProductName + "_P_" + (i + 1);
            _fruitBar[i].Find("Fruit_P_Icon").GetComponent<Image>().sprite =
                GameManage.Instance.LoadSpriteByPrefabs(path);
            _fruitBar[i].Find("Fruit_P_Icon").GetComponent<Image>().SetNativeSize();
            // Layout depends on OccupiedLand. With 1, icons sit at 0.85 scale, the current level
            // at 1.2 and the lock at y -60; with 2, at 0.75 and 1 with the lock at y -20. Other
            // values leave scale and lock position unchanged.
            if (fobj.OccupiedLand == 1)
            {
                _fruitBar[i].Find("Fruit_P_Icon").localScale = new Vector3(0.85f, 0.85f, 0.85f);
                if (fobj.Level == i + 1)
                {
                    _fruitBar[i].Find("Fruit_P_Icon").localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    curLevelNum = fobj.Level;
                }

                _fruitBar[i].Find("Lock").localPosition = new Vector3(0, -60, 0);
            }
            else if (fobj.OccupiedLand == 2)
            {
                _fruitBar[i].Find("Fruit_P_Icon").localScale = new Vector3(0.75f, 0.75f, 1f);
                if (fobj.Level == i + 1)
                {
                    _fruitBar[i].Find("Fruit_P_Icon").localScale = new Vector3(1f, 1f, 1f);
                    curLevelNum = fobj.Level;
                }

                _fruitBar[i].Find("Lock").localPosition = new Vector3(0, -20, 0);
            }

            // A stage counts as unlocked when the achievement keyed <Name>_<stage> is finished;
            // unfinished stages get the grey material and the lock icon.
            string evo_index = fobj.Name + "_" + (i + 1);
            bool finished = GameData.Instance.CheckUserAchievementFinish(evo_index);
            if (finished)
            {
                _fruitBar[i].Find("Fruit_P_Icon").GetComponent<Image>().material = null;
                _fruitBar[i].Find("Lock").gameObject.SetActive(false);
            }
            else
            {
                _fruitBar[i].Find("Fruit_P_Icon").GetComponent<Image>().material =
                    GameManage.Instance.BlackGaryMaterial;
                _fruitBar[i].Find("Lock").gameObject.SetActive(true);
            }
        }

        // Scrolls toward the current stage at 230 units per slot over 2110: level 1 gives 0, level
        // 5 gives 920/2110 ≈ 0.436, and curLevelNum 0 gives a negative value.
        float normalizedPos = (curLevelNum * 230 - 230) / 2110f;
        _productPanel.Find("FruitBar").GetComponent<ScrollRect>().horizontalNormalizedPosition = normalizedPos;

        // true lets updataUI call the matching countdown handler itself, so the timer text is
        // filled right away.
        updataUI(true);

        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }

    private void onProductProcessChange(int dt)
    {
        // updataUI(false) switches panels without calling this handler again, which could
        // otherwise recurse while the remaining time stays at or below zero.
        if (dt <= 0)
        {
            updataUI(false);
            return;
        }

        // Shows current/max, e.g. 3 of 10 reads "3/10", refreshed on each tick.
        _produceTxt.text = _FOBJ.CurFruitAmount.ToString() + "/" + _FOBJ.MaxFruitAmount.ToString();

        _productTimeTxt.text = TimeHelper.GetGameTimeStr(dt);
        _productPanel.Find("FastByDiamondBtn/DiamondCountTxt")
            .GetComponent<Text>().text = _FOBJ.CurSpeedUPDiamond.ToString();
        if (dt < 300)
        {
            onProductFastChange();
        }
    }

    /// <summary>
    /// Build-countdown counterpart of onProductProcessChange, writing to the building panel.
    /// </summary>
    private void onBuildProcessChange(int dt)
    {
        if (dt <= 0)
        {
            updataUI(false);
            return;
        }

        _buildTimeTxt.text = TimeHelper.GetGameTimeStr(dt);
        _buildingPanel.Find("FastByDiamondBtn/DiamondCountTxt")
            .GetComponent<Text>().text = _FOBJ.CurSpeedUPDiamond.ToString();
        if (dt < 300)
        {
            onBuildFastChange();
        }
    }

    /// <summary>
    /// Redraws title, level and rate, then picks the building or product panel from
    /// IsBuildFinished; isTrigger decides whether the countdown handler fills the timer
    /// immediately.
    /// </summary>
    private void updataUI(bool isTrigger)
    {
        transform.Find("FruitDetail/FruitDetailTitle")
            .GetComponent<Text>().text = GameBaseData.GetStringByKey(_FOBJ.ProductName);
        transform.Find("FruitDetail/FruitDetailTitleLevel")
            .GetComponent<Text>().text = GameBaseData.GetStringByKey("level") + " " + _FOBJ.Level.ToString();

        // Reads "1 <name> / <PerSecond> <sec>", so PerSecond is shown as seconds per fruit; the
        // building panel copies the same text.
        _productivityTxt.text = "1 " + GameBaseData.GetStringByKey(_FOBJ.ProductName)
                                     + " / " + _FOBJ.PerSecond + " " + GameBaseData.GetStringByKey("sec");
        _buildProductivityTxt.text = _productivityTxt.text;

        if (_FOBJ.IsBuildFinished)
        {

            _buildingPanel.gameObject.SetActive(false);
            _productPanel.gameObject.SetActive(true);

            // Below capacity the timer and speed-ups show; at capacity the timer hides and only
            // Harvest is offered.
            if (_FOBJ.CurFruitAmount < _FOBJ.MaxFruitAmount)
            {

                _productTimeTxt.gameObject.SetActive(true);
                if (isTrigger)
                {
                    if (!_FOBJ.CantAutoProduct)
                    {
                        onProductProcessChange(_FOBJ.ProductionFinishTime - TimeHelper.GetTotalSecond());
                    }
                    else
                    {
                        // When CantAutoProduct is set, the timer shows PerSecond × MaxFruitAmount
                        // instead of the real remaining time, e.g. 30 × 10 = 300 seconds.
                        onProductProcessChange(_FOBJ.PerSecond * _FOBJ.MaxFruitAmount);
                    }
                }
                _HarvestBtn.gameObject.SetActive(false);
                _productFastByDiamondBtn.gameObject.SetActive(true);
                _productFastByVidBtn.gameObject.SetActive(true);

                // Plays on every redraw in this state, including redraws caused by a finished
                // countdown.
                SoundManage.Instance.PlaySound("fruit_preducing_sfx");
            }
            else
            {

                _productTimeTxt.gameObject.SetActive(false);
                _produceTxt.text = _FOBJ.CurFruitAmount.ToString() + "/" + _FOBJ.MaxFruitAmount.ToString();
                _HarvestBtn.gameObject.SetActive(true);
                _productFastByDiamondBtn.gameObject.SetActive(false);
                _productFastByVidBtn.gameObject.SetActive(false);
            }
        }
        else
        {

            _buildingPanel.gameObject.SetActive(true);
            _productPanel.gameObject.SetActive(false);

            SoundManage.Instance.PlaySound("fruit_preducing_sfx");

            //set icon
            string path = "Products/" + _FOBJ.ProductName;
            // Uses the base product sprite, without the stage suffix used in the strip.
            _buildingPanel.Find("Logo/FruitIcon").GetComponent<Image>().sprite =
                GameManage.Instance.LoadSpriteByPrefabs(path);
            _buildingPanel.Find("Logo/FruitIcon").GetComponent<Image>().SetNativeSize();

            if (isTrigger)
            {
                // Only with isTrigger is the build timer drawn at once; otherwise the text waits
                // for the next build event.
                onBuildProcessChange(_FOBJ.BuildFinishedTime - TimeHelper.GetTotalSecond());
            }
        }
    }
}
