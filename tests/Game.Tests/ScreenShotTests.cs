/*
 * Checks that pressing S with a ScreenShot component in the scene writes a PNG into
 * StreamingAssets. Only files written since the test began are counted, and those are deleted
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenShotTests : TestWorld
    {
        [Fact]
        public void SKeySavesAPngIntoStreamingAssets()
        {
            string dir = Application.streamingAssetsPath;
            Directory.CreateDirectory(dir);
            // Taken one second early, so a file stamped within the same second still passes the >=
            // filter.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            Func<string[]> shots = () => Directory.GetFiles(dir, "*.png").Where(f => File.GetLastWriteTimeUtc(f) >= start).ToArray();

            new GameObject("ScreenShot").AddComponent<ScreenShot>();
            RunSeconds(0.2f);
            Assert.Empty(shots());

            EngineLoop.PressKey(KeyCode.S);
            RunSeconds(0.2f);
            string[] written = shots();
            try
            {
                Assert.Single(written);
                byte[] png = File.ReadAllBytes(written[0]);
                // The first eight bytes must be the standard PNG file signature.
                Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8).ToArray());
            }
            finally
            {
                // Only the files this test found are removed.
                foreach (string f in written)
                    File.Delete(f);
            }
        }
    }
}
