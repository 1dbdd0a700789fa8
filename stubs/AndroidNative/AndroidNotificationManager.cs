// Stand-in for the Android native plugin's AndroidNotificationManager, written from the game's
// calls: it keeps the local notifications scheduled and shows none.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    private readonly List<LocalNotificationTemplate> myNotifications = new List<LocalNotificationTemplate>();
    private int myLastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        myLastId++;
        myNotifications.Add(new LocalNotificationTemplate(myLastId, title, message, DateTime.Now.AddSeconds(seconds)));
        return myLastId;
    }

    /// <summary>The notifications not fired yet, or every one kept when includeAll is set.</summary>
    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll)
    {
        DateTime now = DateTime.Now;
        return myNotifications.FindAll(n => includeAll || n.fireDate > now);
    }

    public void CancelAllLocalNotifications()
    {
        myNotifications.Clear();
    }
}
