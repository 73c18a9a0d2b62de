using UnityEngine;
using System.Collections;

/// <summary>
/// 倒计时文本: writes curTime into the UILabel on its object once a second, as "hh:mm:ss"
/// (GTools.FormatTime) or, with useFormate2, as its largest unit (GTools.FormatTime2).
/// Counting down it stops at 0 and calls OnTimeEnd; counting up it runs until the object goes.
/// </summary>
public class UITimeText : MonoBehaviour
{
    public delegate void DelegateOnTimeEnd(UITimeText time);
    /// <summary>
    /// 时间到后的回调
    /// </summary>
    public DelegateOnTimeEnd OnTimeEnd;

    //当前时间(秒)
    public int curTime;
    /// <summary>
    /// 时间递增还是递减
    /// </summary>
    public bool isIncrease = true;
    public bool useFormate2 = false;

    /// <summary>
    /// 启动计时器. A second start replaces the running count.
    /// </summary>
    public void StartTime()
    {
        StopAllCoroutines();
        StartCoroutine(CoTimeText());
    }

    IEnumerator CoTimeText()
    {
        UILabel txtTime = GetComponent<UILabel>();
        while (true)
        {
            if (curTime < 0)
            {
                curTime = 0;
            }
            if (txtTime != null)
            {
                txtTime.text = useFormate2 ? GTools.FormatTime2(curTime) : GTools.FormatTime(curTime);
            }
            // The callback runs after the last write, so a text it sets stays.
            if (curTime <= 0 && !isIncrease)
            {
                if (OnTimeEnd != null)
                {
                    OnTimeEnd(this);
                }
                break;
            }
            yield return new WaitForSeconds(1);
            curTime += isIncrease ? 1 : -1;
        }
    }
}
