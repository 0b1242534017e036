/*
 * Pops a window open from zero scale to full size over 0.3s with an OutBack overshoot. If the
 * window has a "Mask" child, it then fades that black mask from clear to alpha about 0.65 over
 * 0.2s, all on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIWindowOpenAnimation : MonoBehaviour
{
    void Awake()
    {

    }
    void Start()
    {

    }

    void Update()
    {

    }

    public void PlayOpenAnimation()
    {
        this.transform.localScale = new Vector3(0, 0, 1);
        Transform maskTra = this.transform.Find("Mask");
        if (maskTra != null)
        {
            // The mask starts fully transparent so that it fades in only after the scale-up ends.
            maskTra.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        }
        Sequence seq = DOTween.Sequence().Append(this.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutBack).SetAutoKill(true).SetUpdate(true));
        if (maskTra != null)
        {
            seq.Append(maskTra.GetComponent<Image>().DOFade(0.64705884f, 0.2f).SetEase(Ease.Linear).SetAutoKill(true).SetUpdate(true));
        }
        seq.Play();
    }
}
