using System.Collections.Generic;

/// <summary>
/// Talents of the current draw: the offered ones, the chosen cards (at most 3) and the locked
/// picks that are kept from run to run.
/// </summary>
public static class TalentList
{
    public static List<TalentData> talentList = new List<TalentData>();

    public static List<TalentObjData> tempList = new List<TalentObjData>();

    public static List<TalentData> lockedTalentList = new List<TalentData>();
}
