/*
 * Test component whose public methods drive the tracking service through SdkManager. Until Init
 * completes, events still post, but the device info reports itself as uninitialized.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class Test : MonoBehaviour
    {
        public string accountName;
        public long accountId;

        public void Init()
        {
            SdkManager.Instance.TrackingManager.Init(accountName, accountId, OnInitCompleted);
        }

        public void LogOpen()
        {
            SdkManager.Instance.TrackingManager.LogOpenAppEvent();
        }

        public void LogLogin()
        {
            SdkManager.Instance.TrackingManager.LogLoginEvent();
        }

        public void LogPayment()
        {
            // Sends two payment events with amount 10: one with raw action 0, and one through
            // LogPaymentEvent, which uses ActivityType.OTHER.
            SdkManager.Instance.TrackingManager.LogEvent(0, "GAME_PAYMENT_UPDATE", 10);
            SdkManager.Instance.TrackingManager.LogPaymentEvent(10);
        }

        public void LogActivity()
        {
            SdkManager.Instance.TrackingManager.LogEvent(0, "Play game", 0);
        }
        
        private void OnInitCompleted(bool isInitSuccess)
        {
            G2Logger.Log("Sdk init: " + isInitSuccess);
        }
    }
}
