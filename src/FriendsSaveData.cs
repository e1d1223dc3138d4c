using System;
using System.Collections.Generic;

/// <summary>
/// Serialized to FriendsShip.sav with JsonUtility; the list is never null, and later code reads
/// entries 0 and 1.
/// </summary>
[Serializable]
public class FriendsSaveData
{
    /// <summary>
    /// 角色列表
    /// </summary>
    public List<FriendsModel> friendsList = new List<FriendsModel>();
}
