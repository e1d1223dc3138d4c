using UnityEngine;

/// <summary>
/// Companion manager on GameRoot. Its data is GameMgr's own object, read through each time,
/// because every save replaces GameMgr.friendsSaveData with a fresh load.
/// </summary>
public class FriendsShipMgr : MonoBehaviour
{
    private static FriendsShipMgr Inst;

    public static FriendsShipMgr Instance
    {
        get
        {
            return Inst;
        }
    }

    /// <summary>
    /// 友谊数据（GameMgr中的同一对象）
    /// </summary>
    public FriendsSaveData friendsSaveData
    {
        get
        {
            return GameMgr.Instance.friendsSaveData;
        }
    }

    private void Awake()
    {
        Inst = this;
    }
}
