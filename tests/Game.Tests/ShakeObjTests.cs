/*
 * Checks ShakeObj on a camera rig: the offset from home stays within the given ranges, a shake
 * restarted mid-way does not move home, and ending a shake puts the rig back at once. Each test
 * records the home position, then advances frames and measures the offset from it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>ShakeObj on the camera rig "CamerControl", as GameScene shakes it.</summary>
    public class ShakeObjTests : TestWorld
    {
        [Fact]
        public void ShakeStaysInRangeAndReturnsHomeAlsoWhenRestartedMidShake()
        {
            Time.timeScale = 1f;
            GameObject rig = new GameObject("CamerControl");
            Vector3 home = new Vector3(1, 2, 3);
            rig.transform.localPosition = home;
            ShakeObj shake = rig.AddComponent<ShakeObj>();

            shake.ShakeCamera(0.3f, 0.1f, 0.4f, 0.1f);
            bool moved = false;
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.Frame(FrameTime);
                Vector3 d = rig.transform.localPosition - home;
                // The bounds checked here equal the last three arguments of ShakeCamera: 0.1 on x,
                // 0.4 on y, 0.1 on z.
                Assert.True(Mathf.Abs(d.x) <= 0.1f && Mathf.Abs(d.y) <= 0.4f && Mathf.Abs(d.z) <= 0.1f);
                moved |= d.magnitude > 0f;
                if (i == 5)
                {
                    // A shot's kick while the last one still runs: home must not drift.
                    shake.ShakeCamera(0.3f, 0.1f, 0.4f, 0.1f);
                }
            }
            Assert.True(moved);
            // 0.4 s runs past the 0.3 s shake, so the rig must be exactly home.
            RunSeconds(0.4f);
            Assert.Equal(0f, (rig.transform.localPosition - home).magnitude);
        }

        [Fact]
        public void EndShakeCameraRestoresAtOnce()
        {
            GameObject rig = new GameObject("CamerControl");
            Vector3 home = new Vector3(0, 5, -10);
            rig.transform.localPosition = home;
            ShakeObj shake = rig.AddComponent<ShakeObj>();

            // Power mode: a 10 s shake ended by ExitGod.
            shake.ShakeCamera(10, 0.01f, 0.01f, 0.01f);
            RunSeconds(0.2f);
            shake.EndShakeCamera();
            // The rig is home straight away, without waiting a frame.
            Assert.Equal(0f, (rig.transform.localPosition - home).magnitude);
            RunSeconds(0.2f);
            // The stopped 10 s shake does not start moving the rig again.
            Assert.Equal(0f, (rig.transform.localPosition - home).magnitude);
        }
    }
}
