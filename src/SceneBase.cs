/*
 * A scene base that initialises GameArchives and reads the pool and timer singletons during Awake,
 * then advances a LiteFSM by the frame time in every Update. SwitchSceneMode requests the next
 * state by a mode type's name. SceneModeProxy is a per-mode behaviour whose enter and exit hooks
 * set and clear IsRunning.
 */
using UnityEngine;
using MT;

/// <summary>
/// 场景基类
/// </summary>
public class SceneBase : MonoBehaviour
{
    #region 成员属性
    private LiteFSM mSceneModeFSM = new LiteFSM();  // 模式状态机
    #endregion
    #region 系统函数
    protected virtual void Awake()
    {
        GameArchives.Init();
        if (PoolManager.Instance)
        {
            Debug.Log("PoolManager");
        }
        if (TimerManager.Instance)
        {
            Debug.Log("TimerManager");
        }
    }
    protected virtual void Start()
    {
    }
    protected virtual void Update()
    {
        mSceneModeFSM.Update(Time.deltaTime);
    }
    protected virtual void OnDestroy()
    {
    }
    #endregion

    #region 功能函数
    public void SwitchSceneMode<MODEPROXY>()
    {
        // The key is Type.Name, which has no namespace. Two mode types with the same short name
        // therefore map to the same state.
        mSceneModeFSM.NextState = typeof(MODEPROXY).Name;
    }
    #endregion

}

public class SceneModeProxy<T> : MonoBehaviour where T : SceneBase
{
    public T Main { get; set; }
    public bool IsRunning { get; private set; }

    #region 模式函数

    public virtual void Initialize()
    {
        IsRunning = false;
    }

    //!< 模式进入
    public virtual void OnModeEnter(LiteFSMState fsm)
    {
        IsRunning = true;
    }

    //!< 模式更新
    public virtual void OnModeUpdate(LiteFSMState fsm)
    {

    }

    //!< 模式退出
    public virtual void OnModeExit(LiteFSMState fsm)
    {
        IsRunning = false;
    }
    #endregion

}
