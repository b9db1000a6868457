/*
 * Checks how the ads script's interstitials and rewarded videos behave in the Splash, Lobby and
 * Battle scenes by advancing time with EngineLoop.Run, Step and RunUntil, then reading scene
 * names, UI text and the collected log lines. A one-shot failure is armed on InterstitialAd or
 * RewardBasedVideoAd through failNextLoad just before the step that should meet it. Which reward a
 * video grants is chosen by Constants.TypeTabTop, so each rewarded test sets that field before
 * calling ShowRewardBasedVideo.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class AdsVideoTests : GameStart
    {
        /// <summary>
        /// Expression-bodied, so Instance is read again at each use and a scene reload that
        /// replaces the singleton is followed.
        /// </summary>
        private static GoogleMobileAdsDemoScript Ads => GoogleMobileAdsDemoScript.Instance;

        [Fact]
        public void SplashShowsItsInterstitialThenLoadsTheLobby()
        {
            Load("Splash");
            var splash = Object.FindObjectOfType<SplashScreen>();
            // At 1.9 s the splash still shows LOADING and has not left. The Lobby must then arrive
            // within 0.2 s more, so the interstitial closes and the scene switches around the
            // two-second mark.
            EngineLoop.Run(1.9f);
            Assert.Equal(("Splash", "LOADING"), (EngineLoop.activeScene, splash.progress.text));
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.activeScene == "Lobby", 0.2f));
            Assert.Contains("HandleInterstitialClosed event received", logs);
            // One more frame, so the splash's load canvas and its Animator flag are read after the
            // switch has been handled.
            EngineLoop.Step();
            Assert.True(splash.canvasLoad.activeSelf);
            Assert.True(splash.spineLoading.GetComponent<Animator>().GetBool("isLoadCompleted"));
            // A second later both the load canvas and cameraA must be off.
            EngineLoop.Run(1f);
            Assert.False(splash.canvasLoad.activeSelf || splash.cameraA.activeSelf);

            // An interstitial that fails to load goes on to the Lobby at once.
            InterstitialAd.failNextLoad = true;
            Load("Splash");
            // With the failed load, the Lobby must come within 0.1 s instead of after about 2 s.
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.activeScene == "Lobby", 0.1f));
            // After a further 2.5 s, timeSinceLevelLoad above 2.4 shows the Lobby was not loaded a
            // second time in that span.
            EngineLoop.Run(2.5f);
            Assert.True(Time.timeSinceLevelLoad > 2.4f);
        }

        [Fact]
        public void AdNetworkStartsWithTheTrimmedIds()
        {
            Load("Lobby");
            // The three ids the ad network was started with, in order; the third is expected to be
            // empty.
            Assert.Equal(new[] { "vungle-android-app-id", "vungle-ios-app-id", "" }, Vungle.initIds);
        }

        [Fact]
        public void VideosLoadAtStartAndEveryTenSecondsAndInterstitialsReload()
        {
            // Arms one failed load, so the video requested at start is not ready.
            RewardBasedVideoAd.failNextLoad = true;
            var menu = Start();
            var video = RewardBasedVideoAd.Instance;
            Assert.False(video.IsLoaded());

            // With isWatchVideo set, the show answers with the repair notice instead of a video.
            menu.isWatchVideo = true;
            Ads.ShowRewardBasedVideo();
            Assert.Equal("Spaceship is repairing ! Come back later", UIListItem.instance.txtSuccessContent.text);
            menu.isWatchVideo = false;
            // With isWatchVideo cleared and nothing loaded, the SKIP_UPGRADE show only reports
            // that the video is still loading.
            Constants.TypeTabTop = RewardedAdsType.SKIP_UPGRADE;
            Ads.ShowRewardBasedVideo();
            Assert.Equal("Video Ad is Loading... ", Dialog);

            // Not loaded at 9.5 s but loaded within the next second: the retry after the failed
            // start comes about ten seconds later.
            EngineLoop.Run(9.5f);
            Assert.False(video.IsLoaded());
            Assert.True(EngineLoop.RunUntil(video.IsLoaded, 1));

            // Counts the successful interstitial loads so far, to compare after two shows.
            int loaded = logs.FindAll(l => l == "HandleInterstitialLoaded event received.").Count;
            Ads.ShowInterstitial();
            EngineLoop.Step();
            // The second show meets a failing load. Afterwards the log must hold the no-fill
            // failure and exactly two more successful loads than before.
            InterstitialAd.failNextLoad = true;
            Ads.ShowInterstitial();
            EngineLoop.Run(0.1f);
            Assert.Contains("HandleInterstitialFailedToLoad event received with message: No fill", logs);
            Assert.Equal(loaded + 2, logs.FindAll(l => l == "HandleInterstitialLoaded event received.").Count);
        }

        [Fact]
        public void RewardFollowsTheTabAndItsPopupComesASecondLater()
        {
            var menu = Start();
            Tap("BtnSpin");
            Tap("BtnUpgrade");
            // Marks an upgrade as in progress; after the loop it must be back to 0.
            Constants.SetPlaneUpgrading(1);
            // Each case gives the tab, a reading of the counter it should raise, the expected
            // gain, where the message appears and the message itself.
            var cases = new (RewardedAdsType tab, Func<int> value, int gain, Func<string> shown, string message)[]
            {
                (RewardedAdsType.ENERGY, Constants.GetEnergy, 5, () => menu.txtNotiLock.text, "5 energies received !"),
                (RewardedAdsType.GOLD, Constants.GetGold, 100, () => menu.txtNotiLock.text, "100 gold received !"),
                (RewardedAdsType.CRYSTAL, Constants.GetCrystal, 1, () => menu.txtNotiLock.text, "1 crystal received !"),
                (RewardedAdsType.SPIN, Constants.GetCountSpin, 1, () => Dialog, "1 Spin received !"),
                (RewardedAdsType.SPACE, () => Constants.GetLockPlane(1), 1, () => menu.txtNotiLock.text, "Unlock successful !"),
                (RewardedAdsType.SKIP_UPGRADE, () => Constants.GetLevelPlane(0), 1, () => Dialog, "UPGRADE SUCCESSFUL !"),
                (RewardedAdsType.ENERGY_ENOUGH, Constants.GetEnergy, 10, () => Dialog, "Receive 10 energies successful!"),
                (RewardedAdsType.GOLD_ENOUGH, Constants.GetGold, 1000, () => Dialog, "Receive 1000 gold successful!"),
                (RewardedAdsType.CRYSTAL_ENOUGH, Constants.GetCrystal, 10, () => Dialog, "Receive 10 crystals successful!"),
            };
            foreach (var c in cases)
            {
                // Waits up to 1 s of simulated time for a loaded video before each show.
                Assert.True(EngineLoop.RunUntil(RewardBasedVideoAd.Instance.IsLoaded, 1));
                Constants.TypeTabTop = c.tab;
                // Only the SPACE case sets isWatchVideo.
                menu.isWatchVideo = c.tab == RewardedAdsType.SPACE;
                int before = c.value();
                Ads.ShowRewardBasedVideo();
                // At 0.9 s the message is not yet shown; by 1.1 s the counter has risen by the
                // gain and the message is there. For GOLD that is 100 more gold and "100 gold
                // received !".
                EngineLoop.Run(0.9f);
                Assert.NotEqual(c.message, c.shown());
                EngineLoop.Run(0.2f);
                Assert.Equal((c.tab, before + c.gain, c.message), (c.tab, c.value(), c.shown()));
                // Clears the notice, so the next case's not-yet-shown check starts from an empty
                // label.
                menu.txtNotiLock.text = "";
            }
            // Effects left by the whole run: the upgrade is cleared, the 10 percent discount flag
            // and its badge are on, the first cost reads 270 and the recommend screen's video
            // button is hidden.
            Assert.Equal(0, Constants.GetPlaneUpgrading());
            Assert.True(Constants.isReduce10Percent && UIListItem.instance.reduce10.activeSelf);
            Assert.Equal("270", UIListItem.instance.txtCost[0].text);
            Assert.False(RecommendControl.instance.btnVideo.activeSelf);

            // In a battle there is no menu listener; the reward still follows the tab.
            Constants.currentLevel = (LEVEL)17;
            // Level 17 in the Battle scene: ENERGY_ENOUGH must still add 10 energy and show its
            // dialog within 1.1 s.
            Load("Battle");
            Assert.True(EngineLoop.RunUntil(RewardBasedVideoAd.Instance.IsLoaded, 1));
            Constants.TypeTabTop = RewardedAdsType.ENERGY_ENOUGH;
            int energy = Constants.GetEnergy();
            Ads.ShowRewardBasedVideo();
            EngineLoop.Run(1.1f);
            Assert.Equal((energy + 10, "Receive 10 energies successful!"), (Constants.GetEnergy(), Dialog));
        }
    }
}
