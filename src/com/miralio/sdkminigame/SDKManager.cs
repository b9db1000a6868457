using UnityEngine;

namespace com.miralio.sdkminigame
{
    /// <summary>
    /// The mini-game SDK's root object, kept across scenes. It holds the ad server settings and the
    /// network check that AdsManager and CareManager use, and forwards screens and payments to
    /// Google Analytics.
    /// </summary>
    public class SDKManager : MonoBehaviour
    {
        public static SDKManager instance;

        public ConfigLoader configLoader;
        public ConnectionManager connectionManager;

        void Awake()
        {
            // Only the first SDKManager is kept. One that a later scene brings along is removed.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            configLoader = new ConfigLoader();
            connectionManager = new ConnectionManager();
        }

        /// <summary>
        /// Logs a screen view under that name. Nothing is logged when no GoogleAnalyticsV4 instance
        /// exists.
        /// </summary>
        public void LogScreenGoogleAnalytics(string screen)
        {
            var ga = GoogleAnalyticsV4.getInstance();
            if (ga != null)
            {
                ga.LogScreen(screen);
            }
        }

        /// <summary>
        /// Logs a payment as a "Payment" event: the message is the action, the amount the value.
        /// Nothing is logged when no GoogleAnalyticsV4 instance exists.
        /// </summary>
        public void LogPayMent(int amount, string message)
        {
            var ga = GoogleAnalyticsV4.getInstance();
            if (ga != null)
            {
                ga.LogEvent("Payment", message, string.Empty, amount);
            }
        }
    }
}
