/*
 * Drives a tutorial guide panel. After a delay an NPC portrait fades and slides in, then a
 * description bubble scales and fades in, and a tap on the panel is forwarded to GuideManage as
 * the step's success. Taps are gated by two flags: _CanSkip, which Play sets and SetCantSkip
 * clears, and _Skipflag, which is cleared when text starts and set once the bubble has appeared.
 * PlayClose runs the entrance backwards and closes the UIGuideNormalWindow page when the last fade
 * ends. A bobbing pointer arrow and a looping hand-drag hint can be shown, moved and hidden
 * independently of the text.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGuideNormal : MonoBehaviour
{
    /// <summary>
    /// Becomes true only after the description bubble has finished appearing; OnDown ignores taps
    /// while it is false.
    /// </summary>
    bool _Skipflag = false;
    /// <summary>
    /// Cleared by SetCantSkip for steps that must not be dismissed by tapping; Play turns it back
    /// on.
    /// </summary>
    bool _CanSkip = true;
    RectTransform _npcIcon;
    RectTransform _npcBg;
    RectTransform _npcBg2;
    RectTransform _DesBg;
    RectTransform _Arrow;
    Tweener _npcBgTweener;
    Tweener _npc2BgTweener;
    Tweener _npcIconTweener;
    Sequence _mySequence;
    Sequence _handEffect;
    Coroutine _handDragCoroutine;
    void Awake()
    {
        // Registered on the root object, so a press anywhere on it reaches OnDown.
        EventTriggerListener.Get(this.gameObject).onDown += OnDown;
        _npcIcon = transform.Find("Panel/Npc_bg/Npc_icon") as RectTransform;
        _npcBg = transform.Find("Panel/Npc_bg") as RectTransform;
        _npcBg2 = transform.Find("Panel/Npc_bg/bian") as RectTransform;
        _DesBg = transform.Find("Panel/Bg") as RectTransform;
        _Arrow = transform.Find("Panel/ArrowPanel/Arrow") as RectTransform;
        // The arrow stays hidden until SetArrowPosition is called.
        _Arrow.gameObject.SetActive(false);
    }

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        // The bob cycle is up to y 20 in 0.25s, down to -20 in 0.5s, then back to 0 in 0.25s, so
        // one loop takes one second and repeats forever. It starts once here whether or not the
        // arrow is visible.
        seq.Append(_Arrow.DOAnchorPos3D(new Vector3(0, 20, 0), 0.25f, false)).SetEase(Ease.Linear).Append(_Arrow.DOAnchorPos3D(new Vector3(0, -20, 0), 0.5f, false)).SetEase(Ease.Linear).Append(_Arrow.DOAnchorPos3D(new Vector3(0, 0, 0), 0.25f, false)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).Play();
    }

    void Update()
    {

    }
    public void Play(float delay)
    {
        _CanSkip = true;
        _Skipflag = false;
        // Dims the overlay behind the guide to a dark, mostly opaque tint with alpha about 0.71.
        this.GetComponent<Image>().color = new Color(0.003921569f, 0.06666667f, 0.1647059f, 0.7058824f);
        transform.Find("Panel/Bg/TapTo").gameObject.SetActive(true);
        StartCoroutine(playDelay(delay));
    }
    public void SetCantSkip()
    {
        _CanSkip = false;
        transform.Find("Panel/Bg/TapTo").gameObject.SetActive(false);
    }
    private IEnumerator playDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The portrait background fades in over 0.5s, then the icon springs up to y -24 in 0.3s
        // with an OutBack overshoot. SetUpdate(true) runs these tweens on unscaled time, so they
        // still play while Time.timeScale is 0.
        DOTween.Sequence().Append(_npcBgTweener = _npcBg.GetComponent<Image>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetAutoKill(true).SetUpdate(true)).Append(_npcIconTweener = _npcIcon.DOAnchorPos3D(new Vector3(0, -24, 0), 0.3f, false).SetEase(Ease.OutBack).SetAutoKill(true).SetUpdate(true).OnComplete(() =>
        {
            // Once the icon lands, the bubble is reset to invisible and zero scale so that it
            // grows from nothing.
            _DesBg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            _DesBg.localScale = new Vector3(0, 0, 1);
            _mySequence = DOTween.Sequence();
            // setSkipFlag is attached to the whole sequence, so it fires after both the scale and
            // the fade (0.7s). PlayDesTxtCo sets the same flag after 0.5s, and whichever finishes
            // first enables taps.
            _mySequence.Append(_DesBg.DOScale(new Vector3(1, 1), 0.35f).SetEase(Ease.InOutQuart).SetAutoKill(true).SetUpdate(true)).OnComplete(setSkipFlag).Append(_DesBg.GetComponent<Image>().DOFade(1, 0.35f).SetEase(Ease.InOutQuart).SetAutoKill(true).SetUpdate(true)); ;
            StartCoroutine(PlayDesTxtCo());
        })).Play();
        // This wait matches the 0.5s background fade; the "bian" edge image is then shown at full
        // opacity.
        yield return new WaitForSeconds(0.5f);
        _npcBg2.GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }
    public void PlayClose()
    {
        StartCoroutine(closeplayDelay());
    }
    private IEnumerator closeplayDelay()
    {
        // A zero wait defers the close by one frame.
        yield return new WaitForSeconds(0);
        _DesBg.gameObject.SetActive(false);
        // The bubble is hidden at once. The icon then drops to y -277 (the same rest position
        // ResetPlay uses) over 0.5s with InBack, and the background fades out. The page is closed
        // only in the fade's OnComplete.
        DOTween.Sequence().Append(_npcIconTweener = _npcIcon.DOAnchorPos3D(new Vector3(0, -277, 0), 0.5f, false).SetEase(Ease.InBack).SetAutoKill(true).SetUpdate(true)).Append(_npcBgTweener = _npcBg.GetComponent<Image>().DOFade(0, 0.5f).SetEase(Ease.Linear).SetAutoKill(true).SetUpdate(true).OnComplete(() => { ZalvaLor.UI.MUJIUIPage.ClosePage<UIGuideNormalWindow>(); })).Play();
        yield return new WaitForSeconds(0.5f);
        _npcBg2.GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }
    void setSkipFlag()
    {
        _Skipflag = true;
    }
    /// <summary>
    /// Puts every animated part back into the state that playDelay animates from.
    /// </summary>
    public void ResetPlay()
    {
        _npcBg2.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        _npcBg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        _npcIcon.localPosition = new Vector3(0, -277, 0);
        _DesBg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        _DesBg.localScale = new Vector3(0, 0, 1);
    }
    /// <summary>
    /// Shows the bubble again for the next line of text without replaying the NPC entrance. Taps
    /// stay blocked until PlayDesTxtCo sets the flag 0.5s later.
    /// </summary>
    public void PlayDesTxt()
    {
        _Skipflag = false;
        StartCoroutine(PlayDesTxtCo());
        transform.Find("Panel/Bg/TapTo").gameObject.SetActive(true);
        _DesBg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        _DesBg.localScale = new Vector3(0, 0, 1);
        _mySequence = DOTween.Sequence();
        _mySequence.Append(_DesBg.DOScale(new Vector3(1, 1), 0.35f).SetEase(Ease.InOutQuart).SetAutoKill(true).SetUpdate(true)).Append(_DesBg.GetComponent<Image>().DOFade(1, 0.35f).SetEase(Ease.InOutQuart).SetAutoKill(true).SetUpdate(true));
    }
    private IEnumerator PlayDesTxtCo()
    {
        yield return new WaitForSeconds(0.5f);
        _Skipflag = true;
    }
    /// <summary>
    /// Each call mirrors the whole panel horizontally and also forces its y and z scale to 1.
    /// </summary>
    public void Reverse()
    {
        transform.Find("Panel").localScale = new Vector3(transform.Find("Panel").localScale.x * -1, 1, 1);
        // DesTxt gets the panel's sign so that its two flips cancel out. For example, panel x goes
        // from 1 to -1, so DesTxt is set to -1 and its world x scale is 1, which keeps the text
        // readable.
        int scaleX = transform.Find("Panel").localScale.x == 1 ? 1 : -1;
        transform.Find("Panel/Bg/DesTxt").localScale = new Vector3(scaleX, 1, 1);
    }

    public void SetArrowPosition(Vector3 pos)
    {
        _Arrow.gameObject.SetActive(true);
        // This moves the arrow's parent rather than the arrow itself, so the looping bob, which
        // animates the arrow's local position, keeps working at the new place.
        _Arrow.parent.transform.position = pos;
    }

    public void CloseArrow()
    {
        _Arrow.gameObject.SetActive(false);
    }
    public void SetDesBgPosY(int y)
    {
        _DesBg.localPosition = new Vector3(_DesBg.localPosition.x, y, _DesBg.localPosition.z);
    }

    public void SetArrowTurn()
    {
        // Flips the arrow vertically, so each call toggles its direction.
        _Arrow.localScale = new Vector3(_Arrow.localScale.x, _Arrow.localScale.y * -1, _Arrow.localScale.z);
    }

    public void ShowHandDrag(Vector2 pos1, Vector2 pos2, float delay)
    {
        // Stops any earlier hint first so that only one loop runs at a time.
        CloseHandDrag();
        _handDragCoroutine = StartCoroutine(showHandDrag(pos1, pos2, delay));
        transform.Find("Panel/HandImg").gameObject.SetActive(true);
        // The hand appears at once, offset by (0.8, 0.8) down and left of pos1, even though its
        // motion waits for the delay. The loop uses the same offset.
        transform.Find("Panel/HandImg").position = (pos1 - new Vector2(0.8f, 0.8f));
    }
    public void CloseHandDrag()
    {
        if (_handDragCoroutine != null)
        {
            StopCoroutine(_handDragCoroutine);
        }
        _handEffect.Pause();
        _handEffect.Kill();
        // Restores full alpha, because the loop can be stopped midway through a fade.
        transform.Find("Panel/HandImg").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("Panel/HandImg").gameObject.SetActive(false);
    }
    private IEnumerator showHandDrag(Vector2 pos1, Vector2 pos2, float delay)
    {
        yield return new WaitForSeconds(delay);
        transform.Find("Panel/HandImg").gameObject.SetActive(true);
        Transform hand = transform.Find("Panel/HandImg");
        _handEffect = DOTween.Sequence();
        // The loop moves the hand to pos2 in 1s, fades it out in 0.5s, snaps it back to pos1 in
        // 0.1s and fades it in over 0.3s, for a 1.9s cycle that repeats forever.
        _handEffect.Append(hand.DOMove(pos2 - new Vector2(0.8f, 0.8f), 1.0f)).SetEase(Ease.Linear).
            Append(hand.GetComponent<Image>().DOFade(0, 0.5f)).SetEase(Ease.Linear).
            Append(hand.DOMove(pos1 - new Vector2(0.8f, 0.8f), 0.1f)).SetEase(Ease.Linear).
            Append(hand.GetComponent<Image>().DOFade(1, 0.3f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }
    public void OnDown(GameObject go, BaseEventData eventData)
    {
        // A tap is ignored when skipping is disabled or while the bubble is still appearing.
        if (!_CanSkip || !_Skipflag)
        {
            return;
        }
        // The tap only counts while the panel is active.
        if (transform.Find("Panel").gameObject.activeInHierarchy)
        {
            Singleton<GuideManage>.Instance.SetGuideSucc();
        }
    }
}
