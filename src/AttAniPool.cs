using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the energy orbs on the strengthening page. A clone returns to the pool by
/// deactivating itself (ExperienceBezierObj does so at the end of its path).
/// </summary>
public class AttAniPool : MonoBehaviour
{
    //属性飘动预制体
    public GameObject prefab;

    private List<GameObject> pool = new List<GameObject>();

    /// <summary>
    /// 从池中取出一个属性预制体：复用未激活的克隆体，没有则新建到本页面下
    /// </summary>
    public GameObject GetAtt()
    {
        // Destroyed clones compare equal to null and are dropped.
        pool.RemoveAll(obj => obj == null);
        for (int i = 0; i < pool.Count; i++)
        {
            if (!pool[i].activeSelf)
            {
                pool[i].SetActive(true);
                return pool[i];
            }
        }

        GameObject clone = Instantiate(prefab, transform);
        clone.SetActive(true);
        pool.Add(clone);
        return clone;
    }
}
