// Stand-in of the Simple Android Notifications plugin: scheduled notifications are logged and kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public class Notification
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public Color Color;
        public NotificationIcon Icon;
    }

    public static class NotificationManager
    {
        private static int lastId;

        // The notifications scheduled and not cancelled.
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color color, NotificationIcon icon = NotificationIcon.Bell)
        {
            Notification notification = new Notification { Id = ++lastId, Delay = delay, Title = title, Message = message, Color = color, Icon = icon };
            Scheduled.Add(notification);
            Debug.Log($"Notification {notification.Id} in {delay}: {title}: {message}");
            return notification.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
