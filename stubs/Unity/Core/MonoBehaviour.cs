// Stand-in of Unity's MonoBehaviour and coroutines: a coroutine's first step runs inside StartCoroutine, later steps
// after Update of the frames where its yield instruction is over (null / unknown = next frame, WaitForSeconds(Realtime),
// a nested IEnumerator (runs at once), a Coroutine (until it ends), an AsyncOperation (until isDone)).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enableCalled;

        // As in Unity, an inactive object cannot start a coroutine (logged, null returned).
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Runtime.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Runtime.coroutines)
                if (c.owner == this)
                    c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    // Done when the engine says so (scene loads); UnityWebRequestAsyncOperation overrides isDone/progress.
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone { get { return done; } }
        public virtual float progress { get { return done ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> wait;
        private int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Whether this frame's pass should move it on.
        internal bool Ready { get { return !done && lastStepFrame != Runtime.frame && (wait == null || wait()); } }

        // Runs until the next yield that waits.
        internal void Step()
        {
            lastStepFrame = Runtime.frame;
            wait = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    done = true;
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        wait = () => other.done;
                        return;
                    case AsyncOperation operation:
                        wait = () => operation.isDone;
                        return;
                    case WaitForSeconds seconds:
                        double until = Runtime.time + seconds.seconds;
                        wait = () => Runtime.time >= until - 1e-6;
                        return;
                    case WaitForSecondsRealtime realtime:
                        double realUntil = Runtime.realtime + realtime.waitTime;
                        wait = () => Runtime.realtime >= realUntil - 1e-6;
                        return;
                    default:
                        return;
                }
            }
        }
    }
}
