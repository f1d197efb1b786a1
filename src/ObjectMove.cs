/*
 * Loads a pooled object by its raw name under the "Object" child node (ScenePrefab), places it,
 * and optionally loops it between waypoints. Unlike the other loaders, it always reads both
 * "linepos" and "vec", and it builds waypoints even when MoveType is 0. It does not zero the
 * loaded object's scale or subscribe to its break event. After the 0.3 s scale tween, MoveType 1
 * starts MovePath and MoveType 2 starts RandomPath. Each loop reschedules itself with Invoke after
 * the arrived point's stop time.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using MTFrame.MTEvent;
using UnityEngine;

/// <summary>
/// 喷射器
/// </summary>
public class ObjectMove : EffectWidget {
    /// <summary>
    /// 是否为目标物体
    /// </summary>
    public ED_1Param<BrokenControl> ED_OnIsTarget;

    /// <summary>
    /// Read in SuperOnStart, so it must be set before Start.
    /// </summary>
    public JsonData Json_LineData;

    private Transform ScenePrefab;//父节点

    /// <summary>
    /// Both are parsed in LoadJson; IsTarget is read only after the load attempt.
    /// </summary>
    private int MoveType, IsTarget;//移动类型  是否目标

    private float Speed;//速度

    private class TrackPoint// 移动路径
    {
        public int Index;
        public GameObject ObjTrack;
        public float StopTime; //停留时间

        public TrackPoint(int index, GameObject objTrack, float stopTime) {
            Index = index;
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }

    private List<TrackPoint> lis_TrackPoint = new List<TrackPoint>();
    private int pahtpoint = 0;

    protected override void SuperOnAwake() {

        // ScenePrefab is the node that is scaled and moved; the loaded object becomes its child.
        ScenePrefab = MTUtils.FindGameObjectByName(gameObject, "Object").transform;//找到父节点
    }

    protected override void SuperOnStart() {

        LoadJson(Json_LineData);
        ScenePrefab.DOScale(Vector3.one, 0.3f).OnComplete(() => {
            if (MoveType == 1)
                MovePath();
            else if (MoveType == 2)
                RandomPath();
        });
    }
    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadJson(JsonData Json_LineData) {
        
        float z = float.Parse(Json_LineData["objz"].ToString());                 //Z轴方向
        MoveType = int.Parse(Json_LineData["movetype"].ToString());             //移动方式  0 - 静止  1 - 顺序   2- 随机
        Speed = float.Parse(Json_LineData["speed"].ToString());                  //速度
        string name = Json_LineData["objname"].ToString();                        //物体名称

        BrokenControl brok = null;
        try {
            // The name is used as the pool path with no folder prefix. Failure is logged and brok
            // stays null.
            Transform TargetObjcet = Singleton<PoolManager>.Instance.CreatePool(name, PoolType.Object, ScenePrefab).transform;
            TargetObjcet.localPosition = Vector3.zero;

            brok = TargetObjcet.GetComponent<BrokenControl>();

        } catch(System.Exception) {
            Debug.LogError("没有这个物体");
        }

        IsTarget = int.Parse(Json_LineData["istarger"].ToString());             //是否目标
        // The event fires only when a BrokenControl was actually found, and it fires during Start.
        if (IsTarget == 1 && brok)//目标物体
            ED_OnIsTarget?.Invoke(brok);

        // Read for every MoveType, so the row must contain linepos even if the object moves.
        string[] linepos = Json_LineData["linepos"].ToString().Split('|');                      // 静止坐标
        
        string[] vec = Json_LineData["vec"].ToString().Split('|');                              //移动路径坐标
        int i = 0;
        // Parses x|y|stopTime triples; "2|1|0.5|" yields one waypoint at (2, 1, z) with a 0.5 s
        // stop.
        while(i < vec.Length - 1) {
            float x = float.Parse(vec[i++]);
            float y = float.Parse(vec[i++]);
            float t = float.Parse(vec[i++]);
            GameObject LoadTarget = new GameObject();
            LoadTarget.transform.parent = transform;                        //作为Object 父节点下的子节点
            LoadTarget.name = t + "";
            LoadTarget.transform.localPosition = new Vector3(x, y, z);      //设置Object 路径
            lis_TrackPoint.Add(new TrackPoint(lis_TrackPoint.Count, LoadTarget, t));        //将路径(坐标 和 停留时间) 添加到路径集合(lis_TrackPoint)
        }
        // MoveType 0 uses linepos. Any other value starts at the first waypoint, which requires
        // vec to hold at least one triple.
        if (MoveType == 0)
            ScenePrefab.localPosition = new Vector3(float.Parse(linepos[0]), float.Parse(linepos[1]), z);
        else
            ScenePrefab.position = lis_TrackPoint[0].ObjTrack.transform.position;             //将 ScenePrefab 位置设置为路径起始位置
        
    }

    private void MovePath() {
        Vector3 oldPos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        // Wraps to 0 after the last point, so the loop never ends.
        pahtpoint++;
        if(pahtpoint >= lis_TrackPoint.Count) {
            pahtpoint = 0;
        }

        // For example, 8 units at Speed 4 give a 2 s linear move.
        float time = Vector3.Distance(oldPos, lis_TrackPoint[pahtpoint].ObjTrack.transform.position) / Speed;        //计算时间
        ScenePrefab.DOMove(lis_TrackPoint[pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() => {
            Invoke("MovePath", lis_TrackPoint[pahtpoint].StopTime);                                                    //停留时间后 调用下个路径
        });
    }
    private void RandomPath() {
        Vector3 oldPos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        int i = pahtpoint;
        // Redraws until the index changes; it is skipped when there is only one waypoint.
        while(i == pahtpoint && lis_TrackPoint.Count > 1)
            i = Random.Range(0, lis_TrackPoint.Count);
        pahtpoint = i;
        float time = Vector3.Distance(oldPos, lis_TrackPoint[pahtpoint].ObjTrack.transform.position) / Speed;        //计算时间
        ScenePrefab.DOMove(lis_TrackPoint[pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() => {
            // String-based Invoke; renaming the method requires updating this string.
            Invoke("RandomPath", lis_TrackPoint[pahtpoint].StopTime);                                                    //停留时间后 调用下个路径
        });
    }
}
