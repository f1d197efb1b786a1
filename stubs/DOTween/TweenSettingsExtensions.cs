// Stand-in for DOTween (DG.Tweening): the chained settings SetEase, SetId, SetDelay, SetUpdate and OnComplete.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.mId = id;
            return t;
        }

        // Seconds to wait before the tween starts and reads its start value.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.mDelay = delay;
            return t;
        }

        // True runs the tween (and its delay) on unscaled time, so Time.timeScale does not slow it.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.mIsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }
    }
}
