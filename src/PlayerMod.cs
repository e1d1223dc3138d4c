/*
 * Static properties holding the current player's profession, talent IDs and attributes, shared by
 * everything that reads the class; talentId starts as one empty list that lasts for the whole
 * process.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayerMod
{
    //当前玩家所选职业
    public static int isProfession {get;set; }
    public static List<int> talentId { get; set; } = new List<int>();
    public static int site { get; set; }
    public static int atYear{ get; set; }
    public static int str { get; set; }
    public static int wit { get; set; }
    public static int physique { get; set; }
    public static int fam { get; set; }
    public static int phy { get; set; }
    public static int lick { get; set; }
    public static int agi { get; set; }
    public static int charm { get; set; }
}
