// Stand-in for UTNotifications (UTNotifications.Manager): local notifications with no device to
// show them. It logs what it would schedule or cancel.
using UnityEngine;

namespace UTNotifications
{
    public class Manager
    {
        static Manager instance;
        public static Manager Instance => instance ??= new Manager();

        static void Log(string text) => Debug.Log("Notifications stand-in: " + text);

        public bool Initialize(bool willHandleReceivedNotifications)
        {
            Log("initialized");
            return true;
        }

        public bool NotificationsEnabled() => true;

        public void CancelAllNotifications() => Log("all notifications cancelled");

        /// <summary>
        /// Only logs, so no notification ever appears, unlike UTNotifications, which schedules a
        /// local notification on the device.
        /// </summary>
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id) =>
            Log("notification " + id + " \"" + title + "\" in " + triggerInSeconds + " s: " + text);

        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id) =>
            Log("notification " + id + " \"" + title + "\" in " + firstTriggerInSeconds + " s, then every " + intervalSeconds + " s: " + text);
    }
}
