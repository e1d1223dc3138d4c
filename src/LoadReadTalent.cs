/*
 * Loads the talent table from a bundled CSV into talentList, and draws random non-hidden talents
 * from it into the shared TalentList.talentList. RangeTanlent reads talentList through Instance,
 * which Awake sets, so ReadStreamingTanlent must have filled that instance first.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadReadTalent : MonoBehaviour
{
    /// <summary>
    /// 天赋表
    /// </summary>
    public List<string[]> arrayTalentData;

    private static LoadReadTalent Inst;
    public static LoadReadTalent Instance
    {
        get
        {
            return Inst;
        }
    }
    private void Awake()
    {
        Inst = this;
    }

    //天赋名称
    public List<TalentData> talentList = new List<TalentData>() { };

    /// <summary>
    ///读本地csv文件
    /// </summary>
    public void ReadStreamingTanlent()
    {
        // arrayTalentData is rebuilt on each call, but talentList is appended to, so reading twice
        // lists every talent twice.
        arrayTalentData = new List<string[]>();

        string path = "XiuxianTalent.csv";
        double size;
        string fileText;
        LocalDataMgr.Instance.ReadStreamingAssetsData(path, out size, out fileText);
        // Rows are split on '\n' and fields on ','. Each row needs at least five fields, with id,
        // hiddent and weight parseable by int.Parse, which throws on anything else, including an
        // empty row. With \r\n line endings the \r stays at the end of content.
        string[] arrayData = fileText.Split(new char[] { '\n' });

        for (int i = 0; i < arrayData.Length; i++)
        {
            arrayTalentData.Add(arrayData[i].Split(new char[] { ',' }));
        }
        for (int i = 0; i < arrayTalentData.Count; i++)
        {
            TalentData talent = new TalentData
            {
                id = int.Parse(arrayTalentData[i][0]),
                name = arrayTalentData[i][1],
                hiddent = int.Parse(arrayTalentData[i][2]),
                weight = int.Parse(arrayTalentData[i][3]),
                content = arrayTalentData[i][4]
            };
            talentList.Add(talent);
        }
    }
    /// <summary>
    /// 随机挑10条加入天赋列表
    /// </summary>
    public void RangeTanlent()
    {
        // Makes up to ten picks. A hidden talent (hiddent == 1) does not use up a pick, because i
        // is decremented and the draw repeated. A pick whose id is already in
        // TalentList.talentList does use one, so fewer than ten may be added.
        for (int i = 0; i < 10; i++)
        {
            int index = Random.Range(0, Instance.talentList.Count);

            if (Instance.talentList[index].hiddent != 1)
            {
                // When the list is empty the first talent goes in without the duplicate scan.
                if (TalentList.talentList.Count > 0)
                {
                    bool isRepeat = false;
                    for (int j = 0; j < TalentList.talentList.Count; j++)
                    {
                        //判断是否有重复天赋
                        if (Instance.talentList[index].id == TalentList.talentList[j].id)
                        {
                            isRepeat = true;
                            break;
                        }
                    }
                    if (!isRepeat)
                    {
                        //本阶段天赋数量
                        TalentList.talentList.Add(Instance.talentList[index]);
                    }
                }
                else
                {
                    TalentList.talentList.Add(Instance.talentList[index]);
                }
            }
            else
            {
                i--;
            }
            

        }
    
    }
}
