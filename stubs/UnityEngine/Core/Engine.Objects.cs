// Stand-in for Unity's native object bookkeeping (Unity engine): AddComponent, SetParent, activation messages, Destroy, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class Messages
        {
            internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnGUI = 6,
                OnDisable = 7, OnDestroy = 8, OnApplicationQuit = 9;
            static readonly string[] Names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDisable", "OnDestroy", "OnApplicationQuit" };
            static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();

            readonly Type m_type;
            readonly Dictionary<string, MethodInfo[]> m_byName = new Dictionary<string, MethodInfo[]>();
            internal readonly MethodInfo[] m = new MethodInfo[Names.Length];

            Messages(Type t)
            {
                m_type = t;
                for (int i = 0; i < Names.Length; i++) m[i] = Find(Names[i], null, false);
            }

            internal static Messages For(Type t)
            {
                lock (s_cache)
                {
                    if (!s_cache.TryGetValue(t, out var r)) s_cache[t] = r = new Messages(t);
                    return r;
                }
            }

            MethodInfo[] Candidates(string name)
            {
                lock (m_byName)
                {
                    if (m_byName.TryGetValue(name, out var r)) return r;
                    var l = new List<MethodInfo>();
                    for (var k = m_type; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                        foreach (var mi in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) l.Add(mi);
                    return m_byName[name] = l.ToArray();
                }
            }

            internal MethodInfo Find(string name, object arg) => Find(name, arg, true);
            MethodInfo Find(string name, object arg, bool allowArg)
            {
                MethodInfo none = null, one = null;
                foreach (var mi in Candidates(name))
                {
                    var ps = mi.GetParameters();
                    if (ps.Length == 0) { none ??= mi; continue; }
                    if (!allowArg || one != null) continue;
                    var pt = ps[0].ParameterType;
                    if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) one = mi;
                }
                return arg != null ? one ?? none : none ?? one;
            }
        }

        internal static object Call(object target, MethodInfo m, object arg)
        {
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }

        static void Send(MonoBehaviour mb, int msg)
        {
            var m = mb.m_msgs.m[msg];
            if (m == null) return;
            var r = Call(mb, m, null);
            // A returned IEnumerator is run as a coroutine for Awake and OnEnable as well as for
            // Start in this stub, whereas Unity runs only Start of these three as a coroutine.
            if (r is IEnumerator e && msg <= Messages.Start && !mb.m_destroyed) StartCoroutine(mb, e, null);
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool found = false;
            if (go.m_destroyed || !go.activeInHierarchy) return false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                var m = mb.m_msgs.Find(name, value);
                if (m == null) continue;
                found = true;
                Call(mb, m, value);
            }
            return found;
        }

        sealed class TypeMeta { public Type[] requires; public bool disallowMultiple; }
        static readonly Dictionary<Type, TypeMeta> s_meta = new Dictionary<Type, TypeMeta>();
        static TypeMeta Meta(Type t)
        {
            if (s_meta.TryGetValue(t, out var r)) return r;
            var req = new List<Type>();
            foreach (RequireComponent a in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { a.m_Type0, a.m_Type1, a.m_Type2 })
                    if (rt != null && !rt.IsAbstract && typeof(Component).IsAssignableFrom(rt)) req.Add(rt);
            return s_meta[t] = new TypeMeta { requires = req.ToArray(), disallowMultiple = t.IsDefined(typeof(DisallowMultipleComponent), true) };
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (go.m_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError($"AddComponent asking for invalid type '{type.Name}'");
                return null;
            }
            if (type == typeof(RectTransform))
            {
                if (go.m_transform is RectTransform) { Debug.LogError("Can't add component 'RectTransform' to " + go.m_name + " because such a component is already added to the game object!"); return null; }
                return ReplaceTransform(go);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Debug.LogError("Can't add component 'Transform' to " + go.m_name + " because such a component is already added to the game object!");
                return null;
            }
            var meta = Meta(type);
            if (meta.disallowMultiple && go.GetComponent(type) != null)
            {
                Debug.LogError($"Can't add component '{type.Name}' to {go.m_name} because such a component is already added to the game object!");
                return null;
            }
            foreach (var rt in meta.requires) if (go.GetComponent(rt) == null) AddComponent(go, rt);
            var c = (Component)NewInstance(type);
            c.m_go = go;
            ApplyDefaults(c, 0);
            go.m_components.Add(c);
            s_version++;
            if (c is MonoBehaviour mb)
            {
                mb.m_msgs = Messages.For(type);
                if (go.m_scene != PrefabScene) s_behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
            return c;
        }

        static RectTransform ReplaceTransform(GameObject go)
        {
            var old = go.m_transform;
            var rt = new RectTransform { m_go = go, m_lp = old.m_lp, m_lr = old.m_lr, m_ls = old.m_ls, m_parent = old.m_parent };
            if ((object)old.m_parent != null) { var l = old.m_parent.m_children; l[l.IndexOf(old)] = rt; }
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            old.m_children.Clear();
            old.m_parent = null;
            old.m_destroyed = true;
            go.m_components[0] = rt;
            go.m_transform = rt;
            s_version++;
            return rt;
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (!p) p = null;
            if ((object)t.m_parent == p || (object)t == p) return; // made its own parent (partslotscript.Craft's second mount): left as it is
            if (p != null && p.IsChildOf(t))
            {
                Debug.LogError($"Cannot make '{p.name}' the parent of '{t.name}': it is a child of it.");
                return;
            }
            Vector3 wp = default, ws = default;
            Quaternion wr = default;
            if (worldPositionStays) { wp = t.position; wr = t.rotation; ws = t.lossyScale; }
            t.m_parent?.m_children.Remove(t);
            t.m_parent = p;
            if (p != null)
            {
                p.m_children.Add(t);
                if (p.m_go.m_scene != t.m_go.m_scene) SetScene(t, p.m_go.m_scene);
            }
            if (worldPositionStays)
            {
                if (p == null) { t.m_lp = wp; t.m_lr = wr; t.m_ls = ws; }
                else
                {
                    t.m_lp = p.InverseTransformPoint(wp);
                    t.m_lr = Transform.Norm(Quaternion.Inverse(p.rotation) * wr);
                    t.m_ls = Transform.DivScale(ws, p.lossyScale);
                }
            }
            t.hasChanged = true;
            s_version++;
            RefreshTree(t.m_go);
        }

        static void SetScene(Transform t, int scene)
        {
            t.m_go.m_scene = scene;
            for (int i = 0; i < t.m_children.Count; i++) SetScene(t.m_children[i], scene);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if ((object)go == null || go.m_destroyed || go.m_scene == PrefabScene) return;
            if ((object)go.m_transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_scene == DdolScene) return;
            SetScene(go.m_transform, DdolScene);
            s_version++;
            RefreshTree(go);
        }

        internal static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_go);
            for (int i = 0; i < t.m_children.Count; i++) CollectTree(t.m_children[i], into);
        }

        internal static void RefreshTree(GameObject go)
        {
            var list = new List<GameObject>();
            CollectTree(go.m_transform, list);
            foreach (var g in list) RefreshGo(g);
        }

        static void RefreshGo(GameObject g)
        {
            if (g.m_destroyed) return;
            var comps = g.m_components;
            bool any = false;
            for (int i = 0; i < comps.Count && !any; i++) any = comps[i] is MonoBehaviour;
            if (!any) return;
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        // Unity's activation rules: Awake once when first active in a loaded scene (even if disabled), then OnEnable/OnDisable
        // whenever "enabled and active in hierarchy" changes; deactivating the object stops its coroutines.
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_dying || mb.m_inAwake) return;
            var go = mb.m_go;
            if ((object)go == null) return;
            bool active = !go.m_destroyed && SceneLive(go.m_scene) && go.activeInHierarchy;
            if (!active)
            {
                if (mb.m_routines != null && mb.m_routines.Count > 0) StopRoutines(mb);
                if (mb.m_live) { mb.m_live = false; Send(mb, Messages.OnDisable); }
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                mb.m_inAwake = true;
                try { Send(mb, Messages.Awake); }
                finally { mb.m_inAwake = false; }
                if (mb.m_destroyed || mb.m_dying || go.m_destroyed || !SceneLive(go.m_scene) || !go.activeInHierarchy) return;
            }
            if (mb.m_enabled && !mb.m_live) { mb.m_live = true; Send(mb, Messages.OnEnable); }
            else if (!mb.m_enabled && mb.m_live) { mb.m_live = false; Send(mb, Messages.OnDisable); }
        }

        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<(Object obj, double due)> s_timedDestroy = new List<(Object, double)>();

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_destroyed || obj.m_dying) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (t > 0f) { s_timedDestroy.Add((obj, Time.timeAsDouble + t)); return; }
            if (obj.m_pendingDestroy) return;
            obj.m_pendingDestroy = true;
            s_pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            if (s_timedDestroy.Count > 0)
            {
                double now = Time.timeAsDouble + 1e-5;
                var due = s_timedDestroy.FindAll(e => e.due <= now);
                if (due.Count > 0)
                {
                    s_timedDestroy.RemoveAll(e => e.due <= now);
                    foreach (var e in due) Destroy(e.obj, 0f);
                }
            }
            for (int i = 0; i < s_pendingDestroy.Count; i++)
            {
                var o = s_pendingDestroy[i];
                o.m_pendingDestroy = false;
                DestroyNow(o);
            }
            s_pendingDestroy.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed || obj.m_dying) return;
            switch (obj)
            {
                case GameObject g: DestroyGameObject(g); break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    so.m_dying = true;
                    if (so.m_awoken)
                    {
                        var msgs = Messages.For(so.GetType());
                        if (msgs.m[Messages.OnDisable] != null) Call(so, msgs.m[Messages.OnDisable], null);
                        if (msgs.m[Messages.OnDestroy] != null) Call(so, msgs.m[Messages.OnDestroy], null);
                    }
                    so.m_destroyed = true;
                    break;
                default: obj.m_destroyed = true; break;
            }
        }

        static void Shutdown(MonoBehaviour mb)
        {
            StopRoutines(mb);
            CancelInvoke(mb, null);
            if (mb.m_live) { mb.m_live = false; Send(mb, Messages.OnDisable); }
        }

        static void DestroyGameObject(GameObject g)
        {
            var gos = new List<GameObject>();
            CollectTree(g.m_transform, gos);
            foreach (var x in gos)
            {
                x.m_dying = true;
                foreach (var c in x.m_components) c.m_dying = true;
            }
            foreach (var x in gos)
                foreach (var c in x.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed) Shutdown(mb);
            foreach (var x in gos)
                foreach (var c in x.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Send(mb, Messages.OnDestroy);
            var t = g.m_transform;
            t.m_parent?.m_children.Remove(t);
            t.m_parent = null;
            foreach (var x in gos)
            {
                foreach (var c in x.m_components) c.m_destroyed = true;
                x.m_destroyed = true;
            }
            s_version++;
            s_needCompact = true;
        }

        static void DestroyComponent(Component c)
        {
            c.m_dying = true;
            if (c is MonoBehaviour mb)
            {
                Shutdown(mb);
                if (mb.m_awoken) Send(mb, Messages.OnDestroy);
            }
            c.m_go?.m_components.Remove(c);
            c.m_destroyed = true;
            s_version++;
            s_needCompact = true;
        }

        internal static ScriptableObject CreateScriptableObject(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"Instance of {type?.Name} couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)NewInstance(type);
            so.m_name = "";
            ApplyDefaults(so, 0);
            AwakeScriptable(so);
            return so;
        }

        static void AwakeScriptable(ScriptableObject so)
        {
            so.m_awoken = true;
            var msgs = Messages.For(so.GetType());
            if (msgs.m[Messages.Awake] != null) Call(so, msgs.m[Messages.Awake], null);
            if (msgs.m[Messages.OnEnable] != null) Call(so, msgs.m[Messages.OnEnable], null);
        }
    }
}
