/*
 * Tests the objects placed in the level editor, and the map editor saving and reopening a level.
 * Each runs on a hierarchy built by hand under the names the game code looks up. Prefab panels are
 * plain objects named after their resource path and put in the PoolManager pool, so the game takes
 * them from there. EngineLoop.Frame runs a first frame so start-up setup is done before a test
 * acts, and MakeEditor sets the level name and folder before that frame. Saved levels go to a
 * unique temp folder, which the test deletes in finally.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The editor's placed objects (Edit*) and the map editor's level load, on hand-built hierarchies.
    public class EditorTrackTests : TestWorld
    {
        readonly string mDir = Path.Combine(Path.GetTempPath(), "t13-edit-" + Guid.NewGuid().ToString("N"));

        public EditorTrackTests()
        {
            // Every test gets a Canvas holding a CutScreen CanvasGroup. MakeEditor later finds
            // this Canvas by name and builds the editor scene under it.
            ShopTests.Child<CanvasGroup>(Node(null, "Canvas"), "CutScreen");
        }

        /// <summary>
        /// A named child with a RectTransform, under parent, or at the top level when parent is
        /// null.
        /// </summary>
        static GameObject Node(GameObject parent, string name)
        {
            return ShopTests.Child<RectTransform>(parent, name).gameObject;
        }

        // The settings panel with the children EditorLis looks up.
        static EditorLis MakeLis()
        {
            GameObject lis = Node(null, "EditorLis");
            foreach (string n in new[] { "SetAngle_01", "SetAngle_02", "SetFloat_1", "SetFloat_2", "SetRotate", "SetName" }) Node(lis, n);
            foreach (string n in new[] { "Centered", "Mirroring", "Copy", "SetDirection_01" }) Node(lis, n).AddComponent<Button>();
            // The direction button needs two child nodes, named false and true.
            Node(lis.FindGameObjectByName("SetDirection_01"), "false");
            Node(lis.FindGameObjectByName("SetDirection_01"), "true");
            Node(lis, "LineWidth").AddComponent<Slider>();
            foreach (string n in new[] { "tx_SetDirection_01", "direction", "time" }) ShopTests.Child<Text>(lis, n);
            // Each of these input fields gets a Placeholder Text child.
            foreach (string n in new[] { "Input_Angle_01", "Input_Angle_02", "Rotate_direction", "Rotate_time", "Input_Float_1", "Input_Float_2", "Object_Name" })
                ShopTests.Child<Text>(ShopTests.Child<InputField>(lis, n).gameObject, "Placeholder");
            return lis.AddComponent<EditorLis>();
        }

        // An editor object with its model holder and track, its settings panel and the pooled point panel.
        static MonoBehaviour MakeObject(Type type, out GameObject panel)
        {
            // The root is named after the type with _0 appended, e.g. EditBoss_0.
            GameObject root = new GameObject(type.Name + "_0");
            Node(root, "Object");
            // TrackPoint stays hidden as child 0 of Track. The points the object makes are added
            // after it, so point n is child n+1.
            GameObject point = new GameObject("TrackPoint");
            point.transform.SetParent(ShopTests.Child<LineRenderer>(root, "Track").transform, false);
            ShopTests.Child<TextMesh>(point, "tx_index");
            point.SetActive(false);
            // Named as the prefab path, so that once recycled, the pool hands out this object when
            // the point panel is asked for.
            panel = new GameObject("UI/Prefabs/Edit/PointEditPanel");
            foreach (string n in new[] { "LeftAdd", "RightAdd", "Destroy" }) ShopTests.Child<Button>(panel, n);
            ShopTests.Child<InputField>(panel, "stopTime");
            ShopTests.Child<Text>(panel, "time");
            PoolManager.Instance.RecycleObj(panel);
            // dynamic lets one helper set EditParent and sEditorLis on whichever of the five types
            // it gets. A misspelt member fails only at run time.
            dynamic edit = root.AddComponent(type);
            edit.EditParent = ShopTests.Child<RectTransform>(null, "EditParent");
            edit.sEditorLis = MakeLis();
            return edit;
        }

        [Fact]
        public void LeftAddGoesBeforeTheSelectedPointAndAStrayObjectHidesThePointPanel()
        {
            foreach (Type type in new[] { typeof(EditBoss), typeof(EditGoldTarget), typeof(EditTarget), typeof(EditObstacle), typeof(EditMove) })
            {
                GameObject panel;
                dynamic edit = MakeObject(type, out panel);
                EngineLoop.Frame(FrameTime);
                // Start made points 0 and 1 at x -1 and 1, after the hidden TrackPoint.
                Transform track = ((MonoBehaviour)edit).gameObject.FindGameObjectByName("Track").transform;
                // Child 2 is point 1, at x 1. Selecting it shows the point panel.
                edit.OnClickDragTract(track.GetChild(2).gameObject);
                panel.FindComponent<Button>("LeftAdd").onClick.Invoke();
                // The new point lands between the two, at x 0, so the groups in vec run -1, 0, 1
                // in that order.
                Assert.Contains("\"vec\":\"-1|0|1|0|0|1|1|0|1|\"", (string)edit.ToJson());

                // Clicking an object that is not a point of the track hides the panel again.
                edit.OnClickDragTract(new GameObject("Stray"));
                Assert.False(panel.activeSelf);
            }
        }

        [Fact]
        public void AMovingObjectKeepsItsTargetFlagAndPlaceThroughLoadDepthAndSave()
        {
            GameObject panel;
            EditMove move = (EditMove)MakeObject(typeof(EditMove), out panel);
            // istarger and linepos are the values the test name says must survive. vec holds two
            // points.
            const string saved = "{\"name\":\"Edit_Move\",\"objz\":\"5\",\"movetype\":\"1\",\"istarger\":\"1\",\"speed\":\"2\",\"objname\":\"m\",\"linepos\":\"1|2\",\"vec\":\"0|0|1|3|0|1|\"}";
            move.LoadJson(JsonMapper.ToObject(saved));
            // ToJson gives the members without the outer braces, so the braces are added before
            // comparing with the input text.
            Assert.Equal(saved, "{" + move.ToJson() + "}");

            // The first frame after loading must not reset the loaded values.
            EngineLoop.Frame(FrameTime);
            // Input_Angle_01 edits objz: typing 6 changes it, while linepos stays as loaded.
            move.sEditorLis.gameObject.FindComponent<InputField>("Input_Angle_01").onValueChanged.Invoke("6");
            Assert.Contains("\"objz\":\"6\",", move.ToJson());
            Assert.Contains("\"linepos\":\"1|2\",", move.ToJson());
        }

        // The map editor with the children EditMapEditor looks up, opening level t13 from mDir.
        EditMapEditor MakeEditor()
        {
            GameObject parent = Node(GameObject.Find("Canvas"), "EditScene");
            Node(parent, "Adaptive_W");
            GameObject root = Node(parent, "Edit_MapEditor");
            foreach (string n in new[] { "EditParent", "TagerModel", "ObjContent", "ListPanel", "An_Spine", "CloseTips", "Edit", "length", "other_10", "OtherScroll", "tager_guide" }) Node(root, n);
            foreach (string n in new[] { "SaveAgain", "Close", "Btn_ShowPanel", "Btn_SetLength", "test_0", "test_1", "test_2", "boss_0", "Btn_Preview", "Btn_Save", "Btn_close", "Btn_Adaptive", "BackGround", "btn_solid", "btn_other", "Btn_Guide" })
                ShopTests.Child<Button>(root, n);
            foreach (string n in new[] { "oStar", "tStar", "sStar", "moveSpeed" }) ShopTests.Child<InputField>(root, n);
            // Pooled under its prefab path, like the point panel.
            PoolManager.Instance.RecycleObj(ShopTests.Child<EditFixation3D>(null, "UI/Prefabs/Edit/Editor_Fixation3D").gameObject);
            EditMapEditor editor = root.AddComponent<EditMapEditor>();
            // Both are set before the first frame, so the editor's start-up opens level_t13 from
            // mDir.
            editor.mMapTemplate = new MapTemplate { MapConfigName = "level_t13" };
            editor.MapConfig = mDir;
            EngineLoop.Frame(FrameTime);
            return editor;
        }

        [Fact]
        public void ASavedLevelReopensWithItsRatiosAndGuide()
        {
            EditMapEditor first = MakeEditor();
            // A star value and the guide toggle are the settings the reopened level must bring
            // back.
            first.gameObject.FindComponent<InputField>("oStar").onEndEdit.Invoke("2");
            first.gameObject.FindComponent<Button>("Btn_Guide").onClick.Invoke();
            string saved = first.GetJson();
            try
            {
                ResourceManager.CreateFile(mDir);
                // Writes the first editor's JSON into mDir as level_t13, the name MakeEditor
                // opens.
                ResourceManager.CreateFile(mDir, "level_t13", saved);
                EditMapEditor second = MakeEditor();
                // The reopened editor giving the same JSON means the load kept every saved value.
                Assert.Equal(saved, second.GetJson());
                Assert.True(second.gameObject.FindGameObjectByName("tager_guide").activeSelf);
                Assert.Equal("2", second.gameObject.FindComponent<InputField>("oStar").text);
            }
            finally
            {
                if (Directory.Exists(mDir)) Directory.Delete(mDir, true);
            }
        }
    }
}
