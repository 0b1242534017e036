/*
 * Store popup that sets localized banner texts and keeps three prop purchase buttons enabled or
 * disabled to match game state. Start, called at the end of Awake, sets their initial interactable
 * state. It also subscribes to the video-readiness, double-reward and double-build progress
 * events, which keep the buttons current afterwards. Refresh passes EnterType to the scroll view's
 * ScrollViewController, so EnterType has to be set before the page is refreshed to take effect
 * there.
 */
using UnityEngine;
using UnityEngine.Events;
using ZalvaLor.UI;
using UnityEngine.UI;

public class UIShopWindow: MUJIUIPage {


	/// <summary>
	/// Passed unchanged to ScrollViewController.myUpdate on every Refresh.
	/// </summary>
	private int _enterType;

    public UIShopWindow() : 
        base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "UIPrefabs/UIShopWindow";
    }

	public int EnterType{
		get{return _enterType;}
		set{ _enterType = value;}
	}

    public override void Awake(GameObject go)
    {


		transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIShopWindow>();
        });

		transform.Find("ShopBg/Text").GetComponent<Text>().text = GameBaseData.GetStringByKey("store");
		transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/Banner/Text").GetComponent<Text>().text = GameBaseData.GetStringByKey("props");
		transform.Find("ShopBg/ShopScrollView/Viewport/Content/Golds/Banner/Text").GetComponent<Text>().text = GameBaseData.GetStringByKey("coins");
		transform.Find("ShopBg/ShopScrollView/Viewport/Content/Diamonds/Banner/Text").GetComponent<Text>().text = GameBaseData.GetStringByKey("diamonds");

		transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIShopWindow>();
        });

		Start ();
    }

	private void Start(){
		Debug.Log ("Start in ShopWindow");
		// Button_P2 stays disabled while DoubleReward is true, and Button_P3 below stays disabled
		// while DoubleBuild is true.
		if(Singleton<GameData>.Instance.DoubleReward == true){
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item2/Button_P2").GetComponent<Button>().interactable = false;
		}else{
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item2/Button_P2").GetComponent<Button>().interactable = true;
		}
		if(Singleton<GameData>.Instance.DoubleBuild == true){
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item3/Button_P3").GetComponent<Button>().interactable = false;
		}else{
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item3/Button_P3").GetComponent<Button>().interactable = true;
		}

		// Button_P1 is enabled only when GameSdkManage reports a video ready.
		if(Singleton<GameSdkManage>.Instance.VidReady == true){
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item1/Button_P1").GetComponent<Button>().interactable = true;
		}else{
			transform.Find("ShopBg/ShopScrollView/Viewport/Content/Props/item1/Button_P1").GetComponent<Button>().interactable = false;
		}

		// These subscriptions keep the three buttons in step with later changes; the handlers look
		// the buttons up by path each time.
		Singleton<GameSdkManage>.Instance.OnVideoStateChange += onVideoStateChange;
		Singleton<GameManage>.Instance.OnDoubleRwardProcessChange += onDoubleRewardProcessChange;
		Singleton<GameManage>.Instance.OnDoubleBuildProcessChange += onDoubleBuildProcessChange;
	}
	void onDoubleRewardProcessChange(int dt){
		// A value of zero or less re-enables the button; any positive value, such as 30, disables
		// it.
		if (dt <= 0) {
			transform.Find ("ShopBg/ShopScrollView/Viewport/Content/Props/item2/Button_P2").GetComponent<Button> ().interactable = true;
		} else {
			transform.Find ("ShopBg/ShopScrollView/Viewport/Content/Props/item2/Button_P2").GetComponent<Button> ().interactable = false;
		}
	}

	void onDoubleBuildProcessChange(int dt){
		if (dt <= 0) {
			transform.Find ("ShopBg/ShopScrollView/Viewport/Content/Props/item3/Button_P3").GetComponent<Button> ().interactable = true;
		} else {
			transform.Find ("ShopBg/ShopScrollView/Viewport/Content/Props/item3/Button_P3").GetComponent<Button> ().interactable = false;
		}
	}
	/// <summary>
	/// The button simply follows the reported video availability.
	/// </summary>
	void onVideoStateChange(bool result){
		transform.Find ("ShopBg/ShopScrollView/Viewport/Content/Props/item1/Button_P1").GetComponent<Button> ().interactable = result;
	}
    public override void Refresh() {
        base.Refresh();

		updateShopItem ();

		ScrollRect PropsShopScroll = GameObject.Find("ShopScrollView").GetComponent<ScrollRect>();
		if(EnterType == 1){
			mUpdate();
		}else if(EnterType == 2){
			mUpdate();
		}else{
			mUpdate();
		}
    }
	/// <summary>
	/// Forwards the current EnterType to ScrollViewController.myUpdate on the scroll view.
	/// </summary>
	public void mUpdate(){
		transform.Find("ShopBg/ShopScrollView").GetComponent<ScrollViewController>().myUpdate(EnterType);
	}
	/// <summary>
	/// Same as the EnterType setter; the value reaches the scroll view on the next call to mUpdate.
	/// </summary>
	public void setEnterType(int type){
		EnterType = type;
	}

	private void initShopItem()
	{
    }

	private void updateShopItem()
	{
    }

}
