/*
 * Popup for a factory under construction, showing its image and remaining time. It offers two ways
 * to speed the build up: paying diamonds or watching a video. RefreshInfo binds a FactoryOBJ and
 * subscribes to its build-progress event, and close unsubscribes, so RefreshInfo must run before
 * close. Every time update goes through onBuildProcessChange, which swaps this window for the
 * processing window once no time is left.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

/// <summary>
/// 加工厂建造界面
/// </summary>
public class UIBuildingFactoryWindow : MUJIUIPage
{
    private FactoryOBJ _fobj;

    private Text _buildTimeTxt;
    private Text _factoryNameTitleTxt;
    private Image _factoryImg;
    private Button _buildFastByDiamondBtn;
    private Button _buildFastByVidBtn;

    public UIBuildingFactoryWindow()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIBuildingFactoryWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            close();
        });
        transform.Find("bgFactory/Bg/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("construction");
        _factoryNameTitleTxt = transform.Find("FactoryNameTitle").GetComponent<Text>();
        _factoryImg = transform.Find("bgFactory/Bg/FactoryImg").GetComponent<Image>();
        _buildTimeTxt = transform.Find("bgFactory/Bg/BuildingTimeTxt").GetComponent<Text>();
        _buildFastByDiamondBtn = transform.Find("bgFactory/Bg/FastByDiamondBtn").GetComponent<Button>();
        _buildFastByDiamondBtn.transform.Find("TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("complete");
        _buildFastByVidBtn = transform.Find("bgFactory/Bg/FastByVidBtn").GetComponent<Button>();
        _buildFastByVidBtn.transform.Find("TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("speedup");

        //Diamond 加速完成建造
        _buildFastByDiamondBtn.onClick.AddListener(() =>
        {
            // Diamonds are spent only if UseDiamond succeeds. The remaining seconds then go to
            // FastBuilding, and the time is checked again so the window can switch.
            if (Singleton<GameData>.Instance.UseDiamond(_fobj.CurSpeedUPDiamond))
            {
                _fobj.FastBuilding(_fobj.BuildFinishedTime-TimeHelper.GetTotalSecond());
                onBuildProcessChange(_fobj.BuildFinishedTime-TimeHelper.GetTotalSecond());
            }
        });
        //Vid 加速建造
        _buildFastByVidBtn.onClick.AddListener(() =>
        {
            Singleton<GameSdkManage>.Instance.PlayVid(delegate(bool result) {
                if (result)
                {
                    Debug.Log("Video is finished in _buildFastByVidBtn!!!!!!!");
                    // The video path passes a fixed 300 seconds.
                    _fobj.FastBuilding(300);
                    onBuildProcessChange(_fobj.BuildFinishedTime - TimeHelper.GetTotalSecond());
                }
                else
                {
                    Debug.Log("Video is Not finished in _buildFastByVidBtn!!!!!!!");
                }
            });

            // This runs right after PlayVid is called, without waiting for the video result.
            onBuildProcessChange(_fobj.BuildFinishedTime - TimeHelper.GetTotalSecond());
        });
        // RefreshInfo later turns the video button off, and it comes back only when less than 300
        // seconds remain.
        _buildFastByVidBtn.interactable = Singleton<GameSdkManage>.Instance.VidReady;


        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            close();
        });

        go.AddComponent<UIWindowOpenAnimation>();
    }

    void onBuildFastChange()
    {
        _buildFastByVidBtn.interactable = Singleton<GameSdkManage>.Instance.VidReady;
    }

    public override void Refresh()
    {
        base.Refresh();

        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
        Singleton<SoundManage>.Instance.PlaySound("fruit_preducing_sfx");
    }

    public void RefreshInfo(FactoryOBJ fobj)
    {
        _fobj = fobj;
        // close removes this handler. Calling RefreshInfo again without close would add a second
        // handler.
        _fobj.OnBuildProcessChange += onBuildProcessChange;
        _buildFastByVidBtn.interactable = false;
        //更新建造时间文本
        onBuildProcessChange(_fobj.BuildFinishedTime-TimeHelper.GetTotalSecond());

        string imgName = "Products/" + fobj.Name + "_" + fobj.Level;
        _factoryImg.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(imgName);
        _factoryImg.SetNativeSize();

        _factoryNameTitleTxt.text = GameBaseData.GetStringByKey(fobj.Name);
    }


    /// <summary>
    /// dt is the number of seconds left. For example, finish time 1000 and current time 820 give dt
    /// = 180. The time text and diamond cost update, and because dt is under 300 the video button
    /// follows VidReady.
    /// </summary>
    private void onBuildProcessChange(int dt)
    {
        // Zero or less closes this window and opens the processing window for the same factory.
        if (dt <= 0)
        {
            close();
            MUJIUIPage.ShowPage<UIProcessingFactoryWindow>();
            UIProcessingFactoryWindow processingWin = Singleton<GameManage>.Instance.GetUIWindow<UIProcessingFactoryWindow>();
            processingWin.RefreshInfo(_fobj);
        }
        else
        {
            _buildTimeTxt.text = TimeHelper.GetGameTimeStr(dt);
            _buildFastByDiamondBtn.transform.Find("DiamondCountTxt").GetComponent<Text>().text = _fobj.CurSpeedUPDiamond.ToString();

            if (dt < 300)
            {
                onBuildFastChange();
            }
        }
    }

    public void close()
    {
        // This needs _fobj set by RefreshInfo, because it unsubscribes from it.
        MUJIUIPage.ClosePage<UIBuildingFactoryWindow>();
        _fobj.OnBuildProcessChange -= onBuildProcessChange;
    }

}
