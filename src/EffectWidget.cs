/*
 * Base class for UI panels that animates their entry and exit with DOTween. Awake caches the scene
 * Canvas RectTransform, this object's CanvasGroup (adding one if it is absent) and a CutScreen
 * overlay under the Canvas. It then resets the panel to the origin and calls the subclass's
 * SuperOnAwake, and Start calls SuperOnStart. Each transition turns raycasts off while it runs and
 * first kills the earlier tween with the same id, so transitions do not stack. Entry transitions
 * re-enable input and pass the typed widget to a callback; exit transitions call a callback and
 * then destroy the object.
 */
using DG.Tweening;
using UnityEngine;

using Object = UnityEngine.Object;
public abstract class EffectWidget : MonoBehaviour {
    /// <summary>
    /// Holds the Canvas RectTransform; its sizeDelta.y is the distance used to push panels fully
    /// above or below the view.
    /// </summary>
    private RectTransform mCanvasScaler;
    private CanvasGroup mCanvasGroup;
    /// <summary>
    /// Overlay found by name under the Canvas and used only by the two cut-screen transitions.
    /// </summary>
    private CanvasGroup mCutScreen;
    protected abstract void SuperOnAwake();
    protected abstract void SuperOnStart();
    void Awake() {
        mCanvasScaler = GameObject.Find("Canvas").GetComponent<RectTransform>();
        mCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        mCutScreen = mCanvasScaler.gameObject.FindComponent<CanvasGroup>("CutScreen");
        if (mCanvasGroup == null) {
            mCanvasGroup = this.gameObject.AddComponent<CanvasGroup>();
        }

        this.gameObject.transform.localPosition = new Vector2(0f, 0f);
        SuperOnAwake();
    }

    void Start() {
        SuperOnStart();
    }

