/*
 * Popup page for a processing factory that lists the products it can make. RefreshInfo loads the
 * factory's "productData" from base data, sets the title and level text, and creates one
 * UIFactoryItem per entry through the scroll list, keeping them in _productItems. Close hides the
 * page and destroys and clears those items, which is why the close button, mask and sell callback
 * all call Close rather than closing the page directly.
 */
using LitJson;
using ZalvaLor.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProcessingFactoryWindow : MUJIUIPage
{
    /// <summary>
    /// Exposes the live list, not a copy.
    /// </summary>
    public List<UIFactoryItem> ProductItems => _productItems;
    private List<UIFactoryItem> _productItems = new List<UIFactoryItem>();
    private FactoryOBJ _FOBJ; /* 物品对象 */
    private JsonData _productData;
    private UICommonList _uiProductList;

    public UIProcessingFactoryWindow() : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIProcessingFactoryWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            this.Close();
        });
        transform.Find("DeleteBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowPage<UISellingWindow>();
            UISellingWindow SWD = Singleton<GameManage>.Instance.GetUIWindow<UISellingWindow>();
            // The confirmation shows the factory's selling price; on confirm the factory is sold,
            // this page is closed with its items, and the confirmation page is closed.
            SWD.SetSellingCallback(_FOBJ.GetSellingPrice(), () =>
            {
                _FOBJ.Selling();
                this.Close();
                ClosePage<UISellingWindow>();
            });
        });

        _uiProductList = transform.Find("bgFactory/ScrollView").GetComponent<UICommonList>();

        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => { Close(); });
		
		//通过代码的形式加载窗口动画脚本
        go.AddComponent<UIWindowOpenAnimation>();
    }

    public override void Refresh()
    {
        base.Refresh();
        this.transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }

    public void RefreshInfo(FactoryOBJ fobj)
    {
        _FOBJ = fobj;
        // Expects the factory base data to hold a "productData" array read by position.
        _productData = GameBaseData.GetFactoryBaseDataByName(fobj.Name)["productData"];
        transform.Find("FactoryTitle").GetComponent<Text>().text = GameBaseData.GetStringByKey(_FOBJ.Name);
        transform.Find("FactoryTitleLevel").GetComponent<Text>().text = GameBaseData.GetStringByKey("level") + " " + _FOBJ.Level;
        showProductItems();
    }

    private void showProductItems()
    {
        // Items are appended to _productItems, which only Close empties.
        for (int i = 0; i < _productData.Count; i++)
        {
            var productItemData = _productData[i];
            var obj = _uiProductList.CreateItem(i);
            var uifactoryItem = obj.GetComponent<UIFactoryItem>();
            _productItems.Add(uifactoryItem);
            uifactoryItem.RefreshInfo(this,_FOBJ, productItemData);
        }
    }

    public void PlayProducingSound()
    {
        // Only these three factory names have a producing sound; any other factory plays nothing.
        if (_FOBJ.Name == "JUICE_F")
        {
            Singleton<SoundManage>.Instance.PlaySound("juice_preducing_sfx");
        }
        else if (_FOBJ.Name == "COW_R")
        {
            Singleton<SoundManage>.Instance.PlaySound("cow_sfx");
        }
        else if (_FOBJ.Name == "CHICKEN_R")
        {
            Singleton<SoundManage>.Instance.PlaySound("chicken_sfx");
        }
    }

    public void RefreshAllItems(bool active)
    {
        for (int i = 0; i < _productItems.Count; i++)
        {
            // Each item re-reads its own state through its parameterless RefreshInfo.
            _productItems[i].RefreshInfo();
        }
    }

    public void Close()
    {
        ClosePage<UIProcessingFactoryWindow>();
        // The page closes first, then each item's Destory runs before the list is cleared.
        for (int i = 0; i < _productItems.Count; i++)
        {
            _productItems[i].Destory();
        }
        _productItems.Clear();
    }
}
