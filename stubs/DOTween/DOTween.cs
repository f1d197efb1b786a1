// Stand-in for DOTween (DG.Tweening): the tween list, To for float and Vector2, Kill, and the per-frame update.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> sTweens = new List<Tween>();
        static DOTweenComponent sComponent;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ApplyTo<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, TweenPlugins.Float, null);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return ApplyTo<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, TweenPlugins.Vec2, null);
        }

        // Kills the tweens whose id or target is targetOrId; with complete they first jump to the end
        // and fire OnComplete. Returns how many were killed.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            return KillWhere(t => Matches(targetOrId, t), complete);
        }

        internal static TweenerCore<T1, T2, TP> ApplyTo<T1, T2, TP>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toStart, Func<TweenerCore<T1, T2, TP>, float, T1> evaluate, object target) where TP : struct, IPlugOptions
        {
            TweenerCore<T1, T2, TP> t = new TweenerCore<T1, T2, TP>();
            t.mGetter = getter;
            t.mSetter = setter;
            t.mEndValue = endValue;
            t.mDuration = duration;
            t.mToStart = toStart;
            t.mEvaluate = evaluate;
            t.mTarget = target;
            sTweens.Add(t);
            // Made on first use, and again if it was destroyed.
            if (sComponent == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sComponent = go.AddComponent<DOTweenComponent>();
            }
            return t;
        }

        internal static bool Matches(object targetOrId, Tween t)
        {
            return Same(targetOrId, t.mId) || Same(targetOrId, t.mTarget);
        }

        // Engine objects match only themselves; other ids (strings, numbers) match by Equals.
        static bool Same(object a, object b)
        {
            if (b == null) return false;
            if (a is UnityEngine.Object || b is UnityEngine.Object) return ReferenceEquals(a, b);
            return a.Equals(b);
        }

        internal static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            // A snapshot: OnComplete callbacks may kill or start tweens.
            foreach (Tween t in sTweens.ToArray())
            {
                if (!t.mActive || !match(t)) continue;
                count++;
                if (complete) Run(t, 0f, true);
                else Remove(t);
            }
            return count;
        }

        internal static void Remove(Tween t)
        {
            t.mActive = false;
            sTweens.Remove(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            // Tweens started from a callback during this pass wait for the next frame.
            foreach (Tween t in sTweens.ToArray())
            {
                if (!t.mActive) continue;
                Run(t, t.mIsIndependentUpdate ? unscaledDeltaTime : deltaTime, false);
            }
        }

        // As DOTween's safe mode: an error in a getter, setter or callback stops that tween only.
        static void Run(Tween t, float dt, bool complete)
        {
            try
            {
                if (complete) t.Complete();
                else t.Step(dt);
            }
            catch (Exception e)
            {
                Remove(t);
                Debug.LogWarning("DOTween safe mode stopped a tween on an error > " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
