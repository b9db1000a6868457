// Stand-in for the device's local notifications (an Android notification plugin): it keeps what
// is scheduled, as the device would until the notification fires or is cancelled. Nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

    public class Notification
    {
        public int id;
        public long delaySeconds;
        public string title;
        public string message;
    }

    /// <summary>The notifications scheduled and not cancelled, in order.</summary>
    public static readonly List<Notification> scheduled = new List<Notification>();

    /// <summary>Schedules a notification after delay seconds; one of the same id is replaced.</summary>
    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true,
        bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        scheduled.RemoveAll(n => n.id == id);
        scheduled.Add(new Notification { id = id, delaySeconds = delay, title = title, message = message });
        Debug.Log("Notification " + id + " in " + delay + " s: " + title);
    }

    public static void CancelAllNotifications()
    {
        scheduled.Clear();
    }
}
