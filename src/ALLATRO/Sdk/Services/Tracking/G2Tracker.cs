/*
 * Builds tracking events from the device and account info, posts them as JSON to the event route,
 * then forwards each one to the analytics helpers. Construction creates the request helper, the
 * device info and the account info. Init caches the account and starts device initialization,
 * which reports its completion to the caller's callback. LogEvent does not wait for that, so
 * events sent before it finishes go out with whatever device fields are set so far.
 */
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class G2Tracker
    {
        public G2Tracker(string clientId, string oneSignalAppId, string version, bool isSandbox)
        {
            this.clientId = clientId;
            this.gameVersion = version;
            this.requestHelper = new RequestHelper(isSandbox);
            this.deviceInfo = new DeviceInfo(oneSignalAppId);
            this.accountInfo = new AccountInfo();
            this.analyticsController = new AnalyticsController();
            this.gaTrackingModel = new GATrackingModel();
            this.isSandbox = isSandbox;
        }

        public void Init(string accountName, long accountId, Action<bool> onInitCompleted)
        {
            // The account is cached before device setup, so every event logged from now on carries
            // the new name and id.
            this.accountInfo.SaveAccount(accountName, accountId);
            this.deviceInfo.Init(onInitCompleted, isSandbox);
        }

        public void LogLoginEvent()
        {
            // A login is sent as LOGIN_MIRALIO, with the cached account fields.
            LogEvent(ActivityType.LOGIN_MIRALIO);
        }

        public void LogOpenAppEvent()
        {
            // The analytics session starts on every call, whether or not this is the first
            // install.
            analyticsController.StartSession();
            // FIRST_OPEN and INSTALLED are sent once per install; the flag is set when they go.
            if (!PlayerPrefs.HasKey(Constants.FIRST_OPEN_KEY))
            {
                // The flag is saved before the events are posted, and request failures are only
                // logged, so a lost first-open event is not sent again.
                PlayerPrefs.SetInt(Constants.FIRST_OPEN_KEY, 1);
                PlayerPrefs.Save();
                LogEvent(ActivityType.FIRST_OPEN);
                LogEvent(ActivityType.INSTALLED);
            }
        }

        public void OnQuit()
        {
            analyticsController.StopSession();
            LogEvent(ActivityType.CLOSE_APP);
        }

        public void OnReceiveUtmFromiOSNative(string urlReceived)
        {
            deviceInfo.SetUtm(urlReceived);
        }

        public void LogEvent(ActivityType actionType, string typeExtend = "", int amount = 0, GATrackingModel trackingModel = null)
        {
            // This is only a log line; the event is still built and posted.
            if (!deviceInfo.isInitialized)
            {
                G2Logger.Log("Sdk is not initialized");
            }

            var postData = new Dictionary<string, object>
            {
                {"activityType", (int)actionType},
                {"activityTypeExtend", typeExtend},
                {"amount", amount},
            };

            // INSTALLED events carry no account fields. Every other type adds the cached name and
            // the id as a string, so 42 becomes "42".
            if (actionType != ActivityType.INSTALLED)
            {
                postData.Add("accountName", accountInfo.accountName);
                postData.Add("accountId", accountInfo.accountId.ToString());
            }            
            
            postData.Add("clientId", clientId);
            postData.Add("deviceType", (int)deviceInfo.deviceType);
            postData.Add("deviceToken", deviceInfo.deviceToken);
            postData.Add("manufacture", deviceInfo.manufacturer);
            postData.Add("modelName", deviceInfo.deviceModel);
            postData.Add("adsId", deviceInfo.adsId);
            postData.Add("operatingSystem", deviceInfo.operatingSystem);
            postData.Add("operatingSystemVersion", deviceInfo.operatingSystemVersion);
            postData.Add("utm", deviceInfo.utm);

            // A supplied model replaces the stored one and is serialized under its JsonProperty
            // names. With null, the key is left out.
            if (trackingModel != null)
            {
                gaTrackingModel = trackingModel;
                postData.Add("trackingModel", gaTrackingModel);
            }

            postData.Add("version", gameVersion);
            postData.Add("screenResolution", deviceInfo.screenResolution);

            var json = JsonConvert.SerializeObject(postData);
            G2Logger.Log(string.Format("Log event: url={0}, data={1}", requestHelper.serverUrl, json));
            // The post does not wait for a reply: RequestHelper only logs the response, and the
            // analytics call runs straight after.
            requestHelper.MakeApiCall(Constants.TRACKING_EVENT_ROUTE, clientId, json);
            analyticsController.LogActivity(actionType, typeExtend, amount);
        }

        private string clientId;
        private string gameVersion;
        private RequestHelper requestHelper;
        private DeviceInfo deviceInfo;
        private AccountInfo accountInfo;
        private IAnalyticsHelper analyticsController;
        private GATrackingModel gaTrackingModel;
        private bool isSandbox;
    }
}
