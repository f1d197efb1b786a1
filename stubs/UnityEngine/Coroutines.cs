// Stand-in for the Unity engine (UnityEngine): the coroutine types (YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits in scaled time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal int mWaitFrame;
        internal float mWaitUntil;
        internal bool mDone;

        internal Coroutine()
        {
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also offers progress, priority, allowSceneActivation and a completed
    /// event, but this one offers only isDone.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        bool mIsDone;

        public bool isDone { get { return mIsDone; } }

        internal void SetDone()
        {
            mIsDone = true;
        }
    }
}
