using System;
using UnityEngine;

namespace Lanvedex
{
    /// <summary>
    /// Current time (UTC, as the server dates are kept) and the second / return-from-pause ticks.
    /// </summary>
    public class TimeManager : SingletonMonoBehaviour<TimeManager>
    {
        private float secondTime;
        private bool isPaused;

        public static event Action onEverySecondUpdate;
        public static event Action onReturnFromPause;

        public DateTime NetworkDateTime
        {
            get { return DateTime.UtcNow; }
        }

        private void Update()
        {
            secondTime += Time.deltaTime;
            while (secondTime >= 1f)
            {
                secondTime -= 1f;
                onEverySecondUpdate?.Invoke();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                isPaused = true;
            }
            else if (isPaused)
            {
                isPaused = false;
                onReturnFromPause?.Invoke();
            }
        }
    }
}
