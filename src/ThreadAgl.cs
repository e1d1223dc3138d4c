/*
 * Parses JSON text and rebuilds ArithmeticMgr's lookup from its "data" array, keyed by each
 * entry's integer "id", then calls ArithmeticMgr.FristInst, all on the caller's thread.
 */
using System.Net.NetworkInformation;
using System.IO.Compression;
using UnityEngine.UI;

using UnityEngine;
using System.Threading;

public static class ThreadAgl
{
    //线程
    private static Thread athread;

    //文件
    private static string res;


    public static void StartThrAgl(string inRes)
    {
        res = inRes;
        SendFristData();
    }

    private static void SendFristData()
    {
        ArithmeticMgr.jsonData = LitJson.JsonMapper.ToObject(res);
        // Cleared first so only this text's entries remain.
        ArithmeticMgr.data.Clear();
        for (int j = 0; j < ArithmeticMgr.jsonData["data"].Count; j++)
        {
            ArithmeticMgr.data.Add(int.Parse(ArithmeticMgr.jsonData["data"][j]["id"].ToString()), ArithmeticMgr.jsonData["data"][j]);
        }
        ArithmeticMgr.FristInst();
    }
}
