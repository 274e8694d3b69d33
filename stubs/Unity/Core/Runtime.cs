// Stand-in of Unity's player loop: the live objects, script messages found by name through reflection (private too,
// as Unity does), and one frame = scene load if asked, Start, Update, coroutines, animators, end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static float deltaTime = 1f / 30f;
        internal static double time;
        internal static double realtime;
        internal static int frame;

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Clear()
        {
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            animators.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            time = realtime = 0;
            frame = 0;
        }

        // Every live object that is active in the hierarchy, roots in order, each before its children.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in root.Tree())
                    if (go.activeInHierarchy)
                        yield return go;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
            else if (c is Animator a)
                animators.Add(a);
        }

        // Built trees (in limbo) join the running scene: all are registered first, then activated (Awake, OnEnable).
        internal static void GoLive(IList<GameObject> trees)
        {
            foreach (GameObject root in trees)
            {
                foreach (GameObject go in root.Tree())
                {
                    go.limbo = false;
                    foreach (Component c in go.components)
                        Register(c);
                }
                if (root.transform.parent == null)
                    roots.Add(root);
            }
            foreach (GameObject root in trees)
                if (root.activeInHierarchy)
                    Activate(root);
        }

        internal static void Activate(GameObject top)
        {
            foreach (GameObject go in top.Tree().ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && go.activeInHierarchy && !mb.destroyed)
                        Wake(mb);
        }

        // Awake once, then OnEnable if enabled (per script, as Unity does).
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject top)
        {
            foreach (GameObject go in top.Tree().ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enableCalled)
                        {
                            mb.enableCalled = false;
                            Send(mb, "OnDisable");
                        }
                    }
        }

        internal static void DestroyNow(GameObject top)
        {
            if (top.destroyed)
                return;
            if (top.activeInHierarchy)
                Deactivate(top);
            GameObject[] tree = top.Tree().ToArray();
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray())
                    DestroyComponentNow(c);
            foreach (GameObject go in tree)
                go.destroyed = true;
            if (top.transform.parent != null)
                top.transform.Detach();
            roots.Remove(top);
        }

        private static void DestroyComponentNow(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken)
                    Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Calls a script message if the script's class (or a base class) declares it; exceptions are logged as in Unity.
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, args.Length == 1 ? new[] { args[0].GetType() } : Type.EmptyTypes);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name), out MethodInfo method))
                {
                    for (Type t = type; t != null && method == null; t = t.BaseType)
                        method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                    methods[(type, name)] = method;
                }
                return method;
            }
        }

        private static bool Alive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Frame()
        {
            frame++;
            time += deltaTime;
            realtime += deltaTime;
            Scenes.LoadPending();

            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] starting = behaviours.Where(mb => !mb.started && Alive(mb)).ToArray();
                if (starting.Length == 0)
                    break;
                foreach (MonoBehaviour mb in starting)
                    if (!mb.started && Alive(mb))
                    {
                        mb.started = true;
                        if (Send(mb, "Start") is IEnumerator routine)
                            mb.StartCoroutine(routine);
                    }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Alive(mb))
                    Send(mb, "Update");

            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done);

            foreach (Animator a in animators.ToArray())
                a.Advance(deltaTime);

            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    if (obj is GameObject go)
                        DestroyNow(go);
                    else if (obj is Component c && !(c is Transform))
                    {
                        DestroyComponentNow(c);
                        c.gameObject.components.Remove(c);
                    }
                    else if (!(obj is Component))
                        obj.destroyed = true;
                }
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            animators.RemoveAll(a => a.destroyed);
            Input.EndFrame();
        }

        // OnApplicationPause(bool) to every active script.
        internal static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnApplicationPause", paused);
        }
    }
}
