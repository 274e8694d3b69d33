// Stand-in of Unity's Object, Component, Behaviour, ScriptableObject and the plain asset types (Sprite, Texture2D,
// TextAsset, AudioClip). A destroyed object compares equal to null, as in Unity.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        private string m_Name;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject go ? go.name : m_Name; }
            set { if (this is Component c && c.gameObject is GameObject go) go.name = value; else m_Name = value; }
        }

        // Destroyed at the end of the current frame (OnDisable/OnDestroy first), as in Unity.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed)
                Runtime.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        // The first component of type T on an active object (scene hierarchy order).
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Runtime.ActiveObjects())
            {
                if (go is T found)
                    return found;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed)
                        return t;
            }
            return null;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        // Turning a script on or off on an active object calls its OnEnable/OnDisable.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                {
                    if (value && !mb.enableCalled)
                    {
                        mb.enableCalled = true;
                        Runtime.Send(mb, "OnEnable");
                    }
                    else if (!value && mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Runtime.Send(mb, "OnDisable");
                    }
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        internal static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Serialization.FillDefaults(so);
            return so;
        }
    }

    public class Sprite : Object { public Rect rect { get; set; } }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class TextAsset : Object { public string text { get; set; } = ""; }
    public class AudioClip : Object { }
}
