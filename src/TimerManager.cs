using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Millisecond timers on scaled game time (Time.time), so they slow down with bullet time like the
/// shots they follow. The manager is the only entry of timerList; the timers live in its own list.
/// </summary>
public class TimerManager : Singleton<TimerManager>, IAnimatable
{
    private class TimerItem
    {
        public Handler handler;
        public float nextTime;      // due time in Time.time seconds
        public float interval;      // seconds between repeats
        public bool isLoop;
        public bool isCleared;
    }

    #region 成员属性
    public static List<IAnimatable> timerList = new List<IAnimatable>();

    private List<TimerItem> mTimers = new List<TimerItem>();
    private float mLastTime = -1f;  // Time.time already processed
    #endregion

    #region 系统函数
    void Awake()
    {
        timerList.Add(this);
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// Calls handler once, delayMs milliseconds from now.
    /// </summary>
    public void DoOnce(int delayMs, Handler handler)
    {
        AddTimer(delayMs, 0, false, handler);
    }

    /// <summary>
    /// Calls handler firstDelayMs milliseconds from now, then every intervalMs milliseconds until
    /// ClearTimer.
    /// </summary>
    public void DoLoop(int firstDelayMs, int intervalMs, Handler handler)
    {
        AddTimer(firstDelayMs, intervalMs, true, handler);
    }

    /// <summary>
    /// Stops every timer whose handler equals this one (same method and target).
    /// </summary>
    public void ClearTimer(Handler handler)
    {
        for (int i = mTimers.Count - 1; i >= 0; i--)
        {
            if (mTimers[i].handler == handler)
            {
                mTimers[i].isCleared = true;
                mTimers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Fires the due timers. Runs once per frame however many singletons call it; a timer fires at
    /// most once a frame. Walks a copy, so handlers may start or clear timers.
    /// </summary>
    public void AdvanceTime()
    {
        float now = Time.time;
        if (now == mLastTime)
        {
            return;
        }
        mLastTime = now;

        TimerItem[] timers = mTimers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            TimerItem timer = timers[i];
            if (timer.isCleared || now < timer.nextTime)
            {
                continue;
            }
            if (timer.isLoop)
            {
                timer.nextTime += timer.interval;
                // A loop that fell behind (interval shorter than a frame) restarts from now.
                if (timer.nextTime <= now)
                {
                    timer.nextTime = now + timer.interval;
                }
            }
            else
            {
                timer.isCleared = true;
                mTimers.Remove(timer);
            }
            timer.handler();
        }
    }

    private void AddTimer(int delayMs, int intervalMs, bool isLoop, Handler handler)
    {
        TimerItem timer = new TimerItem();
        timer.handler = handler;
        timer.nextTime = Time.time + delayMs * 0.001f;
        timer.interval = intervalMs * 0.001f;
        timer.isLoop = isLoop;
        mTimers.Add(timer);
    }
    #endregion
}
