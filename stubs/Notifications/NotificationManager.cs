// Stand-in for the Android notifications plug-in's NotificationIcon and NotificationManager
// (Assets.SimpleAndroidNotifications); it builds with the scripts, as the plug-in's sources do in
// Unity. No device is here: SendCustom prints the notification it would schedule.
using System;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public static class NotificationManager
    {
        public static void SendCustom(NotificationParams notificationParams)
        {
            var fires = DateTime.Now + notificationParams.Delay;
            Console.Out.WriteLine("Notification " + notificationParams.Id + " scheduled for " + fires.ToString("yyyy-MM-dd HH:mm") + " (" + notificationParams.SmallIcon + "): " + notificationParams.Title + " - " + notificationParams.Message);
        }
    }
}
