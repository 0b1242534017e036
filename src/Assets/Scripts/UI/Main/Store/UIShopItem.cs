using UnityEngine;
using UnityEngine.UI;
using ZalvaLor.UI;

public class UIShopItem: MonoBehaviour
{
	/// <summary>
	/// Set only through SetItem; Name reads it back for callers.
	/// </summary>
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
    }

	public void UpdateItem()
	{
	}
}
