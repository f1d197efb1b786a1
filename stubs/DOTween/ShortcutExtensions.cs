// Stand-in for DOTween (DG.Tweening): the Transform shortcuts and DOKill; each tween's target is the Transform.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.ApplyTo<Vector3, Vector3, VectorOptions>(
                () => target.position, x => target.position = x, endValue, duration, v => v, TweenPlugins.Vec3, target);
            t.mPlugOptions.snapping = snapping;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ApplyTo<Vector3, Vector3, VectorOptions>(
                () => target.localPosition, x => target.localPosition = x, endValue, duration, v => v, TweenPlugins.Vec3, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ApplyTo<Vector3, Vector3, VectorOptions>(
                () => target.localScale, x => target.localScale = x, endValue, duration, v => v, TweenPlugins.Vec3, target);
        }

        // endValue is in Euler angles; each axis turns the short way.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.ApplyTo<Quaternion, Vector3, QuaternionOptions>(
                () => target.localRotation, x => target.localRotation = x, endValue, duration, q => q.eulerAngles, TweenPlugins.Euler, target);
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.ApplyTo<Quaternion, Quaternion, NoOptions>(
                () => target.rotation, x => target.rotation = x, endValue, duration, q => q, TweenPlugins.Rotation, target);
        }

        // Turns the transform to face towards; the end rotation is worked out when the tween starts.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = DOTween.ApplyTo<Quaternion, Vector3, QuaternionOptions>(
                () => target.rotation, x => target.rotation = x, Vector3.zero, duration, q => q.eulerAngles, TweenPlugins.Euler, target);
            t.mOnStartup = c => c.mEndValue = Quaternion.LookRotation(towards - target.position).eulerAngles;
            return t;
        }

        // Kills the tweens whose target or id is this component or its transform.
        public static int DOKill(this Component target, bool complete = false)
        {
            Transform transform = target.transform;
            // Matching the transform as well means calling DOKill on any component also stops the
            // tweens on its transform, unlike DOTween, where DOKill matches only the component it
            // is called on.
            return DOTween.KillWhere(t => DOTween.Matches(target, t) || DOTween.Matches(transform, t), complete);
        }
    }
}
