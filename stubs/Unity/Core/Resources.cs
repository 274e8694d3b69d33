// Stand-in of Unity's Resources: src/Assets/Resources/<path>.json is a prefab (kept as an inactive template, its scripts
// never run; Instantiate makes live copies) or an asset; with no file a Sprite/Texture/AudioClip/TextAsset is a blank
// placeholder named after the path and a ScriptableObject a default instance. Loaded assets are cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        internal static Object Load(string path, Type type)
        {
            string file = Path.Combine(Engine.AssetsPath, "Resources", path + ".json");
            string name = Path.GetFileName(path);
            Object asset;
            if (File.Exists(file))
            {
                if (!cache.TryGetValue(path, out asset))
                    cache[path] = asset = AssetLoader.FromJson(JToken.Parse(File.ReadAllText(file)), type, name);
                if (asset is GameObject go && type != typeof(GameObject) && type != typeof(Object))
                    return go.GetComponent(type);
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            string key = path + "|" + type.FullName;
            if (!cache.TryGetValue(key, out asset))
                cache[key] = asset = Loader.Placeholder(type, name);
            return asset;
        }

        // Every asset of type T in the folder and its subfolders (files in path order).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string root = Path.Combine(Engine.AssetsPath, "Resources");
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir))
                return new T[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(root, f).Replace('\\', '/'))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(f.Substring(0, f.Length - 5), typeof(T)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        internal static void Clear() { cache.Clear(); }
    }
}
