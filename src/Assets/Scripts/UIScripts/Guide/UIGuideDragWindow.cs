/*
 * A guide page whose panel holds a background and a description text. The constructor passes
 * Fixed, HideOther and None and sets the prefab path. Callers size and place the panel and text
 * through setters that look up the children by path on every call.
 */
using UnityEngine;
using ZalvaLor.UI;
using DG.Tweening;
using UnityEngine.UI;

public class UIGuideDragWindow : MUJIUIPage
{
    public UIGuideDragWindow() : base(UIType.Fixed, UIMode.HideOther, UICollider.None)
    {
        uiPath = "UIPrefabs/UIGuideDragWindow";
    }
    public override void Awake(GameObject go)
    {

    }
    public override void Refresh()
    {
        base.Refresh();
    }
    /// <summary>
    /// The width and height resize the background only, while the position moves the whole panel
    /// along with the text.
    /// </summary>
    public void SetBgWidthAndHeightAndPosition(int width,int height,Vector2 position)
    {
		(transform.Find("Panel/Bg") as RectTransform).sizeDelta = new Vector2(width, height);
        transform.Find("Panel").localPosition = position;
    }
    /// <summary>
    /// The scale is applied equally to x and y.
    /// </summary>
    public void SetTextWidthAndHeightAndScale(int width, int height, float scale)
    {
        (transform.Find("Panel/DesTxt") as RectTransform).sizeDelta = new Vector2(width, height);
        transform.Find("Panel/DesTxt").localScale = new Vector3(scale, scale, 1);
    }
    public void SetTextPosition(Vector2 position)
    {
        transform.Find("Panel/DesTxt").localPosition = position;
    }
    public void SetDesTxt(string des)
    {
        transform.Find("Panel/DesTxt").GetComponent<Text>().text = des;
    }
}
