// Stand-in for Unity's player loop (Unity engine): Engine.Frame runs one frame; scenes, prefabs, Reset and the message order live here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static Action<string> SceneBuilder;
        public static bool QuitRequested { get; set; }
        public static float FrameTime { get; set; } = 0.02f;
        public static bool EchoLog;

        internal const int PrefabScene = 0, DdolScene = 1;
        internal static readonly string[] BuildScenes = { "Scene" };
        internal sealed class SceneData { public string name; public int buildIndex; public bool loaded; }
        static readonly Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
        static int s_nextScene = 2;
        static bool s_building;
        static string s_pendingScene;
        internal static int ActiveScene;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<GameObject> s_prefabs = new List<GameObject>(); // apart: the frame loop and the finds never see them
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static bool s_needCompact;
        static int s_version;

        static Engine() { InitScenes(); }

        static void InitScenes()
        {
            s_scenes.Clear();
            s_scenes[DdolScene] = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            ActiveScene = NewScene("Scene", true);
        }
        static int NewScene(string name, bool loaded)
        {
            int h = s_nextScene++;
            s_scenes[h] = new SceneData { name = name, buildIndex = Array.IndexOf(BuildScenes, name), loaded = loaded };
            return h;
        }
        internal static SceneData SceneInfo(int handle) => s_scenes.TryGetValue(handle, out var d) ? d : null;
        internal static int NewObjectScene => ActiveScene;
        internal static bool SceneLive(int h) => h == DdolScene || (h == ActiveScene && !s_building);

        internal static void Changed() => s_version++;
        internal static void Register(GameObject g) { (g.m_scene == PrefabScene ? s_prefabs : s_objects).Add(g); s_version++; }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_objects.Count; i++)
            {
                var g = s_objects[i];
                if (!g.m_destroyed && g.m_scene != PrefabScene) yield return g;
            }
        }

        public static GameObject NewPrefab(string name) => new GameObject(name, PrefabScene, typeof(Transform));
        public static GameObject NewPrefab(string name, Transform parent)
        {
            var g = NewPrefab(name);
            if ((object)parent != null) SetParent(g.m_transform, parent, false);
            return g;
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            Guard(() => Input.BeginFrame());
            RunStarts();
            FixedSteps();
            RunStarts();
            RunMessage(Messages.Update);
            RunInvokes();
            ResumeFrameCoroutines();
            Guard(() => Animator.EngineStep(Time.deltaTime));
            RunMessage(Messages.LateUpdate);
            Guard(() => AudioSource.EngineStep(Time.deltaTime));
            RunMessage(Messages.OnGUI);
            ResumeCoroutines(Wait.EndOfFrame);
            ProcessDestroys();
            if (s_pendingScene != null) LoadSceneNow(s_pendingScene);
            Compact();
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void FixedSteps()
        {
            int steps = 0;
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6)
            {
                if (++steps > 1000) { Time.s_fixedTime = Time.s_time; break; }
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_fixedUnscaled = Time.s_unscaled;
                Time.s_inFixed = true;
                try
                {
                    RunMessage(Messages.FixedUpdate);
                    Guard(() => Physics.EngineFixedStep(Time.fixedDeltaTime));
                    ResumeCoroutines(Wait.Fixed);
                }
                finally { Time.s_inFixed = false; }
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                var mb = s_behaviours[i];
                if (mb.m_started || !mb.m_live || mb.m_destroyed) continue;
                mb.m_started = true;
                Send(mb, Messages.Start);
            }
        }

        static void RunMessage(int msg)
        {
            int n = s_behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = s_behaviours[i];
                if (!mb.m_live || !mb.m_started || mb.m_destroyed) continue;
                var m = mb.m_msgs.m[msg];
                if (m != null) Call(mb, m, null);
            }
        }

        static void Compact()
        {
            if (s_needCompact)
            {
                s_needCompact = false;
                s_objects.RemoveAll(g => g.m_destroyed);
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
            if (s_coCompact) { s_coCompact = false; s_coroutines.RemoveAll(c => c.m_wait == Wait.Done); }
            if (s_invokeCompact) { s_invokeCompact = false; s_invokes.RemoveAll(e => e.dead); }
        }

        internal static void RequestSceneLoad(string name) => s_pendingScene = name;

        public static void LoadSceneNow(string name)
        {
            s_pendingScene = null;
            if (s_scenes.TryGetValue(ActiveScene, out var old)) old.loaded = false;
            for (int pass = 0; pass < 10; pass++)
            {
                var roots = s_objects.FindAll(g => !g.m_destroyed && !g.m_dying && g.m_scene > DdolScene && (object)g.m_transform.m_parent == null);
                if (roots.Count == 0) break;
                foreach (var r in roots) DestroyNow(r);
            }
            s_scenes.Remove(ActiveScene);
            int h = ActiveScene = NewScene(name, false);
            s_building = true;
            try { SceneBuilder?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_building = false; }
            s_scenes[h].loaded = true;
            Time.s_levelLoad = 0;
            Changed();
            int n = s_objects.Count;
            for (int i = 0; i < n; i++)
            {
                var g = s_objects[i];
                if (!g.m_destroyed && g.m_scene == h) RefreshGo(g);
            }
            s_needCompact = true;
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Guard(Application.RaiseQuitting);
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken && mb.m_go.activeInHierarchy && SceneLive(mb.m_go.m_scene))
                    Send(mb, Messages.OnApplicationQuit);
        }

        public static void Reset()
        {
            s_objects.AddRange(s_prefabs);
            s_prefabs.Clear();
            foreach (var g in s_objects)
            {
                foreach (var c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            s_timedDestroy.Clear();
            s_findCache.Clear();
            s_pendingScene = null;
            s_building = false;
            s_needCompact = s_coCompact = s_invokeCompact = false;
            InitScenes();
            Time.Reset();
            QuitRequested = false;
            FrameTime = 0.02f;
            Application.OpenedURLs.Clear();
            Application.ResetEvents(); // a new run: the old scripts' log handlers are gone with them
            Input.EngineReset();
            // Unity seeds UnityEngine.Random differently on each launch, but here every Reset
            // reseeds it with 0, so each run after a Reset draws the same sequence.
            Random.InitState(0);
            Changed();
        }

        static readonly Dictionary<(Type, bool), (int version, Object[] found)> s_findCache = new Dictionary<(Type, bool), (int, Object[])>();

        internal static Object[] FindAll(Type type, bool includeInactive)
        {
            // Until s_version changes, repeated calls with the same type and flag get back the
            // same cached array object. Unity's FindObjectsOfType builds a new array on every
            // call, so in this stub a caller that writes into the result changes what later calls
            // see.
            if (s_findCache.TryGetValue((type, includeInactive), out var e) && e.version == s_version) return e.found;
            var l = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (var g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (wantGo) l.Add(g);
                foreach (var c in g.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
            }
            var arr = l.ToArray();
            s_findCache[(type, includeInactive)] = (s_version, arr);
            return arr;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            bool rooted = name.StartsWith("/");
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var g in LiveObjects())
            {
                if (g.m_name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                var t = g.m_transform.m_parent;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    if ((object)t == null || t.m_go.m_name != parts[i]) ok = false;
                    else t = t.m_parent;
                }
                if (ok && rooted && (object)t != null) ok = false;
                if (ok) return g;
            }
            return null;
        }
    }
}
