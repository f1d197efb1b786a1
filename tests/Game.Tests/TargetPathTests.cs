using System;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The stage's targets (Object*) built from level records as GameScene and EditPreview build them,
    // on hand-built holders; the pooled models are not in the source.
    public class TargetPathTests : TestWorld
    {
        public TargetPathTests()
        {
            ShopTests.Child<RectTransform>(null, "Canvas");
        }

        // A holder with the child "Object" the target moves; the record is read at Start.
        static Component MakeTarget(Type type, string record, params string[] children)
        {
            GameObject holder = new GameObject(type.Name);
            ShopTests.Child<Transform>(holder, "Object");
            foreach (string n in children) ShopTests.Child<BrokenControl>(holder, n).gameObject.SetActive(false);
            Component target = holder.AddComponent(type);
            type.GetField("Json_LineData").SetValue(target, JsonMapper.ToObject(record));
            return target;
        }

        static string Record(string movetype, string linepos, string vec)
        {
            return "{\"objz\":\"10\",\"movetype\":\"" + movetype + "\",\"istarger\":\"0\",\"speed\":\"1\",\"objname\":\"boss01S\",\"delayed\":\"1\",\"interval\":\"2\",\"linepos\":\"" + linepos + "\",\"vec\":\"" + vec + "\"}";
        }

        [Theory]
        [InlineData(typeof(ObjectMove))]
        [InlineData(typeof(ObjectGoldTarget))]
        [InlineData(typeof(ObjectObstacle))]
        public void RandomTrackOfOnePointKeepsTheGameRunning(Type type)
        {
            Component target = MakeTarget(type, Record("2", "0|0", "1|2|0|"));
            // Frames on a worker, so a target that never lets the frame end fails instead of hanging.
            Task frames = Task.Run(() => RunSeconds(1f));
            Assert.True(frames.Wait(5000), "the frame loop hangs");
            Assert.Equal(new Vector3(1, 2, 10), target.gameObject.FindGameObjectByName("Object").transform.position);
        }

        [Fact]
        public void StaticMoverStandsAtItsLinepos()
        {
            // The editor writes an empty track for an object that does not move.
            Component target = MakeTarget(typeof(ObjectMove), Record("0", "2|3", ""));
            EngineLoop.Frame(FrameTime);
            Assert.Equal(new Vector3(2, 3, 10), target.gameObject.FindGameObjectByName("Object").transform.localPosition);
        }

        [Fact]
        public void StaticBossShowsItsShieldAfterTheDelayForTheIntervalInSeconds()
        {
            GameObject shield = MakeTarget(typeof(ObjectBoss), Record("0", "0|3", ""), "Shield_0", "Shield_1").gameObject.FindGameObjectByName("Shield_0");
            // The grow-in takes 0.3 s, then 1 s of delay and 2 s of shield.
            RunSeconds(1.1f);
            Assert.False(shield.activeSelf);
            RunSeconds(1f);
            Assert.True(shield.activeSelf);
            RunSeconds(1.5f);
            Assert.False(shield.activeSelf);
        }
    }
}
