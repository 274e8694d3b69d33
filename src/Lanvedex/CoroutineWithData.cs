using System.Collections;
using UnityEngine;

namespace Lanvedex
{
    public class CoroutineWithData<T>
    {
        private IEnumerator target;
        public Coroutine Coroutine { get; private set; }
        public T Result { get; private set; }

        public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
        {
            this.target = target;
            this.Coroutine = owner.StartCoroutine(Run());
        }

        private IEnumerator Run()
        {
            while (target.MoveNext())
            {
                if (target.Current is T result) Result = result;
                yield return target.Current;
            }
        }
    }
}
