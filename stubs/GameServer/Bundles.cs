// Stand-in of the game server: serves the asset bundles from a folder (default src/Assets/Bundles) in the plain format
// the engine stand-in reads: GET <platform>/<platform> is the manifest {"bundles":{name: md5 hex}}, GET <platform>/<name> a bundle
// {"name":..., "assets":{assetName: {"text":...} | <ScriptableObject JSON>}}. A folder holding files is a bundle (dot files don't count as assets).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class Bundles
    {
        public string Root { get; }

        public Bundles(string root)
        {
            Root = root;
        }

        /// <summary>src/Assets/Bundles, found by walking up from the program's folder.</summary>
        public static string FindDefault()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "src", "Assets", "Bundles");
                if (Directory.Exists(path))
                    return path;
            }
            return null;
        }

        /// <summary>The answer to GET bundles/{path}, or null when there is none.</summary>
        public string Get(string path)
        {
            int slash = path.IndexOf('/');
            if (Root == null || slash <= 0)
                return null;
            var name = path.Substring(slash + 1);
            if (name == path.Substring(0, slash))
                return Manifest();
            return Names().Contains(name) ? Bundle(name) : null;
        }

        private string[] Names()
        {
            if (!Directory.Exists(Root))
                return new string[0];
            return Directory.GetDirectories(Root, "*", SearchOption.AllDirectories)
                .Where(d => Directory.GetFiles(d).Length > 0)
                .Select(d => Path.GetRelativePath(Root, d).Replace('\\', '/'))
                .OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public string Manifest()
        {
            var bundles = new JObject();
            foreach (var name in Names())
                bundles[name] = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Bundle(name)))).ToLowerInvariant();
            return new JObject { ["bundles"] = bundles }.ToString(Formatting.None);
        }

        public string Bundle(string name)
        {
            var assets = new JObject();
            foreach (var file in Directory.GetFiles(Path.Combine(Root, name)).OrderBy(f => f, StringComparer.Ordinal))
            {
                var asset = Path.GetFileNameWithoutExtension(file);
                var ext = Path.GetExtension(file).ToLowerInvariant();
                if (asset.StartsWith(".") || asset == "")
                    continue;
                if (ext == ".txt")
                    assets[asset] = new JObject { ["text"] = File.ReadAllText(file) };
                else if (ext == ".json")
                    assets[asset] = JToken.Parse(File.ReadAllText(file));
            }
            return new JObject { ["name"] = name, ["assets"] = assets }.ToString(Formatting.None);
        }
    }
}
