/*
 * Config values kept as strings and written to Config.dat through JsonUtility; each field starts
 * as "0".
 */
using System;
using UnityEngine;

[Serializable]
public class GameSystem
{
    public string version = "0";
    public string MagicVersion = "0";
    public string XiuXianTalentVersion = "0";
    public string MagicTalentVersion = "0";
    public string xiuXianDataSize = "0";
    public string magicDataSize = "0";
    public string isRealName = "0";
}