    /// <summary>
    /// autoOn的脚本    启动状态  弹出窗口脚本变成 和自身大小适应
    /// </summary>
    public void PlaceToSide(int StartPos = 0) {
        // StartPos 1 puts the panel one canvas height above the centre, -1 puts it one height
        // below, and 0 puts it at the centre; with a 1920-high canvas, 1 gives y = 1920.
        this.gameObject.transform.localPosition = new Vector2(0, StartPos * mCanvasScaler.sizeDelta.y);
    }
    public void SetBlocksRaycasts(bool isOpen) {
        mCanvasGroup.blocksRaycasts = isOpen;
    }
    public void MoveInForUp<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget {
        PlaceToSide(1);
        SetBlocksRaycasts(false);
        // Tweens here are tagged with mCanvasGroup as their id, so this kill stops any running
        // slide, fade or popup on this widget before the new tween starts.
        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).SetEase(ease).OnComplete(() => {
            SetBlocksRaycasts(true);
            // The callback receives this widget cast to T, so T must be this object's runtime type
            // or one of its bases, or the cast throws.
            if (callback != null) {
                callback((T)this);
            }
        }).SetDelay(delay).SetId(mCanvasGroup);

    }

    public void FadeIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget {
        SetBlocksRaycasts(false);
        mCanvasGroup.alpha = 0;
        DOTween.Kill(mCanvasGroup);
        // SetUpdate(true) runs the fade on unscaled time, so it still plays while Time.timeScale
        // is 0, unlike the slide tweens.
        DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 1, duration).SetEase(ease).SetUpdate(true).OnComplete(() => {
            SetBlocksRaycasts(true);
            if (callback != null) {
                callback((T)this);
            }
        }).SetId(mCanvasGroup).SetDelay(delay);
    }

    public void MoveInForDown<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget {
        PlaceToSide(-1);
        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(0, 0), duration).SetEase(ease).OnComplete(() => {
            SetBlocksRaycasts(true);
            if (callback != null) {
                callback((T)this);
            }
        }).SetDelay(delay).SetId(mCanvasGroup);

    }
    public void MoveOutToUpAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0) {
        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        // Keeps the current x and moves y to one canvas height, which slides a panel that started
        // at y 0 just off the top.
        this.gameObject.transform.DOLocalMove(new Vector2(this.gameObject.transform.localPosition.x, mCanvasScaler.sizeDelta.y), duration).SetEase(ease).OnComplete(() => {
            if (callback != null) {
                callback();
            }
            Destroy(this.gameObject);
        }).SetDelay(delay).SetId(mCanvasGroup);
    }

    public void MoveOutToDownAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0) {
        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        this.gameObject.transform.DOLocalMove(new Vector2(this.gameObject.transform.localPosition.x, -mCanvasScaler.sizeDelta.y), duration).SetEase(ease).OnComplete(() => {
            if (callback != null) {
                callback();
            }
            Destroy(this.gameObject);
        }).SetDelay(delay).SetId(mCanvasGroup);
    }

    /// <summary>
    /// 无动画 直接摧毁
    /// </summary>
    public void DirectDestroy() {
        if (this.gameObject) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 摧毁时  淡出
    /// </summary>
    /// <param name="callback"></param>
    public void FadeOutAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear) {
        SetBlocksRaycasts(false);
        mCanvasGroup.alpha = 1;
        DOTween.Kill(mCanvasGroup);
        DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 0, duration).SetId(mCanvasGroup).SetEase(ease).
        OnComplete(() => {
            if (callback != null) { callback(); }

            if (this.gameObject)
                Destroy(this.gameObject);
            mCanvasGroup.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// 摧毁时  黑屏转场
    /// </summary>
    /// <param name="callback"></param>
    public void BlankCutScreenDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear, float delay = 0) {
        SetBlocksRaycasts(false);
        // The overlay starts clear and fades to opaque over duration; the widget is destroyed only
        // once the screen is fully covered.
        mCutScreen.alpha = 0;
        mCutScreen.gameObject.SetActive(true);
        // The cut-screen tweens use the GameObject as their id rather than the CanvasGroup, so
        // they neither kill nor get killed by the other transitions.
        DOTween.Kill(this.gameObject);
        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 1, duration).SetEase(ease).SetDelay(delay).
        OnComplete(() => {
            if (callback != null) { callback(); }
            if (this.gameObject)
                Destroy(this.gameObject);
        }).SetId(this.gameObject);
    }

    /// <summary>
    /// 进入时黑屏转场
    /// </summary>
    /// <param name="callback"></param>
    public void BlankCutScreenIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget {
        SetBlocksRaycasts(false);
        mCutScreen.alpha = 1;
        DOTween.Kill(this.gameObject);
        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 0, duration).SetEase(ease).SetDelay(delay).
        OnComplete(() => {
            // The overlay is hidden again once it is fully transparent, leaving the screen as it
            // was before the cut.
            mCutScreen.gameObject.SetActive(false);
            SetBlocksRaycasts(true);
            if (callback != null) { callback((T)this); }

        }).SetId(this.gameObject);
    }

    /// <summary>
    /// 弹出动画
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="duration"></param>
    /// <param name="ease"></param>
    public void Popup<T>(float duration = 0.06f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0) where T : EffectWidget {
        // Scale starts at 1.1, grows to 1.2 over 0.07 s and then settles to 1 over 0.1 s; these
        // timings are fixed values.
        this.gameObject.transform.localScale = Vector3.one * 1.1f;
        SetBlocksRaycasts(false);
        DOTween.Kill(mCanvasGroup);
        // Delay and id are set on the first scale tween only, so the settle step starts straight
        // after it finishes.
        this.gameObject.transform.DOScale(Vector3.one * 1.2f, 0.07f).SetEase(ease).OnComplete(() => {
            this.gameObject.transform.DOScale(Vector3.one, 0.1f).SetEase(ease).OnComplete(() => {
                SetBlocksRaycasts(true);
                if (callback != null) {
                    callback((T)this);
                }
            });
        }).SetDelay(delay).SetId(mCanvasGroup);
    }
}
