/*
 * Sends analytics hits to Google Analytics through the GoogleAnalyticsV3.instance singleton.
 * AnalyticsButton sends an event built from its inspector fields when OnClick is invoked, and
 * AnalyticsPageView sends a screen view whenever it is enabled. The static send methods call
 * GoogleAnalyticsV3.instance directly rather than going through the AndroidBase instance, so that
 * object must exist before any send.
 */
using UnityEngine;
using Cross.Android;

namespace Cross.Android.Analytics
{
    public class AnalyticsButton : MonoBehaviour
    {
        public string category = "Title";
        public string action = "Click";
        public string label = "Title_Play";
        
        void OnClick()
        {
            AnalyticsManager.SendEvent(category, action, label);
        }
    }

    public class AnalyticsPageView : MonoBehaviour
    {
        public string page = "Title";

        /// <summary>
        /// OnEnable runs on every activation, so toggling the object sends the page view again.
        /// </summary>
        void OnEnable()
        {
            AnalyticsManager.SendScreenView(page);
        }
    }


    public class AnalyticsManager : AndroidBase<AnalyticsManager>
    {
        #region var

        [SerializeField]
        private string id = string.Empty;
        
        #endregion

        #region protected method

        protected override string ClassName { get { return "com.obveza.analytics.AnalyticsManager"; } }

        #endregion

        #region private method
        
        /// <summary>
        /// Returns an empty string instead of failing when no instance exists yet.
        /// </summary>
        private static string Id
        {
            get
            {
                if (Instance == null)
                {
                    return string.Empty;
                }

                return Instance.id;
            }
        }
        
        #endregion

        #region public method

        public static void SendScreenView(string page)
        {
            Debug.Log("P = " + page);
            GoogleAnalyticsV3.instance.LogScreen(page);
        }

        public static void SendEvent(string category, string action, string label)
        {
            // The event value is always sent as 0.
            GoogleAnalyticsV3.instance.LogEvent(category, action, label, 0);
        }

        public static void MeasureTransaction(string productId, string productName, double price, string transactionId)
        {
            // Logs price as revenue in JPY with tax and shipping fixed at 0.
            GoogleAnalyticsV3.instance.LogTransaction(transactionId, productName, price/*value*/, 0/*tax*/, 0/*shipping*/, "JPY"/*cur*/);
        }

        #endregion
    }
}
