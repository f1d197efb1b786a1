/*
 * Runs the scene's game loop: it builds the scenery and weapon, rolls a set of five stage
 * templates, spawns each stage's breakable objects from JSON, fires pooled bullets on touch
 * events, and moves the camera rig from stage to stage. Control is mostly event-driven. TouchPanel
 * input reaches the OnTouch handlers, Warhead and BrokenControl callbacks report hits, ammo and
 * coins, and animator events plus TimerManager delays step the flow onward. Each stage runs
 * InitGameStartManage, then InitOject, play, then OnHitSomething or OnNoAmmo, then
 * LoadNextMapTemp, GameOverManage, the camera move, and finally InvokeInitObject. Shared state
 * such as NowMapIndex, IsMapEnd, IsHaveGold and the TweenEnd delegate links these steps, so the
 * order of calls matters.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class GameScene : SceneBase
{
    //一些公用界面
    Light sLight;
    ShakeObj sShakeObj;
    HomePanel sHomePanel;
    TouchPanel sTouchPanel;
    SkinPanel sSkinPanel;
    GamePanel sGamePanel;
    PopupGold sPopupGold;
    PopupScorePanel sPopupScorePanel;

    //一些公用模块
    Transform Tran_Art;//场景物体父级节点
    Transform Tran_ObjParent;//关卡父节点
    Transform Tran_Ammo;//子弹父节点
    Transform Tran_Weapon;//武器父级节点
    Transform Tran_WeaponRot;//武器旋转点
    Animator An_Parent;//摄像机父节点动画
    SkinTemplate SkinTemp;//当前模型
    UGUIAnimationEvent sAn_ParentEvent;
    /// <summary>
    /// Continuation picked in LoadNextMapTemp and run once by InvokeInitObject after the camera
    /// move: OnEndLevel for the next stage of the set, OnEndAllLevel after the fifth.
    /// </summary>
    ED_Void TweenEnd;

    /// <summary>
    /// 一些公用变量
    /// </summary>
    GameObject MapModel;
    Transform TranPoint;
    GameObject Obj_SightTager;//瞄准点
    UGUIAnimationEvent bossFight;
    UGUIAnimationEvent luckyShot;
    UGUIAnimationEvent goldProspector;
    UGUIAnimationEvent victory;

    /// <summary>
    /// Slot in Lis_NowMapTemp of the stage being played. It is 0 to 4 during play and becomes 5
    /// after the fifth stage ends.
    /// </summary>
    int NowMapIndex;
    /// <summary>
    /// Set from the stage template in InitOject. It drops once per shot outside god mode, and no
    /// shot fires once it is 0.
    /// </summary>
    int BulletCount;//当前车最大子弹
    /// <summary>
    /// Counts targets still to register: it rises in InitOject for each JSON item with istarger 1
    /// and falls in OnIsTarget.
    /// </summary>
    int TargetCount;//当前车目标数量
    /// <summary>
    /// Integer charge for god mode. It is shown as GodScore / AllGodScore, so 25 gives 0.5 and 50
    /// gives a full bar.
    /// </summary>
    int GodScore = 0;
    int CamareMoveType = 0;
    bool IsGod = false;
    /// <summary>
    /// True while tracked coins are still in Lis_Gold; stage completion then waits for OnGoldHide
    /// instead of the timer.
    /// </summary>
    bool IsHaveGold = false;
    bool IsNoAmmo = false;
    bool IsCanStartGame = true;
    bool IsNoHitTarger = false;
    /// <summary>
    /// Set once a stage is won or its ammo runs out, so later hits or ammo reports are ignored.
    /// InvokeInitObject clears it.
    /// </summary>
    bool IsMapEnd = false;
    /// <summary>
    /// Set by the "2" start code; on such stages running out of ammo completes the stage instead of
    /// losing it.
    /// </summary>
    bool IsAwardLevel = false;
    /// <summary>
    /// Breakables of the current stage, filled by OnIsTarget and checked by IsAllBroken.
    /// </summary>
    List<BrokenControl> Lis_BrokenControl = new List<BrokenControl>();
    List<Warhead> Lis_Warhead = new List<Warhead>();
    List<Gold> Lis_Gold = new List<Gold>();
    /// <summary>
    /// Stage templates not yet drawn, grouped by MapGroup. UpdateMapList removes each pick so it is
    /// not drawn again until InitDicMap refills the group.
    /// </summary>
    Dictionary<int, List<MapTemplate>> Dic_MapTempPool = new Dictionary<int, List<MapTemplate>>();
    /// <summary>
    /// The current set of five stages. UpdateMapList writes slot k from group key k, so group keys
    /// must be 0 to 4.
    /// </summary>
    MapTemplate[] Lis_NowMapTemp = new MapTemplate[5];
    /// <summary>
    /// //一些公用枪械变量
    /// </summary>
    Animator An_Weapon;//枪械动画组件
    GameObject Obj_Gunsight;//枪械
    /// <summary>
    /// Slots 0 to 2 are the named muzzle effects "_0" to "_2", picked by speed grade; slot 3 is the
    /// "_god" effect.
    /// </summary>
    ParticleSystem[] Lis_MuzzleEffect = new ParticleSystem[4];//枪口特效
    GameObject Obj_Muzzle;//枪口点

    //地图随机检索
    int MapIndex = -1;//当前地图
    /// <summary>
    /// Starts at 99 so the ChangeMap call in Awake always loads a map. UpdateMapList adds 1 and
    /// ChangeMap resets it on each switch, so a new map is loaded only after two rolls.
    /// </summary>
    int ClearAllLevelCount = 99;//清除关卡次数控制
    /// <summary>
    /// Score needed for god mode; being a float, it makes GodScore / AllGodScore a fraction rather
    /// than integer division.
    /// </summary>
    float AllGodScore = 50f;
    bool IsNoGame = true;
    protected override void Awake()
    {
        base.Awake();
        // Camera, weapon and map must exist before Start, because LoadUI and the stage setup read
        // the weapon template and TranPoint.
        Camera.main.transform.position = GameSetting.Instance.CameraPos_Start;
        Tran_Art = GameObject.Find("Art").transform;
        sLight = GameObject.Find("Directional Light").GetComponent<Light>();
        An_Parent = MTUtils.FindComponent<Animator>(Tran_Art.gameObject, "An_Parent");
        sShakeObj = MTUtils.FindComponent<ShakeObj>(An_Parent.gameObject, "CamerControl");
        sPopupGold = MTUtils.FindComponent<PopupGold>(Tran_Art.gameObject, "PopupGold");
        sAn_ParentEvent = MTUtils.FindComponent<UGUIAnimationEvent>(Tran_Art.gameObject, "An_Parent");
        // The camera-rig animator calls these by event name: CameraUpEnd moves to the next path
        // point, and RotateEnd finishes the turning animation of maps other than 0.
        sAn_ParentEvent.SetCallBackEvent("CameraUpEnd", CameraUpEnd);
        sAn_ParentEvent.SetCallBackEvent("RotateEnd", RotateEnd);
        // Bullets are parented to a root created here rather than under Art. OnDestroy removes
        // this root explicitly.
        Tran_Ammo = new GameObject("Ammo").transform;
        Tran_Weapon = MTUtils.FindGameObjectByNameInAllChildren(Tran_Art.gameObject, "Weapon").transform;
        Tran_WeaponRot = MTUtils.FindGameObjectByName(Tran_Weapon.gameObject, "WeaponRot").transform;
        Tran_WeaponRot.position = GameSetting.Instance.WeaponPos_Start;
        UpdateWeaponModel();
        // MapIndex is still -1, so this first load does not set isChangeMap, and the first stage
        // does not skip its camera move.
        ChangeMap();
    }
    protected override void Start()
    {
        base.Start();
        // Aim target that the TouchPanel positions and OnTouchFire aims at. LoadUI recreates it if
        // it is missing.
        Obj_SightTager = new GameObject("Tager");
        Obj_SightTager.transform.parent = Tran_Art;
        // Runs UpdateMapList with isReset false, rolling the first stage set and starting stage 0.
        LoadUI(false, true);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Tran_Ammo)
        {
            Destroy(Tran_Ammo.gameObject);
        }
    }
    /// <summary>
    /// Rebuilds the touch and home UI. With isReset true it replays the stage at NowMapIndex; with
    /// false it rolls a new set of five. The old TouchPanel's state flags are copied and restored
    /// onto the new panel, except IsNoGame, which is forced false.
    /// </summary>
    void LoadUI(bool isReset, bool isShowLogo = false)
    {
        var op_IsReseting = false;
        var op_IsCameraMove = false;
        var op_IsShopping = false;
        var op_IsNoAmmo = false;
        var op_IsLevelEnd = false;
        var op_IsGodCanFier = true;
        var op_IsNoGame = true;
        if (sTouchPanel)
        {
            op_IsReseting = sTouchPanel.IsReseting;
            op_IsCameraMove = sTouchPanel.IsCameraMove;
            op_IsShopping = sTouchPanel.IsShopping;
            op_IsNoAmmo = sTouchPanel.IsNoAmmo;
            op_IsLevelEnd = sTouchPanel.IsLevelEnd;
            op_IsGodCanFier = sTouchPanel.IsGodCanFier;
            op_IsNoGame = sTouchPanel.IsNoGame;
            // The old panel is destroyed at once, not faded, so only one TouchPanel ever raises
            // touch events.
            sTouchPanel.DirectDestroy();
        }
        if (sHomePanel)
        {
            sHomePanel.FadeOutAndDestroy(null);
        }
        if (sGamePanel)
        {
            sGamePanel.FadeOutAndDestroy(null);
        }
        sTouchPanel = PanelManager.Create<TouchPanel>("UI/Prefabs/TouchPanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.IsGod = IsGod;
            panel.SkinTemp = SkinTemp;
            if (Obj_SightTager == null)
            {
                Obj_SightTager = new GameObject("Tager");
                Obj_SightTager.transform.parent = Tran_Art;
            }
            panel.Tager = Obj_SightTager.transform;
            panel.ED_OnTouchFireDown += OnTouchFireDown;
            panel.ED_OnTouchDown += OnTouchDown;
            panel.ED_OnTouchFire += OnTouchFire;
            panel.ED_OnAddSpeed += OnAddSpeed;
            panel.ED_OnTouchMove += OnTouchMove;
            panel.ED_OnTouchEnd += OnTouchEnd;
        });
        if (isReset)
        {
            // Starts the stage at NowMapIndex again without rerolling, used for retry and for
            // moving to the next stage of a set.
            InitGameStartManage();
        }
        else
        {
            // UpdateMapList resets NowMapIndex to 0 before the HomePanel below reads it.
            UpdateMapList();
        }
        sHomePanel = PanelManager.Create<HomePanel>("UI/Prefabs/HomePanel", GameObject.Find("Canvas"), (panel) =>
        {
            panel.Lis_MapLis = Lis_NowMapTemp;
            panel.ED_OnClickSkin += OnClickSkin;
            panel.IsShowLogo = isShowLogo;
            panel.NowMapIndex = NowMapIndex;
            panel.ED_OnClickGod = OnClickGod;
            // Integer divided by float, so for example 30 / 50f gives 0.6.
            panel.Score = GodScore / AllGodScore;
        });
        // Assigned after the snapshot, so the restored panel always leaves the no-game state
        // whatever the old panel held.
        op_IsNoGame = false;
        if (sTouchPanel)
        {
            sTouchPanel.IsReseting = op_IsReseting;
            sTouchPanel.IsCameraMove = op_IsCameraMove;
            sTouchPanel.IsShopping = op_IsShopping;
            sTouchPanel.IsNoAmmo = op_IsNoAmmo;
            sTouchPanel.IsLevelEnd = op_IsLevelEnd;
            sTouchPanel.IsGodCanFier = op_IsGodCanFier;
            sTouchPanel.IsNoGame = op_IsNoGame;
        }
    }
    void OnClickSkin()
    {
        // The null check keeps repeated clicks from opening a second skin panel. IsCanStartGame
        // false stops a touch from starting the stage while shopping.
        if (sSkinPanel == null)
        {
            sTouchPanel.IsShopping = true;
            IsCanStartGame = false;
            sSkinPanel = PanelManager.Create<SkinPanel>("UI/Prefabs/SkinPanel", GameObject.Find("Canvas"), (panel) =>
            {
                panel.ED_OnClickSelectSkin += OnClickSelectSkin;
                panel.ED_OnClickClose += OnClickClose;
            }, PanelManager.CloseType.FadeIn);
        }
    }
    void OnClickGod()
    {
        // Only a full bar triggers god mode. The score resets to 0 first, so a GamePanel created
        // inside EnterGod shows an empty bar.
        if (GodScore >= AllGodScore)
        {
            GodScore = 0;
            EnterGod();
            IsGod = true;
            // ExitGod runs after a DoOnce delay of 5000. LoadNextMapTemp clears this timer when
            // the stage ends earlier.
            Singleton<TimerManager>.Instance.DoOnce(5000, ExitGod);
        }
    }
    /// <summary>
    /// Reports every skin as "key=1" for unlocked or "key=0" for locked, joined by ';'. For example
    /// two skins a and b give "a=1;b=0" once the trailing ';' is removed.
    /// </summary>
    void OnClickClose()
    {
        List<SkinTemplate> temp = SkinTemplate.Lis();
        string s = "";
        for (int i = 0; i < temp.Count; i++)
        {
            s += temp[i].key + "=" + (GameArchives.IsUnlockModel(temp[i].key) ? 1 : 0) + ";";
        }
        if (s.Length > 0)
        {
            // Removes the trailing ';'. The length check covers an empty skin list, where s stays
            // empty.
            s = s.Remove(s.Length - 1);
        }
        GameApplication.Instance.UnityAnalyticsCustom("arms", new Dictionary<string, object>(){
                    {"arms",s },
                });
        sTouchPanel.IsShopping = false;
        IsCanStartGame = true;
        sSkinPanel.FadeOutAndDestroy(null);
        if (sHomePanel)
        {
            sHomePanel.IsHaveNew();
        }
    }
    void OnClickSelectSkin(string key)
    {
        GameArchives.SetSelectModel(key);
        UpdateWeaponModel();
    }
    //----武器调用
    /// <summary>
    /// 切换武器重置常用武器组件
    /// </summary>
    public void UpdateWeaponModel()
    {
        // The old weapon is destroyed before the new one is created under WeaponRot, so only one
        // model hangs there.
        Destroy(Obj_Gunsight);
        SkinTemp = SkinTemplate.Tem(GameArchives.PlayerModel);
        Obj_Gunsight = Singleton<PoolManager>.Instance.CreatePool(SkinTemp.WeaponModel, PoolType.Weapon, Tran_WeaponRot);
        Lis_MuzzleEffect[0] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_0");
        Lis_MuzzleEffect[1] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_1");
        Lis_MuzzleEffect[2] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_2");
        // A weapon prefab without the god child leaves slot 3 null. EnterGod and ExitGod check for
        // that, but OnTouchFire indexes the slots directly.
        Lis_MuzzleEffect[3] = MTUtils.FindComponent<ParticleSystem>(Obj_Gunsight, "muzzle_" + SkinTemp.WeaponModel + "_god");
        Obj_Muzzle = MTUtils.FindGameObjectByName(Obj_Gunsight, "muzzle");
        // The pooled weapon is scaled to 20 each time it is created.
        Obj_Gunsight.transform.localScale = Vector3.one * 20f;
        An_Weapon = Obj_Gunsight.GetComponent<Animator>();
        if (sTouchPanel)
        {
            sTouchPanel.SkinTemp = SkinTemp;
        }
    }
    //----武器调用结束

    /// <summary>
    /// 进入神装状态
    /// </summary>
    void EnterGod()
    {
        // God mode may also start from the home screen. In that case it closes the HomePanel and
        // opens a GamePanel marked IsUseGod, just as a first touch would.
        if (Lis_MuzzleEffect[3])
        {
            Lis_MuzzleEffect[3].Play();
        }
        if (IsCanStartGame)
        {
            if (sHomePanel)
            {
                sHomePanel.FadeOutAndDestroy(null);
            }
            if (!sGamePanel)
            {
                sGamePanel = PanelManager.Create<GamePanel>("UI/Prefabs/GamePanel", GameObject.Find("Canvas"), (panel) =>
                {
                    panel.Score = GodScore / AllGodScore;
                    panel.IsUseGod = true;
                    panel.ED_OnClickGod += OnClickGod;
                    panel.Lis_MapLis = Lis_NowMapTemp;
                    panel.NowMapIndex = NowMapIndex;
                    panel.ED_OnClickReset += OnGamePanel_ClickReset;
                }, PanelManager.CloseType.FadeIn);
            }
        }
        if (sTouchPanel)
        {
            // Clears the touch-down handler so further presses on this panel no longer open
            // another GamePanel. LoadUI attaches it again when it builds a fresh panel.
            sTouchPanel.ED_OnTouchDown = null;
            sTouchPanel.IsGod = true;
        }
        sShakeObj.ShakeCamera(10, 0.01f, 0.01f, 0.01f);
    }
    /// <summary>
    /// 退出神装状态
    /// </summary>
    void ExitGod()
    {
        // Called both by the 5000 timer and from LoadNextMapTemp, so it must work even when god
        // mode is not active.
        IsGod = false;
        if (Lis_MuzzleEffect[3])
        {
            Lis_MuzzleEffect[3].Stop();
        }
        if (sTouchPanel)
        {
            sTouchPanel.IsGod = false;
            // Forces a touch-up on the panel so firing that was held during god mode stops at the
            // moment the mode ends.
            sTouchPanel.OnMoustUp(null);
            sTouchPanel.ExitGod();
        }
        sShakeObj.EndShakeCamera();
    }
    /// <summary>
    /// 触摸按下开始射击
    /// </summary>
    void OnTouchDown()
    {
        // A first touch starts the stage: it swaps HomePanel for GamePanel and stamps the start
        // time that LoadNextMapTemp uses for leveTime.
        if (IsCanStartGame)
        {
            sHomePanel.FadeOutAndDestroy(null);
            sGamePanel = PanelManager.Create<GamePanel>("UI/Prefabs/GamePanel", GameObject.Find("Canvas"), (panel) =>
            {
                panel.Score = GodScore / AllGodScore;
                panel.ED_OnClickGod += OnClickGod;
                panel.Lis_MapLis = Lis_NowMapTemp;
                panel.NowMapIndex = NowMapIndex;
                panel.ED_OnClickReset += OnGamePanel_ClickReset;
            }, PanelManager.CloseType.FadeIn);
            GameArchives.s_start_game_time = System.DateTime.Now;
            GameApplication.Instance.UnityAnalyticsCustom("levelstart", new Dictionary<string, object>(){
                    {"lv",GameArchives.LevelIndex },               
                });
        }
    }
    void OnTouchFireDown()
    {
        An_Weapon.Play("force_" + SkinTemp.WeaponModel);
    }
    /// <summary>
    /// SpeedGrade -1 plays muzzle effect 0. Any other value indexes the four-slot array directly,
    /// so it must be 0 to 3.
    /// </summary>
    void OnTouchFire(int SpeedGrade)
    {
        // With no bullets left nothing happens, not even sound or animation. God mode does not get
        // past this check either.
        if (BulletCount <= 0)
        {
            return;
        }
        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        if (IsGod)
        {
            // The range EnterGod set, not the current one, which may still be an earlier shot's kick.
            Vector3 godShakeRange = new Vector3(0.01f, 0.01f, 0.01f);
            // A short kick of 0.05 on y; after 100 the timer restores the 0.01 range EnterGod set.
            sShakeObj.shakeRange = new Vector3(0.01f, 0.05f, 0f);
            Singleton<TimerManager>.Instance.DoOnce(100, delegate
            {
                sShakeObj.shakeRange = godShakeRange;
            });
        }
        else
        {
            sShakeObj.ShakeCamera(0.1f, 0.01f, 0.4f, 0.01f);
        }
        SampleSound2D.PlayEffect(SkinTemp.Sound);
        if (SpeedGrade == -1)
        {
            Lis_MuzzleEffect[0].Play();
        }
        else
        {
            Lis_MuzzleEffect[SpeedGrade].Play();
        }
        // The gun's rotation is captured before the fire animation plays. The bullet uses it as
        // is, and the shell uses it turned 90 degrees on x.
        Vector3 eulerAngles = Obj_Gunsight.transform.rotation.eulerAngles;
        An_Weapon.Play(SkinTemp.WeaponModel);
        GameObject ammo = Singleton<PoolManager>.Instance.CreatePool(SkinTemp.BulletModel, PoolType.Bullet, Tran_Ammo);
        ammo.transform.position = Obj_Muzzle.transform.position;
        ammo.transform.rotation = Quaternion.Euler(eulerAngles);
        Warhead war = ammo.GetComponent<Warhead>();
        war.SkinTemp = SkinTemp;
        // A Warhead handed back by the pool keeps its handlers, so the null checks stop the same
        // handler being added again on each shot.
        if (war.ED_OnCreateGold == null)
        {
            war.ED_OnCreateGold += PopupGold;
        }
        if (war.ED_OnAddGodScore == null)
        {
            war.ED_OnAddGodScore += AddGodScore;
            war.ED_OnMissTagert += MissTagert;
        }
        // The bullet's velocity is the unit direction from muzzle to aim target times the skin's
        // BulletSpeed.
        war.ResetFier(SpeedGrade, (Obj_SightTager.transform.position - Obj_Muzzle.transform.position).normalized * SkinTemp.BulletSpeed);
        // Every Warhead is remembered so a stage end can cancel live bullets or strip their ammo
        // handler.
        if (!Lis_Warhead.Contains(war))
        {
            Lis_Warhead.Add(war);
        }
        GameObject bulletHull = Singleton<PoolManager>.Instance.CreatePool("cartridge", PoolType.Bullet);
        bulletHull.transform.position = Obj_Gunsight.transform.position;
        eulerAngles.x += 90;
        bulletHull.transform.rotation = Quaternion.Euler(eulerAngles);
        // The shell is pushed out with a force of 20 along a direction built from the gun's right
        // and forward axes.
        bulletHull.GetComponent<Rigidbody>().AddForce(SKTools.V3RotateAround(Obj_Gunsight.transform.right, 60, Obj_Gunsight.transform.forward) * 20);
        if (!IsGod)
        {
            BulletCount--;
            if (sGamePanel)
            {
                sGamePanel.UseOneBullet();
            }
        }
        // The out-of-ammo check is attached to the last bullet, so the result is judged when that
        // bullet reports, not when it is fired.
        if (BulletCount == 0)
        {
            war.ED_OnNoAmmo += OnNoAmmo;
        }
        Invoke("OutNormalNoise", 0.2f);
    }
    void OutNormalNoise()
    {

    }
    void OnAddSpeed(int speedGrade)
    {

    }
    void OnTouchEnd()
    {
        // Letting go turns the weapon back to its rest rotation over 0.5.
        Tran_WeaponRot.transform.DOLocalRotate(Vector3.zero, 0.5f);
    }
    void OnTouchMove(Vector3 pos)
    {
        Tran_WeaponRot.transform.DOLookAt(pos, 0.2f);
    }
    /// <summary>
    /// miss 后需要做的操作
    /// </summary>
    void MissTagert()
    {
        if (sPopupScorePanel)
        {
            sPopupScorePanel.DirectDestroy();
        }
    }
    /// <summary>
    /// A combo of 1 or 2 only updates the score popup, 3 or more also spawns coins, and 0 removes
    /// the popup. Score adds to the god bar only outside god mode, so 40 plus 10 fills it at 1.0.
    /// </summary>
    void AddGodScore(int score)
    {
        if (GameArchives.ComboCount > 0)
        {
            if (!sPopupScorePanel)
            {
                sPopupScorePanel = PanelManager.Create<PopupScorePanel>("UI/Prefabs/PopupScorePanel", GameObject.Find("Canvas"));
            }
            sPopupScorePanel.SetScore(GameArchives.ComboCount);
            if (GameArchives.ComboCount >= 3)
            {
                // At a combo of 3 or more, combo-count coins are added to Lis_Gold, and IsHaveGold
                // keeps stage completion waiting until they hide.
                for (int i = 0; i < GameArchives.ComboCount; i++)
                {
                    Lis_Gold.Add(sPopupGold.Popup(GameArchives.ComboCount, OnGoldHide));
                }
                IsHaveGold = true;
            }
        }
        else
        {
            if (sPopupScorePanel)
            {
                sPopupScorePanel.DirectDestroy();
            }
        }
        if (!IsGod)
        {
            GodScore += score;
            if (sGamePanel)
            {
                sGamePanel.SetGod(GodScore / AllGodScore, true);
            }
        }
    }
    //生成金币
    void PopupGold(Vector3 vector, int count, bool isBoss)
    {
        // No more than 16 coins spawn per call because of i <= 15, so a count of 20 yields 16.
        for (int i = 0; i < count && i <= 15; i++)
        {
            GameObject gold = Singleton<PoolManager>.Instance.CreatePool("gold/PopupGold", PoolType.Object);
            Gold sGold = gold.GetComponent<Gold>();
            sGold.ED_OnHide += OnGoldHide;
            sGold.Activate(isBoss);
            gold.transform.position = vector;
            Rigidbody body = gold.GetComponent<Rigidbody>();
            // Launch direction is mostly upward, with x in -0.2 to 0.2 and y in 0.6 to 1.0. The
            // integer Random.Range(3, 10) gives a speed of 3 to 9.
            Vector3 force = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(0.6f, 1.0f), 0);
            body.velocity = force.normalized * UnityEngine.Random.Range(3, 10);
            // Only boss coins are tracked. Stage completion waits for them, while ordinary coins
            // never hold it up.
            if (isBoss)
            {
                Lis_Gold.Add(sGold);
                IsHaveGold = true;
            }
        }
    }
    /// <summary>
    /// Coins that are not tracked are ignored. When the last tracked coin hides after the stage has
    /// ended, the stage moves on here instead of through the 600 timer.
    /// </summary>
    void OnGoldHide(Gold gold)
    {
        if (Lis_Gold.Contains(gold))
        {
            Lis_Gold.Remove(gold);
            IsHaveGold = Lis_Gold.Count != 0;
            if (IsMapEnd && Lis_Gold.Count <= 0)
            {
                IsHaveGold = false;
                LoadNextMapTemp();
            }
        }
    }

    /// <summary>
    /// 已经完成关卡的地图随机
    /// </summary>
    void InitDicMap()
    {
        // Lists are emptied but their keys stay, so once a group exists Dic_MapTempPool.Count does
        // not drop back to 0.
        foreach (var item in Dic_MapTempPool.Values)
        {
            item.Clear();
        }
        // With the all-maps flag set, every template is pooled. Otherwise templates flagged
        // GA-OverMap-<key> as already played are left out.
        bool t_IsOverAll = PlayerPrefs.GetInt("GA-OverAllMap", 0) == 1;
        List<MapTemplate> maps = MapTemplate.Lis();
        for (int i = 0; i < maps.Count; i++)
        {
            if (t_IsOverAll)
            {
                if (Dic_MapTempPool.ContainsKey(maps[i].MapGroup))
                {
                    Dic_MapTempPool[maps[i].MapGroup].Add(maps[i]);
                }
                else
                {
                    List<MapTemplate> temp = new List<MapTemplate>();
                    temp.Add(maps[i]);
                    Dic_MapTempPool.Add(maps[i].MapGroup, temp);
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("GA-OverMap-" + maps[i].key, 0) != 1)
                {
                    if (Dic_MapTempPool.ContainsKey(maps[i].MapGroup))
                    {
                        Dic_MapTempPool[maps[i].MapGroup].Add(maps[i]);
                    }
                    else
                    {
                        List<MapTemplate> temp = new List<MapTemplate>();
                        temp.Add(maps[i]);
                        Dic_MapTempPool.Add(maps[i].MapGroup, temp);
                    }
                }
            }

        }
    }
    /// <summary>
    /// 更新随机地图组
    /// </summary>
    void UpdateMapList()
    {
        // Counts rolls for ChangeMap, which switches the scenery after two of them.
        ClearAllLevelCount += 1;
        NowMapIndex = 0;
        if (Dic_MapTempPool.Count == 0)
        {
            InitDicMap();
        }
        // Fewer than five groups cannot fill the set, so the all-maps flag is set and the pools
        // are refilled with every template.
        if (Dic_MapTempPool.Count < 5)
        {
            PlayerPrefs.SetInt("GA-OverAllMap", 1);
            PlayerPrefs.Save();
            //还是没有类型可以随机，走一个完成所有需要走的流程
            InitDicMap();
        }
        bool t_isFirstLogin = PlayerPrefs.GetInt("GA-IsFirstLoginTimes", 0) == 0;
        foreach (var temp in Dic_MapTempPool.Keys)
        {
            MapTemplate map = null;
            // A group drained by earlier picks triggers the same refill with all maps before it is
            // drawn from.
            if (Dic_MapTempPool[temp].Count == 0)
            {
                Debug.LogError(temp + "没有了");
                PlayerPrefs.SetInt("GA-OverAllMap", 1);
                PlayerPrefs.Save();
                //还是没有类型可以随机，走一个完成所有需要走的流程
                InitDicMap();
            }
            if (t_isFirstLogin)
            {
                // On first login the template flagged Default is used for each group. Otherwise a
                // uniform pick is made among the group's remaining templates.
                map = Dic_MapTempPool[temp].Find(item => item.Default);
                Lis_NowMapTemp[temp] = map;
            }
            else
            {
                map = Dic_MapTempPool[temp][UnityEngine.Random.Range(0, Dic_MapTempPool[temp].Count)];
            }
            // The chosen template leaves its pool, so later rolls draw other templates from that
            // group until a refill.
            Dic_MapTempPool[temp].Remove(map);
            Lis_NowMapTemp[temp] = map;
        }
        if (t_isFirstLogin)
        {
            PlayerPrefs.SetInt("GA-IsFirstLoginTimes", 1);
        }
        // Starts stage 0 of the new set right away.
        InitGameStartManage();
    }
    /// <summary>
    /// 游戏进行控制
    /// </summary>
    void InitGameStartManage()
    {
        IsAwardLevel = false;
        // GameStartManage lists comma-separated codes: "1" plays the boss intro, "2" plays the
        // lucky intro and marks an award stage, and any other code spawns the stage objects at
        // once. With an intro, objects are spawned later through GameStartTweenEnd.
        string[] temp = Lis_NowMapTemp[NowMapIndex].GameStartManage.Split(',');
        for (int i = 0; i < temp.Length; i++)
        {
            switch (temp[i])
            {
                case "1"://boss战
                    // The prefab name comes from the string table; the intro calls
                    // GameStartTweenEnd through its animation event.
                    bossFight = MTUtils.InstantiateDump("UI/Prefabs/" + StringTemplate.Tem("@1009").text, GameObject.Find("Canvas")).GetComponent<UGUIAnimationEvent>();
                    bossFight.SetCallBackEvent("GameStartTweenEnd", GameStartTweenEnd);
                    SampleSound2D.PlayEffect("bossStart");
                    break;
                case "2"://奖励关
                    luckyShot = MTUtils.InstantiateDump("UI/Prefabs/" + StringTemplate.Tem("@1011").text, GameObject.Find("Canvas")).GetComponent<UGUIAnimationEvent>();
                    luckyShot.SetCallBackEvent("GameStartTweenEnd", GameStartTweenEnd);
                    SampleSound2D.PlayEffect("luckyStart");
                    IsAwardLevel = true;
                    break;
                default://正常阶段
                    InitOject();
                    break;
            }
        }
    }
    /// <summary>
    /// 初始化当前车内目标物
    /// </summary>
    void InitOject()
    {
        // The previous stage's objects are destroyed and the breakable list cleared, so only this
        // stage's targets count toward completion.
        GameApplication.PlayAds();
        if (Tran_ObjParent)
        {
            Destroy(Tran_ObjParent.gameObject);
        }
        Lis_BrokenControl.Clear();
        GameArchives.t_play_map_key = Lis_NowMapTemp[NowMapIndex].MapConfigName;
        Tran_ObjParent = new GameObject("ObjParent").transform;
        Tran_ObjParent.position = Tran_Art.transform.position;
        // The new object root and the bullet root take the camera rig's current rotation, so the
        // stage faces the way the camera has turned.
        Tran_ObjParent.rotation = An_Parent.transform.rotation;
        Tran_Ammo.rotation = An_Parent.transform.rotation;
        BulletCount = Lis_NowMapTemp[NowMapIndex].BulletCount;
        IsNoAmmo = false;
        // The stage layout is a JSON TextAsset under Resources named by MapConfigName. Its "root"
        // array holds one item per object.
        string content = (Resources.Load("MapData/MapConfig/" + Lis_NowMapTemp[NowMapIndex].MapConfigName, typeof(TextAsset)) as TextAsset).text;
        TargetCount = 0;
        // Empty content spawns nothing and leaves TargetCount 0.
        if (content != "")
        {
            JsonData root = JsonMapper.ToObject(content)["root"];
            foreach (JsonData item in root)
            {
                string models = item["name"].ToString();
                // The item's name picks one of four prefabs; unknown names are skipped. Each
                // spawned object receives its JSON item and reports through ED_OnIsTarget.
                switch (models)
                {
                    case "Edit_Boss":
                        ObjectBoss ob = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Boss", Tran_ObjParent.transform).GetComponent<ObjectBoss>();
                        ob.Json_LineData = item;
                        ob.ED_OnIsTarget += OnIsTarget;
                        // Items with istarger 1 count toward TargetCount, which OnIsTarget then
                        // counts down as objects register.
                        if (int.Parse(item["istarger"].ToString()) == 1)
                        {
                            TargetCount++;
                        }
                        break;
                    case "Edit_Obstacle":
                        ObjectObstacle oo = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Obstacle", Tran_ObjParent.transform).GetComponent<ObjectObstacle>();
                        oo.Json_LineData = item;
                        oo.ED_OnIsTarget += OnIsTarget;
                        if (int.Parse(item["istarger"].ToString()) == 1)
                        {
                            TargetCount++;
                        }
                        break;
                    case "Edit_Target":
                        ObjectTarget og = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_Target", Tran_ObjParent.transform).GetComponent<ObjectTarget>();
                        og.Json_LineData = item;
                        og.ED_OnIsTarget += OnIsTarget;
                        if (int.Parse(item["istarger"].ToString()) == 1)
                        {
                            TargetCount++;
                        }
                        break;
                    case "Edit_GoldTarget":
                        ObjectGoldTarget ogt = Singleton<PoolManager>.Instance.CreatePool("Entities/Prefabs/Object/Object_GoldTarget", Tran_ObjParent.transform).GetComponent<ObjectGoldTarget>();
                        ogt.Json_LineData = item;
                        ogt.ED_OnIsTarget += OnIsTarget;
                        if (int.Parse(item["istarger"].ToString()) == 1)
                        {
                            TargetCount++;
                        }
                        break;
                    default:
                        break;
                }

            }
        }
    }
    /// <summary>
    /// 初始化需要打碎的东西
    /// </summary>
    void OnIsTarget(BrokenControl control)
    {
        TargetCount--;
        control.ED_OnBreakToPieces += OnHitSomething;
        Lis_BrokenControl.Add(control);
        IsNoHitTarger = true;
        if (TargetCount <= 0)
        {
            sTouchPanel.IsLevelEnd = false;
        }
    }
    /// <summary>
    /// 子弹消耗完结果判定
    /// </summary>
    void OnNoAmmo()
    {
        // Ammo reports after the stage has been won or has already ended are ignored.
        if (IsMapEnd)
        {
            return;
        }
        // On an award stage, running dry ends the stage as complete. It moves on after 600, or
        // through OnGoldHide if tracked coins are still out. On other stages it is a loss.
        if (IsAwardLevel)
        {
            IsNoAmmo = true;
            IsMapEnd = true;
            if (!IsHaveGold)
            {
                Singleton<TimerManager>.Instance.DoOnce(600, LoadNextMapTemp);
            }
        }
        else
        {
            sGamePanel.GameLose();
        }
    }
    /// <summary>
    /// 重置按钮点击
    /// </summary>
    void OnGamePanel_ClickReset()
    {
        // Counts retries per stage key in PlayerPrefs and reports the new total before replaying
        // the same stage.
        int resettimes = PlayerPrefs.GetInt("GA-ResetLevel-" + GameArchives.t_play_map_key, 0);
        resettimes += 1;
        PlayerPrefs.SetInt("GA-ResetLevel-" + GameArchives.t_play_map_key, resettimes);
        PlayerPrefs.Save();
        GameApplication.Instance.UnityAnalyticsCustom("retry", new Dictionary<string, object>()
            {
                {"retryLv",GameArchives.t_play_map_key},
                {"retry",resettimes }
            });
        // isReset true replays Lis_NowMapTemp[NowMapIndex] without drawing a new set.
        LoadUI(true);
    }
    //下一关卡
    void LoadNextMapTemp()
    {
        GameArchives.OnLineGameTimes += 1;
        GameArchives.s_end_game_time = System.DateTime.Now;
        // Seconds from the time stamped at the first touch in OnTouchDown.
        int leveTime = (int)(GameArchives.s_end_game_time - GameArchives.s_start_game_time).TotalSeconds;
        int model_tiems = PlayerPrefs.GetInt("GA-UseGunTimes-" + SkinTemp.key, 0);
        model_tiems += 1;
        PlayerPrefs.SetInt("GA-UseGunTimes-" + SkinTemp.key, model_tiems);
        PlayerPrefs.Save();
        string amrmUse = SkinTemp.key + "=" + model_tiems;
        GameApplication.Instance.UnityAnalyticsCustom("fristfinish", new Dictionary<string, object>(){
                    {"leveTime",leveTime },
                    {"armsUse",amrmUse },
                });
        if (PlayerPrefs.GetInt("GA-FirstPlayGame", 0) == 0)
        {
            PlayerPrefs.SetInt("GA-FirstPlayGame", 1);
        }
        // Ends god mode and cancels its pending timer, so a 5000 timer cannot end god mode on the
        // next stage.
        ExitGod();
        Singleton<TimerManager>.Instance.ClearTimer(ExitGod);
        for (int i = 0; i < Lis_Warhead.Count; i++)
        {
            if (Lis_Warhead[i].gameObject.activeSelf)
            {
                // Bullets still in flight are disabled so they cannot hit the next stage's
                // objects.
                Lis_Warhead[i].LoseEfficacy();
            }
        }
        // Runs while NowMapIndex still points at the finished stage, so its outro codes and its
        // GA-OverMap flag belong to that stage.
        GameOverManage();
        GameArchives.AddLevelIndex();
        PlayerPrefs.SetInt("GA-OverMap-" + Lis_NowMapTemp[NowMapIndex].key, 1);
        PlayerPrefs.Save();
        NowMapIndex += 1;
        if (sGamePanel)
        {
            sGamePanel.OverMapTemp(NowMapIndex, true);
        }
        // Stages 1 to 4 continue the set through LoadUI(true). After index 5 a new set is rolled
        // through LoadUI(false).
        if (NowMapIndex < Lis_NowMapTemp.Length)
        {
            TweenEnd = OnEndLevel;
        }
        else
        {
            TweenEnd = OnEndAllLevel;
        }
        // Camera movement starts from GameOverManage; RotateEnd clears this flag again.
        sTouchPanel.IsCameraMove = true;
    }
    void GameOverManage()
    {
        IsNoGame = true;
        if (sTouchPanel)
        {
            sTouchPanel.IsNoGame = IsNoGame;
        }
        if (NowMapIndex >= Lis_NowMapTemp.Length)
        {
            RotateStart();
            return;
        }
        // Outro codes mirror the start codes: "1" plays the victory animation and "2" the gold
        // animation. Both call GameEndTweenEnd and may switch maps through the ChangeMap event.
        // Any other code moves the camera at once.
        string[] temp = Lis_NowMapTemp[NowMapIndex].GameOverManage.Split(',');
        for (int i = 0; i < temp.Length; i++)
        {
            switch (temp[i])
            {
                case "1"://boss战
                    victory = MTUtils.InstantiateDump("UI/Prefabs/" + StringTemplate.Tem("@1010").text, GameObject.Find("Canvas")).GetComponent<UGUIAnimationEvent>();
                    victory.SetCallBackEvent("GameEndTweenEnd", GameEndTweenEnd);
                    victory.SetCallBackEvent("ChangeMap", ChangeMap);
                    SampleSound2D.PlayEffect("bossEnd");
                    break;
                case "2"://奖励关
                    goldProspector = MTUtils.InstantiateDump("UI/Prefabs/" + StringTemplate.Tem("@1012").text, GameObject.Find("Canvas")).GetComponent<UGUIAnimationEvent>();
                    goldProspector.SetCallBackEvent("GameEndTweenEnd", GameEndTweenEnd);
                    goldProspector.SetCallBackEvent("ChangeMap", ChangeMap);
                    SampleSound2D.PlayEffect("luckyEnd");
                    break;
                default://正常阶段
                    RotateStart();
                    break;
            }
        }
    }
    /// <summary>
    /// Set by ChangeMap when it replaces an existing map, so the next RotateStart skips the camera
    /// move on the fresh map.
    /// </summary>
    bool isChangeMap = false;
    /// <summary>
    /// Index of the TranPoint child the camera rig currently stands at on map 0; ChangeMap resets
    /// it to 0.
    /// </summary>
    int lastPoint = 0;
    void RotateStart()
    {
        // After a map switch the rig already sits at the new map's origin, so RotateEnd runs
        // straight away.
        if (isChangeMap)
        {
            RotateEnd();
            isChangeMap = false;
            return;
        }
        // Map 0 moves the rig along its TranPoint path; other maps turn the rig by a random 90 or
        // -90 through the animator's AddRot parameter. The animator's RotateEnd event, hooked up
        // in Awake, finishes that turn.
        if (CamareMoveType == 0)
        {
            CameraUpEnd();
            An_Parent.Play("camera_gun");
        }
        else
        {
            Debug.LogError("AddRot");
            // Integer Random.Range(0, 2) returns 0 or 1, giving a 50/50 choice of direction.
            if (UnityEngine.Random.Range(0, 2) >= 1)
            {
                An_Parent.SetInteger("AddRot", 90);
            }
            else
            {
                An_Parent.SetInteger("AddRot", -90);
            }
        }
    }
    void CameraUpEnd()
    {
        // Each call advances one child, so TranPoint needs one more child than the number of moves
        // made since the last map switch.
        Transform startPoint = TranPoint.GetChild(lastPoint);
        lastPoint++;
        Transform endPoint = TranPoint.GetChild(lastPoint);
        float TweenTime = Vector3.Distance(startPoint.position, endPoint.position) / GameSetting.Instance.CameraMoveSpeed;
        // Position and rotation both tween over a fixed 1.5, and RotateEnd runs when the move
        // completes.
        An_Parent.transform.parent.DOMove(endPoint.position, 1.5f, false).OnComplete(() =>
        {
            RotateEnd();
        });
        An_Parent.transform.parent.DORotateQuaternion(endPoint.rotation, 1.5f);
    }
    void RotateEnd()
    {
        if (CamareMoveType != 0)
        {
            An_Parent.SetInteger("AddRot", 0);
        }
        // After a 500 delay InvokeInitObject runs the continuation chosen in LoadNextMapTemp.
        sTouchPanel.IsCameraMove = false;
        Singleton<TimerManager>.Instance.DoOnce(500, InvokeInitObject);
    }
    void OnEndAllLevel()
    {
        LoadUI(false);
    }
    void OnEndLevel()
    {
        LoadUI(true);
    }
    /// <summary>
    /// 游戏开始动画结束
    /// </summary>
    void GameStartTweenEnd()
    {
        // Whichever intro was spawned is removed before the stage objects are built.
        if (bossFight)
        {
            Destroy(bossFight.gameObject);
        }
        if (luckyShot)
        {
            Destroy(luckyShot.gameObject);
        }
        InitOject();
    }
    void GameEndTweenEnd()
    {
        if (goldProspector)
        {
            Destroy(goldProspector.gameObject);
        }
        if (victory)
        {
            Destroy(victory.gameObject);
        }
        RotateStart();
    }
    void ChangeMap()
    {
        // Returns without change until UpdateMapList has counted two rolls, except on the first
        // call from Awake.
        if (ClearAllLevelCount >= 2)
        {
            ClearAllLevelCount = 0;
            if (MapModel)
            {
                Destroy(MapModel);
            }
            // Redraws until the index differs from the current map. Once a map is loaded this
            // needs MapCount of at least 2 for the loop to end.
            int t_Index = UnityEngine.Random.Range(0, GameSetting.Instance.MapCount);
            while (MapIndex == t_Index)
            {
                t_Index = UnityEngine.Random.Range(0, GameSetting.Instance.MapCount);
            }
            if (MapIndex != -1)
            {
                isChangeMap = true;
            }
            lastPoint = 0;
            MapIndex = t_Index;
            MapModel = Singleton<PoolManager>.Instance.CreatePool("map_" + t_Index, PoolType.Map, null);
            TranPoint = MTUtils.FindGameObjectByName(MapModel, "TranPoint").transform;
            // The map index doubles as the camera mode, so only map 0 uses path travel.
            CamareMoveType = t_Index;
            if (CamareMoveType == 0)
            {
                An_Parent.Play("Null");
                An_Parent.transform.parent.eulerAngles = Vector3.zero;
                An_Parent.transform.parent.position = Vector3.zero;
            }
            else
            {
                An_Parent.Play("0");
                An_Parent.transform.parent.eulerAngles = Vector3.zero;
                An_Parent.transform.parent.position = Vector3.zero;
            }
            // Fog, background and light colours are indexed by map, so each array needs MapCount
            // entries.
            RenderSettings.fogColor = GameSetting.Instance.FogColor[t_Index];
            Camera.main.backgroundColor = GameSetting.Instance.BackGroudColor[t_Index];
            sLight.color = GameSetting.Instance.LightColor[t_Index];
        }
    }

    void InvokeInitObject()
    {
        // Clears the end flag before the continuation runs, so the next stage's hits and ammo
        // reports count again.
        IsMapEnd = false;
        if (TweenEnd != null)
        {
            TweenEnd();
            TweenEnd = null;
        }
    }
    /// <summary>
    /// 当中目标，等待判定是否全部集中目标都已经打碎
    /// </summary>
    void OnHitSomething()
    {
        // Runs after every break. Only the break that leaves nothing unbroken ends the stage, and
        // a stage already ended is not processed twice.
        if (IsMapEnd)
        {
            return;
        }
        if (!IsAllBroken())
        {
            return;
        }
        if (sGamePanel)
        {
            sGamePanel.GameEnd();
        }
        BulletTime();
        sTouchPanel.IsLevelEnd = true;
        for (int i = 0; i < Lis_Warhead.Count; i++)
        {
            if (Lis_Warhead[i].gameObject.activeSelf)
            {
                // The ammo handler is stripped from live bullets so a last shot landing after the
                // win cannot trigger a loss.
                Lis_Warhead[i].ED_OnNoAmmo = null;
            }
        }
        IsMapEnd = true;
        // If tracked coins remain, OnGoldHide moves on instead of this 600 timer.
        if (!IsHaveGold)
        {
            Singleton<TimerManager>.Instance.DoOnce(600, LoadNextMapTemp);
        }
    }
    //是否全部打碎
    bool IsAllBroken()
    {
        // An empty list counts as all broken, so the first break on a stage whose targets never
        // registered still ends it.
        for (int i = 0; i < Lis_BrokenControl.Count; i++)
        {
            if (!Lis_BrokenControl[i].IsBroken)
            {
                IsNoHitTarger = false;
                return false;
            }
        }
        IsNoHitTarger = true;
        return true;
    }
    public void BulletTime()
    {
        if (!isBulletTime)
        {
            isBulletTime = true;
            // The tweens run on unscaled time through SetUpdate(true), so they keep moving while
            // timeScale is lowered. fixedDeltaTime follows the scale, so 0.2 gives 0.004 and
            // physics keeps its step count per scaled second. The sequence is down over 0.1, held
            // 0.7, then back to 1 over 0.2.
            DOTween.To(() => Time.timeScale, (a) => { Time.timeScale = a; Time.fixedDeltaTime = 0.02F * Time.timeScale; }, GameSetting.Instance.BulletTimeScale, 0.1f)
                .OnComplete(() =>
                {
                    DOTween.To(() => Time.timeScale, (a) => { Time.timeScale = a; Time.fixedDeltaTime = 0.02F * Time.timeScale; }, 1f, 0.2f).SetDelay(0.7f).OnComplete(() =>
                     {
                         isBulletTime = false;
                     }).SetUpdate(true);
                }).SetUpdate(true);
        }
    }
    bool isBulletTime = false;
    public void SpeedTime()
    {
        if (!isSpeedTime)
        {
            isSpeedTime = true;
            // Like BulletTime, but the scale stays at SpeedTimeScale until OutSpeedTime. The flags
            // make repeated calls do nothing.
            DOTween.To(() => Time.timeScale, (a) => { Time.timeScale = a; Time.fixedDeltaTime = 0.02F * Time.timeScale; }, GameSetting.Instance.SpeedTimeScale, 0.1f).SetUpdate(true);
        }
    }
    public void OutSpeedTime()
    {
        if (isSpeedTime)
        {
            isSpeedTime = false;
            DOTween.To(() => Time.timeScale, (a) => { Time.timeScale = a; Time.fixedDeltaTime = 0.02F * Time.timeScale; }, 1f, 0.1f).SetUpdate(true);
        }
    }
    bool isSpeedTime = false;
    protected override void Update()
    {
        base.Update();
        // Keyboard shortcuts: c adds 100 gold, r completes the stage, d marks the current five
        // stages as played and rolls a new set, t starts a camera move, and v adds 10 god score.
        if (Input.GetKeyDown("c"))
        {
            GameArchives.AddGold(100);
        }
        if (Input.GetKeyDown("r"))
        {
            if (sGamePanel)
            {
                sGamePanel.GameEnd();
            }
            BulletTime();
            sTouchPanel.IsLevelEnd = true;
            for (int i = 0; i < Lis_Warhead.Count; i++)
            {
                if (Lis_Warhead[i].gameObject.activeSelf)
                {
                    Lis_Warhead[i].ED_OnNoAmmo = null;
                }
            }
            // Unlike OnHitSomething this does not set IsMapEnd or wait for tracked coins.
            Singleton<TimerManager>.Instance.DoOnce(600, LoadNextMapTemp);
        }
        if (Input.GetKeyDown("d"))
        {
            for (int i = 0; i < Lis_NowMapTemp.Length; i++)
            {
                PlayerPrefs.SetInt("GA-OverMap-" + Lis_NowMapTemp[i].key, 1);
            }
            UpdateMapList();
        }
        if (Input.GetKeyDown("t"))
        {
            RotateStart();
        }
        if (Input.GetKeyDown("v"))
        {
            GodScore += 10;
            sGamePanel.SetGod(GodScore / AllGodScore, true);
        }
    }

}
