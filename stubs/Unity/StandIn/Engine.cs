// The stand-in's own driver API (not Unity's): what the host and the tests call to run the engine stand-in.
// One frame = scene load if asked, Start, Update, coroutines, animators, end-of-frame destroys (see Core/Runtime.cs).
using System;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static string assetsPath;

        // src/Assets (found by walking up from the program's folder unless set).
        public static string AssetsPath { get { return assetsPath ?? Paths.AssetsPath; } set { assetsPath = value; } }

        // Time.deltaTime of every frame (simulated seconds).
        public static float DeltaTime { get { return Runtime.deltaTime; } set { Runtime.deltaTime = value; } }

        public static int Frame { get { return Runtime.frame; } }

        // Name of the loaded scene.
        public static string Scene { get { return Scenes.active; } }

        // Destroys every object (DontDestroyOnLoad too) and clears the engine's state: scenes, time (and DeltaTime), input, caches.
        public static void Reset()
        {
            AssetBundle.UnloadAllAssetBundles(true);
            Runtime.Clear();
            Scenes.Clear();
            Input.Clear();
            Resources.Clear();
            Animator.Clear();
            EventSystem.current = null;
            Runtime.deltaTime = 1f / 30f;
        }

        // Loads the scene of this build index now (the first scene: 0).
        public static void LoadScene(int buildIndex) { Scenes.LoadNow(Scenes.NameOf(buildIndex)); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Runtime.Frame();
        }

        // Runs frames until the condition holds (checked before each), at most maxFrames; sleeps ~1 ms between frames so
        // HTTP in flight can answer. Returns whether it held.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Runtime.Frame();
                Thread.Sleep(1);
            }
            return condition();
        }

        // The mouse (or touch) at a screen (= world) position, pressed or not; the Down/Up edge lasts the next frame.
        public static void SetMouse(Vector3 position, bool pressed) { Input.SetMouse(position, pressed); }

        // OnApplicationPause(paused) to every active script.
        public static void ApplicationPause(bool paused) { Runtime.ApplicationPause(paused); }
    }
}
