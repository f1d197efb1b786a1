/*
 * Drives one fired projectile whose whole flight is resolved at launch. ResetFier records the
 * start point and velocity, picks a trail and pierce limits by speed grade, and calls
 * PhysicsRaycast. PhysicsRaycast casts once along the velocity, sorts the hits by distance and
 * schedules one TimerManager callback per hit at its estimated arrival time. Those callbacks break
 * objects through BrokenControl, count pierces against the FocoEnergiaInfo limits, and for ring
 * targets recast the stored ray to score the ring, gold and combo through the events. LoseEfficacy
 * ends the shot once, reports a miss if nothing scored, and returns the object to the pool.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class Warhead : MonoBehaviour
{
    public SkinTemplate SkinTemp;
    List<GameObject> Lis_RaycastObj = new List<GameObject>();
    /// <summary>
    /// Holds the pierce limits for the current grade, read from GameSetting.FocoEnergiaInfos in
    /// ResetFier.
    /// </summary>
    GameSetting.FocoEnergiaInfo sFocoEnergiaInfo;
    Rigidbody sRigidbody;
    GameObject Obj_Model;
    public float ExplosionForce=1;
    public float ExplosionRadius=0.4f;

    /// <summary>
    /// The launch velocity sets the ray direction, the cast length and the speed that turns hit
    /// distances into delays.
    /// </summary>
    Vector3 StopVelocity;
    Vector3 StartPos;
    /// <summary>
    /// Raised once, from LoseEfficacy, when the shot ends.
    /// </summary>
    public ED_Void ED_OnNoAmmo;
    /// <summary>
    /// Raised only when the shot ends without scoring a ring.
    /// </summary>
    public ED_Void ED_OnMissTagert;
    /// <summary>
    /// Receives the hit point, the gold count and a boss flag from TwicePhysicsRaycast.
    /// </summary>
    public ED_Void_V3_I_B ED_OnCreateGold;
    /// <summary>
    /// Receives 5 minus the ring, so ring 1 sends 4 and ring 4 sends 1.
    /// </summary>
    public ED_Void_I ED_OnAddGodScore;
    Transform TrajectoryModel;

    /// <summary>
    /// SpeedGrade selects the trail, the pierce limits and the hit effect path.
    /// </summary>
    int SpeedGrade;
    /// <summary>
    /// These pierce counters are raised inside the timer callbacks. They are reset only in
    /// ResetFier.
    /// </summary>
    int HitBoss;
    int HitObstacle;
    /// <summary>
    /// The combo count at launch. It is subtracted from the current combo when the shot misses.
    /// </summary>
    int OldComboCount;
    /// <summary>
    /// This flag guards LoseEfficacy so the shot ends only once, even when several scheduled
    /// callbacks call it.
    /// </summary>
    public bool IsLoseEfficacy;
    /// <summary>
    /// Set when a ring is scored. A shot that ends with this still false counts as a miss.
    /// </summary>
    bool IsHit;

    /// <summary>
    /// Set by a speed grade of -1. Such a shot uses grade 0 for everything, always scores ring 1
    /// and never counts as a miss.
    /// </summary>
    bool IsGad;
    /// <summary>
    /// Kept from PhysicsRaycast so that TwicePhysicsRaycast can recast the same line later.
    /// </summary>
    Ray ray;
    private void Awake()
    {
        sRigidbody = gameObject.GetComponent<Rigidbody>();
        Obj_Model = gameObject.FindGameObjectByName("model");
    }
    public void ResetFier(int speedGrade, Vector3 vector)
    {
        // The start point must be captured before PhysicsRaycast runs below, because the ray
        // starts there.
        StartPos = transform.position;
        OldComboCount = GameArchives.ComboCount;
        HitBoss = 0;
        HitObstacle = 0;
        IsHit = false;
        Lis_RaycastObj.Clear();
        // The -1 grade maps to grade 0, so it uses trajectory_0, FocoEnergiaInfos[0] and the
        // grade-0 hit effect.
        if (speedGrade == -1)
        {
            IsGad = true;
            speedGrade = 0;
        }
        else
        {
            IsGad = false;
        }
        // Exactly one of trajectory_0..2 stays active. Clear drops trail points left from this
        // pooled object's previous flight.
        for (int a=0;a<3;a++)
        {
            var go= gameObject.FindGameObjectByName("trajectory_" + a);
            if (a==speedGrade)
            {
                go.GetComponent<TrailRenderer>().Clear();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }
        IsLoseEfficacy = false;
        Obj_Model.SetActive(true);
        this.SpeedGrade = speedGrade;
        // The List indexer throws if FocoEnergiaInfos has no entry for this grade.
        sFocoEnergiaInfo = GameSetting.Instance.FocoEnergiaInfos[SpeedGrade];
        StopVelocity = vector;
        // Every hit of the shot is decided and scheduled here, before the body starts moving on
        // the next line.
        PhysicsRaycast();
        sRigidbody.velocity = vector;
    }
    void PhysicsRaycast()
    {
        // Extra delay in ms, raised by 200 inside a callback after each successful pierce. The
        // lambdas capture the variable itself, so TwicePhysicsRaycast calls that fire later
        // receive the raised value.
        int addTime=0;
        // Cleared when an obstacle cannot be broken at this grade. That stops scheduling for every
        // farther hit.
        bool canContinue = true;
        // Ray normalises its direction, so the fixedDeltaTime and 1.2 factors do not change the
        // cast; only the velocity's direction matters.
        ray = new Ray(StartPos, Time.fixedDeltaTime * StopVelocity * 1.2f);
        int mask = 522496;
        // RaycastAll returns hits in no guaranteed order, hence the sort below. The length is 200
        // times the speed, so a speed of 15 casts 3000 units.
        RaycastHit[] hits = Physics.RaycastAll(ray, StopVelocity.magnitude * 200, mask);//射线长度看情况
        // Sorts nearest first by distance from the warhead, which equals StartPos at this moment,
        // so the scheduled delays grow along the array.
        Array.Sort(hits, delegate (RaycastHit a, RaycastHit b)
        {
            float disA = Vector3.Distance(a.point, transform.position);
            float disB = Vector3.Distance(b.point, transform.position);
            return disA.CompareTo(disB);
            // 前面大于后面，交换位置，实现从小到大排序
        });
        for (int i = 0; i < hits.Length; i++)
        {
            BrokenControl bc = null;
            var raycastHit = hits[i];
            // Arrival delay in ms. For example, a hit 3 units away at speed 15 takes 0.2 s, so
            // time is 200 plus the current addTime.
            float duration = (raycastHit.point - transform.position).magnitude / StopVelocity.magnitude;
            int time =(int)(duration*1000)+addTime;
            // This is checked at the top of the next iteration, so the unbreakable obstacle itself
            // has already received its callback.
            if (!canContinue)
            {
                return;
            }
            switch (raycastHit.collider.gameObject.layer)
            {
                // Layers 8 and 11 end the shot at the hit point. Returning skips every farther
                // hit, so nothing behind them is scheduled.
                case 8://RaycastDirect
                    TimerManager.Instance.DoOnce(time+addTime, new Handler(() => {
                        PlayEffect(raycastHit.point);
                        LoseEfficacy();
                    }));
                    return;
                case 11://NoReboundPlanks
                    // The haptic plays at scheduling time, not when the projectile arrives.
                    GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Medium);
                    TimerManager.Instance.DoOnce(time + addTime, new Handler(() => {
                        PlayEffect(raycastHit.point);
                        LoseEfficacy();
                    }));
                    return;
                case 12://Obstacle
                    // The Obstacle component sits two levels above the hit collider, and the
                    // BrokenControl sits one level above it.
                    Obstacle obs = raycastHit.collider.transform.parent.parent.GetComponent<Obstacle>();
                    if (obs)
                    {
                        // The obstacle can be pierced if the grade reaches its HitBreakForce or it
                        // already shows its last model. Otherwise the shot stops at it.
                        if (obs.CanHitObstacle(SpeedGrade))
                        {
                            bc = raycastHit.collider.transform.parent.GetComponent<BrokenControl>();
                            if (bc&&!bc.IsBroken)
                            {
                                if (bc.CanBreakToPieces(raycastHit))
                                {
                                    TimerManager.Instance.DoOnce(time, new Handler(() => {
                                        // The limit is read when the callback fires, so pierces
                                        // counted by earlier callbacks apply. With a limit of 2,
                                        // the third breakable obstacle ends the shot instead.
                                        if (HitObstacle >= sFocoEnergiaInfo.HitObstacle)
                                        {
                                            LoseEfficacy();
                                        }
                                        else
                                        {
                                            // isRing is false, so obstacles play the brick sound
                                            // and debris but score no ring or gold.
                                            if (TwicePhysicsRaycast(raycastHit.collider, bc, addTime, 12, "brick_smash", false, "bick/bick"))
                                            {
                                                HitObstacle++;
                                                addTime += 200;
                                            }
                                        }
                                    }));
                                    break;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // If the pierce limit is already used up, the shot ends without
                            // damaging this obstacle. Otherwise it plays the hit, advances the
                            // obstacle one break level and ends the shot.
                            canContinue = false;
                            TimerManager.Instance.DoOnce(time + addTime, new Handler(() => {
                                if (HitObstacle >= sFocoEnergiaInfo.HitObstacle)
                                {
                                    LoseEfficacy();
                                    return;
                                }
                                PlayEffect(raycastHit.point);
                                obs.HitObstacle();
                                LoseEfficacy();
                            }));
                            break;
                        }
                    }
                    break;
                case 13://Boss
                    // Only pieces whose BrokenControl is not yet broken and accepts this hit are
                    // scheduled. Other boss colliders are passed through without effect.
                    bc = raycastHit.collider.transform.parent.GetComponent<BrokenControl>();
                    if (bc && !bc.IsBroken)
                    {
                        if (bc.CanBreakToPieces(raycastHit))
                        {
                            TimerManager.Instance.DoOnce(time, new Handler(() => {
                                if (HitBoss >= sFocoEnergiaInfo.HitBoss)
                                {
                                    LoseEfficacy();
                                }
                                else
                                {
                                    if (TwicePhysicsRaycast(raycastHit.collider, bc, addTime, 13))
                                    {
                                        HitBoss++;
                                        addTime += 200;
                                    }
                                }
                            }));
                            break;
                        }
                    }
                    break;
                case 14://NoReboundBossObj
                    bc = raycastHit.collider.transform.parent.GetComponent<BrokenControl>();
                    if (bc && !bc.IsBroken)
                    {
                        if (bc.CanBreakToPieces(raycastHit))
                        {
                            TimerManager.Instance.DoOnce(time, new Handler(() => {
                                // Unlike layers 13, 15 and 17, no limit is checked first here, and
                                // a pierce on this layer raises HitObstacle.
                                if (TwicePhysicsRaycast(raycastHit.collider, bc, addTime, 14))
                                {
                                    HitObstacle++;
                                    addTime += 200;
                                }
                            }));
                            break;
                        }
                    }
                    break;
                case 15:
                    // Follows the boss case, but GetRing scores this layer with the Gold_*
                    // rewards.
                    bc = raycastHit.collider.transform.parent.GetComponent<BrokenControl>();
                    if (bc && !bc.IsBroken)
                    {
                        if (bc.CanBreakToPieces(raycastHit))
                        {
                            TimerManager.Instance.DoOnce(time, new Handler(() => {
                                if (HitBoss >= sFocoEnergiaInfo.HitBoss)
                                {
                                    LoseEfficacy();
                                }
                                else
                                {
                                    if (TwicePhysicsRaycast(raycastHit.collider, bc, addTime, 15))
                                    {
                                        HitBoss++;
                                        addTime += 200;
                                    }
                                }
                            }));
                            break;
                        }
                    }
                    break;
                case 16://HandleObj
                    // On arrival, a substitute effect appears at the hit point and the hit object
                    // is deactivated. Nothing is counted, and the shot continues.
                    TimerManager.Instance.DoOnce(time, new Handler(() => {
                        GameObject obj = PoolManager.Instance.CreatePool("Object/Substitute",PoolType.Effect);
                        obj.transform.position = raycastHit.point;
                        raycastHit.collider.gameObject.SetActive(false);
                        TimerManager.Instance.DoOnce(2000, new Handler(() => {
                            PoolManager.Instance.RecycleObj(obj);
                        }));
                    }));
                    break;
                case 17:
                    //target
                    bc = raycastHit.collider.transform.parent.GetComponent<BrokenControl>();
                    if (bc && !bc.IsBroken)
                    {
                        if (bc.CanBreakToPieces(raycastHit))
                        {
                            TimerManager.Instance.DoOnce(time, new Handler(() => {
                                if (HitBoss >= sFocoEnergiaInfo.HitBoss)
                                {
                                    LoseEfficacy();
                                }
                                else
                                {
                                    if (TwicePhysicsRaycast(raycastHit.collider, bc, addTime, 17))
                                    {
                                        HitBoss++;
                                        addTime += 200;
                                    }
                                }
                            }));
                            break;
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 第二次射线
    /// </summary>
    /// <param name="layer"></param>
    /// <returns></returns>
    bool TwicePhysicsRaycast(Collider collider, BrokenControl bc, int time, int layer, string sound = "", bool isRing = true, string effect_name = "")
    {
        // Recasts the stored ray with another mask to get a RaycastHit on exactly the collider
        // found earlier. If that collider is no longer hit, nothing is scheduled, and false stops
        // the caller from counting a pierce.
        int mask = 456960;
        RaycastHit[] hits = Physics.RaycastAll(ray, StopVelocity.magnitude * 200, mask);//射线长度看情况
        RaycastHit hitC = new RaycastHit();
        if (System.Array.Exists(hits, (RaycastHit hit) =>
        {
            if (hit.collider == collider)
            {
                hitC = hit;
                return true;
            }
            else
                return false;
        }))
        {
            // time is the caller's addTime, so the first successful pierce waits 0 ms and the next
            // one waits 200 ms.
            TimerManager.Instance.DoOnce(time, new Handler(() => {
                if (sound != "")
                {
                    SampleSound2D.PlayEffect(sound);
                }
                if (effect_name != "")
                {
                    GameObject obj = PoolManager.Instance.CreatePool(effect_name, PoolType.Effect);
                    obj.transform.position = hitC.point;
                    TimerManager.Instance.DoOnce(2000, new Handler(() => {
                        PoolManager.Instance.RecycleObj(obj);
                    }));
                }
                PlayEffect(hitC.point);
                // Scoring marks the shot as hit, so LoseEfficacy will not report a miss. The gold
                // and the god score go out through the events.
                if (isRing)
                {
                    IsHit = true;
                    int ring;
                    int gold;
                    GetRing(hitC, bc.transform, layer, out ring, out gold);
                    PopupGold(hitC.point, gold, true);
                    // For example, ring 2 sends 3.
                    AddGodScore(5 - ring);
                }
                // The BrokenControl is triggered only after the effects and scoring above.
                bc.DelayBroken(MTApplication.TapticImpactType.Heavy);
            }));
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Gold depends on both ring and layer: layer 13 uses Boss_*, layer 15 uses Gold_* and layer 17
    /// uses Target_*. Layers 14 and 16, and any other layer, leave gold at 0. With default
    /// settings, ring 1 on layer 15 gives 8.
    /// </summary>
    void GetRing(RaycastHit hitInfo, Transform tran, int layer, out int ring, out int gold)
    {
        // Besides returning the ring, this call also updates the combo count and spawns the ring
        // tip.
        ring = PlayRingEffect(hitInfo.point, tran.position);
        gold = 0;
        if (ring == 1)
        {
            switch (layer)
            {
                //boss
                case 13:
                    gold = GameSetting.Instance.Boss_Gold_One_Ring;
                    break;
                case 14:
                    break;
                case 15:
                    gold = GameSetting.Instance.Gold_Gold_One_Ring;
                    break;
                case 16:
                    break;
                case 17:
                    gold = GameSetting.Instance.Target_Gold_One_Ring;
                    break;
            }
        }
        else if (ring == 2)
        {
            switch (layer)
            {
                //boss
                case 13:
                    gold = GameSetting.Instance.Boss_Gold_Two_Ring;
                    break;
                case 14:
                    break;
                case 15:
                    gold = GameSetting.Instance.Gold_Gold_Two_Ring;
                    break;
                case 16:
                    break;
                case 17:
                    gold = GameSetting.Instance.Target_Gold_Two_Ring;
                    break;
            }
        }
        else if (ring == 3)
        {
            switch (layer)
            {
                //boss
                case 13:
                    gold = GameSetting.Instance.Boss_Gold_Three_Ring;
                    break;
                case 14:
                    break;
                case 15:
                    gold = GameSetting.Instance.Gold_Gold_Three_Ring;
                    break;
                case 16:
                    break;
                case 17:
                    gold = GameSetting.Instance.Target_Gold_Three_Ring;
                    break;
            }
        }
        else if (ring== 4)
        {
            switch (layer)
            {
                //boss
                case 13:
                    gold = GameSetting.Instance.Boss_Gold_Four_Ring;
                    break;
                case 14:
                    break;
                case 15:
                    gold = GameSetting.Instance.Gold_Gold_Four_Ring;
                    break;
                case 16:
                    break;
                case 17:
                    gold = GameSetting.Instance.Target_Gold_Four_Ring;
                    break;
            }
        }
    }
    /// <summary>
    /// The distance from the hit point to the target centre picks the ring: below One_Ring is ring
    /// 1, below Two_Ring is ring 2, below Three_Ring is ring 3, and anything else is ring 4. With
    /// the defaults 0.3, 0.8 and 1.3, a distance of 0.5 gives ring 2.
    /// </summary>
    int PlayRingEffect(Vector3 hitPoint, Vector3 tgPoint)
    {
        float dis = Vector3.Distance(hitPoint, tgPoint);
        string path = "";
        int ring = 0;
        if (IsGad)
        {
            path = "tips/" + StringTemplate.Tem("@1018").text;
            ring = 1;
        }
        else if (dis < GameSetting.Instance.One_Ring)
        {
            path = "tips/" + StringTemplate.Tem("@1018").text;
            ring = 1;
        }
        else if (dis >= GameSetting.Instance.One_Ring && dis < GameSetting.Instance.Two_Ring)
        {
            path = "tips/" + StringTemplate.Tem("@1017").text;
            ring = 2;
        }
        else if (dis >= GameSetting.Instance.Two_Ring && dis < GameSetting.Instance.Three_Ring)
        {
            path = "tips/" + StringTemplate.Tem("@1016").text;
            ring = 3;
        }
        else
        {
            // Ring 4 shows the same tip as ring 3.
            path = "tips/" + StringTemplate.Tem("@1016").text;
            ring = 4;
        }
        // Ring 1 extends the combo. Any other ring first reports a non-zero combo to the
        // leaderboard (when supported) and to analytics, then resets the combo to 0.
        if (ring == 1)
        {
            GameArchives.ComboCount++;
        }
        else
        {
            if (GameArchives.ComboCount > 0)
            {
                if (GameApplication.Instance.leaderboardSupported)
                {
                    GameApplication.Instance.ReportScoreToLeaderboard(GameArchives.ComboCount, "Ranking02");
                }
                GameApplication.Instance.UnityAnalyticsCustom("combo", new Dictionary<string, object>
                {
                    ["times"] = GameArchives.ComboCount,
                });
            }
            GameArchives.ComboCount = 0;
        }
        GameObject ringEffect = PoolManager.Instance.CreatePool(path, PoolType.Effect);
        ringEffect.transform.position = tgPoint;
        ringEffect.GetComponent<ParticleSystem>().Play();
        // The ring effect returns to the pool after 2000 ms.
        TimerManager.Instance.DoOnce(2000, new Handler(() => {
            PoolManager.Instance.RecycleObj(ringEffect);
        }));
        return ring;
    }
    void PlayEffect(Vector3 pos)
    {
        // The effect path depends on the skin's weapon model and the speed grade. The effect is
        // recycled after 2000 ms.
        GameObject effect = PoolManager.Instance.CreatePool("hit/hit_" + SkinTemp.WeaponModel + "_" + SpeedGrade,PoolType.Effect);
        effect.transform.position = pos;
        TimerManager.Instance.DoOnce(2000, new Handler(() => {
            PoolManager.Instance.RecycleObj(effect);
        }));
    }
    void PopupGold(Vector3 pos, int count, bool isBoss = false)
    {
        // isBoss is passed straight to the listener, and TwicePhysicsRaycast always passes true.
        ED_OnCreateGold?.Invoke(pos, count, isBoss);
    }
    void AddGodScore(int ring)
    {
        ED_OnAddGodScore?.Invoke(ring);
    }
    /// <summary>
    /// 失效
    /// </summary>
    public void LoseEfficacy()
    {
        // Checks that the object still exists and this shot has not ended yet, since this may run
        // from several timers, also after the object has been destroyed.
        if (this && !IsLoseEfficacy)
        {
            // A shot that scored no ring and is not a -1 grade shot counts as a miss. A non-zero
            // combo is reported, then the launch-time combo is subtracted; for example, 4 at
            // launch and 4 now gives 0.
            if (!IsHit && !IsGad)
            {
                if (GameArchives.ComboCount > 0)
                {
                    GameApplication.Instance.UnityAnalyticsCustom("combo", new Dictionary<string, object>
                    {
                        ["times"] = GameArchives.ComboCount,
                    });
                }
                GameArchives.ComboCount -= OldComboCount;
                ED_OnMissTagert?.Invoke();
            }
            // The body is stopped and the model and every trail are hidden before the object goes
            // back to the pool.
            sRigidbody.velocity = Vector3.zero;
            Obj_Model.SetActive(false);
            IsLoseEfficacy = true;
            for (int a=0;a<3;a++)
            {
                gameObject.FindGameObjectByName("trajectory_" + a).SetActive(false);
            }
            gameObject.SetActive(false);
            ED_OnNoAmmo?.Invoke();
            // Cleared right after invoking, so the next reuse of this pooled warhead starts
            // without old listeners.
            ED_OnNoAmmo = null;
            PoolManager.Instance.RecycleObj(gameObject);
        }
    }
}
