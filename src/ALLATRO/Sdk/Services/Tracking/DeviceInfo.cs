/*
 * Gathers the device fields that tracking events send; asynchronous callbacks fill some of them in
 * later. The constructor reads platform values, the Android install referrer and the cached UTM,
 * then starts the advertising id lookup and OneSignal, whose callbacks overwrite adsId and
 * deviceToken when they arrive. Init brings up the Facebook SDK and fetches its app link, and only
 * that result sets isInitialized and reports success. The UTM comes from whichever source first
 * supplies a non-empty value: the Android referrer, the PlayerPrefs cache, an iOS cookie or a
 * Facebook link. After construction it is never replaced.
 */
using ALLATRO.Sdk.Utils;
using System;
using UnityEngine;
using Facebook.Unity;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class DeviceInfo
    {
        /// <summary>
        /// Holds the callback from the most recent Init; each Init call replaces it.
        /// </summary>
        private Action<bool> onInit;

        public DeviceInfo(string oneSignalAppId)
        {
            deviceModel = SystemInfo.deviceModel;
            manufacturer = DeviceInfoUtils.GetDeviceManufacturer();
            adsId = DeviceInfoUtils.GetDeviceId();
            utm = string.Empty;
            deviceToken = SystemInfo.deviceUniqueIdentifier; // temporary store device token

            // Every platform but the iPhone player, the editor included, is recorded as ANDROID.
            // If the Java class cannot be reached, the exception is only logged and utm stays
            // empty.
            try
            {
                // set device type, and get utm from android sdk
                deviceType = Application.platform == RuntimePlatform.IPhonePlayer ? DeviceType.IOS : DeviceType.ANDROID;
                using (AndroidJavaClass jc = new AndroidJavaClass("com.g2.miralio.sdk.G2SdkData"))
                {
                    utm = jc.GetStatic<string>("referrer");
                }
            }
            catch (Exception e)
            {
                G2Logger.Log(e.ToString());
            }
            // If the referrer is empty (as where there is no Android sdk), the cached utm is used;
            // otherwise the referrer is cached.
            SaveOrLoadUtm();

            operatingSystem = DeviceInfoUtils.GetOperatingSystem();
            operatingSystemVersion = DeviceInfoUtils.GetOperatingSystemVersion();
            // Height comes first: a screen 1080 wide and 1920 high gives "1920x1080".
            screenResolution = Screen.height + "x" + Screen.width;
            isInitialized = false;

            // The id from GetDeviceId stays in adsId until this callback replaces it.
            DeviceInfoUtils.StartGetAdsId(OnGetAdsId);

            // use onesignal service to get device token
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);
            OneSignal.StartInit(oneSignalAppId)
              .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
              .EndInit();

            // Events logged before this fires carry the Unity device identifier as deviceToken.
            OneSignal.IdsAvailable((userId, pushToken) => 
            {
                G2Logger.Log("PushToken: " + pushToken);
                this.deviceToken = pushToken; // rewrite device token by get from Onesignal
            });
        }

        public DeviceType deviceType { get; private set; }
        public string deviceModel { get; private set; }
        public string manufacturer { get; private set; }
        public string utm { get; private set; }
        public string deviceToken { get; private set; }
        public string adsId { get; private set; }
        public string operatingSystem { get; private set; }
        public string operatingSystemVersion { get; private set; }
        public string screenResolution { get; private set; }
        public bool isInitialized { get; private set; }

        public void Init(Action<bool> callback, bool isSandbox)
        {
            onInit = callback;
            // If Facebook is already initialized, the app link is fetched at once without calling
            // FB.Init again.
            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    OnInitFacebook();
                });
            }
            else
            {
                OnInitFacebook();
            }
        }

        public void SetUtm(string urlReceived)
        {
            if (!string.IsNullOrEmpty(urlReceived))
            {
                // Split keeps everything after the last "cookie=". For "a=1&cookie=abc" the pieces
                // are "a=1&" and "abc", which gives "abc". With no marker the whole string is
                // taken, and any text after the value, as in "cookie=abc&b=2", stays attached.
                var arr = urlReceived.Split(new[] { "cookie=" }, StringSplitOptions.None);
                if (arr.Length > 0)
                {
                    var cookie = arr[arr.Length - 1]; // last string is value of cookie
                    // A UTM that is already set wins, and the literal "undefined" is ignored.
                    if (string.IsNullOrEmpty(this.utm) && cookie != "undefined")
                    {
                        this.utm = cookie;
                        SaveOrLoadUtm();
                    }
                }
            }
        }

        private void SaveOrLoadUtm()
        {
            // Empty means read back the cached value, and non-empty means store it, so a later
            // launch with no referrer restores the stored UTM.
            if (string.IsNullOrEmpty(this.utm))
            {
                this.utm = PlayerPrefs.GetString(Constants.CACHE_INSTALL_REFERRER_KEY, string.Empty);
            }
            else
            {
                PlayerPrefs.SetString(Constants.CACHE_INSTALL_REFERRER_KEY, utm);
            }

            G2Logger.Log("utm: " + utm);
            PlayerPrefs.Save();
        }

        private void OnGetAdsId(string id)
        {
            this.adsId = id;
            G2Logger.Log("Device advertisement id: " + this.adsId);
        }

        private void OnInitFacebook()
        {
            // On failure the callback gets false and isInitialized stays false.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                FB.GetAppLink(OnGetFacebookDeepLink);
            }
            else
            {
                G2Logger.Log("Facebook sdk is not initialized");
                if (onInit != null)
                {
                    onInit(false);
                }
            }
        }

        private void OnGetFacebookDeepLink(IAppLinkResult result)
        {
            G2Logger.Log("Facebook raw result: " + result.RawResult);
            // The link URL is adopted only when no UTM exists yet.
            if (!string.IsNullOrEmpty(result.Url))
            {
                if (string.IsNullOrEmpty(this.utm))
                {
                    this.utm = result.Url;
                    SaveOrLoadUtm();
                }

                G2Logger.Log("Facebook deep link url: " + utm);
            }

            // Initialization counts as done once the app link answer arrives, even when it holds
            // no URL.
            isInitialized = true;
            if (onInit != null)
            {
                onInit(true);
            }

            G2Logger.Log("Device token: " + this.deviceToken);
            G2Logger.Log("Ads id: " + this.adsId);
        }
    }
}
