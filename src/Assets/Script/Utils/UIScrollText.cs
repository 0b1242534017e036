/*
 * Animates a Text's integer up to GameData.UserCoin in at most ten equal steps over about half a
 * second, then sets the exact value. The text must parse as an int.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字上跳动效挂载脚本
/// </summary>
public class UIScrollText : MonoBehaviour
{
    private Text _text;

    Coroutine _coinScrollCoroutine;
    void Awake()
    {
        _text = transform.GetComponent<Text>();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 播放文本数字滚动动画
    /// </summary>
    public void PlayCoinScroll(int totalCoin)
    {
        _coinScrollCoroutine = StartCoroutine(coinAnima());
    }

    private IEnumerator coinAnima()
    {
        float delay = 0;
        // The one-second pause happens only when coins increased.
        if (Singleton<GameData>.Instance.UserCoin - int.Parse(_text.text) > 0)
        {
            delay = 1;
        }
        yield return new WaitForSeconds(delay);
        int curCoinp = int.Parse(_text.text);
        int changeNum = Singleton<GameData>.Instance.UserCoin - curCoinp;
        // Trace: the text shows 100 and UserCoin is 135, so changeNum is 35, amount is 10,
        // preAddcoin is 3 and second is 0.05. Ten steps reach 130, then the final branch writes
        // 135. With a change of 4, the text steps by 1 every 0.125s.
        int amount = changeNum >= 10 ? 10 : changeNum;
        int preAddcoin = amount >= 10 ? changeNum / 10 : 1;
        // If coins did not increase, amount is at most 0 and the wait is zero, so the text jumps
        // straight to UserCoin.
        float second = amount > 0 ? 0.5f / amount : 0;
        while (true)
        {
            yield return new WaitForSeconds(second);
            if (amount <= 0)
            {
                _text.text = Singleton<GameData>.Instance.UserCoin.ToString();
                StopCoroutine(_coinScrollCoroutine);
                break;
            }

            amount--;
            int curCoin = int.Parse(_text.text);
            _text.text = (curCoin + preAddcoin).ToString();
        }
    }
}
