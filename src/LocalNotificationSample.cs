/*
 * Test handlers for LocalNotification. Set schedules ids 1, 2, 3 and so on, each with a delay of
 * 5.
 */
using UnityEngine;

public class LocalNotificationSample : MonoBehaviour
{
    private int index = 0;

    public void Set()
    {
        index += 1;
        JALNEDOR.LocalNotification.SetNotificationAndroid(index, "title : " + index, "text : " + index, "sub Text : " + index, "info : " + index, 5, true);
    }

    public void RemoveLast()
    {
        if (index > 0)
        {
            // This is a post-decrement, so after three Sets it cancels id 3 and leaves index at 2.
            JALNEDOR.LocalNotification.CancelLocalNotification(index--);
        }
    }

    public void RemoveAll()
    {
        JALNEDOR.LocalNotification.CancelAllLocalNotifications();
    }
}
