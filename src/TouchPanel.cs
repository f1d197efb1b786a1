/*
 * Drives aiming and firing for a shooting screen. A press on the object named Text shows the
 * crosshair Image, and drags move it while FixedUpdate turns the main camera toward it; on
 * release, the sights glide back to the centre. In normal mode, holding raises SpeedGrade on a
 * timer, shown by the gunsight rings, and releasing fires once at that grade. In god mode, a timer
 * fires again and again while the press is held. Tutorial hints stay until a long enough hold is
 * saved in PlayerPrefs, and SetGodState tracks breakable targets with HUD markers, moving GodTager
 * on as each one breaks.
 */
using UnityEngine; 
using System.Collections.Generic;
using App;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TouchPanel : EffectWidget {

    public bool IsGodCanFier = true;
    public bool IsNoGame = true;
    /// <summary>
    /// Set from PlayerPrefs in SuperOnStart; it stays true until a god-mode hold of 2000 ms has
    /// been completed.
    /// </summary>
    private bool IsFirstGame = true;
    private bool IsFirstGame3 = true;
    public SkinTemplate SkinTemp;
    List<BrokenControl> Lis_BrokenControl = new List<BrokenControl>();
    public bool isGod;
    public bool IsReseting;
    /// <summary>
    /// One aiming ring per speed grade; only the ring for the current grade is shown, and its
    /// ProgressBar fills from 0 to 1 over one IntervalTime.
    /// </summary>
    private class Gunsight {
        public Image ProgressBar;
        public RectTransform Rect_Gunsight;
        public Gunsight(Image bar, RectTransform gunsight)
        {
            ProgressBar = bar;
            Rect_Gunsight = gunsight;
        }
    }
    List<Gunsight> Lis_Gunsight = new List<Gunsight>();

    public bool IsCameraMove;
    public bool IsShopping;
    //没子弹
    public bool IsNoAmmo;
    //关卡胜利进入下一关
    public bool IsLevelEnd;
    bool IsCanTouch
    {
        // Any of these flags blocks new presses and drags; IsNoGame starts true, so input stays
        // off until some other code clears it.
        get { return !IsCameraMove && !IsShopping && !IsNoAmmo && !IsReseting && !IsLevelEnd && !IsNoGame; }
    }
    public bool IsGod
    {
        get
        {
            return isGod;
        }
        set
        {
            isGod = value;
            // teaching_3 is shown only when god mode is set and its hint is still pending; every
            // other assignment hides it.
            if (IsFirstGame3 && isGod)
            {
                teaching_3.gameObject.SetActive(true);
            }
            else
            {
                teaching_3.gameObject.SetActive(false);
            }
        }
    }
    public ED_Void ED_OnTouchDown;
    public ED_Void ED_OnTouchFireDown;
    public ED_Void_I ED_OnTouchFire;
    public ED_Void_I ED_OnAddSpeed;
    public ED_1Param<Vector3> ED_OnTouchMove;
    public ED_Void ED_OnTouchEnd;
    /// <summary>
    /// Optional object moved to wherever the aim ray hits a collider within 200 units.
    /// </summary>
    public Transform Tager;
    public Transform GodTager;
    Vector2 OldScreenPoint;
    Vector2 StartScreenPoint;
    UGUIEvent sUGUIEvent;
    Image sImage;
    ParticleSystem leveUP;
    bool TimeOK;
    bool TimeOK3;
    /// <summary>
    /// Finds child parts by name, and the names of teaching_0 and teaching_1 come from string
    /// templates. Gunsights come from aim1 to aim3, with fill bars aim1_4 to aim3_4, added in order
    /// so that list index 0 is grade 0.
    /// </summary>
    protected override void SuperOnAwake() {
        leveUP = MTUtils.FindComponent<ParticleSystem>(this.gameObject, "gunSightUp");
        sImage = MTUtils.FindComponent<Image>(this.gameObject, "Image");
        sUGUIEvent = MTUtils.FindComponent<UGUIEvent>(this.gameObject, "Text");
        sUGUIEvent.onPointerDown += OnMoustDown;
        sUGUIEvent.onPointerUp += OnMoustUp;
        sUGUIEvent.onDrag += OnMoustMove;
        teaching_0 = MTUtils.FindComponent<Animator>(this.gameObject, StringTemplate.Tem("@1013").text);
        teaching_1 = MTUtils.FindComponent<Animator>(this.gameObject, StringTemplate.Tem("@1014").text);
        teaching_3 = MTUtils.FindComponent<Animator>(this.gameObject, "teaching_3");
        for (int i = 1; i <= 3; i++)
        {
            RectTransform sp = MTUtils.FindComponent<RectTransform>(this.gameObject, "aim" + i);
            Image bar = MTUtils.FindComponent<Image>(this.gameObject, "aim" + i + "_4");
            Lis_Gunsight.Add(new Gunsight(bar, sp));
        }
    }
    bool IsGodTouch;
    bool IsMoustDown;
    Animator teaching_0;
    Animator teaching_1;
    Animator teaching_3;
    protected override void SuperOnStart()
    {
        // A stored 0, or a missing key, means the hint has not been completed yet.
        IsFirstGame = PlayerPrefs.GetInt("GA-FirstPlayGame", 0) == 0;
        IsFirstGame3 = PlayerPrefs.GetInt("GA-FirstPlayGame3", 0) == 0;
        teaching_0.gameObject.SetActive(IsFirstGame);
    }
    private void FixedUpdate()
    {
        if (IsMoustDown)
        {
            // Maps the crosshair offset to a camera angle. Offsets within ±200 scale linearly, and
            // beyond that only the sign counts, giving ±CamareMaxAngle. Example with a maximum of
            // 30: y = 100 gives pitch -15, and y = -350 gives +30. The pitch uses -y, so dragging
            // up tilts the camera up.
            float _X = Mathf.Abs(sImage.rectTransform.anchoredPosition.y) >= 200 ? Mathf.Abs(sImage.rectTransform.anchoredPosition.y) / sImage.rectTransform.anchoredPosition.y * -GameSetting.Instance.CamareMaxAngle : sImage.rectTransform.anchoredPosition.y / 200 * -GameSetting.Instance.CamareMaxAngle;
            float _Y = Mathf.Abs(sImage.rectTransform.anchoredPosition.x) >= 200 ? Mathf.Abs(sImage.rectTransform.anchoredPosition.x) / sImage.rectTransform.anchoredPosition.x * GameSetting.Instance.CamareMaxAngle : sImage.rectTransform.anchoredPosition.x / 200 * GameSetting.Instance.CamareMaxAngle;
            // Lerping by deltaTime times CamareSmoothFactor eases the camera toward the target
            // angle on each fixed step, without snapping.
            Camera.main.transform.localRotation = Quaternion.Lerp(Camera.main.transform.localRotation, Quaternion.Euler(_X, _Y, 0), Time.deltaTime * GameSetting.Instance.CamareSmoothFactor);
        }
    }
    /// <summary>
    /// 按下鼠标
    /// </summary>
    void OnMoustDown(PointerEventData t)
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(t, results);
        // Acts only when the UI raycast finds exactly one object and that object is named Text; a
        // press that lands on other overlapping UI is ignored.
        if (results.Count == 1)
        {
            if (results[0].gameObject.name == "Text")
            {
                // The haptic tap fires even when touch is blocked by the flags below.
                GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
                if (!IsCanTouch)
                {
                    return;
                }
                if (ED_OnTouchFireDown != null)
                {
                    ED_OnTouchFireDown();
                }
                if (ED_OnTouchDown != null)
                {
                    ED_OnTouchDown();
                }
                // ED_OnTouchDown is cleared after it is called, so its subscribers run only on the
                // first accepted press.
                ED_OnTouchDown = null;
                sImage.gameObject.SetActive(true);
                IsMoustDown = true;
                // Set to -1 so that the AddBulletSpeed call below raises it to grade 0 without the
                // level-up effect.
                SpeedGrade = -1;
                if (GameSetting.Instance.IsEdit)
                {
                    StartScreenPoint = t.position;
                }
                else
                {
                    // Outside edit mode, the crosshair always starts at the screen centre, not at
                    // the finger.
                    StartScreenPoint = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                }
                if (IsFirstGame)
                {
                    TimeOK = false;
                    // A hold of 500 ms sets TimeOK and swaps the hints; releasing earlier clears
                    // this timer and the first hint returns.
                    Singleton<TimerManager>.Instance.DoOnce(500, AchieveTips);
                }
                if (IsFirstGame3)
                {
                    if (IsGod)
                    {
                        TimeOK3 = false;
                        Singleton<TimerManager>.Instance.DoOnce(2000, AchieveTips3);
                    }
                }
                OldScreenPoint = t.position;
                AddBulletSpeed();
                if (!IsGod)
                {
                    DOTween.Kill(Camera.main);
                    DOTween.Kill(sImage);
                    DOTween.Kill(Tager);
                    // Grades rise on the IntervalTime timer until SpeedGrade reaches 1. The camera
                    // zooms to SkinTemp.Zoom and the crosshair grows to 1.5 over three intervals;
                    // for example, an IntervalTime of 400 gives a 1.2 s zoom.
                    Singleton<TimerManager>.Instance.DoLoop(SkinTemp.IntervalTime, SkinTemp.IntervalTime, AddBulletSpeed);
                    DOTween.To(() => { return Camera.main.fieldOfView; }, a => { Camera.main.fieldOfView = a; }, SkinTemp.Zoom, (SkinTemp.IntervalTime * 0.001f) * 3).SetId(Camera.main);
                    sImage.transform.DOScale(Vector3.one * 1.5f, (SkinTemp.IntervalTime * 0.001f) * 3).SetId(sImage);
                }
                else
                {
                    // OnFier loops on the timer at SkinTemp.FiringRate; IsGodTouch marks this hold
                    // as a god-mode one.
                    Singleton<TimerManager>.Instance.DoLoop(0, SkinTemp.FiringRate, OnFier);
                    IsGodTouch = true;
                }
                // Applies the press position at once, so the crosshair and the aim rays update
                // before any drag.
                OnMoustMove(t);
            }
        }
    }
    /// <summary>
    /// 拖动鼠标
    /// </summary>
    void OnMoustMove(PointerEventData t)
    {
        if (!IsCanTouch)
        {
            return;
        }
        if (!IsMoustDown)
        {
            return;
        }
        // If god mode has ended during a god-mode hold, the hold ends as if the pointer had been
        // released.
        if (IsGodTouch && !IsGod)
        {
            OnMoustUp(t);
            return;
        }
        Vector2 _Offset = t.position - OldScreenPoint;
        // The crosshair moves by the finger's movement instead of jumping to the finger, so it
        // keeps its offset from the touch.
        StartScreenPoint += _Offset;
        OldScreenPoint = t.position;
        sImage.rectTransform.anchoredPosition = UGUIDrag.PositionConvert(this.transform, StartScreenPoint);
        Ray ray = Camera.main.ScreenPointToRay(StartScreenPoint);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 200))
        {
            if (Tager)
            {
                Tager.transform.position = hit.point;
            }
        }
        RaycastHit fireHit;
        // Tager follows any collider, but only hits on layer 8 (mask 1 << 8) are passed to
        // ED_OnTouchMove as the aim point.
        if (Physics.Raycast(ray, out fireHit, 200, 1 << 8))
        {
            if (ED_OnTouchMove != null)
            {
                ED_OnTouchMove(fireHit.point);
            }
        }
    }
    //离开
    public void OnMoustUp(PointerEventData t)
    {
        // Timers and hint flags are handled before the IsMoustDown check, so they run on every
        // release, even one after an ignored press.
        Singleton<TimerManager>.Instance.ClearTimer(AddBulletSpeed);
        Singleton<TimerManager>.Instance.ClearTimer(OnFier);
        Singleton<TimerManager>.Instance.ClearTimer(AchieveTips);
        Singleton<TimerManager>.Instance.ClearTimer(AchieveTips3);
        // A completed 500 ms hold retires the first hints for good; otherwise the first hint is
        // shown again and the second is hidden.
        if (IsFirstGame)
        {
            if (TimeOK)
            {
                PlayerPrefs.SetInt("GA-FirstPlayGame", 1);
                PlayerPrefs.Save();
                IsFirstGame = false;
                teaching_0.gameObject.SetActive(false);
                teaching_1.gameObject.SetActive(false);
            }
            else
            {
                teaching_0.gameObject.SetActive(true);
                teaching_1.gameObject.SetActive(false);
            }
        }
        // The god-mode hint is retired only after a 2000 ms god-mode hold; AchieveTips3 has
        // already hidden teaching_3 by then.
        if (IsFirstGame3)
        {
            if (TimeOK3)
            {
                PlayerPrefs.SetInt("GA-FirstPlayGame3", 1);
                PlayerPrefs.Save();
                IsFirstGame3 = false;
            }
        }
        if (!IsMoustDown)
        {
            return;
        }
        ResetSights();
        // A hold that outlasts the touch (ammo out, level end, reset) still ends, without a shot.
        if (!IsGod && IsCanTouch)
        {
            // A normal hold fires once on release, at the SpeedGrade it reached; god-mode holds
            // have already fired on their timer.
            if (!IsGodTouch)
            {
                OnFier();
            }
        }
        sImage.gameObject.SetActive(false);
        IsGodTouch = false;
        IsMoustDown = false;
    }
    /// <summary>
    /// Ends a hold the way a release does, but fires nothing and leaves the PlayerPrefs hint flags
    /// unchanged.
    /// </summary>
    public void ExitGod()
    {
        Singleton<TimerManager>.Instance.ClearTimer(AddBulletSpeed);
        Singleton<TimerManager>.Instance.ClearTimer(OnFier);
        Singleton<TimerManager>.Instance.ClearTimer(AchieveTips);
        ResetSights();
        sImage.gameObject.SetActive(false);
        IsGodTouch = false;
        IsMoustDown = false;
    }
    /// <summary>
    /// After a 0.3 s delay, eases the camera rotation to zero, the field of view to 60, the
    /// crosshair scale to 1 and the crosshair back to the screen centre. The end-of-touch callback
    /// and speed 0 are reported at once, not after the tweens.
    /// </summary>
    void ResetSights()
    {
        // Tweens carry the id of the object they drive, so these kills stop any zoom, scale or
        // return tween still running before new ones start.
        DOTween.Kill(Camera.main);
        DOTween.Kill(sImage);
        DOTween.Kill(Tager);
        Camera.main.transform.DOLocalRotate(Vector3.zero, 0.3f).SetId(Camera.main).SetDelay(0.3f);
        DOTween.To(() => { return Camera.main.fieldOfView; }, a => { Camera.main.fieldOfView = a; }, 60, 0.3f).SetDelay(0.3f).SetId(Camera.main);
        sImage.transform.DOScale(Vector3.one, 0.1f).SetId(sImage).SetDelay(0.3f);
        // Each step of this tween places the crosshair again and casts the aim ray again, so Tager
        // slides back along with it.
        DOTween.To(() => { return StartScreenPoint; }, a => { StartScreenPoint = a; sImage.rectTransform.anchoredPosition=UGUIDrag.PositionConvert(this.transform, StartScreenPoint);
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(StartScreenPoint), out hit, 200))
            {
                if (Tager)
                {
                    Tager.transform.position = hit.point;
                }
            }
        }, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), 0.3f).OnComplete(() => { }).SetId(Tager).SetDelay(0.3f);
        if (ED_OnTouchEnd != null)
        {
            ED_OnTouchEnd();
        }
        if (ED_OnAddSpeed != null)
        {
            ED_OnAddSpeed(0);
        }
    }
    /// <summary>
    /// Amount added to SpeedGrade on each AddBulletSpeed call.
    /// </summary>
    int add = 1;
    /// <summary>
    /// 增加速度
    /// </summary>
    void AddBulletSpeed()
    {
        // SpeedGrade stops at 1. A press takes it from -1 to 0, and the first timer tick takes it
        // to 1 with the level-up particles and a tap.
        if (SpeedGrade >= 1)
        {
            return;
        }
        if (SpeedGrade>=0)
        {
            leveUP.Play();
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        }
        SpeedGrade += add;
        if (ED_OnAddSpeed != null)
        {
            ED_OnAddSpeed(SpeedGrade);
        }
        SetGunsight(SpeedGrade);
    }
    /// <summary>
    /// Shows only the ring whose list index equals the grade and restarts its fill bar; an index
    /// outside the list hides every ring.
    /// </summary>
    void SetGunsight(int index) {
        for (int i = 0; i < Lis_Gunsight.Count; i++) {
            Lis_Gunsight[i].Rect_Gunsight.gameObject.SetActive(i == index);
            if (i == index) {
                Image sp = Lis_Gunsight[i].ProgressBar;
                sp.fillAmount = 0;
                DOTween.To(() => { return sp.fillAmount; }, a => { sp.fillAmount = a; }, 1, SkinTemp.IntervalTime / 1000f);
            }
        }
    }
    void AchieveTips3()
    {
        TimeOK3 = true;
        teaching_3.gameObject.SetActive(false);
    }
    void AchieveTips()
    {
        TimeOK = true;
        teaching_0.gameObject.SetActive(false);
        teaching_1.gameObject.SetActive(true);
    }
    public int SpeedGrade;
    void OnFier()
    {
        // God mode fires with grade -1 only while the press is held; normal mode fires at the
        // current SpeedGrade unless the hold began in god mode.
        if (IsGod)
        {
            if (IsMoustDown)
            {
                if (ED_OnTouchFire != null)
                {
                    ED_OnTouchFire(-1);
                }
            }
        }
        else
        {
            if (!IsGodTouch)
            {
                if (ED_OnTouchFire != null)
                {
                    ED_OnTouchFire(SpeedGrade);
                }
            }
        }
    }

    public void OutGodState()
    {
        // Sets IsReseting, which blocks touch until other code clears it. It then returns the
        // sights and, for each remaining target, removes the break handler and destroys the HUD at
        // the same index.
        IsReseting = true;
        //结束上帝模式
        ResetSights();
        sImage.gameObject.SetActive(false);
        for (int i = 0; i < Lis_BrokenControl.Count; i++)
        {
            Lis_BrokenControl[i].ED_OnBreakToPieces -= OnBreakToPieces;
            Lis_UGUIHUD[i].DirectDestroy();
        }
        Lis_UGUIHUD.Clear();
    }
    /// <summary>
    /// Copies the given list, so later removals leave the caller's list alone. It drops targets
    /// that are already broken, makes the first remaining target GodTager, and creates a GodHud on
    /// the Canvas for each target while subscribing to its break event.
    /// </summary>
    public void SetGodState(List<BrokenControl> lis_BrokenControl)
    {
        //开启上帝模式
        Lis_BrokenControl = new List<BrokenControl>(lis_BrokenControl);
        // The index moves on only when nothing was removed, so broken entries that sit next to
        // each other are all dropped.
        for (int i = 0; i < Lis_BrokenControl.Count;)
        {
            if (Lis_BrokenControl[i].IsBroken)
            {
                Lis_BrokenControl.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        for (int i = 0; i < Lis_BrokenControl.Count; i++)
        {
            if (i == 0)
            {
                GodTager = Lis_BrokenControl[0].transform;
            }
            UGUIHUD _HUD = PanelManager.Create<UGUIHUD>("UI/Prefabs/GodHud", GameObject.Find("Canvas"), delegate (UGUIHUD panel)
            {
                panel.Tager = Lis_BrokenControl[i].transform;
            });
            Lis_UGUIHUD.Add(_HUD);
            Lis_BrokenControl[i].ED_OnBreakToPieces += OnBreakToPieces;
        }
    }
    List<UGUIHUD> Lis_UGUIHUD = new List<UGUIHUD>();
    /// <summary>
    /// Whichever target breaks, the first HUD and the first target are removed. Example: with
    /// targets A, B and C, one break makes B the GodTager; after the third break, GodTager is null
    /// and the sights reset.
    /// </summary>
    void OnBreakToPieces()
    {
        if (Lis_UGUIHUD.Count>0)
        {
            Lis_UGUIHUD[0].DirectDestroy();
            Lis_UGUIHUD.RemoveAt(0);
        }
        OnBrokenTarger();
    }
    //碎掉以下一个
    void OnBrokenTarger()
    {
        Lis_BrokenControl.RemoveAt(0);
        if (Lis_BrokenControl.Count == 0)
        {
            GodTager = null;
            ResetSights();
        }
        else
        {
            GodTager = Lis_BrokenControl[0].transform;
        }
    }
    void OnDestroy()
    {
        // Timer callbacks are cleared only while a TimerManager instance is still present.
        if (Singleton<TimerManager>.Instance)
        {
            Singleton<TimerManager>.Instance.ClearTimer(AddBulletSpeed);
            Singleton<TimerManager>.Instance.ClearTimer(OnFier);
            Singleton<TimerManager>.Instance.ClearTimer(AchieveTips);
            Singleton<TimerManager>.Instance.ClearTimer(AchieveTips3);
        }
    }
}
