/*
 * Builds one scene object from a JSON record. At Start it reads the record, asks the PoolManager
 * for the named object under a child called Object, and either parks that child at a fixed point
 * or builds a list of track points. After a 0.3 s scale tween on the child, it starts moving
 * between the points, in order or to a random other point, and waits each point's stop time before
 * the next leg. Breaking the spawned object plays a sound, and a record flagged as the target
 * passes its BrokenControl to ED_OnIsTarget.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class ObjectTarget : EffectWidget {

    public ED_1Param<BrokenControl> ED_OnIsTarget;
    public ED_Void ED_OnHitSomething;
    public JsonData Json_LineData;
    private Transform ScenePrefab;
    //0默认状态  1是路线坐标  2随机坐标
    private int MoveType = 0;

    //0物体本身  1是目标物体
    private int IsTarget = 0;
    //1是目标物体 移动速度
    private float Speed;
    //运动路径列表
    private List<TrackPoint> lis_TrackPoint = new List<TrackPoint>();
    //轨迹下标
    private int pahtpoint = 0;


    protected override void SuperOnAwake() {
        this.ScenePrefab = MTUtils.FindGameObjectByName(this.gameObject, "Object").transform;
    }

    protected override void SuperOnStart() {
        LoadJson(Json_LineData);
        // Motion starts only after this scale tween completes, by which time LoadJson has already
        // filled the track list.
        ScenePrefab.DOScale(Vector3.one, 0.3f).OnComplete(() => {
            if (this.MoveType == 1) {
                MovePath();
            }
            else if (this.MoveType == 2) {
                RandomPath();
            }
        });
    }
    private void LoadJson(JsonData Json_LineData) {
        //0物体本身  1是目标物体
        IsTarget = int.Parse(Json_LineData["istarger"].ToString());
        //测试是否需要初始化Z轴
        float objz = float.Parse(Json_LineData["objz"].ToString());
        //物体的移动方式
        MoveType = int.Parse(Json_LineData["movetype"].ToString());
        Speed = float.Parse(Json_LineData["speed"].ToString());

        string objname = Json_LineData["objname"].ToString();

        // If the spawn or its transform lookup throws, only an error is logged; the positioning
        // and track points below are still set up.
        try {
            Transform targetObject = Singleton<PoolManager>.Instance.CreatePool("target/" + objname, PoolType.Object, this.ScenePrefab).transform;
            targetObject.localPosition = Vector3.zero;
            targetObject.localScale = Vector3.zero;
            targetObject.DOScale(Vector3.one, 0.2f);
            var control = targetObject.GetComponent<BrokenControl>();
            if (control) {
                control.TweenId = this.ScenePrefab;
                if (IsTarget == 1) {
                    this.ED_OnIsTarget?.Invoke(control);
                }
                control.ED_OnBreakToPieces += OnBreakToPieces;
            }
        }
        catch (System.Exception) {
            Debug.LogError("没有这个物体");
        }
        // Move type 0 reads a fixed x|y from linepos; any other type reads a track from vec and
        // starts at the track's first point.
        if (MoveType == 0) {
            string[] linepos = Json_LineData["linepos"].ToString().Split('|');
            this.ScenePrefab.localPosition = new Vector3(float.Parse(linepos[0]), float.Parse(linepos[1]), objz);
        }
        else {
            string[] lineindex = Json_LineData["vec"].ToString().Split('|');
            // vec holds x|y|stop triples, and the loop advances i three times per point, so
            // "1|2|0.5|3|4|0" yields point (1,2) waiting 0.5 s and point (3,4) waiting 0 s.
            for (int i = 0; i < lineindex.Length - 1; i++) {
                float linex = float.Parse(lineindex[i]);
                i++;
                float liney = float.Parse(lineindex[i]);
                i++;
                float stoptime = float.Parse(lineindex[i]);
                // Each track point is a child GameObject named after its stop time, so its world
                // position follows this widget.
                GameObject go = new GameObject();
                go.transform.parent = this.transform;
                go.name = "" + stoptime;
                go.transform.localPosition = new Vector3(linex, liney, objz);
                lis_TrackPoint.Add(new TrackPoint(lis_TrackPoint.Count, go, stoptime));
            }
            this.ScenePrefab.position = lis_TrackPoint[0].ObjTrack.transform.position;//先把物体放在最开始的地方
        }
    }

    /// <summary>
    /// 顺序运动
    /// </summary>
    private void MovePath() {
        // Each leg starts from pahtpoint, the point last reached, then advances it, wrapping to 0
        // after the last point.
        Vector3 lastpos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        this.pahtpoint++;
        if (this.pahtpoint >= this.lis_TrackPoint.Count) {
            this.pahtpoint = 0;
        }
        float distance = Vector3.Distance(lastpos, this.lis_TrackPoint[this.pahtpoint].ObjTrack.transform.position);
        // Leg time is distance divided by Speed, which keeps the speed constant; a distance of 6
        // at Speed 2 takes 3 s.
        float time = distance / Speed;
        this.ScenePrefab.DOMove(this.lis_TrackPoint[this.pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() => {
            // Invoke by name schedules the next leg after this point's stop time, so the movement
            // keeps repeating around the track.
            Invoke("MovePath", this.lis_TrackPoint[this.pahtpoint].StopTime);
        });
    }
    /// <summary>
    /// 随机运动
    /// </summary>
    private void RandomPath() {
        Vector3 lastpos = lis_TrackPoint[pahtpoint].ObjTrack.transform.position;
        int randomintx = this.pahtpoint;
        // Rerolls until a different index comes up; with a single point the loop is skipped and
        // every leg has zero distance.
        while (randomintx == this.pahtpoint && this.lis_TrackPoint.Count > 1) {
            randomintx = Random.Range(0, this.lis_TrackPoint.Count);
        }
        this.pahtpoint = randomintx;
        float distance = Vector3.Distance(lastpos, this.lis_TrackPoint[this.pahtpoint].ObjTrack.transform.position);
        float time = distance / Speed;
        this.ScenePrefab.DOMove(this.lis_TrackPoint[this.pahtpoint].ObjTrack.transform.position, time).SetEase(Ease.Linear).OnComplete(() => {
            Invoke("RandomPath", this.lis_TrackPoint[this.pahtpoint].StopTime);
        });
    }

    private void OnBreakToPieces() {
        SampleSound2D.PlayEffect("target");
    }

    class TrackPoint {
        public int Index;//序列id
        public GameObject ObjTrack;//物体
        public float StopTime;//等待时间
        public TrackPoint(int index, GameObject objTrack, float stopTime) {
            Index = index;
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }
}
