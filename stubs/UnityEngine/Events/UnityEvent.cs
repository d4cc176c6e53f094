// Stand-in for the engine's UnityEngine.Events: UnityAction delegates and UnityEvent, a list of
// listeners that Invoke calls in order. Listeners added by code are runtime listeners, so a copy
// made by Instantiate starts with none; the persistent ones (wired in a scene or prefab, a target
// object and a method name, and an int argument where one was typed in) are serialized, so a copy keeps them, its target remapped to the copy's
// own object when that lies inside the copied tree. Invoke calls the persistent ones first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasIntArgument;   // an int typed into the inspector, passed to a method of one int parameter
        public int intArgument;
    }

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        public void RemoveAllListeners() { listeners.Clear(); }
        internal int ListenerCount { get { return listeners.Count; } }

        /// <summary>Wires a listener as the inspector does: the delegate's target object and method name.</summary>
        internal void AddPersistent(Delegate call, int? intArgument = null)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("a persistent listener's target must be an engine object");
            persistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, hasIntArgument = intArgument.HasValue, intArgument = intArgument ?? 0 });
        }

        /// <summary>The calls to make: the persistent ones whose target lives and has the method, then the runtime ones.</summary>
        protected List<Delegate> Calls(Type action)
        {
            var calls = new List<Delegate>();
            Type[] args = Array.ConvertAll(action.GetMethod("Invoke").GetParameters(), p => p.ParameterType);
            foreach (PersistentCall p in persistentCalls)
            {
                if (p.target == null) continue;
                MethodInfo m = p.target.GetType().GetMethod(p.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, p.hasIntArgument ? new[] { typeof(int) } : args, null);
                if (m != null && p.hasIntArgument) { PersistentCall call = p; calls.Add((UnityAction)(() => m.Invoke(call.target, new object[] { call.intArgument }))); }
                else if (m != null) calls.Add(Delegate.CreateDelegate(action, p.target, m));
            }
            calls.AddRange(listeners);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Calls(typeof(UnityAction))) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls(typeof(UnityAction<T0>))) a(arg0); }
    }
}
