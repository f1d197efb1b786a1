/*
 * Loads one target object from a JSON row, places it, and then keeps it still or moves it along
 * waypoints, with optional decoy copies and a timed shield. SuperOnAwake finds the "Object" child
 * node (ScenePrefab) and the two shields. SuperOnStart calls LoadJson, which loads the pooled
 * object under ScenePrefab and builds the waypoint list. After a short scale tween it starts one
 * of three loops: MovePath, RandomPath or the shield timer. MovePath and RandomPath reschedule
 * themselves by name with Invoke. OnBreakToPieces stops them by killing ScenePrefab's tweens and
 * cancelling those Invokes.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using MTFrame.MTEvent;
using UnityEngine;

/// <summary>
/// 靶子
/// </summary>
public class ObjectBoss : EffectWidget
{
    /// <summary>
    /// 是否为目标物体
    /// </summary>
    public ED_1Param<BrokenControl> ED_OnIsTarget;

    public ED_Void ED_OnHitSomething;

    /// <summary>
    /// Must be assigned before Start, because SuperOnStart reads it at once through LoadJson.
    /// </summary>
    public JsonData Json_LineData;

    private Transform ScenePrefab;//父节点

    private int MoveType;//移动类型    0 - 静止  1 - 顺序单线   2- 随机单线   3 - 随机多线   4-    顺序多线
    private int IsTarget;//是否目标
    private float Speed;//速度
    private float Interval;//间隔时间
    private float Delayed;//延迟
    private string ObjectName;//物体名

    private BrokenControl Shield_0;//护盾霓虹
    private BrokenControl Shield_1;//护盾霓虹
    /// <summary>
    /// Each point is an empty GameObject whose world position is a move target. StopTime is the
    /// wait in seconds after arriving there, and Index equals the point's position in
    /// lis_TrackPoint.
    /// </summary>
    private class TrackPoint// 移动路径
    {
        public int Index;
        public GameObject ObjTrack;
        public float StopTime; //停留时间

        public TrackPoint(int index, GameObject objTrack, float stopTime)
        {
            Index = index;
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }


    private List<TrackPoint> lis_TrackPoint = new List<TrackPoint>();
    /// <summary>
    /// Filled only for MoveType 3, with one clone per waypoint in the same order, so index k in
    /// both lists refers to the same waypoint. RandomPath depends on this alignment.
    /// </summary>
    private List<GameObject> lis_Substitute = new List<GameObject>();
    private Transform LoadObject;
    /// <summary>
    /// Index of the waypoint ScenePrefab is at or heading to. It is shared by MovePath, RandomPath
    /// and ShowSubstitute.
    /// </summary>
    private int pahtpoint = 0;

    protected override void SuperOnAwake()
    {
        ScenePrefab = MTUtils.FindGameObjectByName(gameObject, "Object").transform;
        Shield_0 = MTUtils.FindComponent<BrokenControl>(gameObject, "Shield_0");
        Shield_1 = MTUtils.FindComponent<BrokenControl>(gameObject, "Shield_1");
    }

    protected override void SuperOnStart()
    {

        LoadJson(Json_LineData);
        // The chosen loop starts only after this 0.3 s scale tween ends. Any MoveType other than 1
        // to 4, including 0, runs the shield timer once.
        ScenePrefab.DOScale(Vector3.one, 0.3f).OnComplete(() =>
       {
           if (MoveType == 1 || MoveType == 4)
               MovePath();
           else if (MoveType == 2 || MoveType == 3)
               RandomPath();
           else
               StartShieldTween();
       });
    }
    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadJson(JsonData Json_LineData)
    {
        IsTarget = int.Parse(Json_LineData["istarger"].ToString());             //是否目标
        float z = float.Parse(Json_LineData["objz"].ToString());                //Z轴方向
        MoveType = int.Parse(Json_LineData["movetype"].ToString());             //移动方式    0 - 静止  1 - 顺序单线   2- 随机单线   3 - 随机多线   4-    顺序多线
        Speed = float.Parse(Json_LineData["speed"].ToString());                 //速度
        Delayed = float.Parse(Json_LineData["delayed"].ToString());             //延迟
        Interval = float.Parse(Json_LineData["interval"].ToString());           //间隔
        ObjectName = Json_LineData["objname"].ToString();                       //物体名称

        try
        {
            // If the pool call or the later steps throw, the error is only logged and LoadObject
            // may stay null. Positioning below still runs.
            LoadObject = Singleton<PoolManager>.Instance.CreatePool("boss/" + ObjectName, PoolType.Object, ScenePrefab).transform;
            LoadObject.localPosition = Vector3.zero;
            LoadObject.localScale = Vector3.zero;

            LoadObject.DOScale(Vector3.one, 0.2f);

            BrokenControl brok = LoadObject.GetComponent<BrokenControl>();

            if (brok)
            {
                // Hands ScenePrefab to BrokenControl; it is the same object used as the tween id
                // in MovePath and RandomPath.
                brok.TweenId = ScenePrefab;
                if (IsTarget == 1)//目标物体
                    ED_OnIsTarget?.Invoke(brok);
                brok.ED_OnBreakToPieces += OnBreakToPieces;
            }

        }
        catch (System.Exception)
        {
            Debug.LogError("没有这个物体");
        }
        if (MoveType == 0)
        {
            // Expects "x|y", local to the parent, with z taken from objz. For example "1.5|2" with
            // objz 3 gives local position (1.5, 2, 3).
            string[] linepos = Json_LineData["linepos"].ToString().Split('|');                      // 静止坐标
            ScenePrefab.localPosition = new Vector3(float.Parse(linepos[0]), float.Parse(linepos[1]), z);
        }
        else
        {
            // Drops the last character of the name; for example "abc1" becomes "abc". The result
            // is the child searched for as the decoy template.
            string substituteName = ObjectName.Remove(ObjectName.Length - 1);
            GameObject Substitute = LoadObject ? MTUtils.FindGameObjectByName(LoadObject.gameObject, substituteName) : null;
            string[] vec = Json_LineData["vec"].ToString().Split('|');                              //移动路径坐标
            int i = 0;
            // Reads x|y|stopTime triples. For "0|0|1|4|0|2" (6 parts), one pass reads indices 0 to
            // 2 and the next reads 3 to 5, giving two waypoints. A single trailing empty part, as
            // in "0|0|1|", stops the loop because i=3 is not less than 3.
            while (i < vec.Length - 1)
            {
                float x = float.Parse(vec[i++]);
                float y = float.Parse(vec[i++]);
                float t = float.Parse(vec[i++]);

                GameObject LoadTarget = new GameObject();
                // Waypoints hang under this component's transform, not under ScenePrefab, so they
                // stay fixed while ScenePrefab moves.
                LoadTarget.transform.parent = transform;                        //作为Object 父节点下的子节点
                LoadTarget.transform.localEulerAngles = Vector3.zero;
                LoadTarget.name = lis_TrackPoint.Count + "";
                LoadTarget.transform.localPosition = new Vector3(x, y, z);      //设置Object 路径

                lis_TrackPoint.Add(new TrackPoint(lis_TrackPoint.Count, LoadTarget, t));        //将路径(坐标 和 停留时间) 添加到路径集合(lis_TrackPoint)
                if (MoveType == 3)
                {
                    // Parenting the clone to the waypoint puts the decoy at that waypoint.
                    GameObject Obj = Instantiate(Substitute, LoadTarget.transform);
                    Obj.layer = 16;
                    Obj.transform.localEulerAngles = Vector3.zero;
                    lis_Substitute.Add(Obj);
                }
            }
            // Needs at least one waypoint; an empty vec leaves the list empty and this index
            // throws.
            ScenePrefab.position = lis_TrackPoint[0].ObjTrack.transform.position;             //将 ScenePrefab 位置设置为路径起始位置
        }

    }

    private void MovePath()
    {
        // Steps to the next waypoint and wraps to 0 after the last one, so the path loops forever.
        // For example, with 3 points the order is 1, 2, 0, 1 and so on.
        Vector3 oldPos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        pahtpoint++;
        if (pahtpoint >= lis_TrackPoint.Count)
            pahtpoint = 0;

        if (MoveType == 1 || MoveType == 2)
        {
            // Speeds of 100 or more spawn a pooled effect where the move starts. The timer
            // recycles it after 2000, the same unit as Delayed*1000 in the shield code, so 2 s.
            if (Speed >= 100)
            {
                GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
                go_0.transform.position = ScenePrefab.position;
                Singleton<TimerManager>.Instance.DoOnce(2000, () =>
                {
                    Singleton<PoolManager>.Instance.RecycleObj(go_0);
                });
            }
        }
        // Linear tween duration is distance divided by speed; a 6-unit hop at Speed 3 takes 2 s. A
        // Speed of 0 would give an infinite duration.
        float time = Vector3.Distance(oldPos, lis_TrackPoint[pahtpoint].ObjTrack.transform.position) / Speed;        //计算时间
        // On arrival it spawns the effect (MoveType 1) or runs the shield cycle (MoveType 4). It
        // then waits the arrived point's StopTime before the next hop. The id ties this tween to
        // ScenePrefab for DOKill.
        ScenePrefab.DOMove(lis_TrackPoint[pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (MoveType == 1 || MoveType == 2)
            {
                if (Speed >= 100)
                {
                    GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
                    go_0.transform.position = ScenePrefab.position;
                    Singleton<TimerManager>.Instance.DoOnce(2000, () =>
                    {
                        Singleton<PoolManager>.Instance.RecycleObj(go_0);
                    });
                }
            }
            else if (MoveType == 4)
                StartShieldTween();
            // Invoked by string name, so renaming MovePath also requires changing this call and
            // the CancelInvoke in OnBreakToPieces.
            Invoke("MovePath", lis_TrackPoint[pahtpoint].StopTime);                                                    //停留时间后 调用下个路径
        }).SetId(ScenePrefab);                                                                                     //DOKill(Object)   停止移动方法(只有上次路径为当前路径时调用,否则继续执行)
    }
    private void RandomPath()
    {
        Vector3 oldPos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        int i = pahtpoint;
        // Redraws until the index differs from the current one. With a single waypoint the loop is
        // skipped and the object "moves" in place.
        while (i == pahtpoint && lis_TrackPoint.Count > 1)
            i = Random.Range(0, lis_TrackPoint.Count);
        pahtpoint = i;

        if (MoveType == 3)
        {
            List<int> substituteIndexes = new List<int>();
            // The j < Count-1 bound keeps enough other indices available, so the inner redraw loop
            // always ends. With 3 points only 2 decoys are picked (all the others); with 5 or
            // more, 3 are picked.
            for (int j = 0; j < 3; j++)
            {
                if (j >= lis_TrackPoint.Count - 1)
                    break;

                int k = pahtpoint;
                while (k == pahtpoint || substituteIndexes.Contains(k))
                    k = Random.Range(0, lis_TrackPoint.Count);
                substituteIndexes.Add(k);
            }
            // Deactivates every decoy first, so only this hop's picks are shown.
            for (int l = 0; l < lis_Substitute.Count; l++)
            {
                lis_Substitute[l].SetActive(false);
            }

            for (int kk = 0; kk < substituteIndexes.Count; kk++)
            {
                int substituteIndex = substituteIndexes[kk];
                lis_Substitute[substituteIndex].SetActive(true);
                // Grows from its current scale, which HideSubstitute left at zero after the first
                // cycle, and waits Delayed seconds first.
                lis_Substitute[substituteIndex].transform.DOScale(Vector3.one, 0.05f).SetDelay(Delayed);
                if (Speed >= 100)
                {
                    GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
                    go_0.transform.position = lis_Substitute[substituteIndex].transform.position;

                    Singleton<TimerManager>.Instance.DoOnce(2000, () =>
                    {
                        Singleton<PoolManager>.Instance.RecycleObj(go_0);
                    });
                }
            }

            // Shrinks the decoys Delayed+Interval seconds after they appear. This is independent
            // of when the move itself ends.
            Invoke("HideSubstitute", Delayed + Interval);

        }


        float time = Vector3.Distance(oldPos, lis_TrackPoint[pahtpoint].ObjTrack.transform.position) / Speed;        //计算时间
        if (Speed >= 100)
        {
            GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
            go_0.transform.position = ScenePrefab.position;
            Singleton<TimerManager>.Instance.DoOnce(2000, () =>
            {
                Singleton<PoolManager>.Instance.RecycleObj(go_0);
            });
        }

        // For MoveType 3 the arrival effect is spawned after the next hop is already scheduled.
        // RandomPath keeps looping until OnBreakToPieces cancels it.
        ScenePrefab.DOMove(lis_TrackPoint[pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            Invoke("RandomPath", lis_TrackPoint[pahtpoint].StopTime);                                                    //停留时间后 调用下个路径
            if (MoveType == 3 && Speed >= 100)
            {
                GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
                go_0.transform.position = ScenePrefab.position;
                Singleton<TimerManager>.Instance.DoOnce(2000, () =>
                {
                    Singleton<PoolManager>.Instance.RecycleObj(go_0);
                });
            }
        }).SetId(ScenePrefab);                                                                                     //DOKill(Object)   停止移动方法(只有上次路径为当前路径时调用,否则继续执行)
    }

    private void ShowSubstitute()
    {
        // Uses the same pick rule as RandomPath. It differs by forcing the scale to zero before
        // growing and by always spawning the effect, whatever the speed.
        List<int> substituteIndexes = new List<int>();
        for (int j = 0; j < 3; j++)
        {
            if (j >= lis_TrackPoint.Count - 1)
                break;
            int k = pahtpoint;
            while (k == pahtpoint || substituteIndexes.Contains(k))
                k = Random.Range(0, lis_TrackPoint.Count);
            substituteIndexes.Add(k);
        }
        for (int l = 0; l < substituteIndexes.Count; l++)
        {
            lis_Substitute[substituteIndexes[l]].SetActive(true);
            lis_Substitute[substituteIndexes[l]].transform.localScale = Vector3.zero;
            lis_Substitute[substituteIndexes[l]].transform.DOScale(Vector3.one, 0.1f).SetDelay(Delayed);
            GameObject go_0 = Singleton<PoolManager>.Instance.CreatePool("Object/Substitute", PoolType.Effect);
            go_0.transform.position = lis_Substitute[substituteIndexes[l]].transform.position;

            Singleton<TimerManager>.Instance.DoOnce(2000, () =>
            {
                Singleton<PoolManager>.Instance.RecycleObj(go_0);
            });
        }
    }

    private void HideSubstitute()
    {
        // Only scales the decoys to zero and leaves them active; RandomPath deactivates them on
        // the next hop.
        for (int i = 0; i < lis_Substitute.Count; i++)
        {
            lis_Substitute[i].transform.DOScale(Vector3.zero, 0.1f);
        }
    }

    #region 护盾

    private void StartShieldTween()
    {
        // Delayed and Interval are seconds, and the timer takes milliseconds; for example, Delayed
        // 1.5 becomes 1500.
        Singleton<TimerManager>.Instance.DoOnce((int)(Delayed * 1000), ShowShield);
    }
    private void ShowShield()
    {
        Shield_0.gameObject.SetActive(true);
        Singleton<TimerManager>.Instance.DoOnce((int)(Interval * 1000), HideShield);
    }
    private void HideShield()
    {
        // Guarded, since this timer can fire after the shield object has been destroyed.
        if (Shield_0)
            Shield_0.gameObject.SetActive(false);
    }

    #endregion

    private void OnBreakToPieces()
    {
        SampleSound2D.PlayEffect(ObjectName);
        // Swaps to the second shield only if the first is still intact and currently shown.
        if (!Shield_0.IsBroken && Shield_0.gameObject.activeSelf)
        {
            Shield_0.gameObject.SetActive(false);
            Shield_1.gameObject.SetActive(true);
        }
        // false kills the tweens without jumping to their end, so OnComplete callbacks do not run
        // and do not schedule another hop.
        ScenePrefab.DOKill(false);
        // Already-scheduled Invokes are cancelled by name as well; otherwise one pending call
        // would restart movement after the break.
        CancelInvoke("MovePath");
        CancelInvoke("HideSubstitute");
        CancelInvoke("RandomPath");
    }
}
