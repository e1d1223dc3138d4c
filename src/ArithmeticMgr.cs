using System.Collections.Generic;
using LitJson;

/// <summary>
/// Draws a life's events from the loaded world. Each drawn event is queued in randerList with a
/// snapshot of the player's attributes in attributeQueue.
/// </summary>
public static class ArithmeticMgr
{
    public static JsonData jsonData;

    public static Dictionary<int, JsonData> data = new Dictionary<int, JsonData>();

    public static Queue<JsonData> randerList = new Queue<JsonData>();

    public static Queue<int[]> attributeQueue = new Queue<int[]>();

    /// <summary>
    /// The last choice: true for yes, false for no.
    /// </summary>
    public static bool playerChose;

    /// <summary>
    /// Events drawn in this life.
    /// </summary>
    public static int getNumber;

    private static JsonData current;

    private static readonly string[] attributes = { "str", "wit", "physique", "fam", "phy", "lick", "agi", "charm" };

    /// <summary>
    /// A new life: empty queues and no current event.
    /// </summary>
    public static void FristInst()
    {
        randerList.Clear();
        attributeQueue.Clear();
        getNumber = 0;
        current = null;
    }

    /// <summary>
    /// from, when given, becomes the current event (a resumed save or the death being revived);
    /// then one event is drawn and queued.
    /// </summary>
    public static void AlgStart(JsonData from, bool isRevival)
    {
        if (from != null)
        {
            current = from;
        }

        JsonData next;
        if (isRevival)
        {
            next = DrawAge(int.Parse(current["years"].ToString()) + 1, true);
        }
        else if (current != null && current["yes"].ToString() != "" && current["no"].ToString() != "")
        {
            string chose = playerChose ? current["yes"].ToString() : current["no"].ToString();
            int id = int.Parse(chose.Substring(chose.IndexOf('-') + 1));
            next = data.ContainsKey(id) ? data[id] : BrokenEvent(id);
        }
        else
        {
            next = DrawAge(PlayerMod.atYear + 1, false);
        }

        if (int.Parse(next["pid"].ToString()) == GameMgr.Instance.WORLDID)
        {
            PlayerMod.atYear = int.Parse(next["years"].ToString());
        }
        foreach (string key in attributes)
        {
            if (next.ContainsKey(key))
            {
                AddAttribute(key, int.Parse(next[key].ToString()));
            }
        }
        getNumber++;
        GameMgr.Instance.playerSaveData.playEventNumber++;
        randerList.Enqueue(next);
        attributeQueue.Enqueue(new int[] { PlayerMod.str, PlayerMod.wit, PlayerMod.physique, PlayerMod.fam, PlayerMod.phy, PlayerMod.lick, PlayerMod.agi, PlayerMod.charm });
        current = next;
    }

    /// <summary>
    /// One of the world's events at this age, or at the next age that has any.
    /// </summary>
    private static JsonData DrawAge(int age, bool noDeath)
    {
        List<JsonData> found = new List<JsonData>();
        int foundAge = int.MaxValue;
        foreach (JsonData item in data.Values)
        {
            if (int.Parse(item["pid"].ToString()) != GameMgr.Instance.WORLDID || (noDeath && item["type"].ToString() == "1"))
            {
                continue;
            }
            int years = int.Parse(item["years"].ToString());
            if (years < age || years > foundAge)
            {
                continue;
            }
            if (years < foundAge)
            {
                found.Clear();
                foundAge = years;
            }
            found.Add(item);
        }
        if (found.Count == 0)
        {
            return BrokenEvent(0);
        }
        return found[UnityEngine.Random.Range(0, found.Count)];
    }

    /// <summary>
    /// The type "9" event that PlayingUI shows as broken.
    /// </summary>
    private static JsonData BrokenEvent(int id)
    {
        JsonData item = new JsonData();
        item["id"] = id.ToString();
        item["pid"] = "0";
        item["years"] = PlayerMod.atYear.ToString();
        item["type"] = "9";
        item["ismain"] = "0";
        item["content"] = "";
        item["tag"] = "";
        item["yes"] = "";
        item["no"] = "";
        item["author"] = "";
        item["like"] = "0";
        item["dislike"] = "0";
        item["picture"] = "0";
        return item;
    }

    private static void AddAttribute(string key, int value)
    {
        switch (key)
        {
            case "str": PlayerMod.str += value; break;
            case "wit": PlayerMod.wit += value; break;
            case "physique": PlayerMod.physique += value; break;
            case "fam": PlayerMod.fam += value; break;
            case "phy": PlayerMod.phy += value; break;
            case "lick": PlayerMod.lick += value; break;
            case "agi": PlayerMod.agi += value; break;
            case "charm": PlayerMod.charm += value; break;
        }
    }
}
