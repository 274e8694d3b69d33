using System;

namespace Lanvedex
{
    public static class SystemExtensions
    {
        /// <summary>
        /// Horizontal scroll position (0..1) that puts the item at itemX in the middle of the viewport.
        /// </summary>
        public static float GetCenterHorizontalNormalizedPosition(float contentWidth, float viewportWidth, float itemX)
        {
            if (contentWidth <= viewportWidth) return 0f;

            float value = (itemX - viewportWidth / 2f) / (contentWidth - viewportWidth);
            return Math.Min(1f, Math.Max(0f, value));
        }

        /// <summary>
        /// Time left as "2d 5h" (the dictionary's time_left_days_format) when a day or more is left, else "05:07:09".
        /// </summary>
        public static string ToLeftDateTimeFormat(this TimeSpan value)
        {
            if (value < TimeSpan.Zero) value = TimeSpan.Zero;

            if (value.Days > 0)
            {
                return Singleton<Localization>.Instance.Get("time_left_days_format", value.Days, value.Hours);
            }
            return string.Format("{0:00}:{1:00}:{2:00}", value.Hours, value.Minutes, value.Seconds);
        }
    }
}
