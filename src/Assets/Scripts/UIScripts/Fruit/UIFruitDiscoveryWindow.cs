/*
 * Shows a pop-up with one discovered fruit's picture and level text. Awake wires the close button,
 * the cool button and the mask to close the page, caches the fruit image, fills two fixed labels
 * with strings fetched by key and adds the open animation. Refresh replays that animation, and
 * SetDiscoveryFruit fills in a given fruit. Awake has to run first, because both other methods use
 * what it sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

public class UIFruitDiscoveryWindow : MUJIUIPage
{
    private Image _fruitImg;

    public UIFruitDiscoveryWindow() : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIFruitDiscoveryWindow";
    }
    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIFruitDiscoveryWindow>();
        });
        transform.Find("FruitDetail/Bg/CoolBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIFruitDiscoveryWindow>();
        });
        _fruitImg = transform.Find("FruitDetail/Bg/FruitImg").GetComponent<Image>();
        transform.Find("FruitDetail/Bg/CoolBtn/TitleTxt").GetComponent<Text>().text = GameBaseData.GetStringByKey("cool");
        transform.Find("FruitDetail/FruitDetailTitle").GetComponent<Text>().text = GameBaseData.GetStringByKey("discovered");
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            ClosePage<UIFruitDiscoveryWindow>();
        });
        go.AddComponent<UIWindowOpenAnimation>();
	}
    public override void Refresh()
    {
        base.Refresh();
        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }
    public void SetDiscoveryFruit(FruitOBJ obj)
    {
        string lv = GameBaseData.GetStringByKey("lv");
        // The label is the "lv" text, the level and the product text, joined by spaces, so level 3
        // reads "<lv> 3 <product>".
        transform.Find("FruitDetail/Bg/DesTxt").GetComponent<Text>().text = lv + " " + obj.Level.ToString() + " " + GameBaseData.GetStringByKey(obj.ProductName.ToString());
        // The sprite path joins name and level, so name WHEAT_P at level 2 loads
        // Products/WHEAT_P_2.
        string path = "Products/" + obj.Name + "_" + obj.Level.ToString();
		_fruitImg.sprite = GameManage.Instance.LoadSpriteByPrefabs (path);
        // The image takes the sprite's native size first and is then scaled: a fruit on one land
        // grows to 1.5, all others shrink to 0.9.
        _fruitImg.SetNativeSize();
        if (obj.OccupiedLand == 1)
        {
            _fruitImg.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
        else
        {
            _fruitImg.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        }
    }
}
