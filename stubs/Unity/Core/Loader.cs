// Stand-in of Unity's scene/prefab/asset deserialization from the plain JSON files under src/Assets (format: stubs/Unity/FORMAT.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class AssetLoader
    {
        // json: the asset's JSON (a TextAsset {"text":"..."} or a string; a ScriptableObject {"type":..,"fields":{..}}; a prefab
        // OBJECT); null json = the asset is missing: a blank placeholder of 'type' named 'name' (null for objects).
        public static Object FromJson(JToken json, Type type, string name)
        {
            if (json == null || json.Type == JTokenType.Null)
                return Loader.Placeholder(type, name);
            if (typeof(TextAsset).IsAssignableFrom(type))
                return new TextAsset { name = name, text = json is JValue ? (string)json : (string)json["text"] ?? "" };
            JObject o = (JObject)json;
            if (o["type"] != null && o["components"] == null && o["children"] == null)
            {
                Type t = Loader.FindType((string)o["type"]) ?? type;
                Object asset = t.IsSubclassOf(typeof(ScriptableObject)) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                if (o["fields"] is JObject fields)
                    new Loader().SetFields(asset, fields, null, new HashSet<string>());
                Serialization.FillDefaults(asset);
                return asset;
            }
            GameObject root = new Loader().Build(new[] { o })[0];
            if (o["name"] == null)
                root.name = name;
            return root;
        }
    }
}

namespace UnityEngine
{
    internal class Loader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private static bool assembliesLoaded;

        private readonly List<GameObject> tops = new List<GameObject>();
        private readonly List<(Component, JObject)> pending = new List<(Component, JObject)>();
        private readonly List<Component> made = new List<Component>();
        private readonly Dictionary<Component, HashSet<string>> setNames = new Dictionary<Component, HashSet<string>>();

        internal Loader() { }

        // Builds the file's top-level objects in limbo (nothing runs until Runtime.GoLive).
        internal List<GameObject> Build(IEnumerable<JObject> objects)
        {
            foreach (JObject o in objects)
                tops.Add(MakeObject(o, null));
            foreach ((Component c, JObject fields) in pending)
                SetFields(c, fields, c.gameObject, setNames[c]);
            foreach (Component c in made)
            {
                AutoWire(c, setNames[c], new HashSet<Type> { c.GetType() });
                Serialization.FillDefaults(c);
            }
            return tops;
        }

        internal static List<GameObject> BuildScene(string file)
        {
            JObject json = JObject.Parse(File.ReadAllText(file));
            return new Loader().Build(((JArray)json["objects"] ?? new JArray()).Cast<JObject>());
        }

