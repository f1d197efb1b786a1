// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (messages, Invoke, coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.mTransform; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        internal override string GetName() { return mGameObject != null ? mGameObject.name : base.GetName(); }
        internal override void SetName(string value)
        {
            if (mGameObject != null)
                mGameObject.name = value;
            else
                base.SetName(value);
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;

        // Awake on the first activation, then OnEnable when enabled.
        internal void Wake()
        {
            if (!mAwoken)
            {
                mAwoken = true;
                EngineLoop.SendMessage(this, "Awake");
            }
            if (mEnabled && !mDestroyed && mGameObject.activeInHierarchy)
                EngineLoop.SendMessage(this, "OnEnable");
        }

        internal override void EnabledChanged()
        {
            if (mDestroyed || !mAwoken || !mGameObject.activeInHierarchy)
                return;
            EngineLoop.SendMessage(this, mEnabled ? "OnEnable" : "OnDisable");
        }

        #region Invoke
        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.IsInvoking(this, methodName);
        }
        #endregion

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = EngineLoop.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }
        #endregion
    }
}
