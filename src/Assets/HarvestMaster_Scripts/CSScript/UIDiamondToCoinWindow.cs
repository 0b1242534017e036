/*
 * Fixed page that offers diamonds in place of missing coins. RefreshInfo stores the caller's
 * callback and converts a coin amount into a diamond count. OK spends those diamonds, then calls
 * UseCoin with the current coin balance and a null callback, reports true to the stored callback,
 * and closes the page. The close button, the mask, or a failed diamond spend close the page
 * without invoking the callback.
 */
using System;
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDiamondToCoinWindow : MUJIUIPage {
    private Text _Diamond;
    private Action<bool> _callback;
    private int _NeedDiamond;
    public UIDiamondToCoinWindow()
        : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UIDiamondToCoinWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDiamondToCoinWindow>();
        });
        transform.Find("Bg/OKBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GameData.Instance.UseDiamond(_NeedDiamond))
            {
                GameData.Instance.UseCoin(GameData.Instance.UserCoin, null);
                if (_callback != null)
                {
                    _callback(true);
                }
            }
            MUJIUIPage.ClosePage<UIDiamondToCoinWindow>();
        });

        transform.Find("Bg/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("notice");
        transform.Find("Bg/InfoTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("lackofCoins");
        transform.Find("Bg/DesTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("lackofCoinsText");
        _Diamond = transform.Find("Bg/OKBtn/DiamondCountTxt").GetComponent<Text>();
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIDiamondToCoinWindow>();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public void RefreshInfo(int coinNum, Action<bool> callback)
    {
        _callback = callback;
        // The count is rounded up, so a partial diamond costs a whole one. With 250 coins and a
        // PerDiamondCoin of 100, 2.5 becomes 3; 0 coins gives 0.
        _NeedDiamond = (int)Math.Ceiling((double)coinNum / GameBaseData.PerDiamondCoin);
        _Diamond.text = _NeedDiamond.ToString();
    }

}
