// Stand-in for UnityEngine.Events (Unity engine): UnityEvent with runtime listeners and persistent (target, method) calls invoked by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Keeps persistent (target, method name) entries beside runtime delegates and runs the
    /// persistent ones first on Invoke, matching methods by name through reflection. Unlike Unity,
    /// the persistent calls are found again on every invoke instead of being bound once to a stored
    /// signature.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        public int GetPersistentEventCount() => Persistent.Count;
        public Object GetPersistentTarget(int index) => index >= 0 && index < Persistent.Count ? Persistent[index].target : null;
        public string GetPersistentMethodName(int index) => index >= 0 && index < Persistent.Count ? Persistent[index].methodName : "";
        public void SetPersistentListenerState(int index, UnityEventCallState state) { if (index >= 0 && index < Persistent.Count) Persistent[index].callState = state; }
        // What the inspector stores for a persistent listener; argument set = Unity's static argument, else the event's own arguments.
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            Persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        public void RemovePersistentListener(int index) { if (index >= 0 && index < Persistent.Count) Persistent.RemoveAt(index); }
        public void RemoveAllListeners() => Calls.Clear();

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>
        /// Only the most recently added matching delegate is removed, whereas Unity's
        /// RemoveListener removes every runtime listener with that target and method.
        /// </summary>
        protected void RemoveCall(Delegate d) { int i = Calls.LastIndexOf(d); if (i >= 0) Calls.RemoveAt(i); }

        protected void InvokeAll(object[] args)
        {
            foreach (var pc in Persistent.ToArray())
            {
                if (pc == null || pc.callState == UnityEventCallState.Off || pc.target == null || string.IsNullOrEmpty(pc.methodName)) continue;
                CallPersistent(pc, args);
            }
            foreach (var d in Calls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static void CallPersistent(PersistentCall pc, object[] args)
        {
            object target = pc.target;
            MethodInfo best = null; object[] callArgs = null;
            for (Type t = target.GetType(); t != null && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != pc.methodName || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (pc.argument != null && ps.Length == 1 && TryConvert(pc.argument, ps[0].ParameterType, out var a)) { best = m; callArgs = new[] { a }; break; }
                    if (pc.argument == null && ps.Length == args.Length && Matches(ps, args)) { best = m; callArgs = args; break; }
                    if (ps.Length == 0 && best == null) { best = m; callArgs = Array.Empty<object>(); }
                }
            }
            // Unity leaves out a persistent call whose method it cannot find; this stub throws
            // MissingMethodException on invoke instead.
            if (best == null) throw new MissingMethodException(target.GetType().Name, pc.methodName);
            try { best.Invoke(best.IsStatic ? null : target, callArgs); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool Matches(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
                if (args[i] != null ? !ps[i].ParameterType.IsInstanceOfType(args[i]) : ps[i].ParameterType.IsValueType) return false;
            return true;
        }

        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            if (type.IsInstanceOfType(value)) { result = value; return true; }
            try
            {
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                if (type.IsEnum) { result = value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(value, inv)); return true; }
                if (type == typeof(bool) && value is string b) { result = b == "1" || bool.Parse(b); return true; }
                if (type == typeof(string)) { result = Convert.ToString(value, inv); return true; }
                if (type.IsPrimitive || type == typeof(decimal)) { result = Convert.ChangeType(value, type, inv); return true; }
            }
            catch (Exception) { }
            return false;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 });
    }
}
