/*
 * Handles a tap on a shop entry and picks the action from its item code. P1 plays a rewarded video
 * for one diamond, and P2 and P3 spend _cost diamonds to turn on double reward or double build. G
 * codes trade _cost diamonds for _reward coins, and D codes buy one of six diamond packs through
 * the SDK manager. A code that matches none of these does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

public class ShopOnClick : MonoBehaviour
{
    public string _itemCode;
    public int _cost;
    public int _reward;
    // Use this for initialization
    void Start()
    {
        // OnClick is wired to both the Button and a second touch component on the same object, so
        // either input path runs the same handler.
        Button _button = GetComponent<Button>();
        _button.onClick.AddListener(OnClick);
        _button.GetComponent<UISamsungTouch>().SetTouchCallback(()=> { OnClick(); });
    }

    void OnClick()
    {
        if (_itemCode == "P1")
        {
            // The diamond is added only when the video callback reports true, and the effect plays
            // from this entry's position.
            Singleton<GameSdkManage>.Instance.PlayVid(delegate(bool result) {
                if (result)
                {
                    Debug.Log("Video is finished in AddDiamond 1!!!!!!!");
                    Singleton<GameData>.Instance.AddDiamond(1);
                    Singleton<GameManage>.Instance.PlayAddDiamondEffect(this.transform.position);
                }
                else
                {
                    Debug.Log("Video is Not finished in AddDiamond 1!!!!!!!");
                }
            });
        }
        else if(_itemCode == "P2")
        {
            // Each diamond purchase checks the balance first. When the balance is short, it opens
            // the no-diamond notice with the localized lackofDiamondsText message instead.
            if (Singleton<GameData>.Instance.UserDiamond >= _cost)
            {
                Singleton<GameData>.Instance.DoubleReward = true;
                Singleton<GameData>.Instance.UseDiamond(_cost);
            }
            else
            {
                MUJIUIPage.ShowPage<UINoDiamondNoticeWindow>();
                UINoDiamondNoticeWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UINoDiamondNoticeWindow>();
                uiWin.SetInfoText(GameBaseData.GetStringByKey("lackofDiamondsText"));
            }
        }
        else if (_itemCode == "P3")
        {
            if (Singleton<GameData>.Instance.UserDiamond >= _cost)
            {
                Singleton<GameData>.Instance.DoubleBuild = true;
                Singleton<GameData>.Instance.UseDiamond(_cost);
            }
            else
            {
                MUJIUIPage.ShowPage<UINoDiamondNoticeWindow>();
                UINoDiamondNoticeWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UINoDiamondNoticeWindow>();
                uiWin.SetInfoText(GameBaseData.GetStringByKey("lackofDiamondsText"));
            }
        }
        else if (_itemCode.StartsWith("G"))
        {
            // For example, with _cost 10 and _reward 500, a player holding 12 diamonds ends with 2
            // diamonds and 500 more coins.
            if (Singleton<GameData>.Instance.UserDiamond >= _cost)
            {
                Singleton<GameData>.Instance.UseDiamond(_cost);
                Singleton<GameData>.Instance.AddCoin(_reward);
                Singleton<GameManage>.Instance.PlayAddCoinEffect(this.transform.position, _reward);
            }
            else
            {
                MUJIUIPage.ShowPage<UINoDiamondNoticeWindow>();
                UINoDiamondNoticeWindow uiWin = Singleton<GameManage>.Instance.GetUIWindow<UINoDiamondNoticeWindow>();
                uiWin.SetInfoText(GameBaseData.GetStringByKey("lackofDiamondsText"));
            }            
        }
        else if(_itemCode.StartsWith("D"))
        {
            // The last character picks the pack tier passed to BuyDiamond, so D3 calls
            // BuyDiamond(3, _reward, position). Endings other than 1 to 6 do nothing.
            if (_itemCode.EndsWith("1"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond( 1,_reward,this.transform.position);
            }
            else if (_itemCode.EndsWith("2"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond( 2,_reward, this.transform.position);
            }
            else if (_itemCode.EndsWith("3"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond( 3,_reward, this.transform.position);
            }
            else if (_itemCode.EndsWith("4"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond( 4,_reward, this.transform.position);
            }
            else if (_itemCode.EndsWith("5"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond(5, _reward, this.transform.position);
            }
            else if (_itemCode.EndsWith("6"))
            {
                Singleton<GameSdkManage>.Instance.BuyDiamond( 6, _reward, this.transform.position);
            }
        }        
    }
}
