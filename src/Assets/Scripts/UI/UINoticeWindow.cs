/*
 * Shows a notice page with a message that callers set through SetInfoText. Awake finds children by
 * path, fills the OK label from localized text and makes the close button, OK button and mask each
 * close the page. None of them opens another page.
 */
using DG.Tweening;
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;

public class UINoticeWindow : MUJIUIPage
{
    Text _InfoTxt;

    public UINoticeWindow()
        : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UINoticeWindow";
    }

    public override void Awake(GameObject go)
    {
        //退出按钮
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoticeWindow>();
        });
        //确定
        transform.Find("Bg/OKBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoticeWindow>();
        });

        // SetInfoText depends on this cached reference.
        _InfoTxt = transform.Find("Bg/InfoTxt").GetComponent<Text>();

        transform.Find("Bg/OKBtn/OKTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("ok");

        //mask
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UINoticeWindow>();
        });
    }

    public override void Refresh()
    {
        base.Refresh();
    }

    public void SetInfoText(string info)
    {
        // Calling this before Awake fails, because _InfoTxt is still unset.
        _InfoTxt.text = info;
    }
}
