/*
 * Exposes tracking as a persistent singleton service and forwards each call to one G2Tracker.
 * Start registers the first instance with SdkManager, picks the sandbox or production key and
 * builds the tracker, and later instances destroy their game object. Every ITrackingManager method
 * uses that tracker, so calls made before Start has run hit a null tracker.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using System;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class TrackingManager : MonoBehaviour, ITrackingManager, IG2Service
    {
        public string sandBoxKey;
        public string productionKey;
        public string oneSignalAppId;
        public string gameVersion;

        private static TrackingManager instance;
        private G2Tracker g2Tracker;

        private void Start()
        {
            // Setup runs in Start, so the tracker exists only from this object's first frame on.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                SdkManager.Instance.RegisterService(ServiceType.TRACKING, this);

                var clientKey = string.Empty;
                if (SdkManager.IsSandbox())
                {
                    clientKey = sandBoxKey;
                }
                else
                {
                    clientKey = productionKey;
                }

                // The same sandbox flag picks the key here and the server URL inside
                // RequestHelper.
                g2Tracker = new G2Tracker(clientKey, oneSignalAppId, gameVersion, SdkManager.IsSandbox());
            }
            else if (this != instance)
            {
                Destroy(this.gameObject);
            }
        }
        
        private void OnApplicationQuit()
        {
            // Quitting stops the analytics session and sends CLOSE_APP.
            Stop();
        }
        
        #region ITrackingManager
        public void Init(string accountName, long accountId, Action<bool> onInitCompleted)
        {
            g2Tracker.Init(accountName, accountId, onInitCompleted);
        }

        public void Stop()
        {
            g2Tracker.OnQuit();
        }

        public void LogOpenAppEvent()
        {
            g2Tracker.LogOpenAppEvent();
        }

        public void LogLoginEvent()
        {
            g2Tracker.LogLoginEvent();
        }

        public void LogPaymentEvent(int amount)
        {
            // The extend string matches Constants.PAYMENT_TYPE_EXTEND.
            g2Tracker.LogEvent(ActivityType.OTHER, "GAME_PAYMENT_UPDATE", amount);
        }

        public void LogEvent(int actionType, string typeExtend = "", int amount = 0)
        {
            // The int is cast without a range check, so any number is sent as the activity type.
            g2Tracker.LogEvent((ActivityType)actionType, typeExtend, amount);
        }
        #endregion

        /// <summary>
        /// This method is private, so it is reached through Unity's messaging by method name rather
        /// than by direct calls.
        /// </summary>
        private void OnReceiveUtmFromiOSNative(string urlReceived)
        {
            g2Tracker.OnReceiveUtmFromiOSNative(urlReceived);
        }
    }
}
