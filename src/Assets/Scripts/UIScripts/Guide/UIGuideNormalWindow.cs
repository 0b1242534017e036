/*
 * A guide page that sets a description, sizes and places its panel and text, and toggles two arm
 * clips. Most other calls are passed on to the UIGuideNormal component on the page's object, which
 * must carry it. The description Text is cached in Awake, so SetDesTxt only works after Awake.
 */
using UnityEngine;
using ZalvaLor.UI;
using DG.Tweening;
using UnityEngine.UI;

public class UIGuideNormalWindow : MUJIUIPage
{
    private Text _desTxt;
    private Button _continueBtn;
    public UIGuideNormalWindow() : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UIGuideNormalWindow";
    }
    public override void Awake(GameObject go)
    {
        // Cached once here, so SetDesTxt relies on the text staying at this path.
        _desTxt = transform.Find("Panel/Bg/DesTxt").GetComponent<Text>();  
    }
    public override void Refresh()
    {
        base.Refresh();
    }
    public void SetDesTxt(string des)
    {
        _desTxt.text = des;
    }
    /// <summary>
    /// The delay is passed straight to UIGuideNormal, and the default of 0 starts the play
    /// immediately.
    /// </summary>
    public void Play(float delay=0f)
    {
        transform.GetComponent<UIGuideNormal>().Play(delay);
    }
	public void ResetPlay()
	{
		transform.GetComponent<UIGuideNormal>().ResetPlay();
	}
    public void SetCantSkip()
    {
        transform.GetComponent<UIGuideNormal>().SetCantSkip();
    }
    public void PlayDesTxt()
    {
        transform.GetComponent<UIGuideNormal>().PlayDesTxt();
    }
    public void SetArrowPosition(Vector3 pos)
    {
        transform.GetComponent<UIGuideNormal>().SetArrowPosition(pos);
    }
    public void CloseArrow()
    {
        transform.GetComponent<UIGuideNormal>().CloseArrow();
    }
    public void Reverse()
    {
        transform.GetComponent<UIGuideNormal>().Reverse();
    }
    public void PlayClose()
    {
        transform.GetComponent<UIGuideNormal>().PlayClose();
    }
    public void SetBgWidthAndHeightAndPosition(int width, int height, Vector2 position)
    {
        (transform.Find("Panel/Bg") as RectTransform).sizeDelta = new Vector2(width, height);
        transform.Find("Panel").localPosition = position;
    }
    public void SetTextWidthAndHeightAndScale(int width, int height, float scale)
    {
        (transform.Find("Panel/Bg/DesTxt") as RectTransform).sizeDelta = new Vector2(width, height);
        // The x scale multiplies the current x scale, while y is set directly: calling with 2
        // twice from x 1 gives x 4 and y 2.
        transform.Find("Panel/Bg/DesTxt").localScale =new Vector3( scale*transform.Find("Panel/Bg/DesTxt").localScale.x,scale, 1);
    }
    /// <summary>
    /// The text is placed by anchoredPosition, so the position is relative to its anchors rather
    /// than its parent's pivot.
    /// </summary>
    public void SetTextPosition(Vector2 position)
    {
        (transform.Find("Panel/Bg/DesTxt")as RectTransform).anchoredPosition = position;
    }
    public void SetDesBgPosY(int y)
    {
        transform.GetComponent<UIGuideNormal>().SetDesBgPosY(y);
    }
    public void SetArrowTurn()
    {
        transform.GetComponent<UIGuideNormal>().SetArrowTurn();
    }
    /// <summary>
    /// Arm 1 and arm 2 switch separate child clips, so both can be on at once.
    /// </summary>
    public void SetArm1Active(bool active)
    {
        transform.Find("Panel/Bg/MovieClip").gameObject.SetActive(active);
    }
    public void SetArm2Active(bool active)
    {
        transform.Find("Panel/Bg/MovieClipMerge").gameObject.SetActive(active);
    }
    public void ShowHandDrag(Vector2 pos1,Vector2 pos2,float delay)
    {
        transform.GetComponent<UIGuideNormal>().ShowHandDrag(pos1,pos2,delay);
    }
    public void CloseHandDrag()
    {
        transform.GetComponent<UIGuideNormal>().CloseHandDrag();
    }
}
