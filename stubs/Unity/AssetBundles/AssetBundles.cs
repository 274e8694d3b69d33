// Stand-in of Unity's asset bundles: UnityWebRequestAssetBundle downloads the plain JSON bundle format the game server
// stand-in serves ({"name":..,"assets":{..}}; the manifest bundle {"bundles":{name: hash}}); assets are decoded by
// UnityEngine.StandIn.AssetLoader when loaded, a missing one is a blank placeholder of the requested type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Hash128
    {
        private readonly ulong u64_0;
        private readonly ulong u64_1;

        public Hash128(ulong u64_0, ulong u64_1) { this.u64_0 = u64_0; this.u64_1 = u64_1; }

        // Up to 32 hex digits (shorter strings are padded with zeros on the right).
        public static Hash128 Parse(string hashString)
        {
            string hex = new string((hashString ?? "").TakeWhile(Uri.IsHexDigit).Take(32).ToArray()).PadRight(32, '0');
            return new Hash128(ulong.Parse(hex.Substring(0, 16), NumberStyles.HexNumber), ulong.Parse(hex.Substring(16), NumberStyles.HexNumber));
        }
    }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        private readonly JObject json;
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal AssetBundle(JObject json, string fallbackName)
        {
            this.json = json;
            name = (string)json["name"] ?? fallbackName;
            loaded.Add(this);
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name.ToLowerInvariant();
            if (!assets.TryGetValue(key, out Object asset))
            {
                if (type == typeof(AssetBundleManifest))
                    asset = json["bundles"] is JObject bundles ? new AssetBundleManifest(bundles) { name = name } : null;
                else
                    asset = AssetLoader.FromJson((json["assets"] as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase), type, name);
                assets[key] = asset;
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object asset in assets.Values)
                    if (asset != null)
                        Destroy(asset);
            assets.Clear();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in loaded.ToArray())
                bundle.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();

        internal AssetBundleManifest(JObject bundles)
        {
            foreach (KeyValuePair<string, JToken> bundle in bundles)
                hashes[bundle.Key] = Hash128.Parse((string)bundle.Value);
        }

        public string[] GetAllAssetBundles() { return hashes.Keys.ToArray(); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return hashes.TryGetValue(assetBundleName, out Hash128 hash) ? hash : default(Hash128);
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        // Bundles are not cached here: hash, version and crc are accepted as Unity takes them, and the bundle is always downloaded.
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return Create(uri, crc); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0) { return Create(uri, crc); }

        private static UnityWebRequest Create(string uri, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string url;
        private AssetBundle bundle;

        public DownloadHandlerAssetBundle(string url, uint crc) { this.url = url; }

        // Made on first use (on the game's thread); null when the download is not a bundle.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && data != null)
                {
                    try
                    {
                        bundle = new AssetBundle(JObject.Parse(text), url.TrimEnd('/').Split('/').Last());
                    }
                    catch (JsonReaderException exception)
                    {
                        Debug.LogError("Failed to decompress data for the AssetBundle '" + url + "': " + exception.Message);
                    }
                }
                return bundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return www.result == UnityWebRequest.Result.Success ? (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle : null;
        }
    }
}
