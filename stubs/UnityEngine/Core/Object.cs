// Stand-in for UnityEngine.Object: names, the destroyed-is-null test, Instantiate, Destroy and the object finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// Gives the short type name, as in "Cube (GameObject)"; Unity gives the full name, as in
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return (name ?? "") + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptAcrossLoads = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }
        public static Object Instantiate(Object original) { return Clone(original, null, true, null, null); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object outside any hierarchy, such as an asset, is copied field by field
                // here, so the copy shares arrays, lists and class instances with the original;
                // Unity copies its serialized data.
                var copy = (Object)original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CopyHierarchy(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) RemapFields((Component)pair.Value, c, map);
            if (parent != null) clone.transform.SetParent(parent, worldStays);
            if (pos.HasValue) clone.transform.position = pos.Value;
            if (rot.HasValue) clone.transform.rotation = rot.Value;
            EngineLoop.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        object MemberwiseCloneObject()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            typeof(Object).GetField("instanceId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, ++nextId);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            foreach (var comp in src.components)
            {
                Component copy;
                if (comp is Transform t)
                {
                    copy = go.transform;
                    if (comp is RectTransform && !(go.transform is RectTransform)) copy = go.ReplaceTransformWithRect();
                    ((Transform)copy).CopyLocalFrom(t);
                }
                else if (comp.GetType().Assembly == typeof(Object).Assembly)
                {
                    copy = (Component)comp.MemberwiseCloneObject();
                    copy.ResetForClone(go);
                    go.components.Add(copy);
                }
                else
                {
                    // A game component starts fresh, as Unity builds it; its serialized fields are copied below.
                    copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                    copy.Attach(go);
                    copy.name = comp.name;
                    if (comp is Behaviour b && !b.enabled) ((Behaviour)copy).enabled = false;
                    go.components.Add(copy);
                }
                map[comp] = copy;
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static void RemapFields(Component target, Component original, Dictionary<object, object> map)
        {
            if (target is Transform) return;
            Type type = original.GetType();
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine) f.SetValue(target, CopyValue(f.GetValue(target), map, false));
                    else if (Serialized(f)) f.SetValue(target, CopyValue(f.GetValue(original), map, true));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        /// <summary>Copies a serialized value as Unity does: objects of the copied hierarchy map to their copies,
        /// other engine objects stay shared, arrays, lists and [Serializable] classes are copied deeply.</summary>
        static object CopyValue(object v, Dictionary<object, object> map, bool deep)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object || v is string || v.GetType().IsValueType) return v;
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, deep), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map, deep));
                return copy;
            }
            if (!deep || !v.GetType().IsSerializable) return v;
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(clone, CopyValue(f.GetValue(v), map, true));
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.gameObjects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
