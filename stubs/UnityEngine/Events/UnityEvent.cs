// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent, with listeners that Invoke really calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        // Calls the listeners in the order they were added; a listener added during the call waits for the next one.
        public void Invoke()
        {
            UnityAction[] calls = mListeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i]();
        }
    }

    public abstract class UnityEvent<T0>
    {
        List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            mListeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            UnityAction<T0>[] calls = mListeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
                calls[i](arg0);
        }
    }
}
