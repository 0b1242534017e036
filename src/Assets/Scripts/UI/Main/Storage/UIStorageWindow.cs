/*
 * Storage popup that fills a UICommonList with one UIStorageItem per entry in the user's storage
 * data. Awake builds the items and keeps them in a dictionary keyed by name. Each Refresh walks
 * the storage keys again, updating the counts of known entries and creating items for new ones,
 * then plays the open animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ZalvaLor.UI;
using UnityEngine.UI;

public class UIStorageWindow: MUJIUIPage {

    public UIStorageWindow() : 
        base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIStorageWindow";
    }




    public override void Awake(GameObject go)
    {

		
		transform.Find("StorageBg/CloseBtn").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIStorageWindow>();
        });

		transform.Find ("StorageBg/Text").GetComponent<Text> ().text = GameBaseData.GetStringByKey ("storage");

		Transform content =transform.Find ("StorageBg") ;
		// Must be assigned before initStorageItem, which creates its items through it.
		_uiList = content.GetComponent<UICommonList>();

		initStorageItem();
		transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIStorageWindow>();
        });
		go.AddComponent<UIWindowOpenAnimation> ();
	
    }

	private UICommonList _uiList;

	public override void Refresh() {
		base.Refresh();

		updateStorageItem();

		transform.GetComponent<UIWindowOpenAnimation> ().PlayOpenAnimation ();
    }

	/// <summary>
	/// Maps each product name to its list item, so updateStorageItem can tell known entries from
	/// new ones.
	/// </summary>
	Dictionary<string,UIStorageItem> _itemList = new Dictionary<string, UIStorageItem>();
	private void initStorageItem()
	{

		int number = Singleton<GameData>.Instance.UserStorageData.Count;
		List<string> listKeys  = new List<string> (Singleton<GameData>.Instance.UserStorageData.Keys);

		for (int  i = 0; i < number; i++)
		{
			Transform item = _uiList.CreateItem(i);
			UIStorageItem storageItem = item.GetComponent<UIStorageItem>();
			storageItem.SetItem(listKeys[i] ,Singleton<GameData>.Instance.UserStorageData[listKeys[i]]);
			_itemList.Add( listKeys[i], storageItem);
		}
    }

	private void updateStorageItem()
	{
		int number = Singleton<GameData>.Instance.UserStorageData.Count;
		List<string> listKeys  = new List<string> (Singleton<GameData>.Instance.UserStorageData.Keys);
		
		for (int  i = 0; i < number; i++)
		{
			if(_itemList.ContainsKey(listKeys[i])){
				_itemList[listKeys[i]].UpdateItem();
			}else{

				// A new key gets an item at its position in the current key order. If storage held
				// apple and pear and now holds apple, pear and plum, plum is created at index 2.
				Transform item = _uiList.CreateItem(i);
				UIStorageItem storageItem = item.GetComponent<UIStorageItem>();
				storageItem.SetItem(listKeys[i] ,Singleton<GameData>.Instance.UserStorageData[listKeys[i]]);
				_itemList.Add( listKeys[i], storageItem);
			}
		}
    }
}
