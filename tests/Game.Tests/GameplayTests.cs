/*
 * Runs parts of a stage by hand: map choice, winning while coins fly, releasing with no ammo, a
 * bullet ended twice, the follow camera and gold payouts. From the constructor, each test gets a
 * fresh app, a Canvas with CutScreen, a tagged main camera, an empty pool and a combo count of 0.
 * Private fields and methods are reached through Field and Call. Objects the game loads by name
 * are made by Pooled ahead of time. Time passes through RunSeconds and EngineLoop.Frame, and
 * results are read from GameArchives, the pool or the objects themselves.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Playing a stage (GameScene, TouchPanel, Warhead, Gold, CameraMove) on hand-built scene parts;
    // panels, weapons, maps and effects are prefabs that are not in the source, so their stand-ins
    // are put in the pool under the names the game asks for.
    public class GameplayTests : TestWorld
    {
        readonly Camera mCamera;

        public GameplayTests()
        {
            NewApp();
            GameObject canvas = ShopTests.Child<RectTransform>(null, "Canvas").gameObject;
            ShopTests.Child<CanvasGroup>(canvas, "CutScreen");
            mCamera = ShopTests.Child<Camera>(null, "Main Camera");
            // Tagged MainCamera, the tag Unity's Camera.main looks for.
            mCamera.gameObject.tag = "MainCamera";
            // The pool is one shared instance, so objects pooled by earlier tests are cleared.
            // Pool counts in a test then see only that test's objects.
            PoolManager.Instance._poolDic.Clear();
            // ComboCount is static, so every test starts it from 0.
            GameArchives.ComboCount = 0;
        }

        /// <summary>
        /// Reads an instance field of any access. When value is not null, it is written first, so
        /// this helper cannot set a field to null.
        /// </summary>
        static object Field(object o, string name, object value = null)
        {
            FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (value != null) f.SetValue(o, value);
            return f.GetValue(o);
        }

        /// <summary>
        /// Only non-public instance methods are found, and args must match the method's parameters.
        /// </summary>
        static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>
        /// Makes an object with the given components and recycles it, so it waits in the pool under
        /// its name until the game asks for that name.
        /// </summary>
        static GameObject Pooled(string name, params System.Type[] components)
        {
            GameObject go = new GameObject(name);
            foreach (System.Type t in components) go.AddComponent(t);
            PoolManager.Instance.RecycleObj(go);
            return go;
        }

        static GameObject Gold()
        {
            // Named after the gold prefab path the game requests.
            return Pooled("gold/PopupGold", typeof(Animator), typeof(SphereCollider), typeof(Rigidbody), typeof(Gold));
        }

        // The children TouchPanel looks up (GAPS §7).
        static TouchPanel MakeTouchPanel()
        {
            GameObject panel = ShopTests.Child<RectTransform>(GameObject.Find("Canvas"), "TouchPanel").gameObject;
            ShopTests.Child<ParticleSystem>(panel, "gunSightUp");
            ShopTests.Child<Image>(panel, "Image");
            ShopTests.Child<UGUIEvent>(panel, "Text");
            // Two animators are named after the text of templates @1013 and @1014, plus one named
            // teaching_3.
            foreach (string n in new[] { StringTemplate.Tem("@1013").text, StringTemplate.Tem("@1014").text, "teaching_3" }) ShopTests.Child<Animator>(panel, n);
            // aim1 to aim3, each with an image named after it with _4 added, e.g. aim2_4.
            for (int i = 1; i <= 3; i++)
            {
                ShopTests.Child<RectTransform>(panel, "aim" + i);
                ShopTests.Child<Image>(panel, "aim" + i + "_4");
            }
            return panel.AddComponent<TouchPanel>();
        }

        // The scene's own objects GameScene.Awake looks up, the weapon and both maps; Start opens
        // the UI prefabs, so the scene stays disabled and its steps are called as the game calls them.
        static GameScene MakeScene()
        {
            GameArchives.Init();
            GameObject art = new GameObject("Art");
            GameObject parent = ShopTests.Child<Animator>(art, "An_Parent").gameObject;
            parent.AddComponent<UGUIAnimationEvent>();
            ShopTests.Child<ShakeObj>(parent, "CamerControl");
            ShopTests.Child<PopupGold>(art, "PopupGold").throwForce = 5;
            ShopTests.Child<Transform>(ShopTests.Child<Transform>(art, "Weapon").gameObject, "WeaponRot");
            ShopTests.Child<Light>(null, "Directional Light");
            // The weapon model for the current player skin, pooled under the name its SkinTemplate
            // gives.
            Pooled(SkinTemplate.Tem(GameArchives.PlayerModel).WeaponModel, typeof(Animator));
            for (int i = 0; i < 2; i++)
            {
                // The camera's stops, one for each stage of a set.
                GameObject points = ShopTests.Child<Transform>(Pooled("map_" + i), "TranPoint").gameObject;
                // Six stops spaced 10 apart along z, from 0 to 50.
                for (int p = 0; p < 6; p++) ShopTests.Child<Transform>(points, "" + p).position = new Vector3(0, 0, 10 * p);
            }
            // The stage's target holders for the first set's stages.
            foreach (System.Type t in new[] { typeof(ObjectTarget), typeof(ObjectObstacle), typeof(ObjectGoldTarget) })
            {
                // For ObjectGoldTarget, Replace gives Object_GoldTarget, so the name ends in
                // Object/Object_GoldTarget. The Object child is added before the script.
                GameObject holder = new GameObject("Entities/Prefabs/Object/" + t.Name.Replace("Object", "Object_"));
                ShopTests.Child<Transform>(holder, "Object");
                holder.AddComponent(t);
                PoolManager.Instance.RecycleObj(holder);
            }
            GameScene scene = new GameObject("GameScene").AddComponent<GameScene>();
            scene.enabled = false;
            return scene;
        }

        [Fact]
        public void GameStartPicksMapsNotYetPlayedAndKeepsThePerMapFlagsInUse()
        {
            // First login already done, and maps 1 to 5 marked as over.
            PlayerPrefs.SetInt("GA-IsFirstLoginTimes", 1);
            for (int i = 1; i <= 5; i++) PlayerPrefs.SetInt("GA-OverMap-" + i, 1);
            GameScene scene = MakeScene();
            Call(scene, "UpdateMapList");
            // Not every map is over, so the all-maps flag stays 0.
            Assert.Equal(0, PlayerPrefs.GetInt("GA-OverAllMap", 0));
            // The list skips the five played maps and takes the next five.
            Assert.Equal(new[] { "6", "7", "8", "9", "10" }, ((MapTemplate[])Field(scene, "Lis_NowMapTemp")).Select(m => m.key));
        }

        [Fact]
        public void WinWhileComboCoinsFlyLoadsTheNextStageOnceWhenTheyHide()
        {
            GameScene scene = MakeScene();
            Call(scene, "UpdateMapList");
            Field(scene, "sTouchPanel", MakeTouchPanel());
            GameObject score = ShopTests.Child<RectTransform>(GameObject.Find("Canvas"), "PopupScorePanel").gameObject;
            ShopTests.Child<Text>(score, "tx_score");
            Field(scene, "sPopupScorePanel", score.AddComponent<PopupScorePanel>());
            // Three coins in the pool, and three score/+2 effects, one for each coin payout.
            Gold[] coins = Enumerable.Range(0, 3).Select(i => Gold().GetComponent<Gold>()).ToArray();
            for (int i = 0; i < 3; i++) Pooled("score/+2");
            int level = GameArchives.LevelIndex;

            // The third centre hit in a row pops three coins; then the last target breaks.
            GameArchives.ComboCount = 3;
            Call(scene, "AddGodScore", 4);
            Call(scene, "OnHitSomething");
            // Each coin is hit. The next stage must load once after all of them are gone, not once
            // per coin.
            foreach (Gold coin in coins) coin.HitGold();
            RunSeconds(2f);
            // The level up by one and the map index at 1 show a single advance.
            Assert.Equal(level + 1, GameArchives.LevelIndex);
            Assert.Equal(1, (int)Field(scene, "NowMapIndex"));
        }

        [Fact]
        public void ReleaseAfterTheAmmoRanOutEndsTheHoldWithoutAShot()
        {
            TouchPanel panel = MakeTouchPanel();
            EngineLoop.Frame(FrameTime);
            int shots = 0;
            // Counts every fire event, so a shot on release would show here.
            panel.ED_OnTouchFire += grade => shots++;
            panel.IsNoGame = false;
            // A hold aimed high, as OnMoustDown leaves it.
            GameObject sight = panel.gameObject.FindGameObjectByName("Image");
            sight.SetActive(true);
            // The sight at y 300 is aimed high.
            sight.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(0, 300);
            Field(panel, "IsMoustDown", true);
            RunSeconds(0.3f);
            // After 0.3 s of holding, the camera has turned: the absolute dot with identity is
            // below 0.999. The absolute value is used because q and -q are the same rotation.
            Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.identity, mCamera.transform.localRotation)) < 0.999f);

            panel.IsNoAmmo = true;
            // Pointer up on the panel's Text, with the ammo gone.
            panel.gameObject.FindComponent<UGUIEvent>("Text").OnPointerUp(new PointerEventData(null));
            RunSeconds(1f);
            Assert.False(sight.activeSelf);
            // Within a second the camera is back at rest (absolute dot above 0.99999) and the
            // sight is hidden, yet no fire event came.
            Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.identity, mCamera.transform.localRotation)) > 0.99999f);
            Assert.Equal(0, shots);
        }

        [Fact]
        public void ShotEndedByTwoHitTimersGoesBackToThePoolOnceAndTakesItsComboBackOnce()
        {
            GameObject shot = new GameObject("bullet");
            shot.AddComponent<Rigidbody>();
            ShopTests.Child<Transform>(shot, "model");
            for (int i = 0; i < 3; i++) ShopTests.Child<TrailRenderer>(shot, "trajectory_" + i);
            Warhead war = shot.AddComponent<Warhead>();
            GameArchives.ComboCount = 3;
            war.ResetFier(0, Vector3.forward * 30);

            // Two hit timers end the same shot, so the second call must not recycle it again or
            // take the combo back again.
            war.LoseEfficacy();
            war.LoseEfficacy();
            // The bullet is pooled once, under its object name, and the combo ends at 0.
            Assert.Single(PoolManager.Instance._poolDic["bullet"]);
            Assert.Equal(0, GameArchives.ComboCount);
        }

        [Fact]
        public void CameraStartsOnTheFollowPose()
        {
            CameraMove follow = new GameObject("CameraMove").AddComponent<CameraMove>();
            follow.Target = new GameObject("Player");
            EngineLoop.Frame(FrameTime);
            Vector3 start = follow.transform.position;
            RunSeconds(0.5f);
            // With the target at the origin, the first frame puts the camera at (0, 8, 12), and it
            // stays there. Equals compares exactly.
            Assert.Equal(new Vector3(0, 8, 12), start);
            Assert.Equal(start, follow.transform.position);
        }

        [Fact]
        public void ReusedGoldPieceReturnsEachPayoutEffectToThePoolOnce()
        {
            Gold();
            GameObject first = Pooled("score/+2"), second = Pooled("score/+2");
            PopupGold popup = ShopTests.Child<PopupGold>(null, "PopupGold");
            popup.throwForce = 5;

            // Two payouts from the same popup, 0.5 s apart, then 3 s for both effects to finish.
            popup.Popup(1).HitGold();
            RunSeconds(0.5f);
            popup.Popup(1).HitGold();
            RunSeconds(3f);
            // Distinct, ordered with first ahead of second, must be exactly the two pooled
            // effects. With the count of 2, this shows each came back once and nothing else came
            // in.
            Assert.Equal(new[] { first, second }, PoolManager.Instance._poolDic["score/+2"].Distinct().OrderBy(e => e == second));
            Assert.Equal(2, PoolManager.Instance._poolDic["score/+2"].Count);
        }
    }
}
