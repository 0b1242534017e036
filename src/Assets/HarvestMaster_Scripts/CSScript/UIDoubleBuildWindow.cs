/*
 * Popup offering a build-doubling bonus, paid for with 10 diamonds or by watching a video. Both
 * paths end by setting GameData.Instance.DoubleBuild to true. The video button's interactable
 * state starts from VidReady and then follows OnVideoStateChange, which the page subscribes to in
 * Awake.
 */
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDoubleBuildWindow : MUJIUIPage {
    public UIDoubleBuildWindow()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIDoubleBuildWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDoubleBuildWindow>();
        });
        transform.Find("DoubleBuildBg/Title").GetComponent<Text>().text = GameBaseData.GetStringByKey("upgradeseeds");
        transform.Find("DoubleBuildBg/DesTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("doubleseedsText1");
        transform.Find("DoubleBuildBg/ProductivityTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("doubleseedsText2");
        transform.Find("DoubleBuildBg/DoubleBuildByVidBtn/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("free");
        transform.Find("DoubleBuildBg/DoubleBuildByDiamondBtn/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("get");
        transform.Find("DoubleBuildBg/DoubleBuildByDiamondBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The page closes only when the 10-diamond spend succeeds; otherwise it stays open so
            // the player can choose the video instead.
            if (GameData.Instance.UseDiamond(10))
            {
                GameData.Instance.DoubleBuild = true;
                MUJIUIPage.ClosePage<UIDoubleBuildWindow>();
            }
            
        });
        transform.Find("DoubleBuildBg/DoubleBuildByVidBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The page closes right after the video starts, without waiting for it. The result
            // arrives later in this callback, which sets DoubleBuild only when the video reports
            // finished; an unfinished video only logs.
            GameSdkManage.Instance.PlayVid((bool result) =>
            {
                if (result)
                {
                    Debug.Log("Video is finished in DoubleBuildByVidBtn!!!!!!!");
                    GameData.Instance.DoubleBuild = true;
                }
                else
                {
                    Debug.Log("Video is Not finished in DoubleBuildByVidBtn!!!!!!!");
                }
            });
            MUJIUIPage.ClosePage<UIDoubleBuildWindow>();
        });
        
        // The button's starting state comes from VidReady, because the handler reacts only to
        // later changes.
        this.transform.Find("DoubleBuildBg/DoubleBuildByVidBtn").GetComponent<Button>().interactable = GameSdkManage.Instance.VidReady;
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDoubleBuildWindow>();
        });

        go.AddComponent<UIWindowOpenAnimation>();
        // Subscribed once in Awake. The handler finds the button by path on each event.
        GameSdkManage.Instance.OnVideoStateChange += onVideoStateChange;
    }

    /// <summary>
    /// A true state enables the video button and a false state disables it; both branches log the
    /// new state.
    /// </summary>
    private void onVideoStateChange(bool result)
    {
        if (result)
        {
            Debug.Log("onVideoStateChange" + result);
            this.transform.Find("DoubleBuildBg/DoubleBuildByVidBtn").GetComponent<Button>().interactable = true;
        }
        else
        {
            Debug.Log("onVideoStateChange" + result);
            this.transform.Find("DoubleBuildBg/DoubleBuildByVidBtn").GetComponent<Button>().interactable = false;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }
}
