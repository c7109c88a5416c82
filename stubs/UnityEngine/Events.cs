// Stand-in for the Unity engine (UnityEngine.Events): events holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public abstract partial class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        private readonly List<TAction> _listeners = new List<TAction>();
        public void AddListener(TAction call) => _listeners.Add(call);
        public void RemoveListener(TAction call) => _listeners.Remove(call);
        public override void RemoveAllListeners() => _listeners.Clear();
        /// <summary>As in the engine, a listener whose target object is destroyed is not called.</summary>
        protected TAction[] Listeners => _listeners.FindAll(l => !(l.Target is UnityEngine.Object o) || o != null).ToArray();
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction a in Listeners) a(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var a in Listeners) a(arg0); }
    }
}
