using ALLATRO.Sdk.Services.Tracking;
using UnityEngine;

namespace Host
{
    /// <summary>Area C's objects: push notifications in the first scene, tracking in SdkTest.</summary>
    public static partial class Scenes
    {
        private static void AddPushNotify()
        {
            var push = new GameObject("PushNotifyManager").AddComponent<PushNotifyManager>();
            push.OneSignalAppId = "00000000-0000-4000-8000-0000000000c1";
            push.googleProjectNumber = "100000000001";
        }

        /// <summary>TrackingManager beside the SDK object.</summary>
        private static void AddTracking(GameObject sdk)
        {
            var tracking = sdk.AddComponent<TrackingManager>();
            tracking.sandBoxKey = "sandbox-client-key";
            tracking.productionKey = "real-client-key";
            tracking.oneSignalAppId = "00000000-0000-4000-8000-0000000000c1";
            tracking.gameVersion = "1.0";
        }

        /// <summary>
        /// The analytics tracker and the Tracking `Test` harness: `Test.Init`, then `Test.LogOpen`,
        /// `Test.LogLogin`, `Test.LogPayment`, `Test.LogActivity`.
        /// </summary>
        private static void AddTrackingTest()
        {
            new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();
            var test = new GameObject("TrackingTest").AddComponent<Test>();
            test.accountName = "Pilot";
            test.accountId = 1000;
        }
    }
}
