/*
 * JsonToObject returns null for a null node; otherwise it copies serial and check_data as strings
 * and starts check_state at 0.
 */
using UnityEngine;
using SimpleJSON;
using NordeTia;

public class PayOrder
{
    public string serial;
    public string check_data;
    public int check_state;
    public PayOrder()
    {
    }
    public static PayOrder JsonToObject(JSONNode data)
    {
        PayOrder po = null;
        if (data == null)
            return null;

        po = new PayOrder();
        po.serial = (string)data["serial"];
        po.check_data = (string)data["check_data"];
        po.check_state = 0;		//0 wait 1 ok 2 错误，可重新下单
        return po;
    }
}
