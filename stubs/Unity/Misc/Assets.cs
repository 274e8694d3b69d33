// Stand-in of Unity's Shader ids, Material, Gradient, AnimationCurve and IMGUI labels (state only; nothing is drawn).
// Gradient, AnimationCurve and GUIStyle are [Serializable] so that, as in Unity, an object built from a file always has them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Shader
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // One id per property name, stable for the run.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                    ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
    }

    [Serializable]
    public class Gradient { }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        // Linear between keys, held at the ends; a curve without keys is the straight line 0..1.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return Mathf.Clamp01(time);
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public class GUIStyle { }

    public static class GUILayout
    {
        // IMGUI is not drawn here.
        public static void Label(string text, GUIStyle style) { }
    }
}
