/*
 * Three counters stored as JSON in ChoseWorld.sav; first defaults are 5, 0 and 5.
 */
using System;

[Serializable]
public class ChoseWorldSaveData
{
    //选择世界的次数
    public int choseWorldNum;
    //正在游玩的世界次数 
    public int PlayingNum;
    //观看广告获取的次数
    public int advGiveNum;
}
