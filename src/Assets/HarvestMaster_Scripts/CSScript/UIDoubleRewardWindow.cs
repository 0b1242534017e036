/*
 * Popup offering a harvest-doubling bonus, paid for with 10 diamonds or by watching a video. Both
 * paths end by setting GameData.Instance.DoubleReward to true. The video button's interactable
 * state starts from VidReady and then follows OnVideoStateChange, subscribed in Awake. The close
 * button and the mask close the page without granting anything.
 */
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDoubleRewardWindow : MUJIUIPage {
    public UIDoubleRewardWindow()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIDoubleRewardWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDoubleRewardWindow>();
        });
        transform.Find("DoubleRewardBg/Title").GetComponent<Text>().text = GameBaseData.GetStringByKey("upgradeharvest");
        transform.Find("DoubleRewardBg/DesTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("doubleharvestText1");
        transform.Find("DoubleRewardBg/ProductivityTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("doubleharvestText2");
        transform.Find("DoubleRewardBg/DoubleRewardByVidBtn/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("free");
        transform.Find("DoubleRewardBg/DoubleRewardByDiamondBtn/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("get");
        transform.Find("DoubleRewardBg/DoubleRewardByDiamondBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The diamond button closes the page only when spending 10 diamonds succeeds; on
            // failure the window stays open.
            if (GameData.Instance.UseDiamond(10))
            {
                GameData.Instance.DoubleReward = true;
                MUJIUIPage.ClosePage<UIDoubleRewardWindow>();
            }
        });
        transform.Find("DoubleRewardBg/DoubleRewardByVidBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The page closes as soon as the video is requested. The callback runs later and sets
            // DoubleReward only on a finished video; any other result just logs.
            GameSdkManage.Instance.PlayVid((bool result) =>
            {
                if (result)
                {
                    Debug.Log("Video is finished in DoubleRewardByVidBtn!!!!!!!");
                    GameData.Instance.DoubleReward = true;
                }
                else
                {
                    Debug.Log("Video is Not finished in DoubleRewardByVidBtn!!!!!!!");
                }
            });
            MUJIUIPage.ClosePage<UIDoubleRewardWindow>();
        });
        
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDoubleRewardWindow>();
        });
        // The handler is subscribed before the initial state is read. Each later change toggles
        // the video button by looking it up again by path.
        GameSdkManage.Instance.OnVideoStateChange += onVideoStateChange;
        go.AddComponent<UIWindowOpenAnimation>();
        // The starting state is set from VidReady, because the handler covers only later changes.
        this.transform.Find("DoubleRewardBg/DoubleRewardByVidBtn").GetComponent<Button>().interactable = GameSdkManage.Instance.VidReady;
    }

    /// <summary>
    /// A true state makes the video button clickable and a false state disables it; both branches
    /// log the new state.
    /// </summary>
    private void onVideoStateChange(bool result)
    {
        if (result)
        {
            Debug.Log("onVideoStateChange" + result);
            this.transform.Find("DoubleRewardBg/DoubleRewardByVidBtn").GetComponent<Button>().interactable = true;
        }
        else
        {
            Debug.Log("onVideoStateChange" + result);
            this.transform.Find("DoubleRewardBg/DoubleRewardByVidBtn").GetComponent<Button>().interactable = false;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }
}
