using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled flight: it is hidden at the end rather than destroyed. startTime returning to 0 starts
/// the next flight.
/// </summary>
public class ExperienceBezierObj : MonoBehaviour
{
    [HideInInspector]
    public Vector3 starPos = new Vector3(0, 0, 0); //起始位置
    [HideInInspector]
    public Vector3 curvPos = new Vector3(0, 0, 0); //中间位置-一般为物体当前位置
    [HideInInspector]
    public Vector3 enPos = new Vector3(0, 0, 0);   //结束位置

    Vector3 curvePos;
    public float startTime;
    public float time; //时间越长移动越慢

    // Start is called before the first frame update
    void Start()
    {
        startTime = 0;
        // Start runs only once, so time stays 1.2 s for every reuse from the pool.
        time = 1.2f;
    }

    //执行Move
    void Update()
    {
        Show();
    }

    IEnumerator TrailTime()
    {
        yield return new WaitForSecondsRealtime(0.05f);
        // Child 0 must be the object named Trail, the same one cleared by name on arrival.
        this.gameObject.transform.GetChild(0).transform.GetComponent<TrailRenderer>().time = 0.2f;
    }

    /// <summary>
    /// 演示完全曲线移动过程
    /// </summary>
    void Show()
    {
        // Each flight, including one from the pool after SetActive(true), takes its own middle point.
        if (startTime == 0)
        {
            curvePos = InsCurPos(curvPos); //获取中间位置
        }
        // With Time.timeScale at 0, startTime stays 0 and a new middle point is drawn every frame.
        startTime += Time.deltaTime;
        // Started every frame. Each run sets the trail time to 0.2 s after 0.05 s, and runs still
        // pending stop when the object is deactivated.
        StartCoroutine(TrailTime());
        Vector3 pos = Bezier(starPos, curvePos, enPos, startTime / time);
        this.transform.localPosition = pos;

        //如果距离小于0.1，表示到达终点  
        if (Vector3.Distance(this.transform.localPosition, enPos) <= 0.1f || startTime > time)
        {
            // Trail time 0 clears the trail, so a reused object does not draw from its last end
            // point.
            this.gameObject.transform.Find("Trail").transform.GetComponent<TrailRenderer>().time = 0f;

            //调回对象池
            this.gameObject.SetActive(false);
            startTime = 0;
        }
    }
    /// <summary>
    /// 贝塞尔公式
    /// </summary>
    /// <param name="startP"></param>
    /// <param name="curveP"></param>
    /// <param name="endP"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    Vector3 Bezier(Vector3 startP, Vector3 curveP, Vector3 endP, float t)
    {
        //0-1，代表了物体从0移动到1
        //当前位置=(1-t)*起始位置+t*控制点
        //结束位置=(1-t)*控制点+t*结束位置
        //最终位置=(1-t)*当前位置+t*结束位置
        var q1 = (1 - t) * startP + t * curveP;
        var q2 = (1 - t) * curveP + t * endP;
        return (1 - t) * q1 + t * q2;
    }
    /// <summary>
    /// //获取中间节点
    /// </summary>
    Vector3 InsCurPos(Vector3 curvePos)
    {
        // Here y goes up to a quarter of the screen: a height of 1920 gives 0 to 480 above
        // curvPos.
        return new Vector3(Random.Range(curvePos.x - Screen.width * 3 / 4, curvePos.x + Screen.width * 3 / 4), Random.Range(curvePos.y, curvePos.y + Screen.height / 4), curvePos.z);
    }
}
