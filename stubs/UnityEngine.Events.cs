// Stands in for Unity's UnityEngine.Events API (not Unity itself).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() => m_Calls.Clear();
        internal void Add(Delegate call) => m_Calls.Add(call);
        internal void Remove(Delegate call) => m_Calls.Remove(call);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        /// <summary>
        /// Calls only listeners added by code; Unity also calls inspector-set ones.
        /// </summary>
        public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in m_Calls.ToArray()) c(arg0); }
    }
}
