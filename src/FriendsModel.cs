using System;

/// <summary>
/// One companion in FriendsShip.sav. Levels run 0 to 19 in three stages (0-4, 5-12, 13-19),
/// each with its own favour total.
/// </summary>
[Serializable]
public class FriendsModel
{
    //角色编号
    public int id;

    //锁定状态
    public int whetherLock;

    //当前等级
    public int localLevel;

    //当前阶段（0、1、2）
    public int levelStage;

    //今日剩余送礼次数
    public int giftNumber;

    //看广告可获取的送礼次数
    public int watchAdvGiftNumber;

    //每日送礼次数上限
    public int giftNumberMax;

    //当前等级已有好感度
    public int localLevelHaveFavorability;

    //当前等级所需好感度
    public int localLevelAllFavorability;

    //第一阶段已有好感度
    public int entireLevelHaveFavorabilityFrist;

    //第一阶段总好感度
    public int entireLevelAllFavorabilityFrist;

    //第二阶段已有好感度
    public int entireLevelHaveFavorabilitySecond;

    //第二阶段总好感度
    public int entireLevelAllFavorabilitySecond;

    //第三阶段已有好感度
    public int entireLevelHaveFavorabilityThird;

    //第三阶段总好感度
    public int entireLevelAllFavorabilityThird;

    //解锁的天赋锁定栏位
    public int localUnlockTalent;
}
