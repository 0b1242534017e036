/*
 * Fixed page that hides other pages and asks the player to rate the game; the rate button closes
 * the page and then calls the SDK manager's rating method with the "PopupRateUs" tag, while the
 * mask only closes it.
 */
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIRateUsWindow : MUJIUIPage
{
    public UIRateUsWindow() : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UIRateUsWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("Bg/RateUsBtn").GetComponent<Button>().onClick.AddListener(() => {

            Debug.Log("RateUsBtn is clicked");
            ClosePage<UIRateUsWindow>();
            Singleton<GameSdkManage>.Instance.RateUsOnGP("PopupRateUs");

        });

        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => { ClosePage<UIRateUsWindow>(); });
		
        //通过代码的形式加载窗口动画脚本
        go.AddComponent<UIWindowOpenAnimation>();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Plays the open animation added in Awake each time the page is refreshed.
        this.transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }
}
