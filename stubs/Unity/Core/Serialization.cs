// Stand-in of Unity's serialization as Instantiate uses it: which fields are serialized (public or [SerializeField],
// not static/readonly/[NonSerialized]/delegates; of the stand-in's own engine types every field not [NonSerialized]),
// their Unity defaults ("" strings, empty arrays/lists, new UnityEvents and [Serializable] classes), and the deep copy
// of an object tree where references into the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly object skip = new object();

        internal static bool IsEngineType(Type type) { return type.Assembly == typeof(Object).Assembly; }

        // Fields Unity would serialize (engine: every field not [NonSerialized]), this type and its bases.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out FieldInfo[] fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                                && (IsEngineType(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))))
                                list.Add(f);
                    cache[type] = fields = list.ToArray();
                }
                return fields;
            }
        }

        // Fields a scene/prefab file may fill or that get auto-wired: public or [SerializeField].
        internal static IEnumerable<FieldInfo> InspectorFields(Type type)
        {
            return Fields(type).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        private static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in InspectorFields(target.GetType()))
            {
                object current = f.GetValue(target);
                Type t = f.FieldType;
                if (current != null)
                {
                    if (IsPlainSerializable(t))
                        FillDefaults(current, depth + 1);
                }
                else if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (IsPlainSerializable(t))
                {
                    object value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                object value = Copy(f.GetValue(source), IsEngineType(f.DeclaringType), map, depth);
                if (value != skip)
                    f.SetValue(target, value);
            }
        }

        private static object Copy(object value, bool engine, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object obj)
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            Type t = value.GetType();
            if (t.IsValueType || value is string)
                return value;
            if (value is UnityEventBase)
                return Activator.CreateInstance(t);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = Copy(array.GetValue(i), engine, map, depth + 1);
                    copy.SetValue(item == skip ? null : item, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object element in (IList)value)
                {
                    object item = Copy(element, engine, map, depth + 1);
                    copy.Add(item == skip ? null : item);
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 8)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return engine ? value : skip;
        }
    }

    // Instantiate: a deep copy of the object tree (or of a ScriptableObject); the copy goes live at once.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
                Serialization.CopyFields(from, to, map);
            root.name = source.name + "(Clone)";
            if (parent != null)
                root.transform.Attach(parent);
            else
                root.transform.position = source.transform.position;
            if (parent == null || !parent.gameObject.limbo)
                Runtime.GoLive(new[] { root });
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform, true);
            go.m_Active = source.m_Active;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            if (parent != null)
                go.transform.Attach(parent);
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                    continue;
                Component copy = c is Transform ? go.transform : go.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }
    }
}
