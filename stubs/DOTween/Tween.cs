// Stand-in for DOTween (DG.Tweening): the base of every tween (id, target, delay, ease, update time, OnComplete).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object mId;
        // The object a shortcut tweens (a Transform); a tween whose target is destroyed is dropped.
        internal object mTarget;
        internal float mDuration;
        internal float mDelay;
        internal Ease mEase = Ease.OutQuad;
        internal bool mIsIndependentUpdate;
        internal TweenCallback mOnComplete;

        // False once killed, completed or dropped.
        internal bool mActive = true;
        bool mStarted;
        float mDelayElapsed;
        float mElapsed;

        internal Tween()
        {
        }

        // Reads the start value; runs when the delay is over.
        internal abstract void Startup();

        // Writes the value at the eased fraction t; 1 writes the end value.
        internal abstract void Apply(float t);

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object o = mTarget as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        // Advances by dt seconds: the delay first, then the tween; time left over from the delay carries on.
        internal void Step(float dt)
        {
            if (TargetDestroyed)
            {
                DOTween.Remove(this);
                return;
            }
            if (!mStarted)
            {
                mDelayElapsed += dt;
                if (mDelayElapsed < mDelay) return;
                dt = mDelayElapsed - mDelay;
                mStarted = true;
                Startup();
            }
            mElapsed += dt;
            if (mElapsed >= mDuration)
            {
                Complete();
            }
            else
            {
                Apply(EaseManager.Evaluate(mEase, mElapsed / mDuration));
            }
        }

        // Jumps to the end and fires OnComplete once. The tween leaves the list first, so a Kill
        // made from the callback does not find it again.
        internal void Complete()
        {
            DOTween.Remove(this);
            if (TargetDestroyed) return;
            if (!mStarted)
            {
                mStarted = true;
                Startup();
            }
            Apply(1f);
            if (mOnComplete != null) mOnComplete();
        }
    }
}
