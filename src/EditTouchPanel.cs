/*
 * Turns a press, drag and release on a UI area into aiming and shooting. Pressing shows the sight,
 * starts a timer that raises the fire-rate grade and zooms the camera. Dragging moves the sight
 * and raycasts through it into the scene, and releasing fires once and tweens everything back to
 * screen centre. While the press is held, FixedUpdate tilts the main camera toward the sight's
 * offset, and god mode instead fires on a timer at the skin's firing rate. Listeners learn of each
 * stage through the ED_ delegate fields, and the TimerManager loops started on press are cleared
 * on release and on destroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
public class EditTouchPanel : EffectWidget
{
    /// <summary>
    /// 皮肤模板
    /// </summary>
    public SkinTemplate SkinTemp;
    /// <summary>
    /// 射击速度分级
    /// </summary>
    public int SpeedGrade;
    /// <summary>
    /// 是上帝
    /// </summary>
    public bool IsGod;
    public bool IsGodCanFier = true;
    public bool IsNoGame = true;
    /// <summary>
    /// Set true when a release starts the reset and false when the return-to-centre tween
    /// completes.
    /// </summary>
    public bool IsReseting;
    public bool IsCameraMove;
    public bool IsShopping;
    public bool IsNoAmmo;
    /// <summary>
    /// 关卡结束
    /// </summary>
    public bool IsLevelEnd;
    //玩家按下
    public ED_Void ED_OnTouchDown;
    //准星移动后射击
    public ED_Void_I ED_OnTouchFire;
    //射速增加回调
    public ED_Void_I ED_OnAddSpeed;
    //滑动单位
    public ED_1Param<Vector3> ED_OnTouchMove;
    //玩家抬起
    public ED_Void ED_OnTouchEnd;
    /// <summary>
    /// Moved to the scene point hit by the ray through the sight, both while dragging and during
    /// the reset tween; left alone when null.
    /// </summary>
    public Transform Tager;
    public Transform GodTager;
    /// <summary>
    /// StartScreenPoint is the sight's screen position and OldScreenPoint the last pointer
    /// position, so each drag adds only the pointer's delta and the sight keeps its offset from the
    /// finger.
    /// </summary>
    Vector2 OldScreenPoint;
    Vector2 StartScreenPoint;
    bool IsCanTouch
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Filled in order from aim1 to aim3, so the list index equals the SpeedGrade value 0 to 2.
    /// </summary>
    List<Gunsight> Lis_Gunsight = new List<Gunsight>();
    UGUIEvent sUGUIEvent;
    Image sImage;
    ParticleSystem leveUP;
    /// <summary>
    /// Step added to SpeedGrade on each AddBulletSpeed call.
    /// </summary>
    int add = 1;
    protected override void SuperOnAwake()
    {
        leveUP = MTUtils.FindComponent<ParticleSystem>(gameObject, "gunSightUp");
        sImage = MTUtils.FindComponent<Image>(gameObject, "Image");
        // Press, release and drag on the child named Text drive the whole panel; OnMoustMove
        // checks that its raycast hits that same object by name.
        sUGUIEvent = MTUtils.FindComponent<UGUIEvent>(gameObject, "Text");
        sUGUIEvent.onPointerDown += OnMoustDown;
        sUGUIEvent.onPointerUp += OnMoustUp;
        sUGUIEvent.onDrag += OnMoustMove;
        for (int i = 1; i <= 3; i++)
        {
            RectTransform gun = MTUtils.FindComponent<RectTransform>(gameObject, "aim" + i);
            Image BarImage = MTUtils.FindComponent<Image>(gameObject, "aim" + i + "_4");
            Lis_Gunsight.Add(new Gunsight(BarImage, gun));
        }
    }
    protected override void SuperOnStart()
    {

    }
    private void FixedUpdate()
    {
        if (IsMoustDown)
        {
            // Offsets of 200 units or more clamp to plus or minus CamareMaxAngle, and smaller ones
            // scale linearly. With CamareMaxAngle 10, y = 100 gives x = -5 and y = -300 gives x =
            // 10. Vertical offset drives pitch with a flipped sign, and horizontal offset drives
            // yaw.
            float x = Mathf.Abs(sImage.rectTransform.anchoredPosition.y) >= 200 ? Mathf.Abs(sImage.rectTransform.anchoredPosition.y) / sImage.rectTransform.anchoredPosition.y * -GameSetting.Instance.CamareMaxAngle : sImage.rectTransform.anchoredPosition.y / 200 * -GameSetting.Instance.CamareMaxAngle;
            float y = Mathf.Abs(sImage.rectTransform.anchoredPosition.x) >= 200 ? Mathf.Abs(sImage.rectTransform.anchoredPosition.x) / sImage.rectTransform.anchoredPosition.x * GameSetting.Instance.CamareMaxAngle : sImage.rectTransform.anchoredPosition.x / 200 * GameSetting.Instance.CamareMaxAngle;
            // Lerping by deltaTime times the smoothing factor eases the camera toward the target
            // each step instead of snapping to it.
            Camera.main.transform.localRotation = Quaternion.Lerp(Camera.main.transform.localRotation, Quaternion.Euler(x, y, 0), Time.deltaTime * GameSetting.Instance.CamareSmoothFactor);
        }
    }
    bool IsMoustDown;
    void OnMoustDown(PointerEventData t)
    {
        if (!IsCanTouch) return;
        ED_OnTouchDown?.Invoke();
        // Cleared after invoking, so the touch-down listeners run only on the first press until
        // they are assigned again.
        ED_OnTouchDown = null;
        sImage.gameObject.SetActive(true);
        IsMoustDown = true;
        // Set to -1 so the AddBulletSpeed call below raises it to 0 without the level-up particle
        // or haptic, which need a grade of 0 or more before the increase.
        SpeedGrade = -1;
        // In edit mode the sight starts under the finger; otherwise it starts at screen centre and
        // drags move it relative to there.
        if (GameSetting.Instance.IsEdit)
        {
            StartScreenPoint = t.position;
        }
        else
        {
            StartScreenPoint = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }
        OldScreenPoint = t.position;
        AddBulletSpeed();
        if (!IsGod)
        {
            // The zoom and scale tweens span three intervals, with IntervalTime times 0.001 giving
            // seconds: IntervalTime 500 gives 1.5 s. Their Ids let ResetSights kill them by
            // target.
            Singleton<TimerManager>.Instance.DoLoop(SkinTemp.IntervalTime, SkinTemp.IntervalTime, AddBulletSpeed);
            DOTween.To(() => Camera.main.fieldOfView,
       a => Camera.main.fieldOfView = a, SkinTemp.Zoom, SkinTemp.IntervalTime * 0.001f * 3).SetId(Camera.main);
            sImage.transform.DOScale(Vector3.one * 1.5f, SkinTemp.IntervalTime * 0.001f * 3).SetId(sImage);
        }
        else
        {
            Singleton<TimerManager>.Instance.DoLoop(0, SkinTemp.FiringRate, OnFier);
        }
        // Running the drag handler once places the sight and the targets at the start point right
        // away.
        OnMoustMove(t);
    }
    void OnMoustMove(PointerEventData t)
    {
        if (!IsCanTouch || !IsMoustDown)
        {
            return;
        }
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(t, results);
        // A move counts only when the pointer raycast hits exactly one object named Text, so drags
        // over any other UI element are ignored.
        if (results.Count == 1)
        {
            if (results[0].gameObject.name == "Text")
            {
                Vector2 PointDelta = t.position - OldScreenPoint;
                StartScreenPoint += PointDelta;
                OldScreenPoint = t.position;
                sImage.rectTransform.anchoredPosition = UGUIDrag.PositionConvert(transform, StartScreenPoint);
                Ray ray = Camera.main.ScreenPointToRay(StartScreenPoint);
                // Both rays reach 200 units; the first uses all layers to place Tager, and the
                // second uses only layer 8 to report its hit point to ED_OnTouchMove.
                if (Physics.Raycast(ray, out RaycastHit hit, 200) && Tager)
                {
                    Tager.transform.position = hit.point;
                }
                if (Physics.Raycast(ray, out RaycastHit hit1, 200, 1 << 8))
                {
                    ED_OnTouchMove?.Invoke(hit1.point);
                }
            }
        }
    }

    void OnMoustUp(PointerEventData t)
    {
        // Timers are cleared before the guard, so a release stops the loops even when no press was
        // registered.
        Singleton<TimerManager>.Instance.ClearTimer(AddBulletSpeed);
        Singleton<TimerManager>.Instance.ClearTimer(OnFier);
        Singleton<TimerManager>.Instance.ClearTimer(AchieveTips);
        if (!IsCanTouch || !IsMoustDown)
        {
            return;
        }
        IsReseting = true;
        ResetSights();
        if (!IsGod)
        {
            // Outside god mode, the release itself is the shot, fired at the grade reached while
            // holding.
            OnFier();
        }
        sImage.gameObject.SetActive(false);
        IsMoustDown = false;
    }
    /// <summary>
    /// 恢复准心位置
    /// </summary>
    void ResetSights()
    {


        // The touch area stays hidden until the return tween completes, so no new press can begin
        // during the reset.
        sUGUIEvent.gameObject.SetActive(false);
        // Killing the tweens tagged with the camera and the sight stops any zoom or enlarge still
        // running from the press before the FOV and the scale go back.
        DOTween.Kill(Camera.main);
        DOTween.Kill(sImage);
        // Every return tween waits 0.3 s. Then rotation, FOV back to 60 and sight position run for
        // 0.3 s, while the scale runs for 0.1 s.
        Camera.main.transform.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.3f);
        DOTween.To(() => Camera.main.fieldOfView,
     a => Camera.main.fieldOfView = a, 60, 0.3f).SetId(Camera.main).SetDelay(0.3f);
        sImage.transform.DOScale(Vector3.one, 0.1f).SetId(sImage).SetDelay(0.3f);
        // Tweening StartScreenPoint to screen centre and repeating the drag's placement on each
        // step moves the sight and Tager smoothly back.
        DOTween.To(
           () => StartScreenPoint,
           a =>
           {
               StartScreenPoint = a;
               sImage.rectTransform.anchoredPosition = UGUIDrag.PositionConvert(transform, StartScreenPoint);
               Ray ray = Camera.main.ScreenPointToRay(StartScreenPoint);
               if (Physics.Raycast(ray, out RaycastHit hit, 200) && Tager)
               {
                   Tager.transform.position = hit.point;
               }

           },
           new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), 0.3f).OnComplete(() =>
           {
               IsReseting = false;
               sUGUIEvent.gameObject.SetActive(true);
           }).SetDelay(0.3f);
        ED_OnTouchEnd?.Invoke();
        // Listeners get grade 0, while SpeedGrade itself keeps its value until the next press sets
        // it to -1.
        ED_OnAddSpeed?.Invoke(0);
    }
    /// <summary>
    /// 开枪速度变化
    /// </summary>
    void AddBulletSpeed()
    {
        // Grades stop at 2, one for each sight. A press sets -1, the first call gives 0 with no
        // effect, the next two timer calls give 1 and 2 with particle and haptic, and later calls
        // return early.
        if (SpeedGrade >= 2) return;
        if (SpeedGrade >= 0)
        {
            leveUP.Play();
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        }
        SpeedGrade += add;
        ED_OnAddSpeed?.Invoke(SpeedGrade);
        SetGunsight(SpeedGrade);
      
    }
    void SetGunsight(int index)
    {
        // Shows only the sight at index and refills its bar from 0 to 1 over IntervalTime / 1000
        // seconds, so the bar fills during the interval before the next grade.
        for (int i = 0; i < Lis_Gunsight.Count; i++)
        {
            Lis_Gunsight[i].Rect_Gunsight.gameObject.SetActive(i == index);
            if (i == index)
            {
                Image sp = Lis_Gunsight[i].ProgressBar;
                sp.fillAmount = 0;
                DOTween.To(() => sp.fillAmount,
          a => sp.fillAmount = a, 1, SkinTemp.IntervalTime / 1000f);
            }
           
        }
    }
    class Gunsight
    {
        public Image ProgressBar;
        public RectTransform Rect_Gunsight;

        public Gunsight(Image bar, RectTransform gunsight)
        {
            ProgressBar = bar;
            Rect_Gunsight = gunsight;
        }
    }
    private void AchieveTips()
    {
        PlayerPrefs.SetInt("GA-FirstPlayGame", 1);
    }
    /// <summary>
    /// 发射事件
    /// </summary>
    private void OnFier()
    {
        // In god mode the loop keeps running, so it fires only while held and always at grade 0;
        // otherwise it fires at the current grade.
        if (IsGod)
        {
            if (IsMoustDown)
            {
                ED_OnTouchFire?.Invoke(0);
            }
        }
        else
        {
            ED_OnTouchFire?.Invoke(SpeedGrade);
        }
    }
    void OnDestroy()
    {
        // Unity's bool test skips the clearing when the TimerManager object is missing or
        // destroyed.
        if (Singleton<TimerManager>.Instance)
        {
            Singleton<TimerManager>.Instance.ClearTimer(AddBulletSpeed);
            Singleton<TimerManager>.Instance.ClearTimer(OnFier);
        }
    }
}
