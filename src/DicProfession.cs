/*
 * A fixed table from profession id to name: InitXiuXianProfession clears and refills it, so
 * calling it again does not throw on duplicate keys, and lookups of an unknown id return an empty
 * string.
 */
using System.Collections.Generic;

/// <summary>
/// Names of the xiuxian professions by id.
/// </summary>
public static class DicProfession
{
    private static Dictionary<int, string> professionDic = new Dictionary<int, string>();

    public static void InitXiuXianProfession()
    {
        professionDic.Clear();
        professionDic.Add(1, "剑修");
        professionDic.Add(2, "法修");
        professionDic.Add(3, "体修");
        professionDic.Add(4, "丹修");
        professionDic.Add(5, "散修");
    }

    public static string FindProfessionDic(int id)
    {
        string name;
        if (professionDic.TryGetValue(id, out name))
        {
            return name;
        }
        return "";
    }
}
