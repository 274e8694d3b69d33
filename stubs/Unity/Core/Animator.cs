// Stand-in of Unity's Animator: plays no art. Play of a state looks it up in src/Assets/AnimationEvents.json
// ({"State":[{"component":"Window","time":0.3,"method":"OnEndShowAnimation"}]}) and, as the state's time goes on (each
// frame by Time.deltaTime, or by Update(dt)), calls each listed method on the components of this object that are (or
// derive from) the named type and have the method, like Unity's animation events. A new Play drops the pending events.
// Time only goes on while the Animator is enabled and its object active.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static JObject events;

        [NonSerialized] private readonly List<(float time, string component, string method)> pending = new List<(float, string, string)>();
        [NonSerialized] private float stateTime;
        [NonSerialized] private int playCount;

        // FNV-1a of the name; the name is kept to look the state up.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char ch in name)
                hash = (hash ^ ch) * 16777619;
            lock (names)
                names[(int)hash] = name;
            return (int)hash;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string state;
            lock (names)
                names.TryGetValue(stateNameHash, out state);
            playCount++;
            pending.Clear();
            stateTime = 0f;
            if (!(Events()[state ?? ""] is JArray list))
                return;
            foreach (JObject e in list.Cast<JObject>().OrderBy(e => (float?)e["time"] ?? 0f))
                pending.Add(((float?)e["time"] ?? 0f, (string)e["component"], (string)e["method"]));
        }

        public void Update(float deltaTime) { Advance(deltaTime); }

        internal void Advance(float deltaTime)
        {
            if (!enabled || destroyed || !gameObject.activeInHierarchy)
                return;
            stateTime += deltaTime;
            int play = playCount;
            while (pending.Count > 0 && pending[0].time <= stateTime + 1e-5f && play == playCount && enabled && gameObject.activeInHierarchy)
            {
                (float _, string component, string method) = pending[0];
                pending.RemoveAt(0);
                foreach (Component c in gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && (component == null || IsA(c.GetType(), component)))
                        Runtime.Send(mb, method);
            }
        }

        private static bool IsA(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name)
                    return true;
            return false;
        }

        private static JObject Events()
        {
            if (events == null)
            {
                string file = Path.Combine(Engine.AssetsPath, "AnimationEvents.json");
                events = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            }
            return events;
        }

        internal static void Clear() { events = null; }
    }
}
