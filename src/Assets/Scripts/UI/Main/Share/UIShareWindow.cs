/*
 * Share popup that stays hidden while ShareManage builds the share image. It then scales the image
 * to fit a 1000 by 1000 box, sizes the background around it and shows the page.
 */
using UnityEngine;
using ZalvaLor.UI;
using UnityEngine.UI;

public class UIShareWindow: MUJIUIPage
{


	private UnityEngine.UI.Image _shareImg;
	private Transform _bg;
	private int _maxHeight = 1000;
	private int _maxWidth = 1000;
	public UIShareWindow() : 
			base(UIType.PopUp, UIMode.NeedBack, UICollider.None)
	{
		uiPath = "UIPrefabs/UIShareWindow";
	}
	
	public override void Awake(GameObject go) {
		
		transform.Find ("Bg/CloseBtn").GetComponent<Button> ().onClick.AddListener(() => {
            ClosePage<UIShareWindow>();
        });

		_bg = transform.Find ("Bg");
		_shareImg = transform.Find ("Bg/ShareImg").GetComponent<UnityEngine.UI.Image> ();

		transform.Find("Mask").GetComponent<Button>().onClick.AddListener(() => {
            ClosePage<UIShareWindow>();
        });
	}

	public override void Refresh() {
		base.Refresh();
		// Hidden until the callback below has sized the image and background, so the page is not
		// seen at its prefab size.
		gameObject.SetActive (false);

		Singleton<ShareManage>.Instance.CreateShareImage (delegate(Sprite obj) {
			_shareImg.sprite = obj;
			_shareImg.SetNativeSize();
			float ratio = 0;
			float height = _shareImg.transform.GetComponent<RectTransform>().sizeDelta.y;
			float width = _shareImg.transform.GetComponent<RectTransform>().sizeDelta.x;
			// Fits to height first and falls back to width. A 2000x1000 image gives heightRatio 1,
			// but 2000 exceeds 1000, so ratio becomes 0.5. A 500x800 image keeps 1.25.
			float heightRatio = _maxHeight / height;
			if(width * heightRatio > _maxWidth){
				ratio = _maxWidth / width;
			}else{
				ratio = heightRatio;
			}
			_shareImg.transform.localScale = new Vector3(ratio, ratio, 1);
			// Adds 50 in width and 200 in height around the scaled image, so 500x800 at 1.25 gives
			// 675x1200.
			_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(width * ratio + 50.0f, height * ratio + 200.0f);
			gameObject.SetActive(true);

		});
    }
}
