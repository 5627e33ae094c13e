// Stand-in for ELANManager, the local-notification plug-in: it shows nothing; it keeps the scheduled
// notifications with their ids until they are cancelled.
using System.Collections.Generic;

public static class ELANManager
{
    public class Scheduled { public int Id; public long Seconds; }
    public static readonly List<Scheduled> Pending = new List<Scheduled>();
    private static int nextId = 1;

    public static int SendNotification(string title, string text, long delaySeconds)
    {
        var n = new Scheduled { Id = nextId++, Seconds = delaySeconds };
        Pending.Add(n);
        return n.Id;
    }
    public static void CancelLocalNotification(int id) => Pending.RemoveAll(n => n.Id == id);
    public static void CancelAllNotifications() => Pending.Clear();
}
