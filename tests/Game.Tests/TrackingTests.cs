/*
 * Checks the tracking SDK end to end against TrackingRoutes, which collects each posted event as a
 * client key paired with its JSON body. The collected list is shared across tests, so each
 * instance records its length in seen when it is created. Arrived waits for new events and returns
 * only those. The tests cover the SdkTest scene's harness, UTM and referrer caching in DeviceInfo,
 * first-open events, push dispatch in PushNotifyManager, the fields an event carries, and an
 * account id that does not parse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using ALLATRO.Sdk.Services.Tracking;
using com.g2.miralio.sdk;
using Facebook.Unity;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TrackingTests : TestEngine
    {
        private const string AppId = "00000000-0000-4000-8000-0000000000c1";
        /// <summary>
        /// Taken when the test instance is built, before it posts anything, so Arrived can skip
        /// events left by earlier tests.
        /// </summary>
        private readonly int seen = TrackingRoutes.Events.Length;

        /// <summary>The events that reached the server stand-in since the test began, once there are that many.</summary>
        private KeyValuePair<string, JsonObject>[] Arrived(int count)
        {
            // Waits until at least count new events have arrived and returns all new ones, which
            // can be more than count.
            EngineLoop.RunUntil(() => TrackingRoutes.Events.Length - seen >= count);
            return TrackingRoutes.Events.Skip(seen).ToArray();
        }

        [Fact]
        public void TestHarnessPostsEachEventWithTheDeviceFields()
        {
            var logs = new List<string>();
            Application.LogCallback log = (text, trace, type) => logs.Add(text);
            Application.logMessageReceived += log;
            // This app link comes back as the utm field of the login event below. It is cleared in
            // finally so other tests start without one.
            FB.appLinkUrl = "https://app.example/open?campaign=spring";
            try
            {
                EngineLoop.LoadScene("SdkTest");
                EngineLoop.Step();
                var test = Object.FindObjectOfType<Test>();
                test.Init();
                // Init reports its result only as a log line, so the test waits for that text.
                Assert.True(EngineLoop.RunUntil(() => logs.Contains("Sdk init: True")));
                Assert.Equal("Pilot", PlayerPrefs.GetString(ALLATRO.Sdk.Services.Tracking.Constants.CACHE_ACCOUNT_NAME_KEY));
                test.LogOpen();
                test.LogLogin();
                test.LogPayment();
                test.LogActivity();
                // Quitting sends the close events, seen as session stop and CLOSE_APP at the end
                // of the analytics hits below.
                EngineLoop.Quit();
            }
            finally
            {
                Application.logMessageReceived -= log;
                FB.appLinkUrl = "";
            }

            // The posts run side by side, so they may arrive in any order.
            var events = Arrived(7);
            // Each entry is activityType/activityTypeExtend/amount, sorted ordinally because
            // arrival order varies. The seven expected are two payment updates with amount 10, one
            // play activity, and types 1 to 4 with an empty extend.
            Assert.Equal(new[] { "0/GAME_PAYMENT_UPDATE/10", "0/GAME_PAYMENT_UPDATE/10", "0/Play game/0", "1//0", "2//0", "3//0", "4//0" },
                events.Select(e => $"{e.Value["activityType"]}/{e.Value["activityTypeExtend"]}/{e.Value["amount"]}").OrderBy(e => e, System.StringComparer.Ordinal));
            Assert.All(events, e => Assert.Equal("sandbox-client-key", e.Key));
            var login = events.Single(e => (int)e.Value["activityType"] == 1).Value;
            Assert.Equal("Pilot", (string)login["accountName"]);
            Assert.Equal("1000", (string)login["accountId"]);
            Assert.Equal("sandbox-client-key", (string)login["clientId"]);
            Assert.StartsWith("push-", (string)login["deviceToken"]);
            Assert.Equal(Application.advertisingIdentifier, (string)login["adsId"]);
            Assert.Equal(SystemInfo.deviceModel, (string)login["modelName"]);
            Assert.Equal("Host", (string)login["manufacture"]);
            Assert.Equal("Android OS", (string)login["operatingSystem"]);
            Assert.Equal("10", (string)login["operatingSystemVersion"]);
            Assert.Equal("https://app.example/open?campaign=spring", (string)login["utm"]);
            Assert.Equal("1.0", (string)login["version"]);
            Assert.Equal("1280x720", (string)login["screenResolution"]);

            // Unlike the server posts, analytics hits are compared in exact sequence, from session
            // start to CLOSE_APP.
            var hits = GoogleAnalyticsV4.getInstance().hits;
            Assert.Equal(new[] { "session start", "event FIRST_OPEN///0", "event INSTALLED///0", "event LOGIN_MIRALIO///0",
                "event OTHER/GAME_PAYMENT_UPDATE//10", "event OTHER/GAME_PAYMENT_UPDATE//10", "event OTHER/Play game//0", "session stop", "event CLOSE_APP///0" }, hits);
        }

        [Fact]
        public void SetUtmKeepsTheFirstCookieAndThePluginsReferrerIsCachedAndSent()
        {
            var info = new DeviceInfo(AppId);
            // A cookie value of undefined is not kept, so utm stays empty. The first real cookie
            // is kept still URL-encoded (%3D), and the later one is ignored.
            info.SetUtm("https://link.example/?id=7&cookie=undefined");
            Assert.Equal("", info.utm);
            info.SetUtm("https://link.example/?id=7&cookie=utm_source%3Dads");
            info.SetUtm("https://link.example/?id=8&cookie=later");
            Assert.Equal("utm_source%3Dads", info.utm);

            Restart();
            // A new DeviceInfo after Restart still reports the cookie, so it was saved and not
            // only held in the object.
            Assert.Equal("utm_source%3Dads", new DeviceInfo(AppId).utm);

            const string referrer = "utm_source=store&utm_medium=organic";
            // The referrer from G2SdkData goes out as utm on the INSTALLED event and replaces the
            // cookie cached above. After a restart, DeviceInfo reports it on both Android and
            // iPhone, where deviceType is IOS.
            G2SdkData.referrer = referrer;
            try
            {
                new G2Tracker("rule-key", AppId, "2.0", true).LogEvent(ActivityType.INSTALLED);
            }
            finally
            {
                G2SdkData.referrer = string.Empty;
            }
            Assert.Equal(referrer, (string)Arrived(1)[0].Value["utm"]);
            Restart();
            Assert.Equal(referrer, new DeviceInfo(AppId).utm);
            Application.platform = RuntimePlatform.IPhonePlayer;
            var ios = new DeviceInfo(AppId);
            Assert.Equal(referrer, ios.utm);
            Assert.Equal(DeviceType.IOS, ios.deviceType);
        }

        [Fact]
        public void OnlyTheFirstOpenSendsFirstOpenAndInstalled()
        {
            new G2Tracker("rule-key", AppId, "2.0", true).LogOpenAppEvent();
            Restart();
            new G2Tracker("rule-key", AppId, "2.0", true).LogOpenAppEvent();
            EngineLoop.Step();
            // Arrived returns every new event, so getting exactly 2 and 3 shows the second open
            // after Restart sent neither again.
            Assert.Equal(new[] { 2, 3 }, Arrived(2).Select(e => (int)e.Value["activityType"]).OrderBy(t => t));
        }

        [Fact]
        public void PushNotificationsReachTheListeners()
        {
            var got = new List<string>();
            EngineLoop.LoadScene("Splash");
            EngineLoop.Step();
            // These hooks are static, so each is removed or nulled in finally to keep them out of
            // later tests.
            PushNotifyManager.AddListenerNotify("gift", value => got.Add("gift " + value));
            PushNotifyManager.broadcastMgs = () => got.Add("broadcast");
            PushNotifyManager.broadcastMgsCustom = value => got.Add("all " + value);
            PushNotifyManager.openGameByNotify = () => got.Add("open game");
            try
            {
                OneSignal.ReceiveNotification("Free gift", "{\"gift\":50,\"all\":\"news\"}", true);
                EngineLoop.Step();
                // On receipt both broadcast hooks run before the per-key listener, and each
                // payload key is routed: all gives news to broadcastMgsCustom, gift gives 50 to
                // its listener.
                Assert.Equal(new[] { "broadcast", "all news", "gift 50" }, got);

                got.Clear();
                OneSignal.OpenNotification("Come back", "{\"gift\":5}", false);
                EngineLoop.Step();
                // Opening a notification calls openGameByNotify first. This payload has no all
                // key, so broadcastMgsCustom is not called.
                Assert.Equal(new[] { "open game", "broadcast", "gift 5" }, got);
            }
            finally
            {
                PushNotifyManager.RemoveListenerNotify("gift");
                PushNotifyManager.broadcastMgs = null;
                PushNotifyManager.broadcastMgsCustom = null;
                PushNotifyManager.openGameByNotify = null;
            }
        }

        [Fact]
        public void InstalledCarriesNoAccountFieldsAndASuppliedModelIsSent()
        {
            var tracker = new G2Tracker("rule-key", AppId, "2.0", true);
            tracker.LogEvent(ActivityType.INSTALLED);
            tracker.LogEvent(ActivityType.LOGIN_MIRALIO, "", 0, new GATrackingModel { trackingId = "UA-1", clientId = "ga-7", category = "LOGIN_MIRALIO" });
            // Sorted by activityType, so index 0 is the login event and index 1 is INSTALLED.
            var events = Arrived(2).Select(e => e.Value).OrderBy(e => (int)e["activityType"]).ToArray();

            Assert.False(events[1].ContainsKey("accountName"));
            Assert.False(events[1].ContainsKey("accountId"));
            Assert.False(events[1].ContainsKey("trackingModel"));
            // The supplied GATrackingModel is sent under renamed keys, with trackingId as
            // gaTrackingId and clientId as gaClientId, and hitType event is added.
            var model = events[0]["trackingModel"];
            Assert.Equal("UA-1", (string)model["gaTrackingId"]);
            Assert.Equal("ga-7", (string)model["gaClientId"]);
            Assert.Equal("event", (string)model["hitType"]);
            Assert.Equal("LOGIN_MIRALIO", (string)model["category"]);
        }

        [Fact]
        public void AnAccountIdThatDoesNotParseIsLoggedAndSentAs0()
        {
            var logs = new List<string>();
            Application.LogCallback log = (text, trace, type) => logs.Add(text);
            Application.logMessageReceived += log;
            // The account id Ace does not parse as a number. The FormatException is logged and the
            // login is still sent, with accountId 0.
            PlayerPrefs.SetString(ALLATRO.Sdk.Services.Tracking.Constants.CACHE_ACCOUNT_ID_KEY, "Ace");
            try
            {
                new G2Tracker("rule-key", AppId, "2.0", true).LogLoginEvent();
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Contains(logs, l => l.StartsWith("System.FormatException"));
            Assert.Equal("0", (string)Arrived(1)[0].Value["accountId"]);
        }
    }
}
