/*
 * Storage list entry that shows one product's picture and count. It keeps the product name so the
 * count can later be reread from the user's storage data.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

public class UIStorageItem: MonoBehaviour
{
	private string _name;

	public string Name {
        get{ return _name; }
    }

	void Awake(){
	
	}

	 
	// Use this for initialization
	void Start ()
	{

	}
	 
	// Update is called once per frame
	void Update ()
	{
		
	}


	public void SetItem(string name, int amount)
	{
		_name = name;
		transform.Find ("Bg/FruitPic").GetComponent<Image> ().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs ("Products/" + name);
		transform.Find("Bg/FruitPic").GetComponent<Image>().SetNativeSize();
		transform.Find ("Bg/FruitCount").GetComponent<Text> ().text =   amount.ToString ();
    }

	public void UpdateItem()
	{
		// Uses the name stored by SetItem, so SetItem must run first.
		transform.Find ("Bg/FruitCount").GetComponent<Text> ().text = Singleton<GameData>.Instance.UserStorageData [_name].ToString ();	
	}
}
