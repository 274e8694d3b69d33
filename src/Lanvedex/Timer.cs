using System;
using System.Collections;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Countdown run on the frame loop: onUpdate(time, totalTime) every frame, onComplete when the time is up
    /// (again every period when looped).
    /// </summary>
    public class Timer
    {
        private readonly float duration;
        private readonly Action onComplete;
        private readonly Action onCancel;
        private readonly Action<float, float> onUpdate;
        private readonly bool isLoop;
        private readonly bool useRealTime;

        private Coroutine coroutine;

        public Timer(float duration, Action onComplete, Action onCancel, Action<float, float> onUpdate, bool isLoop = false, bool useRealTime = false)
        {
            this.duration = duration;
            this.onComplete = onComplete;
            this.onCancel = onCancel;
            this.onUpdate = onUpdate;
            this.isLoop = isLoop;
            this.useRealTime = useRealTime;
        }

        public void Start()
        {
            if (coroutine != null)
            {
                TimerRunner.Instance.StopCoroutine(coroutine);
            }
            coroutine = TimerRunner.Instance.StartCoroutine(Run());
        }

        public void Cancel()
        {
            if (coroutine == null) return;

            TimerRunner.Instance.StopCoroutine(coroutine);
            coroutine = null;
            onCancel?.Invoke();
        }

        private IEnumerator Run()
        {
            float time = 0f;
            while (true)
            {
                if (time >= duration)
                {
                    if (!isLoop)
                    {
                        coroutine = null;
                        onComplete?.Invoke();
                        yield break;
                    }
                    time = duration > 0f ? time - duration : 0f;
                    onComplete?.Invoke();
                }
                onUpdate?.Invoke(time, duration);
                yield return null;
                time += useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Hidden persistent object whose coroutines run the timers.
    /// </summary>
    internal class TimerRunner : SingletonMonoBehaviour<TimerRunner>
    {
    }
}
