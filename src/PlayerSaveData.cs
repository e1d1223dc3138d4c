using System;
using UnityEngine;

/// <summary>
/// Serialized to Player.sav with JsonUtility, so only public fields persist; fields added later
/// load as 0.
/// </summary>
[Serializable]
public class PlayerSaveData
{
    //
    //  力量属性
    //
    public int powerAtt;

    //
    //  智力属性
    //
    public int wisdomAtt;

    //
    //  体魄属性
    //
    public int physiqueAtt;

    //
    //  魅力属性
    //
    public int familyAtt;

    //
    //  角色等级
    //
    public int level;

    //
    //  未使用的经验
    //
    public int unExperience;

    //
    //  玩家应用的进度经验
    //
    public int useProgressExp;

    //
    //  玩家的属性数值
    //
    public int attribute;
    /// <summary>
    /// 刷新天赋次数
    /// </summary>
    public int resetUnmber;
    /// <summary>
    /// 未使用时间
    /// </summary>
    public string unUsedTime;

    /// <summary>
    /// 每天刷新的时间
    /// </summary>
    public string upDateTime;
    

    /// <summary>
    /// 刷新天赋可获取次数
    /// </summary>
    public int getTalentsCount;

    /// <summary>
    /// 刷新天赋可刷新次数
    /// </summary>
    public int upDateTalentsCount;

    //玩家玩下一个世界需要的事件数值
    public int playEventNumber = 0;
    //玩家玩下一个世界需要的事件启动数值
    public int localAwardNumber = 0;
    //玩家在一个世界中一共获取的红包次数
    public int awardFrequency = 0;
}
