/*
 * Singleton set in Awake; its InitAnti method only writes a log line.
 */
using UnityEngine;
using UnityEngine.Events;

public class TapAntiMgr : MonoBehaviour
{
    private static TapAntiMgr Inst;

    public static TapAntiMgr Instance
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

    public void InitAnti()
    {
        Debug.Log("实名制初始化");
    }

}
