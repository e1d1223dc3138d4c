using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One event card: the event id and its author line with like and dislike counts.
/// </summary>
public class MsgClassBtnCtrl : MonoBehaviour
{
    [HideInInspector]
    public int _id;
    public GameObject _has;
    public Text _authorText;
    public Text _disLikeNum;
    public Text _likeNum;
}
