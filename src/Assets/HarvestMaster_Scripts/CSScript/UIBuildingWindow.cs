/*
 * Popup shop that holds three lists: stores (factory type 1), breeding (type 2) and decorations
 * (ornament data). Awake creates one UIBuildingItem for each JSON record in each list and keeps
 * them. Each later Refresh re-runs RefreshInfo on every kept item, so lock states follow the
 * current grade, then replays the open animation. The close button and the background mask both
 * close the page.
 */
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

public class UIBuildingWindow : MUJIUIPage {
    private UICommonList _uiStoreList;
    private UICommonList _uiBreedList;
    private UICommonList _uiDecorateList;

    private List<UIBuildingItem> _StoreList = new List<UIBuildingItem>();
    private List<UIBuildingItem> _BreedList = new List<UIBuildingItem>();
    private List<UIBuildingItem> _DecorateList = new List<UIBuildingItem>();

    public UIBuildingWindow()
        : base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIBuildingWindow";
    }

    public override void Awake(GameObject go)
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIBuildingWindow>();
        });
        _uiStoreList = transform.Find("MainPanel/StoreView").GetComponent<UICommonList>();
        _uiBreedList = transform.Find("MainPanel/BreedView").GetComponent<UICommonList>();
        _uiDecorateList = transform.Find("MainPanel/DecorateView").GetComponent<UICommonList>();
        // Index i is passed to CreateItem and the record at the same index fills that item, so the
        // list order follows the order GetFactoryBaseDataByType returns.
        List<JsonData> storeData = GameBaseData.GetFactoryBaseDataByType(1);
        for (int i = 0; i < storeData.Count; i++)
        {
            Transform obj = _uiStoreList.CreateItem(i);
            obj.GetComponent<UIBuildingItem>().RefreshInfo(storeData[i]);
            _StoreList.Add(obj.GetComponent<UIBuildingItem>());
        }
        List<JsonData> breedData = GameBaseData.GetFactoryBaseDataByType(2);
        for (int i = 0; i < breedData.Count; i++)
        {
            Transform obj = _uiBreedList.CreateItem(i);
            obj.GetComponent<UIBuildingItem>().RefreshInfo(breedData[i]);
            _BreedList.Add(obj.GetComponent<UIBuildingItem>());
        }
        List<JsonData> decorateData = GameBaseData.GetOrnamentBaseData();
        for (int i = 0; i < decorateData.Count; i++)
        {
            Transform obj = _uiDecorateList.CreateItem(i);
            // Decoration items pass true so their icons follow the ornament path rules.
            obj.GetComponent<UIBuildingItem>().RefreshInfo(decorateData[i], true);
            _DecorateList.Add(obj.GetComponent<UIBuildingItem>());
        }
        transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() =>
        {
            MUJIUIPage.ClosePage<UIBuildingWindow>();
        });
        // The animation component is added once here. Refresh finds it with GetComponent, so
        // Refresh relies on Awake having run first.
        go.AddComponent<UIWindowOpenAnimation>();
    }

    public override void Refresh()
    {
        base.Refresh();
        for (int i = 0; i < _StoreList.Count; i++)
        {
            // The parameterless RefreshInfo reuses each item's stored record but resets its
            // ornament flag to the default of false, which is why decoration items below pass true
            // again.
            _StoreList[i].RefreshInfo();
        }
        for (int i = 0; i < _BreedList.Count; i++)
        {
            _BreedList[i].RefreshInfo();
        }
        for (int i = 0; i < _DecorateList.Count; i++)
        {
            _DecorateList[i].RefreshInfo(true);
        }
        transform.GetComponent<UIWindowOpenAnimation>().PlayOpenAnimation();
    }
}
