// Stand-in for Unity's serializer as Instantiate and AddComponent use it (Unity engine): deep copy with remapping, inspector defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        const BindingFlags DeclaredFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly s_stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool hasPosRot, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!parent) parent = null;
            var srcGo = original as GameObject ?? (original as Component)?.m_go;
            if ((object)srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var srcT = srcGo.m_transform;
            var root = CloneNode(srcT, parent != null ? parent.m_go.m_scene : ActiveScene, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            root.m_go.m_name = srcGo.m_name + "(Clone)";

            if (parent != null)
            {
                Vector3 wp = srcT.position, ws = srcT.lossyScale;
                Quaternion wr = srcT.rotation;
                root.m_parent = parent;
                parent.m_children.Add(root);
                if (hasPosRot) { root.position = pos; root.rotation = rot; }
                else if (worldStays)
                {
                    root.m_lp = parent.InverseTransformPoint(wp);
                    root.m_lr = Transform.Norm(Quaternion.Inverse(parent.rotation) * wr);
                    root.m_ls = Transform.DivScale(ws, parent.lossyScale);
                }
            }
            else if (hasPosRot) { root.m_lp = pos; root.m_lr = Transform.Norm(rot); }
            else { root.m_lp = srcT.position; root.m_lr = srcT.rotation; }

            s_version++;
            RefreshTree(root.m_go);
            return (Object)map[original];
        }

        static Transform CloneNode(Transform srcT, int scene, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var sg = srcT.m_go;
            var g = new GameObject(sg.m_name, scene, srcT.GetType())
            {
                m_activeSelf = sg.m_activeSelf, m_tag = sg.m_tag, m_layer = sg.m_layer, isStatic = sg.isStatic, hideFlags = sg.hideFlags
            };
            var t = g.m_transform;
            t.m_lp = srcT.m_lp; t.m_lr = srcT.m_lr; t.m_ls = srcT.m_ls;
            map[sg] = g;
            map[srcT] = t;
            pairs.Add((srcT, t));
            for (int i = 1; i < sg.m_components.Count; i++)
            {
                var sc = sg.m_components[i];
                if (sc.m_destroyed) continue;
                var c = (Component)NewInstance(sc.GetType());
                c.m_go = g;
                c.hideFlags = sc.hideFlags;
                if (sc is Behaviour sb) ((Behaviour)c).m_enabled = sb.m_enabled;
                g.m_components.Add(c);
                map[sc] = c;
                pairs.Add((sc, c));
                if (c is MonoBehaviour mb) { mb.m_msgs = Messages.For(c.GetType()); if (scene != PrefabScene) s_behaviours.Add(mb); }
            }
            foreach (var ch in srcT.m_children)
            {
                if (ch.m_go.m_destroyed) continue;
                var ct = CloneNode(ch, scene, map, pairs);
                ct.m_parent = t;
                t.m_children.Add(ct);
            }
            return t;
        }

        static Object CloneAsset(Object original)
        {
            var n = (Object)NewInstance(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = n };
            CopyFields(original, n, map, 0);
            n.m_name = original.m_name + "(Clone)";
            n.hideFlags = original.hideFlags;
            if (n is ScriptableObject so) AwakeScriptable(so);
            return n;
        }

        static readonly Dictionary<Type, bool> s_hasCtor = new Dictionary<Type, bool>();
        internal static object NewInstance(Type t)
        {
            if (!s_hasCtor.TryGetValue(t, out var has))
                s_hasCtor[t] = has = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            if (has) return Activator.CreateInstance(t, true);
            var o = RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo) uo.m_id = Object.NewId();
            return o;
        }

        static bool IsCore(Type k) => k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour)
            || k == typeof(Transform) || k == typeof(GameObject) || k == typeof(ScriptableObject);
        static bool IsStubs(Type t) => t.Assembly == s_stubs;
        static bool IsSystem(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal));
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsUnityEvent(Type t)
        {
            for (var k = t; k != null; k = k.BaseType) if (k.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !IsSystem(t)
            && ((t.Attributes & TypeAttributes.Serializable) != 0 || IsUnityEvent(t));

        // What Unity's serializer keeps in a field of a game script.
        static bool IsSerializableType(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (IsList(t)) return allowCollections && IsSerializableType(t.GetGenericArguments()[0], false);
            if (IsSystem(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsValueType) return IsStubs(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
            return IsSerializableClass(t);
        }

        static readonly Dictionary<Type, bool> s_direct = new Dictionary<Type, bool>();
        // A value that can be assigned as is: no references inside.
        static bool IsDirect(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (s_direct.TryGetValue(t, out var r)) return r;
            s_direct[t] = true;
            r = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsDirect(f.FieldType)) { r = false; break; }
            return s_direct[t] = r;
        }

        sealed class FieldCopy { public FieldInfo f; public bool direct; }
        static readonly Dictionary<Type, FieldCopy[]> s_copyPlans = new Dictionary<Type, FieldCopy[]>();
        static FieldCopy[] CopyPlan(Type t)
        {
            if (s_copyPlans.TryGetValue(t, out var r)) return r;
            var l = new List<FieldCopy>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType) && !IsCore(k); k = k.BaseType)
            {
                bool stub = IsStubs(k);
                foreach (var f in k.GetFields(DeclaredFields))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    // Fields of stub-assembly types are all copied, private and readonly ones too,
                    // unless marked NonSerialized or const; fields of game-script types follow
                    // Unity's rule: public or [SerializeField], not readonly, of a type Unity
                    // serializes.
                    if (!stub && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !IsSerializableType(f.FieldType, true))) continue;
                    l.Add(new FieldCopy { f = f, direct = IsDirect(f.FieldType) });
                }
            }
            return s_copyPlans[t] = l.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var p in CopyPlan(src.GetType()))
            {
                var v = p.f.GetValue(src);
                p.f.SetValue(dst, p.direct ? v : CopyValue(v, map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is Array a)
            {
                var et = t.GetElementType();
                // Arrays of more than one dimension, which Unity does not serialize, are cloned
                // shallowly here; only stub-assembly fields let them through CopyPlan.
                if (a.Rank != 1 || IsDirect(et)) return a.Clone();
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (IsList(t))
            {
                if (IsDirect(t.GetGenericArguments()[0])) return Activator.CreateInstance(t, v);
                var src = (IList)v;
                var n = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (t.IsValueType)
            {
                if (IsDirect(t)) return v;
                var boxed = Activator.CreateInstance(t);
                CopyFields(v, boxed, map, depth + 1);
                return boxed;
            }
            if (depth < 10 && IsSerializableClass(t))
            {
                var n = NewInstance(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        const int DArray = 0, DList = 1, DString = 2, DClass = 3, DStruct = 4;
        sealed class FieldDefault { public FieldInfo f; public int kind; }
        static readonly Dictionary<Type, FieldDefault[]> s_defaultPlans = new Dictionary<Type, FieldDefault[]>();
        static FieldDefault[] DefaultPlan(Type t)
        {
            if (s_defaultPlans.TryGetValue(t, out var r)) return r;
            var l = new List<FieldDefault>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType) && !IsCore(k); k = k.BaseType)
            {
                if (IsStubs(k)) continue;
                foreach (var f in k.GetFields(DeclaredFields))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = f.FieldType;
                    if (!IsSerializableType(ft, true)) continue;
                    int kind = ft.IsArray ? DArray : IsList(ft) ? DList : ft == typeof(string) ? DString
                        : ft.IsClass && !typeof(Object).IsAssignableFrom(ft) ? DClass
                        : ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && !IsStubs(ft) ? DStruct : -1;
                    if (kind == DClass && IsStubs(ft) && ft.GetConstructor(Type.EmptyTypes) == null) kind = -1;
                    if (kind >= 0) l.Add(new FieldDefault { f = f, kind = kind });
                }
            }
            return s_defaultPlans[t] = l.ToArray();
        }

        // Unity's serialization defaults for a new script instance: arrays and lists empty, strings "", [Serializable] classes created.
        static void ApplyDefaults(object o, int depth)
        {
            foreach (var d in DefaultPlan(o.GetType()))
            {
                var v = d.f.GetValue(o);
                switch (d.kind)
                {
                    case DArray: if (v == null) d.f.SetValue(o, Array.CreateInstance(d.f.FieldType.GetElementType(), 0)); break;
                    case DList: if (v == null) d.f.SetValue(o, Activator.CreateInstance(d.f.FieldType)); break;
                    case DString: if (v == null) d.f.SetValue(o, ""); break;
                    case DClass:
                        if (depth >= 7) break;
                        if (v == null)
                        {
                            try { v = NewInstance(d.f.FieldType); } catch (Exception) { break; }
                            d.f.SetValue(o, v);
                        }
                        if (!IsStubs(v.GetType())) ApplyDefaults(v, depth + 1);
                        break;
                    case DStruct:
                        if (depth >= 7) break;
                        ApplyDefaults(v, depth + 1);
                        d.f.SetValue(o, v);
                        break;
                }
            }
        }
    }
}
