/*
 * LitJson-mapped record of a run in progress, read by LocalDataMgr.LoadPlayingSaveData. It carries
 * the same profession, talent and attribute fields as PlayerMod, plus world details; data holds
 * separate JSON text, and its "type" decides whether the record is kept.
 */
using System.Collections.Generic;

public class PlayingData
{
    /// <summary>
    /// 事件数据
    /// </summary>
    public string data { get; set; }
  
    public int[] states { get; set; }
   
    public int isProfession { get; set; }
    
    public List<int> talentId { get; set; }=new List<int>();

    public int site { get; set; }
    
    public int atYear { get; set; }
    
    public int str { get; set; }

    public int wit { get; set; }

    public int physique { get; set; }

    public int fam { get; set; }

    public int phy { get; set; }

    public int lick { get; set; }

    public int agi { get; set; }

    public int charm { get; set; }
    
    public int getNumber { get; set; }
    
    public int worldIndex { get; set; }
    
    public int worldId { get; set; }
    
    public int isRevival { get; set; }
}
