using UnityEngine;

/// <summary>
/// 数量选择 (Ui/general_num_selecter): btn_minus and btn_add step num by one within the limits
/// that are switched on; the label num shows it and value shows num x price.
/// </summary>
public class UINumberSelect : MonoBehaviour
{
    public bool useLowerLimit;
    public bool useUpperLimit;
    public int lowerlimitNum;
    public int upperlimitNum;
    public int price;
    public int num = 1;

    void Start()
    {
        // NGUI binds by method name, as General_UseDiamod1 does for its own buttons.
        GTools.GetComponentInChildByPath<UIButton>(gameObject, "btn_minus", true).onClick.Add(new EventDelegate(this, "OnMinus"));
        GTools.GetComponentInChildByPath<UIButton>(gameObject, "btn_add", true).onClick.Add(new EventDelegate(this, "OnAdd"));
        SetNum(num);
    }

    public void OnMinus()
    {
        SetNum(num - 1);
    }

    public void OnAdd()
    {
        SetNum(num + 1);
    }

    void SetNum(int n)
    {
        if (useUpperLimit && n > upperlimitNum)
        {
            n = upperlimitNum;
        }
        if (useLowerLimit && n < lowerlimitNum)
        {
            n = lowerlimitNum;
        }
        num = n;
        GTools.GetComponentInChildByPath<UILabel>(gameObject, "num", true).text = "" + num;
        GTools.GetComponentInChildByPath<UILabel>(gameObject, "value", true).text = "" + num * price;
    }
}
