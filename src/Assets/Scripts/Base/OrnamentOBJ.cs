/*
 * A decoration placed on owned land tiles. Loading its data reads the price from base data by
 * _name and sets its sprite, so _name must already be set. InitData is for a newly bought piece:
 * it gets a fresh persistent id and registers the piece in GameData. RefleshData restores a saved
 * piece and takes its id from the "fid" key. A click that is not a drag, or SamsungHandle, opens
 * UIOrnamentWindow for this piece, and selling pays half the price in coins before removing it.
 */
using LitJson;
using ZalvaLor.UI;
using UnityEngine;
using UnityEngine.UI;

public class OrnamentOBJ : FruitFrame
{
    private JsonData _ornamentBaseData;
    private int _price;

    public void Awake()
    {
        base.Awake();
        // _isDrag stops the release at the end of a drag from also counting as a click.
        transform.GetComponent<Button>().onClick.AddListener(delegate()
        {
            if (!_isDrag)
            {
                PopDetail();
            }
        });
    }

    private void Start()
    {
        _parent = transform.parent;
    }

    public override void InitData()
    {
        _fruitID = Singleton<GameManage>.Instance.newFruitID();
        Debug.Log("OrnamentOBJ Awake With ID:" + _fruitID);
        readBaseData();
        Singleton<GameData>.Instance.AddOrnamentOBJData(this);
    }

    public override void RefleshData(UserDataObj data)
    {
        _fruitID = data.GetInt("fid", 0);
        readBaseData();
    }

    private void readBaseData()
    {
        _ornamentBaseData = GameBaseData.GetOrnamentBaseDataByName(_name);
        _price = (int)_ornamentBaseData["price"];
        string path = "Products/" + _name;
        // Windmill_O is the only name given an "_1" suffix, so it loads "Products/Windmill_O_1"
        // rather than "Products/Windmill_O".
        if (_name == "Windmill_O")
        {
            path = "Products/" + _name + "_1";
        }
        _currentImage.sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs(path);
        _currentImage.SetNativeSize();
    }

    public override void DestorySelf()
    {
        // Every tile that still points at this piece is cleared first, so no land keeps a
        // reference to the destroyed object.
        var belongLands = Singleton<LandData>.Instance.GetBelongLandsComplex(this);
        if (belongLands != null)
        {
            for (int i = 0; i < belongLands.Count; i++)
            {
                belongLands[i].CurrentFrame = null;
            }
        }
        Singleton<GameData>.Instance.DeleteOrnamentOBJData(this);
        Destroy(gameObject);
    }

    public void Selling()
    {
        // The sale pays half the price, truncated: a price of 25 gives 12.5, which becomes 12
        // coins. GetSellingPrice uses the same formula, so the price shown matches the amount
        // paid.
        var coin = _price * 0.5;
        Singleton<GameData>.Instance.AddCoin((int)coin);
        Singleton<GameManage>.Instance.PlayAddCoinEffect(transform.position, (int)coin);
        DestorySelf();
    }

    public int GetSellingPrice()
    {
        var coin = _price * 0.5;
        return (int)coin;
    }

    public override void ChangeToBlack()
    {
        GetComponent<Image>().color = new Color(50f / 255, 50f / 255, 50f / 255, 255f / 255);
    }

    public override void ChangeToNormal()
    {
        GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
    }

    public override void SamsungHandle()
    {
        PopDetail();
    }

    private void PopDetail()
    {
        MUJIUIPage.ShowPage<UIOrnamentWindow>();
        var ow = Singleton<GameManage>.Instance.GetUIWindow<UIOrnamentWindow>();
        ow.RefreshInfo(this);
    }
}
