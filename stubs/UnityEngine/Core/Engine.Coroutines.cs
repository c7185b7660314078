// Stand-in for Unity's coroutine scheduler and Invoke timers (Unity engine): resumed by Engine.Frame at Unity's points in the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal enum Wait { None, Frame, Seconds, Fixed, EndOfFrame, Coroutine, Done }

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static int s_serial;
        static bool s_coCompact;

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var go = mb.m_go;
            if (mb.m_destroyed || mb.m_dying || (object)go == null || go.m_scene == PrefabScene || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = mb, m_root = routine, m_method = method };
            co.m_stack.Add(routine);
            (mb.m_routines ??= new List<Coroutine>()).Add(co);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.m_wait = Wait.None;
            while (true)
            {
                var top = co.m_stack[co.m_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return; }
                if (co.m_wait == Wait.Done) return;
                if (!more)
                {
                    co.m_stack.RemoveAt(co.m_stack.Count - 1);
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case null: Park(co, Wait.Frame); return;
                    case WaitForSeconds w: co.m_resumeAt = Time.timeAsDouble + w.m_Seconds; Park(co, Wait.Seconds); return;
                    case WaitForFixedUpdate _: Park(co, Wait.Fixed); return;
                    case WaitForEndOfFrame _: Park(co, Wait.EndOfFrame); return;
                    case Coroutine c:
                        if (c.m_wait == Wait.Done || c == co) continue;
                        (c.m_waiters ??= new List<Coroutine>()).Add(co);
                        Park(co, Wait.Coroutine);
                        return;
                    case IEnumerator e: co.m_stack.Add(e); continue;
                    // Any other yielded value, an AsyncOperation among them, resumes after one
                    // frame in this stub, whereas Unity holds the coroutine until that operation
                    // has finished.
                    default: Park(co, Wait.Frame); return;
                }
            }
        }

        static void Park(Coroutine co, Wait w)
        {
            co.m_wait = w;
            co.m_yieldFrame = Time.frameCount;
            co.m_yieldSerial = s_serial;
        }

        static void Finish(Coroutine co)
        {
            co.m_wait = Wait.Done;
            co.m_owner?.m_routines?.Remove(co);
            s_coCompact = true;
            var ws = co.m_waiters;
            co.m_waiters = null;
            if (ws != null) foreach (var w in ws) if (w.m_wait == Wait.Coroutine && Alive(w)) Step(w);
        }

        static bool Alive(Coroutine co)
        {
            var mb = co.m_owner;
            return !mb.m_destroyed && !mb.m_dying && mb.m_go.activeInHierarchy;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_wait == Wait.Done) return;
            co.m_wait = Wait.Done;
            co.m_owner?.m_routines?.Remove(co);
            s_coCompact = true;
        }

        internal static void StopRoutines(MonoBehaviour mb)
        {
            if (mb.m_routines == null || mb.m_routines.Count == 0) return;
            foreach (var co in mb.m_routines.ToArray()) StopCoroutine(co);
            mb.m_routines.Clear();
        }

        static void ResumeFrameCoroutines()
        {
            int serial = ++s_serial, frame = Time.frameCount;
            double now = Time.timeAsDouble + 1e-5;
            int n = s_coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = s_coroutines[i];
                if (co.m_yieldSerial >= serial || co.m_yieldFrame >= frame) continue;
                if (co.m_wait == Wait.Frame || (co.m_wait == Wait.Seconds && now >= co.m_resumeAt))
                {
                    if (Alive(co)) Step(co); else StopCoroutine(co);
                }
            }
        }

        static void ResumeCoroutines(Wait kind)
        {
            int serial = ++s_serial;
            int n = s_coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = s_coroutines[i];
                if (co.m_wait != kind || co.m_yieldSerial >= serial) continue;
                if (Alive(co)) Step(co); else StopCoroutine(co);
            }
        }

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public MethodInfo method; public double due; public float repeat; public bool dead; }
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static bool s_invokeCompact;

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            var m = mb.m_msgs?.Find(name, null);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry { owner = mb, name = name, method = m, due = Time.timeAsDouble + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            double now = Time.timeAsDouble + 1e-5;
            int n = s_invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var e = s_invokes[i];
                if (e.dead) continue;
                if (e.owner.m_destroyed || e.owner.m_dying) { e.dead = true; s_invokeCompact = true; continue; }
                if (now < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else { e.dead = true; s_invokeCompact = true; }
                Call(e.owner, e.method, null);
            }
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in s_invokes)
                if (e.owner == (object)mb && (name == null || e.name == name)) { e.dead = true; s_invokeCompact = true; }
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (var e in s_invokes)
                if (!e.dead && e.owner == (object)mb && (name == null || e.name == name)) return true;
            return false;
        }
    }
}
