/*
 * Initializes the game archives, then adds the map list panel and an inactive Adaptive_W panel
 * under the scene's Canvas, giving each a fixed name.
 */
using UnityEngine;

public class EditScene : MonoBehaviour
{
    private void Awake()
    {
        GameArchives.Init();
        // 生成地图列表
        GameObject Edit_MapLis = MTUtils.InstantiateDump("UI/Prefabs/Edit/Edit_MapLis", GameObject.Find("Canvas"));
        Edit_MapLis.name = "Edit_MapLis";

        GameObject Adaptive_W = MTUtils.InstantiateDump("UI/Prefabs/Edit/Adaptive_W", GameObject.Find("Canvas"));
        Adaptive_W.name = "Adaptive_W";
        Adaptive_W.SetActive(false);
    }
}
