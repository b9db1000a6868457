/*
 * Drives the Splash scene's ad and customer-care managers through the test engine and checks what
 * they produce. The constructor loads the scene, steps it once and then attaches the listeners.
 * From then on, every ad and FAQ event appends a short tag to results, and each test checks those
 * tags in order through Next. Server state, network reachability, platform, PlayerPrefs and the
 * files under persistentDataPath are shared between steps, so tests that stop the server or cut
 * the network restore them in finally blocks. View logs are read back through Logs, and opened
 * links through Application.openedUrls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.miralio.sdkminigame;
using UnityEngine;
using Xunit;
using static Server.MiniGameRoutes;

namespace Game.Tests
{
    public class MiniGameTests : TestEngine
    {
        /// <summary>
        /// Listener tags in arrival order. Assertions compare exact strings, so changing a tag's
        /// wording in Listen breaks them.
        /// </summary>
        private readonly List<string> results = new List<string>();

        /// <summary>
        /// Expression-bodied, so each access calls FindObjectOfType again and follows whichever
        /// instance the current scene holds, including after StartDevice.
        /// </summary>
        private static AdsManager Ads => UnityEngine.Object.FindObjectOfType<AdsManager>();
        private static CareManager Care => UnityEngine.Object.FindObjectOfType<CareManager>();

        public MiniGameTests()
        {
            EngineLoop.LoadScene("Splash");
            EngineLoop.Step();
            // Listen must run again after every scene restart, as the offline cache test does
            // after StartDevice.
            Listen();
        }

        private void Listen()
        {
            // Listeners are assigned, not added with +=, so calling Listen again replaces them
            // instead of doubling every tag.
            Ads.adsLoadDoneListener = () => results.Add("loaded");
            Ads.adsLoadFailListener = message => results.Add("failed " + message);
            Care.faqLoadComplete = () => results.Add("faq loaded");
            Care.faqLoadFail = message => results.Add("faq failed " + message);
            Care.faqClose = () => results.Add("faq closed");
        }

        /// <summary>Fetches an ad with the server stopped.</summary>
        private void GetAdsOffline()
        {
            Server.GameServer.Stop();
            try
            {
                // With the server down, the fetch reports the connection failure first.
                Ads.GetAds();
                Assert.Equal("failed No connection", Next(results));
            }
            finally
            {
                // Restarting in finally keeps a failed assertion from leaving the server down for
                // later tests.
                Server.GameServer.Start();
            }
            // A failure is followed by a "loaded" tag for the fallback ad, as the invalid key test
            // also shows. Consuming it here keeps results aligned for the caller.
            Assert.Equal("loaded", Next(results));
        }

        [Fact]
        public void HouseAdIsFetchedShownClickedAndClosed()
        {
            Ads.GetAds();
            Assert.Equal("loaded", Next(results));
            // The fetched ad's id names its cached image, image_<id>.dat, in persistentDataPath.
            string adId = PlayerPrefs.GetString("adsTextureId");
            Assert.Equal(360, Ads.rawImage.texture.width);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "image_" + adId + ".dat")));

            Ads.ShowAds();
            Assert.True(Ads.panel.activeSelf);
            // The view log appears only after a loop step, so Step must come before reading the
            // last entry.
            EngineLoop.Step();
            AdLog view = Logs().Last();
            Assert.Equal(adId, view.AdsId);
            Assert.Equal(0, view.UserOS);

            // Running 2.5 s of engine time before the click is what puts ViewingTime in the 2500
            // to 2600 ms range asserted below.
            EngineLoop.Run(2.5f);
            // A click hides the panel, opens the stored store URL and starts a new fetch, hence
            // the next "loaded" and the changed texture id.
            Ads.ClickAds();
            Assert.False(Ads.panel.activeSelf);
            Assert.Equal(PlayerPrefs.GetString("adsURL"), Application.openedUrls.Last());
            Assert.StartsWith("market://details?id=", Application.openedUrls.Last());
            Assert.Equal("loaded", Next(results));
            // view still points at the log read before the click, and its Type has changed, so
            // that log is updated in place: 1 after a click here, 0 after the close below.
            Assert.Equal(1, view.Type);
            Assert.InRange(view.ViewingTime, 2500, 2600);
            Assert.NotEqual(adId, PlayerPrefs.GetString("adsTextureId"));

            Ads.ShowAds();
            EngineLoop.Step();
            view = Logs().Last();
            Ads.CloseAds();
            Assert.Equal("loaded", Next(results));
            Assert.Equal(0, view.Type);
        }

        [Fact]
        public void AdIsCachedForOfflineAndDefaultWithoutCache()
        {
            // The first device has no cached ad, so the offline fetch keeps the default sprite and
            // a click opens the Android default URL.
            GetAdsOffline();
            Assert.Same(Ads.spriteAdsDefault.texture, Ads.rawImage.texture);
            Ads.ShowAds();
            Ads.ClickAds();
            Assert.Equal(Ads.urlDefaultAndroid, Application.openedUrls.Last());
            Assert.Equal("loaded", Next(results));
            // The store URL saved by the fetch after reconnecting is the one the cached ad must
            // open later.
            string storeUrl = PlayerPrefs.GetString("adsURL");

            // Restarting on the same data folder keeps the image file and prefs, so the second
            // offline fetch shows the cached image instead of the default.
            StartDevice(Application.persistentDataPath, "Splash");
            Listen();
            GetAdsOffline();
            Assert.Equal(360, Ads.rawImage.texture.width);
            Ads.ShowAds();
            Ads.ClickAds();
            Assert.Equal(storeUrl, Application.openedUrls.Last());
            Assert.Equal("loaded", Next(results));
        }

        [Fact]
        public void DefaultAdStandsInForACachedAdWithNoStoreUrlAndOpensTheOsUrl()
        {
            // A saved texture id with an empty store URL still falls back to the default ad; on
            // iPhone the click then opens urlDefaultIOS.
            Application.platform = RuntimePlatform.IPhonePlayer;
            Ads.urlDefaultIOS = "http://game-portal.example/ios";
            PlayerPrefs.SetString("adsTextureId", "saved");
            PlayerPrefs.SetString("adsURL", "");
            Ads.ShowAds();
            Ads.ClickAds();
            Assert.Equal(Ads.urlDefaultIOS, Application.openedUrls.Last());
        }

        [Fact]
        public void LogRequestsThatGetNoResponseThrowNothing()
        {
            var logged = new List<string>();
            Application.LogCallback log = (text, stack, type) => logged.Add(text);
            Application.logMessageReceived += log;
            try
            {
                Ads.ShowAds();
                EngineLoop.Step();
                // The network is cut after the first view, so the close log and the second view
                // log go out unreachable. Only the absence of a logged NullReferenceException is
                // checked.
                Application.internetReachability = NetworkReachability.NotReachable;
                Ads.CloseAds();
                Ads.ShowAds();
                EngineLoop.Step();
            }
            finally
            {
                Application.logMessageReceived -= log;
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Assert.DoesNotContain(logged, text => text.Contains("NullReferenceException"));
        }

        [Fact]
        public void StatusFalseReachesTheLoadFailListener()
        {
            // An unknown API key makes the server's message reach the fail listener, followed by a
            // "loaded" tag with the default texture.
            SDKManager.instance.configLoader.apiKey = "unknown-key";
            Ads.GetAds();
            Assert.Equal("failed Invalid API key", Next(results));
            Assert.Equal("loaded", Next(results));
            Assert.Same(Ads.spriteAdsDefault.texture, Ads.rawImage.texture);
        }

        [Fact]
        public void SendEmailEscapesAndAddsCcAndBccOnlyWhenGiven()
        {
            // The arguments after body are cc, then bcc. An empty cc is dropped, and every part is
            // percent-escaped: @ as %40, space as %20, & as %26, ? as %3F.
            Care.SendEmail("care@game.example", "Help & more?", "My plane", "", "boss@game.example");
            Assert.Equal("mailto:care%40game.example?subject=Help%20%26%20more%3F&body=My%20plane&bcc=boss%40game.example", Application.openedUrls.Last());
            // When only cc is given, no bcc parameter is appended.
            Care.SendEmail("a@game.example", "s", "b", "c@game.example");
            Assert.Equal("mailto:a%40game.example?subject=s&body=b&cc=c%40game.example", Application.openedUrls.Last());
        }

        [Fact]
        public void FaqIsShownOnceLoadedClosesAndNeedsNetwork()
        {
            UniWebView web = Care._webView;
            string page = web.url;
            // Pointing the web view at a missing page makes the load fail with the HTTP status
            // text and leaves the view hidden.
            web.url = page.Replace("faq", "missing");
            Care.ViewFAQ();
            Assert.Equal("faq failed 404 Not Found", Next(results));
            Assert.False(web.shown || web.gameObject.activeSelf);

            web.url = page;
            Care.ViewFAQ();
            Assert.Equal("faq loaded", Next(results));
            Assert.True(web.shown && web.gameObject.activeSelf);

            // Escape closes the FAQ on the next step, which raises faqClose and hides the view.
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Step();
            Assert.Equal("faq closed", Next(results));
            Assert.False(web.shown || web.gameObject.activeSelf);
            Care.ViewFAQ();
            Assert.True(web.shown);

            // Without network, ViewFAQ reports "Out of connection" through faqLoadFail.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Care.ViewFAQ();
                Assert.Equal("faq failed Out of connection", Next(results));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        [Fact]
        public void TexturePathInLocalRefusesAnIdOutsideTheDataFolder()
        {
            string name = Guid.NewGuid().ToString("N");
            string outside = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), name + ".dat");
            File.WriteAllBytes(outside, new Texture2D(5, 7).EncodeToPNG());
            // The id climbs out of persistentDataPath to the 5x7 file written beside it. The shown
            // texture has Screen.width as its width rather than 5, so that file was not loaded.
            PlayerPrefs.SetString("adsTextureId", "/../../" + name);
            PlayerPrefs.SetString("adsURL", "market://details?id=com.example.other");
            try
            {
                Ads.ShowAds();
                Assert.Equal(Screen.width, Ads.rawImage.texture.width);
                EngineLoop.Step();
            }
            finally
            {
                // Deleted in finally so the file outside the data folder does not outlive a failed
                // assertion.
                File.Delete(outside);
            }
        }

        [Fact]
        public void ClickLogGoesOutOnlyAfterTheViewLogIdArrived()
        {
            // Counting first limits the check to logs added by this test.
            int before = Logs().Length;
            Ads.ShowAds();
            // Show and click run with no Step between them, so the click comes before the view
            // log's id has come back.
            Ads.ClickAds();
            results.Clear();
            Assert.Equal("loaded", Next(results));
            // Exactly one new log with Type still null shows that no click log went out ahead of
            // the view log's id.
            Assert.Null(Assert.Single(Logs().Skip(before)).Type);
        }
    }
}
