using UnityEngine;

/// <summary>
/// One gift on the companion page: Price is the energy it costs, Exp the favour it gives.
/// </summary>
public class ItemCtrl : MonoBehaviour
{
    //礼物价格（灵元）
    public int Price;

    //礼物增加的好感度
    public int Exp;
}
