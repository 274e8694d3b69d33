// Stand-in of Unity's SceneManager: loading a scene (at the start of the next frame) destroys every root object not
// marked DontDestroyOnLoad and builds src/Assets/Scenes/<Name>.json; build indexes follow src/Assets/Scenes/scenes.txt.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Scenes.Request(Scenes.NameOf(sceneBuildIndex)); }
        public static Scene GetActiveScene() { return new Scene(Scenes.active, Scenes.BuildList().IndexOf(Scenes.active)); }
    }
}

namespace UnityEngine
{
    internal static class Scenes
    {
        internal static string active;
        private static string pending;
        private static AsyncOperation pendingOperation;

        internal static List<string> BuildList()
        {
            string file = Path.Combine(Engine.AssetsPath, "Scenes", "scenes.txt");
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToList() : new List<string>();
        }

        internal static string NameOf(int buildIndex)
        {
            List<string> list = BuildList();
            return buildIndex >= 0 && buildIndex < list.Count ? list[buildIndex] : "#" + buildIndex;
        }

        internal static AsyncOperation Request(string name)
        {
            if (pendingOperation != null)
                pendingOperation.done = true;
            pending = name;
            return pendingOperation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string name = pending;
            AsyncOperation operation = pendingOperation;
            pending = null;
            pendingOperation = null;
            LoadNow(name);
            operation.done = true;
        }

        internal static void LoadNow(string name)
        {
            foreach (GameObject root in Runtime.roots.ToArray())
                if (!root.dontDestroyOnLoad)
                    Runtime.DestroyNow(root);
            active = name;
            string file = Path.Combine(Engine.AssetsPath, "Scenes", name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file);
                return;
            }
            Runtime.GoLive(Loader.BuildScene(file));
        }

        internal static void Clear()
        {
            active = pending = null;
            pendingOperation = null;
        }
    }
}
