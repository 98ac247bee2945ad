// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with run-time listeners
// and persistent (scene-wired) calls. Persistent calls are plain [Serializable] data, so Instantiate
// copies them with their targets remapped to the clone; run-time listeners are not copied, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> runtime = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        internal List<Delegate> Runtime { get { return runtime.GetOrCreateValue(this); } }

        // Wires a handler as the editor would: method found by name (private too) on target when invoked.
        public void AddPersistentListener(Object target, string method)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = method });
        }
        // Same, with a static argument that replaces the event's own argument.
        public void AddPersistentListener(Object target, string method, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = method, hasArgument = true, argument = argument });
        }
        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int i) { return persistentCalls[i].target; }
        public string GetPersistentMethodName(int i) { return persistentCalls[i].methodName; }
        public void RemoveAllListeners() { Runtime.Clear(); }

        protected void InvokeAll(object arg, bool hasArg, Action<Delegate> runListener)
        {
            if (persistentCalls != null)
                foreach (var call in persistentCalls.ToArray())
                {
                    if (call == null || call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                    bool has = call.hasArgument || hasArg;
                    object a = call.hasArgument ? call.argument : arg;
                    if (call.target is MonoBehaviour mb)
                    {
                        if (Engine.Has(mb, call.methodName)) Engine.Call(mb, call.methodName, a);
                        else Engine.Log("Warning: missing method " + mb.GetType().Name + "." + call.methodName);
                    }
                    else CallByReflection(call.target, call.methodName, a, has);
                }
            foreach (var d in Runtime.ToArray()) Engine.Guard(() => runListener(d));
        }
        static void CallByReflection(Object target, string name, object arg, bool has)
        {
            var ms = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name).ToArray();
            // Picks the first method of that name with one parameter when an argument is present,
            // or with none otherwise, and else any with at most one, whatever the parameter's
            // type. Unity binds only a method whose parameter type fits the event's or the stored
            // argument, so a handler with a mismatched parameter type runs here but not there.
            var method = ms.FirstOrDefault(m => m.GetParameters().Length == (has ? 1 : 0)) ?? ms.FirstOrDefault(m => m.GetParameters().Length <= 1);
            if (method == null) { Engine.Log("Warning: missing method " + target.GetType().Name + "." + name); return; }
            var ps = method.GetParameters();
            Engine.Guard(() => method.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Runtime.Add(call); }
        public void RemoveListener(UnityAction call) { Runtime.Remove(call); }
        public void Invoke() { InvokeAll(null, false, d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Runtime.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Runtime.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0, true, d => ((UnityAction<T0>)d)(arg0)); }
    }
}
