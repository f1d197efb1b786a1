/*
 * Base class for a loading screen. GotoScene records the target and adds the loading scene, whose
 * object survives scene loads. That object runs the subclass's Init and Enter, then loads the
 * blank scene and the target in turn before calling Exit. The static Loading flag blocks new
 * requests until Exit's callback destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class LoadingScene : MonoBehaviour
{
    public static bool Loading = false;
    public static string NextScene = "";

    public static void GotoScene(string nextSceneName, string loadingSceneName = "LoadingScene")
    {
        // A call made while a load is running is dropped, not queued.
        if (Loading) return;
        Loading = true;
        NextScene = nextSceneName;
        SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
    }

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        // 初始化Loading场景
        this.Init();
        // 开场动画（表示正在loading）
        this.Enter(
            delegate()
            {
                // 场景Loading


                StartCoroutine(LoadNextSceneAsync());
            });
    }
    protected abstract void Init();
    protected abstract void Enter(Action callback);
    protected abstract void Exit(Action callback);

    IEnumerator LoadNextSceneAsync()
    {
        // 先加载一个空白场景，保证ResourceMgr先释放掉引用
        yield return SceneManager.LoadSceneAsync("LoadingBlankScene");
        // 加载下一个场景
        yield return SceneManager.LoadSceneAsync(NextScene);
        // 开始动画
        this.Exit(
                    delegate()
                    {
                        // Loading is cleared only here, so a subclass whose Exit never calls back
                        // leaves every later GotoScene call ignored.
                        DestroyImmediate(this.gameObject, true);
                        Loading = false;
                    });
    }
}
