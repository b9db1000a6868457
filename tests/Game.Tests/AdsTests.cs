/*
 * Drives the ads SDK's image loader, bubble ads, more-games panel and interstitial popups against
 * a local server, counting requests in the server's log (AdsRoutes.Log). Each test clears that
 * log, loads the SdkTest scene, steps it once and registers listeners. The listeners append short
 * strings such as "loaded", "failed 401" or "reward 300" to one shared list, so an assertion can
 * check the order in which callbacks arrived. Served steps the engine before counting, so requests
 * still in flight are included. Some tests age the cache timestamps in PlayerPrefs, stop the
 * server or change the current culture to reach the cache and error paths, and restore the server
 * or culture in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ALLATRO.Sdk.Services.Ads;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class AdsTests : TestEngine
    {
        private const string Images = SdkManagerConstants.SERVER_SANDBOX_URL + "ads/images/";
        private const string Orbit = "com.example.orbitrescue";
        /// <summary>
        /// Shared by the bubble, more-games and popup listeners, so their events interleave in the
        /// order they fire and one list shows the whole sequence.
        /// </summary>
        private readonly List<string> events = new List<string>();

        private static IBubbleAdManager Bubbles => SdkManager.Instance.BubbleAdManager;
        private static IMoreGamesManager MoreGames => SdkManager.Instance.MoreGamesManager;
        private static IAdsManager Popups => SdkManager.Instance.AdsManager;
        private static FullPopupItem PopupItem => Object.FindObjectOfType<FullPopupController>().itemAds;
        private static MoreGameManager MoreGamePanel => Object.FindObjectOfType<MoreGameManager>();

        public AdsTests()
        {
            // The log is cleared under the same lock that Served reads it with, so every count in
            // a test starts from zero.
            lock (AdsRoutes.Log) AdsRoutes.Log.Clear();
            EngineLoop.LoadScene("SdkTest");
            EngineLoop.Step();
            Listen();
        }

        /// <summary>
        /// Also called after StartDevice in ARewardIsGrantedOncePerBundleAcrossAdsAndRestarts, so
        /// the restarted app's events reach the list too.
        /// </summary>
        private void Listen()
        {
            Bubbles.RegisterListener(() => events.Add("loaded"), (code, message) => events.Add("failed " + code),
                () => events.Add("opened"), () => events.Add("closed"), () => events.Add("leaving"));
            // A null callback is passed here and for the popups, so those callbacks never add
            // anything to the list.
            MoreGames.RegisterListener(() => events.Add("loaded"), (code, message) => events.Add("failed " + code),
                () => events.Add("opened"), () => events.Add("closed"), null, reward => events.Add("reward " + reward));
            // Popups register no loaded or failed callbacks, so only "opened", "closed" and
            // rewards appear for them.
            Popups.RegisterInterstitialListener(() => events.Add("opened"), () => events.Add("closed"), null, reward => events.Add("reward " + reward));
        }

        /// <summary>How many times the server got that request or log line, after the requests in flight land.</summary>
        private static int Served(string line)
        {
            // Stepping first lets requests in flight land, so a count taken right after an action
            // includes that action's request.
            EngineLoop.Step();
            lock (AdsRoutes.Log) return AdsRoutes.Log.Count(l => l == line);
        }

        /// <summary>
        /// The time is written 16 minutes in the past, which is older than the 15-minute cache
        /// window checked in ListsComeFromACacheYoungerThan15Minutes, so the next load has to go to
        /// the server.
        /// </summary>
        private static void AgeCache(string name) =>
            PlayerPrefs.SetString("ALLATRO.Sdk.Services.Ads." + name + "_cache_time", DateTime.UtcNow.AddMinutes(-16).ToString("o"));

        [Fact]
        public void ImagesAreCachedByUrlAndFailuresReported()
        {
            var loader = Object.FindObjectOfType<ImageLoader>();
            // The texture width tells which file arrived: _popup_1 is 720 wide and _popup_2 is
            // 1280 wide.
            loader.onImageLoaded += (id, sprite) => events.Add(id + " " + sprite.texture.width);
            loader.onImageFailedToLoad += id => events.Add(id + " failed");
            const string bundle = "com.example.moonminer";
            loader.GetImage(bundle, Images + bundle + "_popup_1.png", AdEnums.ImageType.POPUP);
            Assert.Equal(bundle + " 720", Next(events));
            // The image is stored once per bundle and type (bundle_popup.png), and its URL is kept
            // under the key bundle_popup, which lets a changed URL be detected.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, bundle + "_popup.png")));
            Assert.Equal(Images + bundle + "_popup_1.png", PlayerPrefs.GetString(bundle + "_popup"));

            // Asking again for the same URL is answered from that store: exactly one event arrives
            // and the server was hit only once.
            loader.GetImage(bundle, Images + bundle + "_popup_1.png", AdEnums.ImageType.POPUP);
            Assert.Equal(bundle + " 720", Assert.Single(events));
            Assert.Equal(1, Served("image " + bundle + "_popup_1.png"));
            events.Clear();

            // A new URL under the same bundle and type downloads the file again and replaces the
            // stored URL.
            loader.GetImage(bundle, Images + bundle + "_popup_2.png", AdEnums.ImageType.POPUP);
            Assert.Equal(bundle + " 1280", Next(events));
            Assert.Equal(Images + bundle + "_popup_2.png", PlayerPrefs.GetString(bundle + "_popup"));

            // A bundle the server does not have fails. With an Image as the target, its sprite
            // stays null, and no key is written for either image type.
            loader.GetImage("com.example.gone", Images + "com.example.gone_popup_1.png", AdEnums.ImageType.POPUP);
            Assert.Equal("com.example.gone failed", Next(events));
            var icon = new GameObject("icon").AddComponent<Image>();
            loader.GetImage("com.example.gone", Images + "com.example.gone_bubble.png", AdEnums.ImageType.BUBBLE, icon);
            Assert.Equal(1, Served("image com.example.gone_bubble.png"));
            Assert.Null(icon.sprite);
            Assert.False(PlayerPrefs.HasKey("com.example.gone_popup") || PlayerPrefs.HasKey("com.example.gone_bubble"));
        }

        [Fact]
        public void BubbleAdsLoadShowLogAViewOnceClickAndClose()
        {
            var manager = Object.FindObjectOfType<BubbleAdManager>();
            // Showing before anything has loaded returns false and reports "failed 0", then a load
            // follows and reports "loaded", all from a single bubble request.
            Assert.False(Bubbles.ShowBubbleAd());
            Assert.Equal("failed 0", Next(events));
            Assert.Equal("loaded", Next(events));
            Assert.Equal(1, Served("bubble os=0"));
            // The icons download separately from the list, so the test runs frames until every
            // bubble is active and has a sprite.
            Assert.True(EngineLoop.RunUntil(() => manager.listAdItem.All(b => b.gameObject.activeSelf && b.icon.sprite != null)));

            Assert.True(Bubbles.ShowBubbleAd());
            Assert.Equal("opened", Next(events));
            Assert.True(manager.bubbleGroup.activeSelf);
            var bubble = manager.listAdItem[1];
            // Dragging begin, end, begin still logs the view only once, on the first begin.
            bubble.OnBeginDrag(new PointerEventData());
            bubble.OnEndDrag(new PointerEventData());
            bubble.OnBeginDrag(new PointerEventData());
            Assert.Equal(1, Served("show bubble-1/com.example.cometcourier"));
            Assert.True(manager.panelAd.activeSelf);

            // The trailing field of a click line is 0 here, where no reward is paid. The
            // more-games click that pays 300 logs 1.
            bubble.ClickAd();
            Assert.Equal("leaving", Next(events));
            Assert.Equal(1, Served("click bubble-1/com.example.cometcourier 0"));
            Assert.Equal("https://play.example/store/apps/details?id=com.example.cometcourier", Application.openedUrls.Last());

            manager.CloseAd();
            Assert.Equal("closed", Next(events));
            Assert.Equal(1, Served("close bubble-1"));
        }

        [Fact]
        public void BubbleAdErrorsFallBackToTheCacheOrFail()
        {
            // An empty key gives 401. A valid key loads and caches the list, after which an empty
            // key or a stopped server still reports "loaded" from that cache. Only an aged cache
            // with the server down fails, with 408.
            SdkManager.Init("", true);
            Bubbles.LoadBubbleAd(true);
            Assert.Equal("failed 401", Next(events));
            SdkManager.Init("sandbox-client-key", true);
            Bubbles.LoadBubbleAd(true);
            Assert.Equal("loaded", Next(events));
            SdkManager.Init("", true);
            Bubbles.LoadBubbleAd(true);
            Assert.Equal("loaded", Next(events));
            GameServer.Stop();
            try
            {
                Bubbles.LoadBubbleAd(true);
                Assert.Equal("loaded", Next(events));
                AgeCache("BubbleAd");
                Bubbles.LoadBubbleAd(true);
                Assert.Equal("failed 408", Next(events));
            }
            finally
            {
                // The server is restarted even when an assertion fails, so later tests still reach
                // it.
                GameServer.Start();
            }
        }

        [Fact]
        public void ListsLoadAfterARequestThatCouldNotGoOut()
        {
            // The private static flag is set through reflection so both requests fail with 400.
            // Setting it back shows that a failed request does not keep later loads from
            // succeeding.
            var initialized = typeof(SdkManager).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static);
            initialized.SetValue(null, false);
            Bubbles.LoadBubbleAd(true);
            MoreGames.LoadMoreGames(0, 0, true);
            initialized.SetValue(null, true);
            Assert.Equal(new[] { "failed 400", "failed 400" }, events);
            events.Clear();
            Bubbles.LoadBubbleAd(true);
            MoreGames.LoadMoreGames(0, 0, true);
            Assert.Equal("loaded", Next(events));
            Assert.Equal("loaded", Next(events));
        }

        [Fact]
        public void MoreGamesSlideUpPayOnceAndClose()
        {
            var panel = MoreGamePanel;
            // The first argument is the offset: asking with limit 9 sends offset=1 and limit=5 to
            // the server.
            MoreGames.LoadMoreGames(1, 9);
            Assert.Equal("loaded", Next(events));
            Assert.Equal(1, Served("moregames orientation=1 os=0 offset=1 limit=5"));
            var game = panel.listAdItem[0];
            Assert.Equal("Comet Courier", game.txtName.text);

            Assert.True(MoreGames.ShowMoreGames());
            Assert.Equal("opened", Next(events));
            // The panel starts 650 units below and slides up over the next half second.
            Assert.Equal(-650, panel.moreGameTransform.localPosition.y, 1);
            EngineLoop.Run(0.5f);
            Assert.True(panel.moreGameTransform.localPosition.y > -650);
            Assert.Equal(1, Served("show moregames-1"));
            Assert.True(game.imageCoin.gameObject.activeSelf);
            Assert.Equal("300", game.textButton.text);

            // The first play pays the 300 coins shown on the button. On the next show the coin is
            // hidden, the button reads INSTALL, and OpenGame logs a click with 0 and adds no
            // event.
            game.btPlay.onClick.Invoke();
            Assert.Equal("reward 300", Next(events));
            Assert.Equal(1, Served("click moregames-1/com.example.cometcourier 1"));
            Assert.EndsWith("com.example.cometcourier", Application.openedUrls.Last());
            // 0.3 seconds lets the close animation finish, after which the panel is inactive.
            EngineLoop.Run(0.3f);
            Assert.False(panel.panelAd.activeSelf);

            Assert.True(MoreGames.ShowMoreGames());
            Assert.Equal("opened", Next(events));
            Assert.False(game.imageCoin.gameObject.activeSelf);
            Assert.Equal("INSTALL", game.textButton.text);
            game.OpenGame();
            Assert.Equal(1, Served("click moregames-1/com.example.cometcourier 0"));
            Assert.Empty(events);

            EngineLoop.Run(0.3f);
            MoreGames.ShowMoreGames();
            Assert.Equal("opened", Next(events));
            panel.CloseAd();
            Assert.Equal("closed", Next(events));
            EngineLoop.Run(0.3f);
            Assert.False(panel.panelAd.activeSelf);
            Assert.Equal(1, Served("close moregames-1"));
        }

        [Fact]
        public void PopupsShowLoadedSlidesPayOnceAndClose()
        {
            // Popups 4 and 5 preload once the scene is running, and popup 3 never loads.
            Assert.True(EngineLoop.RunUntil(() => Popups.IsInterstitialLoaded(4) && Popups.IsInterstitialLoaded(5)));
            Assert.False(Popups.IsInterstitialLoaded(3));
            var item = PopupItem;
            Popups.ShowInterstitial(4);
            Assert.Equal("opened", Next(events));
            Assert.True(item.gameObject.activeSelf);
            // Popup 4 has two slides and one dot per slide. Popup 5 has one slide and gets no
            // dots.
            Assert.Equal(2, item.contentRectTransform.childCount);
            Assert.Equal(2, item.dotGroupTransform.childCount);
            var slide = item.contentRectTransform.GetChild(0).GetComponent<SlideItem>();
            Assert.Equal(720, slide.imageAd.sprite.texture.width);
            Assert.True(slide.imageCoin.gameObject.activeSelf);
            Assert.Equal("500", slide.textReward.text);

            // Centring the same slide twice logs one view and stores one impression for that
            // bundle in PlayerPrefs.
            item.ChangeCurrentAdsCenter(0);
            item.ChangeCurrentAdsCenter(0);
            Assert.Equal(1, Served("show popup-4/" + Orbit));
            Assert.Contains("\"impressions\":1", PlayerPrefs.GetString("ALLATRO.Sdk.Services.Ads.impressions_" + Orbit));

            slide.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("reward 500", Next(events));
            Assert.Equal(1, Served("click popup-4/" + Orbit + " 1"));
            Assert.EndsWith(Orbit, Application.openedUrls.Last());
            Assert.False(item.gameObject.activeSelf);

            // The reward for this bundle is already paid, so the second click hides the coin and
            // pays 0.
            Popups.ShowInterstitial(4);
            Assert.Equal("opened", Next(events));
            slide = item.contentRectTransform.GetChild(0).GetComponent<SlideItem>();
            Assert.False(slide.imageCoin.gameObject.activeSelf);
            slide.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("reward 0", Next(events));
            Assert.Equal(1, Served("click popup-4/" + Orbit + " 0"));

            Popups.ShowInterstitial(5);
            Assert.Equal("opened", Next(events));
            Assert.Equal(1, item.contentRectTransform.childCount);
            Assert.Equal(0, item.dotGroupTransform.childCount);
            item.Close();
            Assert.Equal("closed", Next(events));
            Assert.Equal(1, Served("close popup-5"));
        }

        [Fact]
        public void ListsComeFromACacheYoungerThan15Minutes()
        {
            // The lists are cached under one culture and read under another.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The first loads go to the server under fa-IR. The repeat loads under en-US must
                // still read that cache as fresh, so each count stays at one.
                CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
                Bubbles.LoadBubbleAd();
                MoreGames.LoadMoreGames();
                Assert.Equal(1, Served("bubble os=0"));
                Assert.Equal(1, Served("moregames orientation=1 os=0"));
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Bubbles.LoadBubbleAd();
                MoreGames.LoadMoreGames();
                Assert.Equal(1, Served("bubble os=0"));
                Assert.Equal(1, Served("moregames orientation=1 os=0"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // Aging both caches past the window sends both lists to the server again, so each
            // count becomes two.
            AgeCache("BubbleAd");
            AgeCache("MoreGames");
            Bubbles.LoadBubbleAd();
            MoreGames.LoadMoreGames();
            Assert.Equal(2, Served("bubble os=0"));
            Assert.Equal(2, Served("moregames orientation=1 os=0"));
        }

        [Fact]
        public void ARewardIsGrantedOncePerBundleAcrossAdsAndRestarts()
        {
            MoreGames.LoadMoreGames();
            Assert.Equal("loaded", Next(events));
            // The first more-games item here is Orbit Rescue, the same bundle as popup 4, and
            // opening it pays 500.
            MoreGamePanel.listAdItem[0].OpenGame();
            Assert.Equal("reward 500", Next(events));

            // The restart keeps the same persistentDataPath. Popup 4's slide for the already paid
            // bundle then shows no coin and pays 0.
            StartDevice(Application.persistentDataPath, "SdkTest");
            events.Clear();
            Listen();
            Assert.True(EngineLoop.RunUntil(() => Popups.IsInterstitialLoaded(4)));
            Popups.ShowInterstitial(4);
            var slide = PopupItem.contentRectTransform.GetChild(0).GetComponent<SlideItem>();
            Assert.False(slide.imageCoin.gameObject.activeSelf);
            slide.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(new[] { "opened", "reward 0" }, events);
        }

        [Fact]
        public void TakeAdDataTrimsTheListToTheItems()
        {
            var bubbles = Object.FindObjectOfType<BubbleAdManager>().listAdItem;
            Bubbles.LoadBubbleAd();
            Assert.Equal("loaded", Next(events));
            Assert.All(bubbles, b => Assert.True(b.gameObject.activeSelf));

            var games = MoreGamePanel.listAdItem;
            // Offset 4 returns three games, so the last two of the five items are hidden. Offset 0
            // fills all five again.
            MoreGames.LoadMoreGames(4);
            Assert.Equal("loaded", Next(events));
            Assert.Equal(new[] { "Pixel Pilot", "Gravity Golf", "Void Farmer" }, games.Take(3).Select(g => g.txtName.text));
            Assert.Equal(new[] { true, true, true, false, false }, games.Select(g => g.gameObject.activeSelf));
            MoreGames.LoadMoreGames(0, 0, true);
            Assert.Equal("loaded", Next(events));
            Assert.All(games, g => Assert.True(g.gameObject.activeSelf));
            Assert.Equal("Orbit Rescue", games[0].txtName.text);
        }

        [Fact]
        public void InsertDotCentresTheDotsFortyApart()
        {
            var item = PopupItem;
            item.insertDot(4);
            // Dots are 40 apart and centred on 0: with 4 dots, (i − 1.5) × 40 gives −60, −20, 20,
            // 60; with 3 dots, −40, 0, 40.
            Assert.Equal(new float[] { -60, -20, 20, 60 }, item.dotGroupTransform.Cast<Transform>().Select(t => t.localPosition.x));
            item.Reset();
            // A step after Reset comes before the next insert, so the second list holds only the
            // three new dots.
            EngineLoop.Step();
            item.insertDot(3);
            Assert.Equal(new float[] { -40, 0, 40 }, item.dotGroupTransform.Cast<Transform>().Select(t => t.localPosition.x));
        }
    }
}
