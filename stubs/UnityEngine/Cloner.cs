// Stand-in for Unity's engine types: what Object.Instantiate does. It copies a hierarchy (or a single
// object) with its serialized fields and points references inside the copy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var pairs = new List<(Component from, Component to)>();
                GameObject root = CloneTree(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
                foreach (var (from, to) in pairs) PlayerLoop.Register(to);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                PlayerLoop.ActiveChanged(root, false);
                return map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, false) { active = source.active };
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            if (from is RectTransform rf)
            {
                var rt = new RectTransform
                {
                    anchoredPosition = rf.anchoredPosition, anchorMin = rf.anchorMin, anchorMax = rf.anchorMax,
                    sizeDelta = rf.sizeDelta, pivot = rf.pivot
                };
                to.ReplaceWith(rt);
                to = rt;
            }
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.children)
            {
                Transform t = CloneTree(child.gameObject, map, pairs).transform;
                t.parentTransform = to;
                to.children.Add(t);
            }
            return go;
        }

        // Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized].
        // The engine's own classes here keep their state in plain fields, so all of theirs count.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value = f.GetValue(from);
                if (Copyable(f.FieldType)) f.SetValue(to, CopyValue(value, map));
            }
        }

        static bool Copyable(Type type) =>
            !type.IsClass || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
            || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || PlainSerializable(type);

        // A [Serializable] class of the game's (or the stand-in's) own.
        static bool PlainSerializable(Type type) =>
            type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a [Serializable] class stays null in the copy here; Unity's
                // serializer fills such a field with a new instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            // A struct is returned as it stands, so any Object references inside it still point at
            // the original's objects; Unity's Instantiate remaps references inside serialized
            // structs into the copy.
            if (!type.IsClass || !PlainSerializable(type)) return value;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
