// Stand-in for the game's SDK bridge: rewarded videos (ads), the app-store rating page, in-app billing (diamond packs)
// and TalkingData analytics. Those services are not rebuilt here: no video is ever ready (a video answers "not watched"),
// a diamond pack answers unpaid unless a test has set PurchasesPaid, and the rating and analytics calls only log.
using System;
using UnityEngine;

public class GameSdkManage : Singleton<GameSdkManage>
{
    public delegate void OnVideoStateChangeEvent(bool ready);
    public OnVideoStateChangeEvent OnVideoStateChange;

    //测试用：为 true 时购买钻石视为已付款
    public bool PurchasesPaid = false;

    //没有广告视频
    public bool VidReady
    {
        get { return false; }
    }

    public void RequestVid()
    {
        Debug.Log("GameSdkManage.RequestVid: no video");
    }

    public void PlayVid(Action<bool> callback)
    {
        Debug.Log("GameSdkManage.PlayVid: no video, not watched");
        callback(false);
    }

    public void BuyDiamond(int index, int reward, Vector3 pos)
    {
        if (!PurchasesPaid)
        {
            Debug.Log("GameSdkManage.BuyDiamond(" + index + "): unpaid");
            return;
        }
        Debug.Log("GameSdkManage.BuyDiamond(" + index + "): paid, +" + reward);
        Singleton<GameData>.Instance.AddDiamond(reward);
        Singleton<GameManage>.Instance.PlayAddDiamondEffect(pos);
    }

    public void RateUsOnGP(string from)
    {
        Debug.Log("GameSdkManage.RateUsOnGP(" + from + ")");
    }

    public void TDbeginGuide(int step)
    {
        Debug.Log("GameSdkManage.TDbeginGuide(" + step + ")");
    }

    public void TDfinishGuide(int step)
    {
        Debug.Log("GameSdkManage.TDfinishGuide(" + step + ")");
    }

    public void TDsetMission(int grade)
    {
        Debug.Log("GameSdkManage.TDsetMission(" + grade + ")");
    }
}
