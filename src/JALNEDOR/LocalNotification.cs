/*
 * Schedules and cancels Android local notifications through static calls on a Java class. The
 * scheduled ids are kept in PlayerPrefs as a comma-separated string, so they survive restarts.
 * Setting a notification records its id, cancelling one removes its id, and cancelling all passes
 * the stored ids and then clears the key. The iOS, registration and badge methods have empty
 * bodies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR
{
    public class LocalNotification
    {
        public static void RegisterForNotifications()
        {
        }

        public static void SetNotificationIOS(int id, string text, int delayTime, int badgeNumber = 0)
        { }

        /// <summary>
        /// The arguments go straight to the Java method. The id is recorded after the call returns,
        /// and an id that is already stored is not added again.
        /// </summary>
        public static void SetNotificationAndroid(int id, string title, string text, string subText, string info, int delayTime, bool timestamp)
        {
            using (var notification = new AndroidJavaClass("com.obveza.notification.local.LocalNotification"))
            {
                notification.CallStatic("setNotification", id, title, text, subText, info, delayTime, timestamp);
            }
            AddIds(id);
        }

        public static void CancelLocalNotification(int id)
        {
            using (var notification = new AndroidJavaClass("com.obveza.notification.local.LocalNotification"))
            {
                notification.CallStatic("cancelNotification", id);
                RemoveIds(id);
            }
        }

        public static void CancelAllLocalNotifications()
        {
            using (var notification = new AndroidJavaClass("com.obveza.notification.local.LocalNotification"))
            {
                // The stored ids are read once as an array for the call, then assigning null
                // deletes the key.
                notification.CallStatic("cancelNotification", Ids.ToArray());
                Ids = null;
            }
        }

        public static void ClearBadge()
        {
        }

        private const string NotificationName = "NotificationName";
        private const string IdsKey = "JALNEDOR.LocalNotification.IdsKey";

        /// <summary>
        /// Each get parses a new list and each set writes and saves, so callers must assign a
        /// changed list back. Example: [3, 7] is stored as "3,7", and a null or empty list deletes
        /// the key. A piece that is not an integer makes int.Parse throw.
        /// </summary>
        private static List<int> Ids
        {
            get
            {
                var ids = PlayerPrefs.GetString(IdsKey, null);
                if (string.IsNullOrEmpty(ids))
                {
                    return new List<int>();
                }
                else
                {
                    string[] splitIds = ids.Split(',');

                    var list = new List<int>();
                    for (int n = 0, count = splitIds.Length; n < count; n++)
                    {
                        list.Add(int.Parse(splitIds[n]));
                    }

                    return list;
                }
            }
            set
            {
                if (value == null || value.Count == 0)
                {
                    PlayerPrefs.DeleteKey(IdsKey);
                }
                else
                {
                    var sb = new System.Text.StringBuilder();
                    sb.Append(value[0]);
                    for (int n = 1, count = value.Count; n < count; n++)
                    {
                        sb.Append(',').Append(value[n]);
                    }

                    PlayerPrefs.SetString(IdsKey, sb.ToString());
                }

                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// A linear search keeps ids unique. Nothing is written when the id is already present.
        /// </summary>
        private static void AddIds(int id)
        {
            var ids = Ids;
            for (int n = 0, count = ids.Count; n < count; n++)
            {
                if (ids[n] == id)
                {
                    return;
                }
            }
            ids.Add(id);

            Ids = ids;
        }
        /// <summary>
        /// Removes only the first match, and saves only when a match is found.
        /// </summary>
        private static void RemoveIds(int id)
        {
            var ids = Ids;
            for (int n = 0, count = ids.Count; n < count; n++)
            {
                if (ids[n] == id)
                {
                    ids.RemoveAt(n);
                    Ids = ids;
                    return;
                }
            }
        }
    }
}
