/*
 * Popup that confirms the purchase of one land tile. RefreshInfo must be called with the target
 * LandFrame before the buy button is pressed; it stores the frame, copies its LandPrice and shows
 * that price. Buying charges the price through UseCoin. Once paid, it marks the frame owned,
 * registers it with LandData by key, checks the neighbouring tiles and saves the land data.
 */
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBuyLandWindow : MUJIUIPage {
    private LandFrame _landFrame;
    private int _price;

    private Text _priceTxt;
    public UIBuyLandWindow()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIBuyLandWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIBuyLandWindow>();
        });
        transform.Find("Bg/BuyBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            // If UseCoin returns true, the ownership steps run here and the page closes. If it
            // returns false, the page closes at once. The callback given to UseCoin ignores ispay
            // and runs the same ownership steps whenever it is invoked, but it does not close any
            // page.
            if (GameData.Instance.UseCoin(_price, (bool ispay) =>
            {
                _landFrame.SetOwned();
                LandData.Instance.AddOwnLandItem(_landFrame.key, _landFrame);
                // The frame is marked owned and added to LandData before the neighbour check runs,
                // and saving comes last, after the new tile is registered.
                _landFrame.CheckNerghborSelling();
                GameData.Instance.SaveUserLandData();
            }))
            {
                _landFrame.SetOwned();
                LandData.Instance.AddOwnLandItem(_landFrame.key, _landFrame);
                _landFrame.CheckNerghborSelling();
                GameData.Instance.SaveUserLandData();
                MUJIUIPage.ClosePage<UIBuyLandWindow>();
            }
            else
            {
                MUJIUIPage.ClosePage<UIBuyLandWindow>();
                return;
            }

        });
        // Cached once in Awake so that RefreshInfo can update the price text each time the window
        // is reused.
        _priceTxt = transform.Find("Bg/BuyBtn/CoinCountTxt").GetComponent<Text>();
        transform.Find("Bg/DesTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("purchaseLandText");
        transform.Find("Bg/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("notice");
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIBuyLandWindow>();
        });
        go.AddComponent<UIWindowOpenAnimation>();
    }

    public override void Refresh()
    {
        base.Refresh();
        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }

    public void RefreshInfo(LandFrame landFrame)
    {
        _landFrame = landFrame;
        _price = _landFrame.LandPrice;
        _priceTxt.text = _price.ToString();
    }
}
