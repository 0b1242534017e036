/*
 * Fixed confirmation page for selling an object: Awake fills the localized texts once,
 * SetSellingCallback shows the price and stores the action, and the OK button runs that action.
 */
using ZalvaLor.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISellingWindow : MUJIUIPage
{
    private Text _InfoTxt;
    private Text _DesTxt;
    private Text _priceTxt;

    /// <summary>
    /// Replaced on each SetSellingCallback call; the OK button invokes it without a null check and
    /// does not close the page, so the callback has to close it, as both selling callers do.
    /// </summary>
    private Action _sellingCB;

    public UISellingWindow() : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UISellingWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UISellingWindow>();
        });
        transform.Find("Bg/OKBtn").GetComponent<Button>().onClick.AddListener(() => {
            _sellingCB();
        });
        _priceTxt = transform.Find("Bg/OKBtn/CoinCountTxt").GetComponent<Text>();
        // Localized once here, not on each refresh.
        transform.Find("Bg/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("notice");
        transform.Find("Bg/InfoTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("sell");
        transform.Find("Bg/DesTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("sellText");
        transform.Find("Bg/OKBtn/SellTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("sell");

        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => { ClosePage<UISellingWindow>(); });
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public void SetSellingCallback(int price, Action callback)
    {
        // For a price of 30 the button reads "+ 30", with a space, unlike the order card's price
        // text.
        _priceTxt.text = "+ " + price;
        _sellingCB = callback;
    }
}
