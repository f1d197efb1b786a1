/*
 * Shows one model from Lis_Models per break level, starting at level 0. Each hit moves it up one
 * level until the last model, with a brick sound and a pooled debris effect that is recycled after
 * 2000 ms.
 */
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public List<GameObject> Lis_Models = new List<GameObject>();
    public int HitBreakForce;
    int BreakLevel;
    void Start()
    {
        UpdateBreakLevel(BreakLevel);
    }
    public bool CanHitObstacle(int force)
    {
        // Returns true at any force once the last model is shown. For example, with three models,
        // level 2 always passes.
        if (force>=HitBreakForce)
        {
            return true;
        }
        else if (BreakLevel>=Lis_Models.Count-1)
        {
            return true;
        }
        return false;
    }
    public void HitObstacle()
    {
        if (BreakLevel>=Lis_Models.Count-1)
        {
            return;
        }
        SampleSound2D.PlayEffect("brick");
        GameObject obj=PoolManager.Instance.CreatePool("bick/bick", PoolType.Effect);
        obj.transform.position = transform.position;
        TimerManager.Instance.DoOnce(2000, new Handler(() => {
            PoolManager.Instance.RecycleObj(obj);
        }));
        UpdateBreakLevel(BreakLevel+1);
    }
    void UpdateBreakLevel(int level)
    {
        this.BreakLevel = level;
        for (int a=0;a<Lis_Models.Count;a++)
        {
            Lis_Models[a].SetActive(a == level);
        }
    }
}
