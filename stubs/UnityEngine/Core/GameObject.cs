// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tag, layer, scene, Find, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal Transform m_transform;
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal string m_tag = "Untagged";
        internal int m_layer;
        internal int m_scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.NewObjectScene, typeof(Transform)) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null) foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, int scene, Type transformType)
        {
            m_name = name;
            m_scene = scene;
            m_transform = transformType == typeof(RectTransform) ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; (object)t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }
        public bool isStatic { get; set; }
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for any other value.
        /// </summary>
        public int layer { get => m_layer; set => m_layer = value; }
        public Scene scene => new Scene(m_scene);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Changed();
            Engine.RefreshTree(this);
        }

        /// <summary>
        /// This is a plain string comparison with no list of defined tags, so an undefined tag just
        /// gives false, whereas Unity also logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_components.Count; i++) if (m_components[i] is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_components.Count; i++) if (type.IsInstanceOfType(m_components[i])) return m_components[i];
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }

        public T[] GetComponents<T>() { var r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) => m_components.FindAll(c => type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            return FindDown<T>(m_transform, includeInactive);
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        /// <summary>
        /// Unlike the generic overload, this one does not first check that the object itself is
        /// active in the hierarchy. CollectDown checks only each visited object's own active flag,
        /// so under an inactive parent it can still return a component where Unity gives null.
        /// </summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var all = new List<Component>();
            CollectDown(m_transform, includeInactive, all);
            return all.Find(c => type.IsInstanceOfType(c));
        }
        static T FindDown<T>(Transform t, bool includeInactive)
        {
            var g = t.m_go;
            if (!includeInactive && !g.m_activeSelf) return default;
            foreach (var c in g.m_components) if (c is T r) return r;
            foreach (var ch in t.m_children) { var r = FindDown<T>(ch, includeInactive); if (r != null) return r; }
            return default;
        }
        static void CollectDown(Transform t, bool includeInactive, List<Component> into)
        {
            if (!includeInactive && !t.m_go.m_activeSelf) return;
            into.AddRange(t.m_go.m_components);
            for (int i = 0; i < t.m_children.Count; i++) CollectDown(t.m_children[i], includeInactive, into);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            if (!includeInactive && !activeInHierarchy) return;
            var all = new List<Component>();
            CollectDown(m_transform, includeInactive, all);
            foreach (var c in all) if (c is T t) results.Add(t);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new Component[0];
            var all = new List<Component>();
            CollectDown(m_transform, includeInactive, all);
            return all.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_go.activeInHierarchy) continue;
                foreach (var c in t.m_go.m_components) if (c is T r) return r;
            }
            return default;
        }
        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_go.activeInHierarchy) continue;
                foreach (var c in t.m_go.m_components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) { var r = new List<T>(); GetComponentsInParent(includeInactive, r); return r.ToArray(); }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            for (var t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_go.activeInHierarchy) continue;
                foreach (var c in t.m_go.m_components) if (c is T r) results.Add(r);
            }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = m_transform; (object)t != null; t = t.m_parent) any |= Engine.SendMessage(t.m_go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var gos = new List<GameObject>();
            Engine.CollectTree(m_transform, gos);
            bool any = false;
            foreach (var g in gos) any |= Engine.SendMessage(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) => Engine.FindGameObject(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array in FindGameObjectsWithTag
        /// below, while Unity throws for such a tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.LiveObjects()) if (g.m_tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in Engine.LiveObjects()) if (g.m_tag == tag && g.activeInHierarchy) r.Add(g);
            return r.ToArray();
        }
    }
}
