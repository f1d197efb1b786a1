// Stand-in for DOTween (DG.Tweening): a tween of a T1 value (read and written through a getter and setter) towards a T2 end value.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal DOGetter<T1> mGetter;
        internal DOSetter<T1> mSetter;
        internal T2 mStartValue;
        internal T2 mEndValue;
        internal TPlugOptions mPlugOptions;
        // Turns the getter's value into the start value.
        internal Func<T1, T2> mToStart;
        // Works out the value at an eased fraction from the start value, end value and options.
        internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> mEvaluate;
        // Works out the end value when the tween starts (DOLookAt), or null.
        internal Action<TweenerCore<T1, T2, TPlugOptions>> mOnStartup;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            mStartValue = mToStart(mGetter());
            if (mOnStartup != null) mOnStartup(this);
        }

        internal override void Apply(float t)
        {
            mSetter(mEvaluate(this, t));
        }
    }
}
