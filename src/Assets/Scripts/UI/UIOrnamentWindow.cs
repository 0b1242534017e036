/*
 * Popup page showing one ornament's picture, title and description, with close, mask and sell
 * actions. RefreshInfo stores the ornament and fills the view, and the sell button opens the
 * selling confirmation with a callback that sells the ornament and closes both pages.
 */
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIOrnamentWindow : MUJIUIPage
{
    private OrnamentOBJ _FOBJ; /* 物品对象 */
    private Text _ornamentTitleTxt;
    private Text _ornamentDesTxt;
    private Image _ornamentImg;

    public UIOrnamentWindow() : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIOrnamentWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIOrnamentWindow>();
        });
        transform.Find("DeleteBtn").GetComponent<Button>().onClick.AddListener(() => {
            ShowPage<UISellingWindow>();
            UISellingWindow SWD = Singleton<GameManage>.Instance.GetUIWindow<UISellingWindow>();
            // _FOBJ is read when the button is clicked, so RefreshInfo must already have run.
            SWD.SetSellingCallback(_FOBJ.GetSellingPrice(), () =>
            {
                _FOBJ.Selling();
                ClosePage<UIOrnamentWindow>();
                ClosePage<UISellingWindow>();
            });
        });
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => { ClosePage<UIOrnamentWindow>(); });

        _ornamentTitleTxt = transform.Find("OrnamentDetail/OrnamentTitle").GetComponent<Text>();
        _ornamentImg = transform.Find("OrnamentDetail/Bg/OrnamentImg").GetComponent<Image>();
        _ornamentDesTxt = transform.Find("OrnamentDetail/Bg/Des").GetComponent<Text>();
		
		//通过代码的形式加载窗口动画脚本
        go.AddComponent<UIWindowOpenAnimation>();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Relies on the animation component that Awake added to the page's object.
        this.transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }

    public void RefreshInfo(OrnamentOBJ oobj)
    {
        _FOBJ = oobj;
        string path = "Products/" + _FOBJ.Name;
        // "Windmill_O" is the one name whose sprite path takes an extra "_1" suffix.
        if (_FOBJ.Name == "Windmill_O")
        {
            path = "Products/" + _FOBJ.Name + "_1";
        }
        _ornamentImg.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _ornamentImg.SetNativeSize();
        // The description uses the name plus "_D" as its string key, and the title uses the plain
        // name.
        _ornamentDesTxt.text = GameBaseData.GetStringByKey(_FOBJ.Name + "_D");
        _ornamentTitleTxt.text = GameBaseData.GetStringByKey(_FOBJ.Name);
    }
}
