/*
 * Shows a notice page whose message is set from outside, then sends the player to the shop. The
 * constructor marks the page as fixed and hiding other pages, and sets the prefab path. Awake
 * finds each child by its path, wires the buttons and fills the OK label from localized text. The
 * close button only closes the page. The OK button and the mask both close it, show UIShopWindow,
 * set its enter type to 2 and refresh it.
 */
using DG.Tweening;
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;

public class UINoDiamondNoticeWindow : MUJIUIPage
{
    Text _InfoTxt;

    public UINoDiamondNoticeWindow()
        : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UINoDiamondNoticeWindow";
    }

    public override void Awake(GameObject go)
    {
        //退出按钮
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoDiamondNoticeWindow>();
        });
        //确定
        transform.Find("Bg/OKBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoDiamondNoticeWindow>();
            MUJIUIPage.ShowPage<UIShopWindow>();
            // The shop window is fetched after ShowPage, and setEnterType comes before mUpdate.
            UIShopWindow window = GameManage.Instance.GetUIWindow<UIShopWindow>();
            window.setEnterType(2);
            window.mUpdate();

        });

        _InfoTxt = transform.Find("Bg/InfoTxt").GetComponent<Text>();

        transform.Find("Bg/OKBtn/OKTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("ok");

        //mask
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoDiamondNoticeWindow>();
            MUJIUIPage.ShowPage<UIShopWindow>();
            UIShopWindow window = GameManage.Instance.GetUIWindow<UIShopWindow>();
            window.setEnterType(2);
            window.mUpdate();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public void SetInfoText(string info)
    {
        // _InfoTxt stays null until Awake has cached it.
        _InfoTxt.text = info;
    }
}