        private GameObject MakeObject(JObject o, Transform parent)
        {
            GameObject go = new GameObject((string)o["name"] ?? "GameObject", true, true);
            RectTransform rt = (RectTransform)go.transform;
            go.m_Active = (bool?)o["active"] ?? true;
            go.tag = (string)o["tag"] ?? go.tag;
            go.layer = (int?)o["layer"] ?? 0;
            if (o["localPosition"] != null)
                rt.localPosition = (Vector3)Convert(o["localPosition"], typeof(Vector3), go);
            if (o["anchoredPosition"] != null)
                rt.anchoredPosition = (Vector2)Convert(o["anchoredPosition"], typeof(Vector2), go);
            if (o["sizeDelta"] != null)
                rt.sizeDelta = (Vector2)Convert(o["sizeDelta"], typeof(Vector2), go);
            if (parent != null)
                go.transform.Attach(parent);
            foreach (JToken entry in (JArray)o["components"] ?? new JArray())
            {
                JObject c = entry is JObject obj ? obj : new JObject { ["type"] = entry };
                Type type = FindType((string)c["type"]);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("Unknown component type '" + c["type"] + "' on " + go.name);
                    continue;
                }
                Component comp = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                if (comp is Behaviour b && c["enabled"] != null)
                    b.enabled = (bool)c["enabled"];
                made.Add(comp);
                setNames[comp] = new HashSet<string>();
                if (c["fields"] is JObject fields)
                    pending.Add((comp, fields));
            }
            GiveImage(go);
            foreach (JToken child in (JArray)o["children"] ?? new JArray())
                MakeObject((JObject)child, go.transform);
            return go;
        }

        // A Selectable's target graphic, as Unity's UI menu makes buttons.
        private static void GiveImage(GameObject go)
        {
            Selectable s = go.GetComponent<Selectable>();
            if (s != null && s.image == null)
                s.image = go.GetComponent<Image>() ?? (Image)go.AddComponent(typeof(Image));
        }

        internal void SetFields(object target, JObject fields, GameObject holder, HashSet<string> names)
        {
            foreach (KeyValuePair<string, JToken> pair in fields)
            {
                names.Add(pair.Key);
                FieldInfo f = FindField(target.GetType(), pair.Key);
                PropertyInfo p = f == null ? target.GetType().GetProperty(pair.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                if (f != null)
                    f.SetValue(target, Convert(pair.Value, f.FieldType, holder, f.GetValue(target)));
                else if (p != null && p.CanWrite)
                    p.SetValue(target, Convert(pair.Value, p.PropertyType, holder, p.CanRead ? p.GetValue(target) : null));
                else
                    Debug.LogWarning("No field '" + pair.Key + "' in " + target.GetType().FullName);
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        private object Convert(JToken v, Type t, GameObject holder, object existing = null)
        {
            if (v.Type == JTokenType.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t))
                return Reference((string)v, t, holder);
            if (t.IsEnum)
                return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                JArray items = (JArray)v;
                IList list = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Convert(items[i], element, holder);
                    if (t.IsArray)
                        list[i] = item;
                    else
                        list.Add(item);
                }
                return list;
            }
            if (t == typeof(string) || t.IsPrimitive || t == typeof(decimal))
                return v.ToObject(t);
            if (v is JArray numbers && t.IsValueType)
            {
                object value = Activator.CreateInstance(t);
                FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken).ToArray();
                for (int i = 0; i < numbers.Count && i < fields.Length; i++)
                    fields[i].SetValue(value, numbers[i].ToObject(fields[i].FieldType));
                return value;
            }
            if (v is JObject obj)
            {
                object value = existing ?? (t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true));
                SetFields(value, obj, holder, new HashSet<string>());
                return value;
            }
            return v.ToObject(t);
        }

        // "#Top/Child", "." / "./Child", "@Resources/Path" → the object, its component of type t, or the asset.
        private Object Reference(string reference, Type t, GameObject holder)
        {
            GameObject go = null;
            if (reference.StartsWith("@"))
            {
                bool isObject = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
                Object asset = Resources.Load(reference.Substring(1), isObject ? typeof(GameObject) : t);
                if (!isObject)
                    return asset;
                go = asset as GameObject;
            }
            else if (reference.StartsWith("#"))
            {
                string[] path = reference.Substring(1).Split('/');
                go = tops.FirstOrDefault(top => top.name == path[0]);
                go = Descend(go, path.Skip(1));
            }
            else if (reference == "." || reference.StartsWith("./"))
                go = Descend(holder, reference.Split('/').Skip(1));
            if (go == null)
            {
                Debug.LogWarning("Reference not found: " + reference);
                return null;
            }
            if (t == typeof(GameObject) || t == typeof(Object))
                return go;
            Component c = go.GetComponent(t);
            if (c == null)
                Debug.LogWarning("No " + t.Name + " on " + reference);
            return c;
        }

        private static GameObject Descend(GameObject go, IEnumerable<string> names)
        {
            foreach (string n in names)
            {
                if (go == null)
                    return null;
                go = go.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == n);
            }
            return go;
        }

        private void AutoWire(Component comp, HashSet<string> names, HashSet<Type> branch)
        {
            foreach (FieldInfo f in Serialization.InspectorFields(comp.GetType()))
            {
                Type ft = f.FieldType;
                if (!(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || (names != null && names.Contains(f.Name))
                    || f.GetValue(comp) as Object != null || typeof(Animator).IsAssignableFrom(ft)
                    || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || branch.Contains(ft))
                    continue;
                GameObject child = new GameObject(f.Name, true, true);
                child.transform.Attach(comp.transform);
                Object value = child;
                if (typeof(Transform).IsAssignableFrom(ft))
                    value = child.transform;
                else if (ft != typeof(GameObject))
                {
                    Component c = child.AddComponent(ft);
                    GiveImage(child);
                    AutoWire(c, null, new HashSet<Type>(branch) { ft });
                    Serialization.FillDefaults(c);
                    value = c;
                }
                f.SetValue(comp, value);
            }
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Object) || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return null;
            Object asset = type.IsSubclassOf(typeof(ScriptableObject)) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            if (asset is Sprite sprite)
                sprite.rect = new Rect(0f, 0f, 100f, 100f);
            return asset;
        }

        // A type by full or short name in the loaded assemblies and those beside the program that use UnityEngine
        // (loaded on first use); a UnityEngine.Object type wins on a short name.
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (types)
            {
                if (!assembliesLoaded)
                {
                    assembliesLoaded = true;
                    foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try
                        {
                            using (PEReader pe = new PEReader(File.OpenRead(dll)))
                            {
                                MetadataReader md = pe.GetMetadataReader();
                                if (md.AssemblyReferences.Any(h => md.GetString(md.GetAssemblyReference(h).Name) == "UnityEngine"))
                                    Assembly.Load(AssemblyName.GetAssemblyName(dll));
                            }
                        }
                        catch (Exception) { }
                }
                if (!types.TryGetValue(name, out Type found))
                    types[name] = found = Search(name);
                return found;
            }
        }

        private static Type Search(string name)
        {
            List<Type> matches = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type exact = a.GetType(name);
                if (exact != null)
                    return exact;
                Type[] all;
                try { all = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                matches.AddRange(all.Where(x => x.Name == name || x.FullName.Replace('+', '.') == name));
            }
            matches = matches.OrderBy(x => typeof(Object).IsAssignableFrom(x) ? 0 : 1).ToList();
            if (matches.Count > 1 && typeof(Object).IsAssignableFrom(matches[1]))
                Debug.LogWarning("Type name '" + name + "' is ambiguous, taking " + matches[0].FullName);
            return matches.FirstOrDefault();
        }
    }
}
