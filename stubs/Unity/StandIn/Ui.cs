// The stand-in's own UI driver (not Unity's), for the host and the tests: find active objects by name or path tail
// ("InputNicknameView/okButton"; "X" also matches a copy named "X(Clone)"; of several, the one drawn last = topmost, or
// with "#N" the N-th in drawing order: "ProductItemView/button#2"),
// act on them as a user would (a click on a Button that is not interactable does nothing, as in Unity), and list the screen
// and the sprites drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Ui
    {
        public static List<GameObject> FindAll(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n))
                return FindAll(path.Substring(0, hash)).Skip(n - 1).Take(1).ToList();
            string[] names = path.Trim('/').Split('/');
            return Runtime.ActiveObjects().Where(go => go.PathEndsWith(names, true)).ToList();
        }

        public static GameObject Find(string path) { return FindAll(path).LastOrDefault(); }

        // The topmost match that has a T.
        public static T Find<T>(string path) where T : Component
        {
            return FindAll(path).Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
        }

        // Returns whether the Button was there and interactable (and so clicked).
        public static bool Click(string path)
        {
            Button button = Find<Button>(path);
            if (button == null || !button.IsInteractable())
                return false;
            Guard(() => button.onClick.Invoke());
            return true;
        }

        // Sets InputField.text (raising onValueChanged when it changes).
        public static bool Type(string path, string text)
        {
            InputField field = Find<InputField>(path);
            if (field == null || !field.IsInteractable())
                return false;
            Guard(() => field.text = text);
            return true;
        }

        public static bool Toggle(string path)
        {
            Toggle toggle = Find<Toggle>(path);
            if (toggle == null || !toggle.IsInteractable())
                return false;
            Guard(() => toggle.isOn = !toggle.isOn);
            return true;
        }

        // Mouse down / up at the object's world position (board input); the edge lasts the next frame.
        public static bool Press(string path) { return Pointer(path, true); }
        public static bool Release(string path) { return Pointer(path, false); }

        // A key released during the next frame, by KeyCode name ("Escape").
        public static void Key(string keyName) { Input.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), keyName, true)); }

        // What is on screen: open windows and pages, active texts, input fields, toggles, interactable buttons, audible audio.
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder("scene " + Scenes.active + "\n");
            foreach (GameObject go in Runtime.ActiveObjects())
            {
                string label = Label(go);
                foreach (Component c in go.components)
                {
                    if (c.destroyed || (c is Behaviour b && !b.enabled))
                        continue;
                    if (c is MonoBehaviour && (IsA(c.GetType(), "Window") || IsA(c.GetType(), "Page")))
                        sb.Append(IsA(c.GetType(), "Window") ? "window " : "page ").Append(label).Append('\n');
                    else if (c is Text text && text.text.Length > 0)
                        sb.Append("text ").Append(label).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
                    else if (c is InputField input && input.interactable)
                        sb.Append("input ").Append(label).Append(": ").Append(input.text).Append('\n');
                    else if (c is Toggle toggle && toggle.interactable)
                        sb.Append("toggle ").Append(label).Append(toggle.isOn ? ": on" : ": off").Append('\n');
                    else if (c is Button button && button.interactable)
                        sb.Append("button ").Append(label).Append('\n');
                    else if (c is AudioSource audio && !audio.mute)
                        foreach (AudioClip clip in audio.Playing())
                            sb.Append("audio ").Append(label).Append(": ").Append(clip.name).Append('\n');
                }
            }
            return sb.ToString();
        }

        // What is drawn: every enabled SpriteRenderer of an active object that has a sprite, as
        // "sprite <label> (x, y): <sprite name>", by world position (y, then x; rounded to 0.1).
        public static string Sprites()
        {
            StringBuilder sb = new StringBuilder();
            var drawn = Runtime.ActiveObjects().SelectMany(go => go.components.OfType<SpriteRenderer>())
                .Where(r => !r.destroyed && r.enabled && r.sprite != null)
                .Select(r => (r, x: Math.Round(r.transform.position.x, 1), y: Math.Round(r.transform.position.y, 1)));
            foreach (var (r, x, y) in drawn.OrderBy(d => d.y).ThenBy(d => d.x))
                sb.Append("sprite ").Append(Label(r.gameObject)).Append(FormattableString.Invariant($" ({x}, {y}): ")).Append(r.sprite.name).Append('\n');
            return sb.ToString();
        }

        private static string Label(GameObject go)
        {
            string name = go.name.Replace("(Clone)", "");
            Transform parent = go.transform.parent;
            return parent == null ? name : parent.gameObject.name.Replace("(Clone)", "") + "/" + name;
        }

        private static bool IsA(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Name == name)
                    return true;
            return false;
        }

        private static bool Pointer(string path, bool pressed)
        {
            GameObject go = Find(path);
            if (go == null)
                return false;
            Input.SetMouse(go.transform.position, pressed);
            return true;
        }

        // Exceptions in listeners are logged, as Unity's event system does.
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
