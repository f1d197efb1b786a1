/*
 * When the blank scene starts, unloads unused assets and forces a garbage collection between two
 * scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingBlankScene : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Loading Blank Scene: release resources.");
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
