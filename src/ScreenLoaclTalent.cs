/*
 * Parses the talent text into a pool and rebuilds TalentList.talentList with the locked talents
 * first. An empty pool falls back to LoadReadTalent; otherwise the remaining slots are drawn from
 * the pool by weight.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Fills TalentList.talentList: the locked talents first, then up to 10 in all drawn by weight
/// from the talent text, without repeats and without hidden talents.
/// </summary>
public static class ScreenLoaclTalent
{
    public static void ReturnList(string res)
    {
        List<TalentData> pool = new List<TalentData>();
        if (!string.IsNullOrEmpty(res))
        {
            TalentHolder holder = JsonMapper.ToObject<TalentHolder>(res);
            if (holder.data != null)
            {
                pool.AddRange(holder.data);
            }
        }

        TalentList.talentList.Clear();
        TalentList.talentList.AddRange(TalentList.lockedTalentList);

        // Offline with nothing cached: the table shipped in StreamingAssets.
        if (pool.Count == 0)
        {
            if (LoadReadTalent.Instance.talentList.Count == 0)
            {
                LoadReadTalent.Instance.ReadStreamingTanlent();
            }
            LoadReadTalent.Instance.RangeTanlent();
            return;
        }

        // Hidden talents and ones already listed by id are dropped, so no talent appears twice.
        pool.RemoveAll(t => t.hiddent == 1 || TalentList.talentList.Exists(x => x.id == t.id));
        while (TalentList.talentList.Count < 10 && pool.Count > 0)
        {
            int totalWeight = 0;
            foreach (TalentData talent in pool)
            {
                // Weights of zero or below count as 1, so each talent keeps a chance and the total
                // stays positive.
                totalWeight += System.Math.Max(talent.weight, 1);
            }
            int pick = UnityEngine.Random.Range(0, totalWeight);
            for (int i = 0; i < pool.Count; i++)
            {
                pick -= System.Math.Max(pool[i].weight, 1);
                // The pick lands in exactly one talent's span: with weights 1 and 5, pick 3 passes
                // the first (3-1=2) and lands on the second (2-5<0).
                if (pick < 0)
                {
                    TalentList.talentList.Add(pool[i]);
                    pool.RemoveAt(i);
                    break;
                }
            }
        }
    }

    private class TalentHolder
    {
        public List<TalentData> data { get; set; }
    }
}
