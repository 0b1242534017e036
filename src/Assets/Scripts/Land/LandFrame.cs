/*
 * One land tile. It holds its grid key, its state (None, Selling or Owned), its centre location
 * and the object standing on it. It shows either the owned image or a sale sign with its price.
 * CheckNerghborSelling marks unowned neighbours that have a positive price as for sale, and
 * clicking such a tile opens UIBuyLandWindow for it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ZalvaLor.UI;

public class LandFrame : MonoBehaviour, IPointerClickHandler
{
    public int key;

    protected LandType _landType = LandType.None;
    protected Vector2 _location;
    protected FruitFrame _currentFrame;
    //存档中记录的地块上物体的id（物体创建前用来找到它的地块）
    protected int _savedFrameID = -1;

    private GameObject _ownedImg;
    private GameObject _saleSign;
    private Text _priceTxt;

    public Vector2 Location
    {
        get { return _location; }
        set { _location = value; }
    }

    public LandType LandType
    {
        get { return _landType; }
    }

    public FruitFrame CurrentFrame
    {
        get { return _currentFrame; }
        set
        {
            _currentFrame = value;
            // Placing or clearing an object drops the saved id, so the id from the save is used
            // only until the live object is placed.
            _savedFrameID = -1;
        }
    }

    public int SavedFrameID
    {
        get { return _savedFrameID; }
    }

    public int LandPrice
    {
        // The price is looked up in the land base data by this tile's key.
        get { return (int)GameBaseData.LandBaseData[key]; }
    }

    void Awake()
    {
        _ownedImg = transform.Find("OwnedImg").gameObject;
        _saleSign = transform.Find("SaleSign").gameObject;
        _priceTxt = transform.Find("SaleSign/PriceTxt").GetComponent<Text>();
    }

    public void SetKey(int key)
    {
        this.key = key;
    }

    public void SetJsonData(UserDataObj data)
    {
        // A missing "curFrame" gives -1, meaning the tile was saved empty.
        _savedFrameID = data.GetInt("curFrame", -1);
        _landType = LandType.Owned;
        showLandType();
    }

    public void SetOwned()
    {
        _landType = LandType.Owned;
        showLandType();
    }

    //检查上下左右的地块是否可以购买
    public void CheckNerghborSelling()
    {
        // The row is the key modulo RowCount. Up and down stay inside the same column, while
        // ±RowCount moves to the next column. A key outside the grid is simply not found in
        // LandList.
        int row = key % LandData.RowCount;
        if (row > 0)
        {
            setSelling(key - 1);
        }
        if (row < LandData.RowCount - 1)
        {
            setSelling(key + 1);
        }
        setSelling(key - LandData.RowCount);
        setSelling(key + LandData.RowCount);
    }

    private void setSelling(int landKey)
    {
        LandFrame frame;
        if (!LandData.Instance.LandList.TryGetValue(landKey, out frame))
        {
            return;
        }
        // Only tiles still in None with a price above 0 go on sale, so owned tiles, tiles already
        // on sale and tiles priced 0 are left unchanged.
        if (frame.LandType == LandType.None && frame.LandPrice > 0)
        {
            frame._landType = LandType.Selling;
            frame.showLandType();
        }
    }

    private void showLandType()
    {
        _ownedImg.SetActive(_landType == LandType.Owned);
        _saleSign.SetActive(_landType == LandType.Selling);
        if (_landType == LandType.Selling)
        {
            _priceTxt.text = LandPrice.ToString();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only tiles for sale react to clicks.
        if (_landType != LandType.Selling)
        {
            return;
        }
        MUJIUIPage.ShowPage<UIBuyLandWindow>();
        Singleton<GameManage>.Instance.GetUIWindow<UIBuyLandWindow>().RefreshInfo(this);
    }
}
