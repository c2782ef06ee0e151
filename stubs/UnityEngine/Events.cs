// Stand-in for Unity's events (UnityEngine.Events): only what src/ uses.
// Listeners run in the order they were added, over a copy of the list; a listener's exception goes to the caller.
// The calls set in the editor (persistent calls, saved with a scene or prefab: a target and a method name) run first.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        internal void InvokePersistent(object arg)
        {
            foreach (var call in persistent.ToArray()) if (call.Key) Engine.Call(call.Key, call.Value, arg, arg != null);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokePersistent(null); foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}
