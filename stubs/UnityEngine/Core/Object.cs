// Stand-in for UnityEngine.Object (Unity engine): names, ids, Unity's null semantics, Destroy, Instantiate, Find (+ UnityException).
using System;
using System.Threading;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        static int s_nextId;
        internal static int NewId() => Interlocked.Increment(ref s_nextId);

        internal int m_id = NewId();
        internal bool m_destroyed;
        internal bool m_dying;
        internal bool m_pendingDestroy;
        internal string m_name = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { var c = this as Component; return c != null && (object)c.m_go != null ? c.m_go.m_name : m_name; }
            set { var c = this as Component; if (c != null && (object)c.m_go != null) c.m_go.m_name = value; else m_name = value; }
        }

        public int GetInstanceID() => m_id;
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override string ToString() => m_destroyed ? "null" : $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so assets are destroyed the same as scene
        /// objects, unlike Unity, which refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, false, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, false, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static T FindObjectOfType<T>() where T : Object => First<T>(Engine.FindAll(typeof(T), false));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => First<T>(Engine.FindAll(typeof(T), includeInactive));
        public static Object FindObjectOfType(Type type) => First<Object>(Engine.FindAll(type, false));
        public static Object FindObjectOfType(Type type, bool includeInactive) => First<Object>(Engine.FindAll(type, includeInactive));
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T[] FindObjectsOfType<T>() where T : Object => ToArray<T>(Engine.FindAll(typeof(T), false));
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => ToArray<T>(Engine.FindAll(typeof(T), includeInactive));
        public static Object[] FindObjectsOfType(Type type) => ToArray<Object>(Engine.FindAll(type, false));
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => ToArray<Object>(Engine.FindAll(type, includeInactive));
        /// <summary>
        /// sortMode is ignored in this stub, so InstanceID gives the same order as None, unlike
        /// Unity, which sorts the result by instance ID for that mode.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
            => FindObjectsOfType<T>(findObjectsInactive == FindObjectsInactive.Include);

        static T First<T>(Object[] all) where T : Object => all.Length > 0 ? (T)all[0] : null;
        static T[] ToArray<T>(Object[] all) where T : Object
        {
            var r = new T[all.Length];
            Array.Copy(all, r, all.Length);
            return r;
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
