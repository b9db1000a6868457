/*
 * Drives the in-app store through the real scenes. GameStart starts the app at Splash, waits for
 * the store controller, and records every log message so tests can check results the code only
 * logs. StoreTests buys a product in three steps: register a payment with StandInStore, invoke the
 * same handler a button would, and step the engine once to process the store's answer. It then
 * checks saved currencies, unlocks and UI state. Other tests refuse unpaid purchases and receipts
 * for another app identifier, and restore owned products on a fresh save folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Area I's tests start the app as a player does: at the Splash, which goes on to the Lobby.</summary>
    public abstract class GameStart : TestEngine
    {
        /// <summary>
        /// Product ids are this prefix plus a short name such as crystal1; the same full id is used
        /// when paying StandInStore and when calling BuyPackage.
        /// </summary>
        protected const string Sku = "com.miralio.galaxy.";
        /// <summary>
        /// Filled by Log for the whole test. The constructor subscribes and Dispose unsubscribes,
        /// so the handler never outlives its test instance.
        /// </summary>
        protected readonly List<string> logs = new List<string>();

        protected GameStart()
        {
            // StandInStore is static, so payments left by an earlier test are cleared before this
            // one starts.
            StandInStore.Reset();
            Application.logMessageReceived += Log;
        }

        private void Log(string message, string stackTrace, LogType type) => logs.Add(message);

        public override void Dispose()
        {
            Application.logMessageReceived -= Log;
            base.Dispose();
        }

        /// <summary>Starts at the Splash and runs until the Lobby shows and the store has started.</summary>
        protected static MenuEventListener Start()
        {
            Load("Splash");
            // The store controller's instance exists only once Splash has moved on. This waits
            // with a limit of 5 and fails the test if it never appears; one more Step then runs
            // before the menu instance is read.
            Assert.True(EngineLoop.RunUntil(() => InAppPurchaseController.instance != null, 5));
            EngineLoop.Step();
            return MenuEventListener.instance;
        }

        /// <summary>The app is installed on another device (a new save folder) that has not started yet.</summary>
        protected static void NewDevice()
        {
            // Quit and Reset end the running app. The new empty save folder then plays the other
            // device, and Restart reloads statics from it.
            EngineLoop.Quit();
            EngineLoop.Reset();
            Application.persistentDataPath = NewSaveFolder();
            Restart();
        }

        protected static void Tap(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

        protected static string Dialog => DialogSocial.instance.txtContent.text;
    }

    public class StoreTests : GameStart
    {
        /// <summary>Pays the product in the store (unless told not to), taps the buy and waits for the store's answer.</summary>
        private static void Buy(string product, Action buy, bool pay = true)
        {
            // With pay false the store holds no payment for the product, which is how the refusal
            // tests make a purchase fail.
            if (pay) StandInStore.Pay(Sku + product);
            buy();
            // One Step lets the store deliver its result before the caller asserts on it.
            EngineLoop.Step();
        }

        private static UIListItem List => UIListItem.instance;

        [Fact]
        public void StoreShowsItsPricesAndGrantsPaidPurchases()
        {
            var menu = Start();
            var store = InAppPurchaseController.instance;
            Assert.Equal(StandInStore.PriceOf(Sku + "crystal1"), store.textCrystal1);
            Assert.Equal(StandInStore.PriceOf(Sku + "box3"), store.txtPriceBox3);

            Buy("crystal1", store.BuyCrystal1);
            // crystal1 takes crystals from 0 to 20. The count is checked in both the saved value
            // and the menu text.
            Assert.Equal(20, Constants.GetCrystal());
            Assert.Equal("20", menu.txtCrystal.text);
            Assert.True(List.popupSuccess.activeSelf);
            Assert.Equal("20 Crystals successfully received !", List.txtSuccessContent.text);

            Tap("ItemShop");
            Buy("remove_ads", store.BuyRemoveAds);
            Assert.True(AdmobController.instance.isAdsPurchased);
            Assert.Equal(1, DataSocial.instance.GetIsRemoveAds());
            Assert.False(UIItemControl.instance.btnRemoveAds.activeSelf);
            Buy("crystalcore", store.BuyVip);
            // crystalcore sets VIP to 1 and adds 100 crystals, taking the total from 20 to 120.
            Assert.Equal((1, 120), (Constants.GetVip(), Constants.GetCrystal()));
            Assert.False(UIItemControl.instance.btnBuyVip.activeSelf);

            // Setting currentPlane to 11 and buying phoenix unlocks lock index 10. Plane and lock
            // indices are one apart, as with 12 and 11 in the refusal test.
            Constants.currentPlane.Value = 11;
            Buy("phoenix", menu.BuyPlaneClick);
            Assert.Equal(1, Constants.GetLockPlane(10));
            Assert.False(menu.lockPlane.activeSelf);
            Assert.Equal("UNLOCK SPACESHIP SUCCESSFUL !", Dialog);

            Tap("BtnOffer");
            Buy("starfall5", () => store.BuyPackage(Sku + "starfall5"));
            // starfall5 unlocks plane 7 at level 5 and closes the offer popup.
            Assert.Equal((1, 5), (Constants.GetLockPlane(7), Constants.GetLevelPlane(7)));
            Assert.False(PopupOfferController.instance.gameObject.activeSelf);

            DailyRewardController.instance.ShowDailyOffer();
            int gold = Constants.GetGold();
            Buy("treasure", () => store.BuyPackage(Sku + "treasure"));
            // treasure adds 10000 gold and 50 crystals, taking crystals from 120 to 170.
            Assert.Equal((gold + 10000, 170), (Constants.GetGold(), Constants.GetCrystal()));
            Assert.False(DailyBonusOffer.instance.gameObject.activeSelf);

            Tap("BtnBox");
            Buy("box3", store.BuyBox3);
            Assert.True(BoxController.instance.panelReward.activeSelf && BoxController.instance.panelRewardList.activeSelf);
        }

        [Fact]
        public void UnpaidPurchaseIsRefused()
        {
            var menu = Start();
            Constants.currentPlane.Value = 12;
            Buy("crystal1", InAppPurchaseController.instance.BuyCrystal1, pay: false);
            Buy("darkbuster", menu.BuyPlaneClick, pay: false);
            // With no payment, neither the crystals nor lock 11 change, and the failure shows up
            // only in the log.
            Assert.Equal((0, 0), (Constants.GetCrystal(), Constants.GetLockPlane(11)));
            Assert.False(List.popupSuccess.activeSelf);
            Assert.Contains(logs, l => l.StartsWith("OnPurchaseFailed") && l.Contains("darkbuster"));
        }

        [Fact]
        public void AnotherAppsReceiptIsRefused()
        {
            Start();
            string app = Application.identifier;
            // A receipt issued for another identifier must not unlock anything. The real
            // identifier is restored in finally, before the assertions and later tests.
            Application.identifier = "com.example.otherapp";
            try
            {
                Buy("crystal1", InAppPurchaseController.instance.BuyCrystal1);
            }
            finally
            {
                Application.identifier = app;
            }
            Assert.Equal(0, Constants.GetCrystal());
            Assert.False(List.popupSuccess.activeSelf);
            Assert.Contains("Invalid receipt, not unlocking content", logs);
        }

        private static string Saved()
        {
            // Save flushes PlayerPrefs, so the file text covers everything written so far;
            // comparing two snapshots shows whether a call wrote anything.
            PlayerPrefs.Save();
            return File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
        }

        [Fact]
        public void RestoreGrantsTheOwnedProductsOnAnApplePlatformAndNeverTwice()
        {
            var menu = Start();
            Tap("ItemShop");
            Buy("remove_ads", InAppPurchaseController.instance.BuyRemoveAds);
            Constants.currentPlane.Value = 11;
            Buy("phoenix", menu.BuyPlaneClick);
            Buy("crystal1", InAppPurchaseController.instance.BuyCrystal1);

            // Nothing is owned on the new save folder, so any unlock from here on can only come
            // from restore.
            NewDevice();
            Start();
            Tap("ItemShop");
            var store = InAppPurchaseController.instance;
            store.RestorePurchases();
            EngineLoop.Step();
            Assert.Equal(0, Constants.GetLockPlane(10));
            // On the default Android platform that TestEngine sets, restore is refused and only
            // logged.
            Assert.Contains(logs, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform"));

            Application.platform = RuntimePlatform.IPhonePlayer;
            store.RestorePurchases();
            EngineLoop.Step();
            Assert.Equal(1, Constants.GetLockPlane(10));
            Assert.Equal(1, DataSocial.instance.GetIsRemoveAds());
            Assert.True(AdmobController.instance.isAdsPurchased);
            // Crystals stay at 0: of the three purchases, only remove_ads and phoenix come back,
            // not crystal1.
            Assert.Equal(0, Constants.GetCrystal());
            Assert.Equal(1, (int)new SettingProfile(ProfileManager.DataEncryption).IsPurchaseRestored);
            Assert.Equal("Restore purchase successfully !", List.txtSuccessContent.text);

            string restored = Saved();
            store.RestorePurchases();
            EngineLoop.Step();
            // A second restore must leave the saved file text unchanged, so nothing is granted or
            // recorded twice.
            Assert.Equal(restored, Saved());
        }
    }
}
