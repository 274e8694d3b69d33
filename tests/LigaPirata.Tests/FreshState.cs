// Test helper: each test starts on a fresh engine stand-in and a fresh PlayerPrefs folder; server bodies are read from JSON
// as Request.GetResponse<T> reads them (Newtonsoft); FreshSingletons starts the game's plain singletons again.
using System;
using System.IO;
using System.Reflection;
using Lanvedex;
using Newtonsoft.Json;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LigaPirata.Tests
{
    public abstract class FreshState : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "LigaPirataTests", Guid.NewGuid().ToString("N"));

        protected FreshState()
        {
            Engine.Reset();
            Paths.PersistentDataPath = folder;
        }

        public void Dispose()
        {
            Engine.Reset();
            Paths.PersistentDataPath = null;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        protected static T Body<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }

        // A new program: the game's plain singletons (not MonoBehaviours) start again.
        protected static void FreshSingletons()
        {
            foreach (var type in new[] { typeof(Singleton<DataManager>), typeof(Singleton<Localization>), typeof(Singleton<SocialHandler>) })
                type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
