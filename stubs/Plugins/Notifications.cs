// Stand-in of the Simple Android Notifications plugin: scheduled notifications are logged.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public static class NotificationManager
    {
        private static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color color, NotificationIcon icon = NotificationIcon.Bell)
        {
            int id = ++lastId;
            Debug.Log($"Notification {id} in {delay}: {title}: {message}");
            return id;
        }

        public static void CancelAll()
        {
            Debug.Log("Notifications cancelled");
        }
    }
}
