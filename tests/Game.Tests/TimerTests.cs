/*
 * Checks TimerManager by scheduling handlers, stepping 1/60 s frames through RunSeconds, then
 * reading counters the handlers bump; each bound follows from how many frames fit in the seconds
 * asked.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>TimerManager as the game joins it: Singleton Update walks timerList every frame.</summary>
    public class TimerTests : TestWorld
    {
        int mTicks;

        void Tick() { mTicks++; }

        public TimerTests()
        {
            Time.timeScale = 1f;
            // Two live singletons, as in the game: each one's Update advances timerList.
            Assert.NotNull(PoolManager.Instance);
            Assert.NotNull(TimerManager.Instance);
        }

        [Fact]
        public void DoOnceFiresOnceAtItsTimeAndDoLoopRepeatsUntilClearedByANewDelegate()
        {
            int once = 0;
            TimerManager.Instance.DoOnce(100, () => once++);
            // RunSeconds(0.08f) runs five frames, about 83 ms, which is short of 100 ms; the next
            // call adds about 50 ms and passes it.
            RunSeconds(0.08f);
            Assert.Equal(0, once);
            RunSeconds(0.05f);
            Assert.Equal(1, once);

            // As TouchPanel: DoLoop(x, x, OnFier) ... ClearTimer(OnFier), each a new delegate.
            TimerManager.Instance.DoLoop(100, 100, Tick);
            RunSeconds(1.05f);
            // A 100 ms loop over about 1.05 s gives about ten ticks; the range allows for frame
            // rounding.
            Assert.InRange(mTicks, 9, 11);
            // Tick makes a new delegate here, so clearing relies on delegates comparing equal by
            // target and method.
            TimerManager.Instance.ClearTimer(Tick);
            int stopped = mTicks;
            RunSeconds(0.5f);
            Assert.Equal(stopped, mTicks);
            Assert.Equal(1, once);
        }

        [Fact]
        public void HandlerMayStartAndClearTimersWhileTimersRun()
        {
            int chained = 0;
            int cleared = 0;
            Handler clearedHandler = () => cleared++;
            TimerManager.Instance.DoOnce(50, () =>
            {
                TimerManager.Instance.DoOnce(0, () => chained++);
                // Both 50 ms timers fall due in the same frame; this clear must stop the second
                // one before it runs, without the walk over the timers throwing.
                TimerManager.Instance.ClearTimer(clearedHandler);
            });
            TimerManager.Instance.DoOnce(50, clearedHandler);
            RunSeconds(0.2f);

            Assert.Equal(1, chained);
            Assert.Equal(0, cleared);
            Assert.DoesNotContain(Logs, l => l.StartsWith("InvalidOperationException"));
        }

        [Fact]
        public void TimersFollowScaledTimeSoShotDelaysSlowWithBulletTime()
        {
            // Warhead schedules hit effects at distance/speed; bullet time slows the shot itself.
            int fired = 0;
            try
            {
                Time.timeScale = 0.1f;
                TimerManager.Instance.DoOnce(200, () => fired++);
                // At scale 0.1, one second of frames is about 100 ms of scaled time, short of 200
                // ms; 2.2 s in all gives about 220 ms.
                RunSeconds(1f);
                Assert.Equal(0, fired);
                RunSeconds(1.2f);
                Assert.Equal(1, fired);
            }
            finally
            {
                Time.timeScale = 1f;
            }
        }
    }
}
