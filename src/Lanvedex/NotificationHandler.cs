namespace Lanvedex
{
    using Assets.SimpleAndroidNotifications;
    using UnityEngine;

    public class NotificationHandler : Singleton<NotificationHandler>
    {
        private void Init()
        {
        }

		public void RegisterForPushNotifications()
		{
			
		}

		public void UnregisterForPushNotifications()
		{
        }

        public void ClearLocalNotifications()
        {
            NotificationManager.CancelAll();
        }

        public void ScheduleLocalNotification(string message, int seconds)
        {
            NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(seconds), Application.productName, message, Color.white, NotificationIcon.Star);
        }
    }
}
