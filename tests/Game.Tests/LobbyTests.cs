/*
 * Exercises the Lobby scene: the lucky wheel and its prize table, rank upgrades and plane
 * unlocking, VIP and energy timing across restarts, notifications on pause, and the tutorials
 * chosen by the number of completed levels. Reopen simulates time away by quitting, rewriting
 * stored timestamps into the past and restarting. NextRandomIn steers randomness by seeding Random
 * so that its next value falls in a band, which fixes where the wheel stops. Assertions read UI
 * text, PlayerPrefs and Constants getters after EngineLoop has advanced simulated time.
 */
using System;
using System.IO;
using System.Linq;
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    public class LobbyTests : TestEngine
    {
        /// <summary>Loads the Lobby; a first start counts as closed just now (no new day, no energy).</summary>
        private static MenuEventListener Lobby()
        {
            Load("Lobby");
            return MenuEventListener.instance;
        }

        /// <summary>
        /// Quits, moves the stored times (written just now) back as if the app stayed closed that long,
        /// and starts again. Set from the clock in one rounding, a stored time is off by 66 s at most.
        /// </summary>
        private static MenuEventListener Reopen(double closedSeconds, params string[] times)
        {
            // The times are overwritten after Quit and Reset, so anything written while quitting
            // is replaced. They are set before Restart, so the new start reads them. For example,
            // closedSeconds 1890 moves a time back by 1,890,000 ms.
            EngineLoop.Quit();
            EngineLoop.Reset();
            foreach (var key in times)
                PlayerPrefs.SetFloat(key, (float)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - closedSeconds * 1000));
            Restart();
            return Lobby();
        }

        private static void Tap(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        private static void Tap(GameObject button) => button.GetComponent<Button>().onClick.Invoke();
        private static string Dialog => DialogSocial.instance.txtContent.text;
        /// <summary>
        /// Reads the canvas's sorting layer name, which shows whether a control is lifted onto the
        /// Tutorial layer.
        /// </summary>
        private static string Layer(GameObject go) => go.GetComponent<Canvas>().sortingLayerName;

        /// <summary>Seeds Random so that the next Random.value falls in [lo, hi).</summary>
        private static void NextRandomIn(float lo, float hi)
        {
            // Tries seeds 0, 1, 2 and so on. Drawing the value to test it uses it up, so the
            // fitting seed is set again.
            for (int seed = 0; ; seed++)
            {
                Random.InitState(seed);
                float v = Random.value;
                if (v >= lo && v < hi)
                {
                    Random.InitState(seed);
                    return;
                }
            }
        }

        /// <summary>Spins once and waits for the wheel to stop; returns the wheel's final angle.</summary>
        private static float Spin(float lo, float hi)
        {
            NextRandomIn(lo, hi);
            SpinWheel.instance.SpinStart();
            // Allows up to 30 s of simulated time for the wheel to stop.
            Assert.True(EngineLoop.RunUntil(() => !SpinWheel.instance.isRotate, 30));
            return SpinWheel.instance.spinControl.transform.localEulerAngles.z;
        }

        /// <summary>The wheel stopped with prize slot n (at (n - 1) x 30 degrees) under the pointer.</summary>
        private static void AssertLandedOn(int slot, float angle) =>
            Assert.InRange(((360 - (slot - 1) * 30 - angle) % 360 + 360) % 360, 0, 5);

        [Fact]
        public void LuckyWheelTurnsToThePrizeAndGrantsIt()
        {
            // Two stored spins show as "2" and "2 TURN". Opening the wheel shows the hand, the
            // close popup and the hint, and hides the market button.
            Constants.SetCountSpin(2);
            var menu = Lobby();
            Assert.Equal("2", menu.txtSpin.text);
            Tap("BtnSpin");
            EngineLoop.Step();
            var wheel = SpinWheel.instance;
            Assert.Equal("2 TURN", menu.txtTurn.text);
            Assert.True(wheel.hand.activeSelf && wheel.popupClose.activeSelf);
            Assert.Equal("GET 1 TIMES SPIN EVERY 10 MINUTES", Dialog);
            Assert.False(menu.btnMarket.gameObject.activeSelf);

            // The band from 0.54 to 0.648 is the 15-energy prize. Starting the spin takes one spin
            // at once.
            NextRandomIn(0.54f, 0.648f);
            wheel.SpinStart();
            Assert.True(wheel.isRotate && menu.isClick && wheel.blackSpin.activeSelf);
            Assert.Equal(1, Constants.GetCountSpin());
            Assert.Equal("1 TURN", menu.txtTurn.text);
            EngineLoop.Step();
            float before = wheel.spinControl.transform.localEulerAngles.z;
            // The angle changes between two frames, so the wheel is turning.
            EngineLoop.Step();
            Assert.NotEqual(before, wheel.spinControl.transform.localEulerAngles.z);

            // Cancelling while the wheel turns leaves it open.
            wheel.SpinCancel();
            Assert.True(menu.luckyWheel.activeSelf && wheel.gameObject.activeSelf);

            Assert.True(EngineLoop.RunUntil(() => !wheel.isRotate, 30));
            AssertLandedOn(10, wheel.spinControl.transform.localEulerAngles.z);
            // 100 + 15 = 115 energy, also shown in the label.
            Assert.Equal(115, Constants.GetEnergy());
            Assert.Equal("115", menu.txtEnergy.text);
            Assert.Equal("15 ENERGIES RECEIVED !", Dialog);
            Assert.False(menu.isClick || wheel.disableButton.activeSelf);

            // The popup's OK starts a new spin, to a new prize.
            NextRandomIn(0f, 0.108f);
            // The popup's OK starts the next spin itself, without SpinStart.
            wheel.ClickOkStart();
            Assert.True(EngineLoop.RunUntil(() => !wheel.isRotate, 30));
            AssertLandedOn(1, wheel.spinControl.transform.localEulerAngles.z);
            Assert.Equal("200 GOLD RECEIVED !", Dialog);

            // Cancelling once the wheel has stopped closes it and brings back the market button,
            // the shop and the canvas.
            wheel.SpinCancel();
            Assert.False(menu.luckyWheel.activeSelf || wheel.gameObject.activeSelf || menu.isShowSpin);
            Assert.True(menu.btnMarket.gameObject.activeSelf && menu.itemShop.gameObject.activeSelf && menu.showCanvas.activeSelf);
        }

        [Fact]
        public void PrizeTableBandsGiveTheirPrizes()
        {
            // Twelve spins, one per band, leave 0 at the end.
            Constants.SetCountSpin(12);
            Lobby();
            Tap("BtnSpin");
            EngineLoop.Step();
            // Each band is the Random.value range for one prize, with the slot the wheel stops on
            // and the end of its dialog. The first nine bands are 0.108 wide; the last three are
            // narrower.
            var bands = new (float lo, float hi, int slot, string text)[]
            {
                (0f, 0.108f, 1, "200 GOLD RECEIVED !"), (0.108f, 0.216f, 2, "1H X2 GOLD RECEIVED !"),
                (0.216f, 0.324f, 3, "2 GALACTIC CREWS RECEIVED !"), (0.324f, 0.432f, 4, "2 SHIELDS RECEIVED !"),
                (0.432f, 0.54f, 5, "2 MISSILES RECEIVED !"), (0.54f, 0.648f, 10, "15 ENERGIES RECEIVED !"),
                (0.648f, 0.756f, 7, "500 GOLD RECEIVED !"), (0.756f, 0.864f, 12, "2 CRYSTALS RECEIVED !"),
                (0.864f, 0.972f, 11, "SORRY ! GOOD LUCK NEXT TIME !"), (0.972f, 0.98f, 6, " CARDS RECEIVED !"),
                (0.98f, 0.99f, 8, "15.000 GOLD RECEIVED !"), (0.99f, 1f, 9, "100 CRYSTAL RECEIVED !"),
            };
            string cards = null;
            foreach (var band in bands)
            {
                AssertLandedOn(band.slot, Spin(band.lo, band.hi));
                // EndsWith is used because the card prize's text begins with a count and a plane
                // name.
                Assert.EndsWith(band.text, Dialog);
                if (band.slot == 6) cards = Dialog;
            }
            // Totals: gold 200 + 500 + 15000 = 15700, crystals 2 + 100 = 102, 3600 s of double
            // gold, and two of each item.
            Assert.Equal(200 + 500 + 15000, Constants.GetGold());
            Assert.Equal(2 + 100, Constants.GetCrystal());
            Assert.Equal(3600, PlayerPrefs.GetFloat("TimeX2Coin"));
            Assert.Equal(new[] { 2, 2, 2 }, new[] { Constants.GetRocket(), Constants.GetShield(), Constants.GetSupport() });
            // Single requires exactly one plane to hold 30 cards, and the card prize's text must
            // name that plane.
            int plane = Enumerable.Range(0, 12).Single(p => Constants.GetCardCollectPlane(p) == 30);
            Assert.Equal("30 " + LoadJsonUpgrade.instance.namePlane[plane] + " CARDS RECEIVED !", cards);
            Assert.Equal(0, Constants.GetCountSpin());
        }

        [Fact]
        public void FreeSpinGoesToZeroThenAVideoIsOffered()
        {
            // A stored −1 shows as FREE.
            Constants.SetCountSpin(-1);
            var menu = Lobby();
            Tap("BtnSpin");
            EngineLoop.Step();
            Assert.Equal("FREE", menu.txtTurn.text);
            Assert.Equal("FREE", menu.txtSpin.text);

            // The free spin leaves the count at 0.
            Spin(0f, 0.108f);
            Assert.Equal(0, Constants.GetCountSpin());
            Assert.Equal("0 TURN", menu.txtTurn.text);

            // With no spins left, SpinStart does not turn the wheel and offers the video popup
            // instead.
            SpinWheel.instance.SpinStart();
            Assert.False(SpinWheel.instance.isRotate);
            Assert.True(PopupManager.instance.popup.activeSelf);
            Assert.Equal("DO YOU WANT WATCH VIDEO TO RECEIVE 1 SPIN", PopupManager.instance.txtContent.text);

            // Its OK plays the full-screen popup of set 4 or 5; the popup's reward adds one spin.
            var ads = ALLATRO.Sdk.Services.Manager.SdkManager.Instance.AdsManager;
            Assert.True(EngineLoop.RunUntil(() => ads.IsInterstitialLoaded(4)));
            // Seeds the next value below 0.5, so the choice of popup set is fixed.
            NextRandomIn(0f, 0.5f);
            Tap("BtnOk");
            var slides = UnityEngine.Object.FindObjectOfType<ALLATRO.Sdk.Services.Ads.FullPopupItem>().contentRectTransform;
            Assert.True(slides.childCount > 0);
            // Tapping the first slide adds one spin at once, and the dialog follows after about a
            // second.
            Tap(slides.GetChild(0).gameObject);
            Assert.Equal(1, Constants.GetCountSpin());
            Assert.Equal("1 TURN", menu.txtTurn.text);
            EngineLoop.Run(1.1f);
            Assert.Equal("1 Spin received !", Dialog);
        }

        [Fact]
        public void RankUpgradeSpendsCardsAndALockedPlaneIsBought()
        {
            // Twelve cards against the 10 needed for D to C. The text reads "12/10" and lists the
            // stages where cards are found.
            Constants.SetCardCollectPlane(0, 12);
            var menu = Lobby();
            Tap("BtnRank");
            var rank = UpgradeRankController.instance;
            Assert.Equal("Falcon", rank.txtName.text);
            Assert.Equal("[Rank D] --> [Rank C]", rank.txtUpgradeTier.text);
            Assert.Equal("12/10", rank.txtNumberCard.text);
            Assert.Equal("* Get cards in stage 3, 5,", rank.txtGetInStage.text);
            Assert.True(rank.listPlane[0].activeSelf && rank.listRank[0].activeSelf);

            // The upgrade spends 10 cards (12 → 2) and raises the rank to 1. The next upgrade
            // lacks cards, and the rank stays at 1.
            rank.ClickUpgrade();
            Assert.Equal(2, Constants.GetCardCollectPlane(0));
            Assert.Equal(1, Constants.GetLevelRankPlane(0));
            Assert.Equal("[Rank C] --> [Rank B]", rank.txtUpgradeTier.text);
            Assert.True(rank.listRank[1].activeSelf && rank.fxUpgradeRank.activeSelf && !rank.listRank[0].activeSelf);
            rank.ClickUpgrade();
            Assert.Equal("Not enough card to upgrade your spaceship rank!", Dialog);
            Assert.Equal(1, Constants.GetLevelRankPlane(0));

            rank.btnClose.onClick.Invoke();
            // Current plane 2 is stored at lock index 1, which is still locked, so the rank screen
            // offers UNLOCK.
            Constants.currentPlane = new SecuredInt(2);
            menu.CheckActive();
            Assert.True(menu.lockPlane.activeSelf);
            Tap("BtnRank");
            Assert.Equal("UNLOCK", rank.txtUpgrade.text);
            Assert.Equal("[LOCKED]", rank.txtUpgradeTier.text);
            rank.ClickUpgrade();
            Assert.Equal("Not enough gold to unlock your spaceship!", Dialog);
            // After 5200 gold is added, the unlock succeeds and leaves 200 gold, sets lock index 1
            // and switches the button back to UPGRADE.
            Constants.AddCoin(5200);
            rank.ClickUpgrade();
            Assert.Equal(1, Constants.GetLockPlane(1));
            Assert.Equal(200, Constants.GetGold());
            Assert.Equal("UNLOCK SPACESHIP SUCCESSFUL !", Dialog);
            Assert.Equal("UPGRADE", rank.txtUpgrade.text);
            Assert.False(menu.lockPlane.activeSelf);

            // Phoenix is a store product: its buy goes to the store, and no gold is spent.
            Constants.currentPlane = new SecuredInt(11);
            Constants.AddCoin(200000);
            menu.BuyPlaneClick();
            // 200 + 200000 = 200200, unchanged by the buy.
            Assert.Equal(200200, Constants.lastCoin.Value);
        }

        [Fact]
        public void RankCostIsReadAtTheNextRankForAnOwnedPlaneAndAtTheCurrentOneForALockedPlane()
        {
            // Plane index 0 is owned at rank 1, so it shows the next rank's need of 30, in red
            // because only 20 cards are held. Index 1 at rank 4 shows the max badge. Locked index
            // 2 at rank 1 shows "20/10".
            Constants.SetLevelRankPlane(0, 1);
            Constants.SetCardCollectPlane(0, 20);
            Constants.SetLevelRankPlane(2, 1);
            Constants.SetCardCollectPlane(2, 20);
            Constants.SetLockPlane(1, 1);
            Constants.SetLevelRankPlane(1, 4);
            Lobby();
            Tap("BtnRank");
            var rank = UpgradeRankController.instance;
            Assert.Equal("<color=red>20</color>/30", rank.txtNumberCard.text);
            rank.btnClose.onClick.Invoke();
            Constants.currentPlane = new SecuredInt(2);
            Tap("BtnRank");
            Assert.True(rank.maxRankBadge.activeSelf && !rank.btnBuyCard.gameObject.activeSelf);
            rank.btnClose.onClick.Invoke();
            Constants.currentPlane = new SecuredInt(3);
            Tap("BtnRank");
            Assert.Equal("20/10", rank.txtNumberCard.text);
            Assert.True(!rank.maxRankBadge.activeSelf && rank.btnBuyCard.gameObject.activeSelf);
        }

        [Fact]
        public void VipCountsDownAndEndsAfterSevenDaysAcrossARestart()
        {
            var menu = Lobby();
            // Buying VIP sets the flag, gives 100 crystals and stores a purchase time within ±200
            // s of now, which covers the float rounding.
            VipController.instance.BuyVip();
            Assert.Equal(1, Constants.GetVip());
            Assert.Equal(100, Constants.GetCrystal());
            Assert.InRange(DateTimeUtil.GetNistTimeInMilliseconds() - PlayerPrefs.GetFloat("vipTime"), -200000, 200000);
            // The countdown starts at 7d : 0h : 1m and reads 6d : 23h : 59m one minute later.
            // Meanwhile the shop hides the buy button.
            Assert.Equal("7d : 0h : 1m", menu.timeCountVip.text);
            EngineLoop.Run(60.1f);
            Assert.Equal("6d : 23h : 59m", menu.timeCountVip.text);
            Tap("ItemShop");
            Assert.False(UIItemControl.instance.btnBuyVip.activeSelf);

            // Eight days later VIP has ended, and the buy button is back.
            Reopen(8 * 86400, "vipTime");
            Assert.Equal(0, Constants.GetVip());
            Tap("ItemShop");
            Assert.True(UIItemControl.instance.btnBuyVip.activeSelf);
        }

        [Fact]
        public void VipDaysLeftCountFromThePurchase()
        {
            Lobby();
            VipController.instance.BuyVip();
            // 7 days − (2 days + 5.5 h) = 4 days 18.5 h, shown as "4d : 18h : ".
            var menu = Reopen(2 * 86400 + 5.5 * 3600, "vipTime");
            Assert.Equal(1, Constants.GetVip());
            Assert.StartsWith("4d : 18h : ", menu.timeCountVip.text);
        }

        [Fact]
        public void EnergyRegeneratesAndTheDayAndPauseAreKept()
        {
            Constants.SetEnergy(50);
            Constants.SetShowEnoughItem(5);
            PlayerPrefs.SetInt("WatchGold", 3);
            var menu = Lobby();
            Assert.Equal("50", menu.txtEnergy.text);
            // At 90 s the counter reads 1:30 or 1:31, and the 51st point arrives by 180.5 s, which
            // is about three minutes per point.
            EngineLoop.Run(90);
            Assert.Matches("^1:3[01]$", menu.txtCounter.text);
            EngineLoop.Run(90.5f);
            Assert.Equal(51, Constants.GetEnergy());
            Assert.Equal("51", menu.txtEnergy.text);

            // 1890 s away at 180 s per point is 10.5 points, so energy goes from 51 to 61.
            menu = Reopen(1890, "quitTime");
            Assert.Equal(61, Constants.GetEnergy());
            // Just after midnight, that closing was yesterday: a new day, and a spin.
            int spins = DateTime.Now.AddSeconds(-1890).Date == DateTime.Now.Date ? 0 : 1;
            Assert.Equal(spins, Constants.GetCountSpin());
            // A day away gives one more spin, lowers the show-enough count from 5 to 3 and resets
            // WatchGold to 0.
            menu = Reopen(86400, "quitTime");
            Assert.Equal(spins + 1, Constants.GetCountSpin());
            Assert.Equal(3, Constants.GetShowEnoughItem());
            Assert.Equal(0, PlayerPrefs.GetInt("WatchGold"));

            Constants.levelCompleteToday = 4;
            // Pausing schedules notifications 1, 2 and 3, sets push time to 1, writes
            // levelCompleteToday to playerprefs.json and stores quitTime near now.
            EngineLoop.Pause(true);
            Assert.Equal(new[] { 1, 2, 3 }, LocalNotification.scheduled.Select(n => n.id));
            Assert.Equal(ParaSocial.timeNotification, LocalNotification.scheduled[0].delaySeconds);
            Assert.Equal(1, Constants.GetPushTime());
            var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
            Assert.Contains("\"levelCompleteToday\":4", saved);
            Assert.InRange(DateTimeUtil.GetNistTimeInMilliseconds() - PlayerPrefs.GetFloat("quitTime"), -200000, 200000);

            // Reopening with no rewritten keys clears the notifications and push time and keeps
            // levelCompleteToday.
            Reopen(0);
            Assert.Empty(LocalNotification.scheduled);
            Assert.Equal(0, Constants.GetPushTime());
            Assert.Equal(4, Constants.levelCompleteToday);
        }

        [Fact]
        public void EnergyStopsAtAHundred()
        {
            // 95 plus a day of regeneration is capped at 100, and 200 s more does not pass it.
            Constants.SetEnergy(95);
            Lobby();
            Reopen(86400, "quitTime");
            Assert.Equal(100, Constants.GetEnergy());
            EngineLoop.Run(200);
            Assert.Equal(100, Constants.GetEnergy());
        }

        [Fact]
        public void FirstTutorialStepsThroughTheMenuAndTheLevelSelect()
        {
            // One frame after loading, the first tutorial puts the fight button on the Tutorial
            // layer and shows step 0 over the dark panel.
            var menu = Lobby();
            var tut = TutorialController.instance;
            var ui = UITutorialController.instance;
            EngineLoop.Step();
            Assert.True(tut.isTutorialFirst);
            Assert.Same(menu.fight.gameObject, ui.btnFight3);
            Assert.True(ui.panelDark.activeSelf && ui.stepTutorialFirst[0].activeSelf);
            Assert.Equal("Tutorial", Layer(menu.fight.gameObject));
            Assert.StartsWith("Greetings CAPTAIN!", ui.txtFirst[0].text);

            // Fight leaves the Lobby, so the menu singleton is null.
            Tap("BtnFight");
            Assert.Null(MenuEventListener.instance);
            var select = SelectLevelControl.instance;
            Assert.Same(select.level1, ui.btnLevel1);
            Assert.Equal("Tutorial", Layer(select.level1));
            Assert.Equal("Select the TUTORIAL stage.\nYou'll get to learn the basic control here.", ui.txtFirst[1].text);
            // Tapping Level1 moves the highlight to the fight button. TutorialFirst is saved only
            // when fighting begins.
            Tap("Level1");
            Assert.Equal("Default", Layer(select.level1));
            Assert.Equal("Tutorial", Layer(select.btnFight));
            Assert.True(ui.stepTutorialFirst[2].activeSelf && !ui.stepTutorialFirst[1].activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("TutorialFirst"));
            Tap("BtnFightLevel");
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialFirst"));
            Assert.False(tut.isTutorialFirst || ui.panelDark.activeSelf);

            // With one level completed, the chest tutorial starts by itself.
            Constants.SetLevelCompleted(1);
            Lobby();
            EngineLoop.Step();
            Assert.True(ui.stepTutorialBox[0].activeSelf);
            Tap("BtnBox");
            Assert.True(ui.stepTutorialBox[1].activeSelf && !ui.stepTutorialBox[0].activeSelf);
        }

        /// <summary>Runs a tutorial's steps, each by hand unless tapped(i) has shown it; its key is saved from step saveAt on.</summary>
        private static void Steps(Action step, string key, int saveAt, int last, Func<int, bool> tapped)
        {
            // Step i is run by hand unless tapped(i) has already shown it. The key must be 0
            // before saveAt and 1 from saveAt on.
            for (int i = 1; i <= last; i++)
            {
                if (!tapped(i)) step();
                Assert.Equal(i >= saveAt ? 1 : 0, PlayerPrefs.GetInt(key));
            }
        }

        [Fact]
        public void TutorialsArePickedByCompletedLevelsAndSavedAtTheirSteps()
        {
            var menu = Lobby();
            var tut = TutorialController.instance;
            var ui = UITutorialController.instance;
            // Marks the first tutorial done, so CheckTutorial goes on to the later ones.
            PlayerPrefs.SetInt("TutorialFirst", 1);

            // One completed level picks the box tutorial: seven steps, saved from step 2. It ends
            // with the daily offer shown and the close button on the Cloud layer.
            Constants.SetLevelCompleted(1);
            Assert.True(tut.CheckTutorial() && tut.isTutorialBox);
            ui.GetObjectTutorial();
            Steps(tut.CheckTutorialOpenBox, "TutorialOpenBox", 2, 7, i => false);
            Assert.True(DailyRewardController.instance.popupDailyOffer.activeSelf);
            Assert.Equal("Cloud", Layer(menu.btnCloseBox));

            Constants.SetLevelCompleted(2);
            Assert.True(tut.CheckTutorial() && tut.isTutorialLevel3);
            ui.GetObjectTutorial();
            // Two completed levels pick the level 3 tutorial: nine steps, saved from step 4. Steps
            // 4, 6 and 7 come from taps rather than from calls.
            Steps(tut.CheckTutorialLevel3, "TutorialLevel3", 4, 9, i =>
            {
                if (i == 4) Tap(menu.btnUpgradeItem);
                // Fight shows step 6, and the level select its step 7.
                if (i == 6) menu.fight.onClick.Invoke();
                if (i == 7) Assert.False(UIUpgradeItem.instance.gameObject.activeSelf);
                if (i == 9) Assert.Equal("Tutorial", Layer(SelectLevelControl.instance.btnFight));
                return i == 4 || i == 6 || i == 7;
            });
            Assert.Equal("Default", Layer(SelectLevelControl.instance.level3));

            // The Lobby is loaded again, because fight left it during the previous tutorial.
            menu = Lobby();
            Constants.SetLevelCompleted(3);
            Assert.True(tut.CheckTutorial() && tut.isTutorialLevel4);
            ui.GetObjectTutorial();
            // Three completed levels pick the level 4 tutorial: eight steps, saved from step 3.
            // Steps 5 and 6 come from fight.
            Steps(tut.CheckTutorialLevel4, "TutorialLevel4", 3, 8, i =>
            {
                if (i == 3) Assert.Equal("Tutorial", Layer(menu.btnUpgradeGold));
                if (i == 5) menu.fight.onClick.Invoke();
                return i == 5 || i == 6;
            });
            Assert.Equal("Tutorial", Layer(SelectLevelControl.instance.btnFight));
            Assert.False(tut.isTutorialLevel4 || ui.panelDark.activeSelf);

            // With every tutorial key saved, no count from 0 to 4 starts a tutorial.
            foreach (int completed in new[] { 0, 1, 2, 3, 4 })
            {
                Constants.SetLevelCompleted(completed);
                Assert.False(tut.CheckTutorial());
            }
        }
    }
}
