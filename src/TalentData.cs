using System;

/// <summary>
/// One talent or affix entry; hiddent is 0 or 1, and weight sets draw odds within its group.
/// </summary>
[Serializable]
public class TalentData
{
    /// <summary>
    /// 天赋的id
    /// </summary>
    public int id;
    /// <summary>
    /// 天赋名称
    /// </summary>
    public string name;
    /// <summary>
    /// 是否是隐藏词条，0为否，1为是
    /// </summary>
    public int hiddent;
    /// <summary>
    /// 天赋描述、词缀描述
    /// </summary>
    public string content;
    /// <summary>
    /// 天赋在同组中的掉落权重，权重越高，掉落和抽取概率越大。
    /// </summary>
    public int weight;
    /// <summary>
    /// 力量属性（仅针对天赋的属性变化）
    /// </summary>
    public int str;
    /// <summary>
    /// 智力属性（仅针对天赋的属性变化）
    /// </summary>
    public int wit;
    /// <summary>
    /// 体魄属性（仅针对天赋的属性变化）
    /// </summary>
    public int msg;
    /// <summary>
    /// 魅力属性（仅针对天赋的属性变化）
    /// </summary>
    public int fam;
    /// <summary>
    /// 物理伤害（仅针对有战斗事件类型的生效）
    /// </summary>
    public int phy;
    /// <summary>
    /// 气运（仅针对有战斗事件类型的生效）
    /// </summary>
    public int lick;
    /// <summary>
    /// 幸运（仅针对有战斗事件类型的生效）
    /// </summary>
    public int agi;
    /// <summary>
    /// 闪现（仅针对有战斗事件类型的生效）
    /// </summary>
    public int charm;
}
