/*
 * Shows one order's description, up to three required products with held and needed counts, and
 * its coin and experience reward, and hands the order in when the action button is pressed.
 * RefreshInfo must run before the button is pressed, because Deliver works on the order that
 * RefreshInfo stored. Delivering takes the products from GameData and pays the reward. It then
 * swaps the order for a new one in the main window and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOrderDetailPanel : MonoBehaviour
{
    private UIOrderItem _orderItem; //当前显示的订单
    private Text _desTxt;
    private Text _coinTxt;
    private Text _expTxt;
    private Button _actionBtn;

    void Awake()
    {
        _desTxt = transform.Find("DesTxt").GetComponent<Text>();
        _coinTxt = transform.Find("CoinTxt").GetComponent<Text>();
        _expTxt = transform.Find("ExpTxt").GetComponent<Text>();
        _actionBtn = transform.Find("ActionBtn").GetComponent<Button>();
        _actionBtn.onClick.AddListener(() => { Deliver(); });
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void RefreshInfo(UIOrderItem orderItem)
    {
        _orderItem = orderItem;
        _desTxt.text = orderItem.Des;
        // Slot numbers 1 to 3 match the child objects Product1 to Product3.
        setProduct(1, orderItem.AName, orderItem.ACount);
        setProduct(2, orderItem.BName, orderItem.BCount);
        setProduct(3, orderItem.CName, orderItem.CCount);
        _coinTxt.text = orderItem.Price.ToString();
        _expTxt.text = orderItem.Exp.ToString();
    }

    //产品图片和 现有/需要 数量
    private void setProduct(int index, string productName, int count)
    {
        Transform product = transform.Find("Product" + index);
        // A count of zero or less hides the slot, which is how an order with fewer than three
        // products shows only its used slots.
        if (count <= 0)
        {
            product.gameObject.SetActive(false);
            return;
        }
        product.gameObject.SetActive(true);
        product.GetComponent<Image>().sprite = Singleton<GameManage>.Instance.LoadSpriteByPrefabs("Products/" + productName);
        product.GetComponent<Image>().SetNativeSize();
        int have = Singleton<GameData>.Instance.GetFruitProduct(productName);
        // Shows what storage holds against what the order needs, e.g. 3 held of 2 needed reads
        // "3/2"; nothing here caps or colours it.
        product.Find("CountTxt").GetComponent<Text>().text = have + "/" + count;
    }

    //交付订单
    private void Deliver()
    {
        if (!_orderItem.CanCollect)
        {
            return;
        }

        // The first product is consumed without a count check. The second and third are consumed
        // only when their count is above zero, the same rule setProduct uses to hide empty slots.
        Singleton<GameData>.Instance.ConsumeFruitProduct(_orderItem.AName, _orderItem.ACount);
        if (_orderItem.BCount > 0)
        {
            Singleton<GameData>.Instance.ConsumeFruitProduct(_orderItem.BName, _orderItem.BCount);
        }
        if (_orderItem.CCount > 0)
        {
            Singleton<GameData>.Instance.ConsumeFruitProduct(_orderItem.CName, _orderItem.CCount);
        }

        Singleton<GameData>.Instance.AddCoin(_orderItem.Price);
        Singleton<GameManage>.Instance.PlayAddCoinEffect(_actionBtn.transform.position, _orderItem.Price);
        Singleton<GameData>.Instance.AddExp(_orderItem.Exp);
        Singleton<SoundManage>.Instance.PlaySound("finish_order_sfx");

        // The delivered order is removed before a new one is added. The panel then closes, leaving
        // no view of the removed order.
        UIMainWindow mainWindow = Singleton<GameManage>.Instance.GetUIWindow<UIMainWindow>();
        mainWindow.RemoveOrderItem(_orderItem);
        mainWindow.AddOrderItem();
        Close();

        // Guide step 13 is marked done only while GuideFront is false, that is, while the guide is
        // still running.
        if (!Singleton<GameData>.Instance.GuideFront)
        {
            if (Singleton<GuideManage>.Instance.DoingGuideStep == 13)
            {
                Singleton<GuideManage>.Instance.SetGuideSucc();
            }
        }
    }
}
