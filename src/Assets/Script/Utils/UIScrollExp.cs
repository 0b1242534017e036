/*
 * After one second, shows progress for a total experience value as "a/b" text and as a slider
 * fill. A new call cancels any pending update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollExp : MonoBehaviour
{
    Slider _slider;
    Coroutine _expScrollCoroutine;
    void Start()
    {

    }

    void Update()
    {

    }
    public void UpdateExpTextDelay(int exp)
    {
        if (_expScrollCoroutine != null)
        {
            StopCoroutine(_expScrollCoroutine);
        }
        _expScrollCoroutine = StartCoroutine(expAnima(exp));
    }

    private IEnumerator expAnima(int exp)
    {
        yield return new WaitForSeconds(1f);
        List<int> list = GameBaseData.GetNeighborGradeDataByExp(exp);
        // The first two entries are used as the numerator and the denominator. For example, 30 and
        // 120 give "30/120" and a slider value of 0.25.
        transform.Find("ExpTxt").GetComponent<Text>().text = list[0].ToString() + "/" + list[1].ToString();
        transform.Find("Slider").GetComponent<Slider>().value = (float)list[0] / (float)list[1];
        StopCoroutine(_expScrollCoroutine);
    }
}
