/*
 * Lets code run callbacks at chosen times in Animator clips. AddAnimatorEvent puts an
 * AnimationEvent on the named clip that calls DoCallBackEvent with the key as its string
 * parameter; when the event fires, that method looks up and runs the callback stored for the key.
 * Each added event is recorded per clip in Dic_AnimationEvent, so OnDestroy can strip these events
 * from clips that other objects share. Awake has to run first, because clips are looked up through
 * the copied controller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 动画生命周期函数对UI动画的支持 
/// </summary>
public class UGUIAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Used here only to look up clips by name through its indexer; it is never assigned back to
    /// the Animator.
    /// </summary>
    private AnimatorOverrideController An_OverrideController;
    private Animator An_Self;
    /// <summary>
    /// The events this component added, grouped by clip, so they can be removed on destroy.
    /// </summary>
    private Dictionary<AnimationClip, List<AnimationEvent>> Dic_AnimationEvent = new Dictionary<AnimationClip, List<AnimationEvent>>();
    /// <summary>
    /// One callback per key; setting a key again replaces the earlier callback.
    /// </summary>
    private Dictionary<string, ED_Void> mDic_CallBackEvent = new Dictionary<string, ED_Void>();
    /// <summary>
    /// 获取动画器及复制动画器的动画控制器
    /// 动画器的动画控制器不能直接修改，需要复制一份修改
    /// </summary>
    void Awake()
    {
        An_Self = this.gameObject.GetComponent<Animator>();
        An_OverrideController = new AnimatorOverrideController();
        An_OverrideController.runtimeAnimatorController = An_Self.runtimeAnimatorController;
    }
    /// <summary>
    /// 设置事件回调
    /// </summary>
    /// <param name="key"></param>
    /// <param name="callback"></param>
    public void SetCallBackEvent(string key,ED_Void callback)
    {
        if (!mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent.Add(key, callback);
        }
        else
        {
            mDic_CallBackEvent[key] = callback;
        }
    }
    /// <summary>
    /// 执行动画事件
    /// </summary>
    /// <param name="key"></param>
    public void DoCallBackEvent(string key)
    {
        // An event whose key has no callback is ignored.
        if (mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent[key]();
        }
    }
    /// <summary>
    /// 清理动画自定义事件
    /// </summary>
    public void ClearCallBackEvent()
    {
        mDic_CallBackEvent.Clear();
    }
    /// <summary>
    /// 删除Proefab动画中的所有自定义事件
    /// </summary>
    void OnDestroy()
    {
        mDic_CallBackEvent.Clear();
        // Each clip's events are rebuilt, keeping only those whose string parameter matches none
        // of this component's keys.
        foreach (AnimationClip clip in Dic_AnimationEvent.Keys)
        {
            List<AnimationEvent> EventTemp = new List<AnimationEvent>();
            for (int i = 0; i < clip.events.Length; i++)
            {
                if(!Dic_AnimationEvent[clip].Exists((item) => { return item.stringParameter == clip.events[i].stringParameter; }))
                {
                    EventTemp.Add(clip.events[i]);
                }
            }
            // Clearing the array and adding the kept events back is how the recorded events are
            // removed.
            clip.events = null;
            for (int i = 0; i < EventTemp.Count; i++)
            {
                clip.AddEvent(EventTemp[i]);
            }
        }
    }
    /// <summary>
    /// 时间类型 增加、百分比、固定
    /// </summary>
    public enum TimeAdd {
        Add,
        Percent,
        Fixation
    }
    /// <summary>
    /// 以时间为依据添加动画自定义事件
    /// </summary>
    /// <param name="clipname"></param>
    /// <param name="key"></param>
    /// <param name="callback"></param>
    /// <param name="time"></param>
    /// <param name="addtype"></param>
    public void AddAnimatorEvent(string clipname, string key, ED_Void callback, float time,TimeAdd addtype = TimeAdd.Percent)
    {
        if (An_Self != null)
        {
            SetCallBackEvent(key,callback);
            AnimationEvent ClipEvent = new AnimationEvent();
            // A clip name that the controller does not know returns no clip, and the later calls
            // would then fail on it.
            AnimationClip Clip = An_OverrideController[clipname];
            // The clip is shared, so a key already added to it keeps its one event and only the
            // callback above is replaced.
            if (Dic_AnimationEvent.ContainsKey(Clip) && Dic_AnimationEvent[Clip].Exists((item) => { return item.stringParameter == key; }))
            {
                return;
            }
            ClipEvent.stringParameter = key;
            ClipEvent.functionName = "DoCallBackEvent";
            // For a 2-second clip and a time of 0.5, Add gives 2.5, Percent gives 1.0, and
            // Fixation gives 0.5. Percent is the default.
            switch (addtype)
            {
                case TimeAdd.Add:
                    ClipEvent.time = Clip.length + time;
                    break;
                case TimeAdd.Percent:
                    ClipEvent.time = Clip.length * time;
                    break;
                case TimeAdd.Fixation:
                    ClipEvent.time = time;
                    break;
            }
            Clip.AddEvent(ClipEvent);

            // The event is recorded against the clip so that OnDestroy can find it again.
            if (Dic_AnimationEvent.ContainsKey(Clip))
            {
                Dic_AnimationEvent[Clip].Add(ClipEvent);
            }
            else
            {
                List<AnimationEvent> Temp = new List<AnimationEvent>();
                Temp.Add(ClipEvent);
                Dic_AnimationEvent.Add(Clip, Temp);
            }
        }
    }
    /// <summary>
    /// 播放完成销毁自身
    /// </summary>
    public void PlayEndDestroySelf()
    {
        // Meant to be called from an animation event, so the object removes itself when its clip
        // ends.
        Destroy(this.gameObject);
    }
}
