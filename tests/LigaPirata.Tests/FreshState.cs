// Test helper: each test starts as a new program would: a fresh engine stand-in, a fresh PlayerPrefs folder, every static
// field of the game's own types as the program starts (singletons, static events, ObjectPool's pools, flags such as
// ComboBannerWindow.IsShowed and InputHandler.Enabled), UnityEngine.Random seeded alike, and the stand-in's static test
// switches cleared, the language setting English whatever the machine's; server bodies are read from JSON as
// Request.GetResponse<T> reads them (Newtonsoft).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanvedex;
using Newtonsoft.Json;
using StandIn.SignIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LigaPirata.Tests
{
    public abstract class FreshState : IDisposable
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Every static field of the game's own types (a closed generic singleton's through the class deriving from it), with the
        // value it has as the program starts; a readonly one (ObjectPool's pools) is emptied instead.
        private static readonly (FieldInfo Field, object Value)[] gameStatics = typeof(DataManager).Assembly.GetTypes()
            .SelectMany(t => new[] { t, t.BaseType })
            .Where(t => t != null && t.Assembly == typeof(DataManager).Assembly && !t.ContainsGenericParameters && !t.Name.StartsWith("<"))
            .Distinct().SelectMany(t => t.GetFields(Statics)).Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToArray();

        private readonly string folder = Path.Combine(Path.GetTempPath(), "LigaPirataTests", Guid.NewGuid().ToString("N"));

        protected FreshState()
        {
            Engine.Reset();
            Paths.PersistentDataPath = folder;
            PlayerPrefs.SetInt("language", (int)SystemLanguage.English);   // the language as AppSettings reads it, not the machine's
            foreach (var (field, value) in gameStatics)
                if (!field.IsInitOnly)
                    field.SetValue(null, value);
                else if (field.GetValue(null) is IDictionary dictionary)
                    dictionary.Clear();
            UnityEngine.Random.InitState(0);
            typeof(UnityEngine.Purchasing.StandIn.Billing).GetField("paidPurchases", Statics).SetValue(null, 0);
            SignInService.User = null;
            Application.IsQuitRequested = false;
            Application.LastOpenedUrl = null;
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            Paths.PersistentDataPath = null;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        protected static T Body<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }

        // A swap on the board as a finger makes it: press one cell, move onto the other pressed, release.
        protected static void Drag(string from, string to)
        {
            Assert.True(Ui.Press(from));
            Engine.Step();
            Assert.True(Ui.Press(to));
            Engine.Step();
            Ui.Release(to);
            Engine.Step();
        }

        // Runs a coroutine to its end at once (nested ones too), outside the frame loop.
        protected static void Run(IEnumerator coroutine)
        {
            while (coroutine.MoveNext())
                if (coroutine.Current is IEnumerator inner)
                    Run(inner);
        }

        // A new program on the same device (the persistent folder stays): the game's plain singletons start again.
        protected static void Relaunch()
        {
            Engine.Reset();
            foreach (var type in new[] { typeof(Singleton<DataManager>), typeof(Singleton<Localization>), typeof(Singleton<SocialHandler>) })
                type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Engine.LoadScene(0);
        }
    }
}
