// Stand-in for Unity's Object.Instantiate: clones a GameObject tree with its components and serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool noParent)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // This stub can clone only GameObjects and components, while Unity's Instantiate also
            // copies other objects such as ScriptableObjects and materials.
            if (srcGo == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);

            var src = srcGo.transform;
            var ct = clone.transform;
            if (noParent || parent == null)
            {
                Scene.roots.Add(clone);
                ct.m_LocalPosition = src.position;
            }
            else
            {
                ct._parent = parent;
                parent.children.Add(ct);
                if (worldPositionStays)
                {
                    ct.position = src.position;
                    var ps = parent.lossyScale; var ls = src.lossyScale;
                    ct.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ls.x / ps.x, ps.y == 0 ? 0 : ls.y / ps.y, ps.z == 0 ? 0 : ls.z / ps.z);
                }
            }
            Scene.HierarchyChanged(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false) { _active = src._active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform._parent = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Unity's serialization rule: public or [SerializeField] instance fields, not readonly, not [NonSerialized].</summary>
        internal static bool Serialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                if (TryCopy(f.GetValue(src), f.FieldType, map, out var v)) f.SetValue(dst, v);
        }

        static bool Simple(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);

        static object Remap(object v, Dictionary<Object, Object> map)
            => v is Object o && map.TryGetValue(o, out var c) ? c : v;

        static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = null;
            if (Simple(type)) { result = Remap(v, map); return true; }
            if (v == null) return false;
            if (v is UnityEventBase ev)
            {
                var ne = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
                foreach (var p in ev.persistentCalls) ne.AddPersistent((Object)Remap(p.target, map), p.method);
                result = ne;
                return true;
            }
            if (type.IsArray && Simple(type.GetElementType()))
            {
                var a = (Array)v;
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                result = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Simple(type.GetGenericArguments()[0]))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(Remap(e, map));
                result = nl;
                return true;
            }
            // In this stub, fields holding [Serializable] classes, or arrays and lists of them,
            // keep the value the clone's constructor gave them, while Unity copies them by value.
            return false;
        }
    }
}
