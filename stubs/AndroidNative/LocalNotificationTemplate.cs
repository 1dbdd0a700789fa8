// Stand-in for the Android native plugin's local notification record, written from the game's
// calls: one scheduled notification.
using System;

public class LocalNotificationTemplate
{
    public int id;
    public string title;
    public string message;
    public DateTime fireDate;

    public LocalNotificationTemplate(int id, string title, string message, DateTime fireDate)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        this.fireDate = fireDate;
    }
}
