/*
 * Forwards local notification scheduling and cancelling to ELANManager, converting a
 * NotificationData's TimeSpan into whole seconds. AddNotification passes back whatever number
 * SendNotification returns.
 */
using System;

public static class PushNotificationManager
{
    public static int AddNotification(NotificationData notification)
    {
        return ELANManager.SendNotification(notification.Title, notification.Text, notification.Seconds);
    }

    public static void CancelNotification(int id)
    {
        ELANManager.CancelLocalNotification(id);
    }

    public static void CancelAllNotifications()
    {
        ELANManager.CancelAllNotifications();
    }
}

public class NotificationData
{
    public string Text;
    public string Title;
    public TimeSpan Span;

    public long Seconds
    {
        get
        {
            UnityEngine.Debug.Log((long) Span.TotalSeconds);
            // The cast drops the fractional part, so a span of 90.7 seconds schedules at 90; every
            // read also writes that number to the log.
            return (long) Span.TotalSeconds;
        }
    }
}
