// Stand-in of Unity's GameObject: name, active state, tag, layer, its Transform and components; Find among active objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        // In limbo: a prefab asset (template) or an object still being built; its scripts do not run.
        internal bool limbo;
        internal bool dontDestroyOnLoad;

        // A new object at the root of the running scene.
        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false)
        {
            Runtime.roots.Add(this);
        }

        internal GameObject(string name, bool rectTransform, bool limbo)
        {
            this.name = name;
            this.limbo = limbo;
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return !limbo && !destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        // Activating calls Awake (once) and OnEnable below it; deactivating calls OnDisable and stops coroutines.
        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (now && !was)
                Runtime.Activate(this);
            else if (was && !now)
                Runtime.Deactivate(this);
        }

        // The first component that is a T (class, base class or interface).
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Adds without running anything while in limbo; on a live active object Awake and OnEnable run at once.
        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rt && !(transform is RectTransform))
            {
                Transform old = transform;
                rt.CopyFrom(old);
                components[0] = rt;
                transform = rt;
                return rt;
            }
            components.Add(c);
            if (!limbo)
            {
                Runtime.Register(c);
                if (c is MonoBehaviour mb && activeInHierarchy)
                    Runtime.Wake(mb);
            }
            return c;
        }

        // By name, or by a path of names ("Canvas/HomePage/AttackButton") ending at the object; active objects only.
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            return Runtime.ActiveObjects().FirstOrDefault(go => go.PathEndsWith(path, false));
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Runtime.ActiveObjects().Where(go => go.tag == tag).ToArray();
        }

        // Whether the names of this object and its parents end with 'path'; 'cloneSuffix' also lets "X(Clone)" match "X".
        internal bool PathEndsWith(string[] path, bool cloneSuffix)
        {
            Transform t = transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null)
                    return false;
                string n = t.gameObject.name;
                if (n != path[i] && !(cloneSuffix && n == path[i] + "(Clone)"))
                    return false;
            }
            return true;
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject go in child.gameObject.Tree())
                    yield return go;
        }
    }
}
