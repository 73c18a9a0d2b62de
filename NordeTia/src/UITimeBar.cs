/*
 * Drives a UISlider on the same object, and an optional label, from a clock that counts up or down
 * once per second. StartTime runs a coroutine that clamps curTime into 0..allTime, shows it, sets
 * the slider to curTime/allTime, and stops after calling OnTimeEnd once the end for the chosen
 * direction is reached; otherwise it waits a second and steps curTime by one. RestartTime only
 * resets curTime to the starting value for the direction.
 */
using UnityEngine;
using System.Collections;

public class UITimeBar : MonoBehaviour
{
     private  UISlider slider;
    public UILabel txtTime;
    //总时间
    public int allTime;
    //当前时间
    public int curTime;
    
   public delegate void DelegateOnTimeEnd();
   /// <summary>
   /// 时间到后的回调
   /// </summary>
   public DelegateOnTimeEnd OnTimeEnd;

    /// <summary>
    /// 时间递增还是递减
    /// </summary>
    public bool isIncrease=true;

    void Awake()
    {
        slider = this.GetComponent<UISlider>();
    }

	// Use this for initialization
	void Start () 
    {
    }
    /// <summary>
    /// 启动计时器
    /// </summary>
    public void StartTime()
    {
        StartCoroutine(CoTimeBar());
    }

    public void RestartTime()
    {
        if (isIncrease)
        {
            curTime = 0;
        }
        else
        {
            curTime = allTime;
        }
    }

    IEnumerator CoTimeBar()
    {
        // With no UISlider on this object, or with allTime of 0 or less, the coroutine ends at
        // once and OnTimeEnd never fires.
        if (slider != null && allTime > 0)
        {
            while (true)
            {
                if (slider == null)
                {
                    break;//任务中断
                }
                if (curTime > allTime)
                {
                    curTime = allTime;
                }
                if (curTime < 0)
                {
                    curTime = 0;
                }
                if(txtTime!=null)
                {
                    txtTime.text = GTools.FormatTime(curTime);
                }

                // allTime 60 and curTime 15 give 0.25. Counting up from 0, the end is reached
                // after 60 one-second steps.
                float percent = (float)curTime / allTime;
                slider.sliderValue = percent;

                // The end is checked before waiting, so the final value is displayed and the
                // callback runs in the same pass.
                if (curTime >= allTime&&isIncrease==true)
                {
                    if (OnTimeEnd != null)
                    {
                        OnTimeEnd();

                    }
                    break;//任务中断
                }
                else if (curTime <= 0 && isIncrease == false)
                {
                    if (OnTimeEnd != null)
                    {
                        OnTimeEnd();
                       
                    }
                    break;
                }

                yield return new WaitForSeconds(1);//1秒后执行下一轮循环

                if (isIncrease)
                {
                    curTime++;
                }
                else
                {
                    curTime--;
                }
            }
        }
    }
}
