/*
 * Builds two parts of the game's scenes in code: the splash loading screen and the Lobby's store,
 * ads, Play Games and popup wiring. Each method creates GameObjects, adds components and fills
 * their public fields, so every referenced object must exist before the method runs. BuildLobbyI
 * looks up the menu, the shop panel and the daily reward controller that are already in the scene.
 * Those lookups throw if the objects are missing. Its lambdas capture the components they hide or
 * show, so each close button works only on its own popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// I: the splash's loading screen (SplashScreen with its camera, canvas, progress label and
        /// the Spine loading animation with its animator). It loads the Lobby and stays over it
        /// until its finish animation has played, so the scene keeps it across that load.
        /// </summary>
        private static void BuildSplashLoading()
        {
            var loading = new GameObject("SplashScreen");
            Object.DontDestroyOnLoad(loading);
            var splash = loading.AddComponent<SplashScreen>();
            // The camera is a child of the root, so it lives and dies with the kept SplashScreen
            // object.
            splash.cameraA = new GameObject("CameraLoading");
            splash.cameraA.transform.SetParent(loading.transform);
            splash.cameraA.AddComponent<Camera>();
            splash.canvasLoad = LobbyUi.Panel("CanvasLoad", loading.transform, true);
            splash.canvasLoad.AddComponent<Canvas>();
            splash.progress = LobbyUi.Label("TxtProgress", splash.canvasLoad.transform);
            splash.spineLoading = LobbyUi.Panel("SpineLoading", splash.canvasLoad.transform, true);
            // "loading" is the animation the SkeletonGraphic starts with.
            splash.spineLoading.AddComponent<Spine.Unity.SkeletonGraphic>().startingAnimation = "loading";
            splash.spineLoading.AddComponent<Animator>();
        }

        /// <summary>
        /// I: the store, the ads and Play Games in the Lobby, with the popups and panels they drive.
        /// The store, the ads object (one rewarded video for the whole app, also used in battle)
        /// and PlayGameServiceManager are kept across scenes and built on the first load only.
        /// </summary>
        private static void BuildLobbyI()
        {
            // FindObjectOfType sees only loaded, active objects. An object that was kept from an
            // earlier Lobby load is found, so a second one is not built.
            if (Object.FindObjectOfType<InAppPurchaseController>() == null)
            {
                new GameObject("InAppPurchaseController").AddComponent<InAppPurchaseController>();
            }
            if (Object.FindObjectOfType<GoogleMobileAdsDemoScript>() == null)
            {
                var ads = new GameObject("Ads");
                Object.DontDestroyOnLoad(ads);
                // The list holds three entries, one for each RewardedAdsType used here.
                ads.AddComponent<GoogleMobileAdsDemoScript>().adsInfoList = new List<AdsInfo>
                {
                    new AdsInfo { type = RewardedAdsType.ENERGY },
                    new AdsInfo { type = RewardedAdsType.SPACE },
                    new AdsInfo { type = RewardedAdsType.SAVEME }
                };
                var init = ads.AddComponent<AdsInit>();
                init.vungleAppIdAndroid = " vungle-android-app-id ";
                init.vungleAppIdIOS = "vungle-ios-app-id\t";
                ads.AddComponent<AdmobController>();
            }
            if (Object.FindObjectOfType<PlayGameServiceManager>() == null)
            {
                var playGames = new GameObject("PlayGameServiceManager").AddComponent<PlayGameServiceManager>();
                playGames.androidApiKey = "YOUR_ANDROID_API_KEY";
                playGames.iOSApiKey = "YOUR_IOS_API_KEY";
            }
            // These social objects are created on every call, unlike the guarded ones above.
            new GameObject("DataSocial").AddComponent<DataSocial>();
            var social = new GameObject("SocialController").AddComponent<SocialController>();
            social.energyEnough = 10;
            social.goldEnough = 1000;
            social.crystalEnough = 10;

            var recommend = new GameObject("RecommendControl").AddComponent<RecommendControl>();
            // The video button is parented under RecommendControl's own transform.
            recommend.btnVideo = LobbyUi.Button("BtnVideo", recommend.transform).gameObject;

            var list = new GameObject("UIListItem").AddComponent<UIListItem>();
            list.popupSuccess = LobbyUi.Panel("PopupSuccess", list.transform, false);
            list.txtSuccessContent = LobbyUi.Label("TxtSuccessContent", list.popupSuccess.transform);
            LobbyUi.Button("BtnCloseSuccess", list.popupSuccess.transform).onClick.AddListener(() => list.popupSuccess.SetActive(false));
            // Costs pair with items by index: Rocket 300, Shield 300, Support 500.
            list.cost = new[] { 300, 300, 500 };
            list.txtCost = new Text[3];
            list.btnBuy = new Button[3];
            string[] items = { "Rocket", "Shield", "Support" };
            // Each cost label is parented under its buy button, so txtCost[i] belongs to
            // btnBuy[i].
            for (int i = 0; i < 3; i++)
            {
                list.btnBuy[i] = LobbyUi.Button("BtnBuy" + items[i], list.transform);
                list.txtCost[i] = LobbyUi.Label("TxtCost" + items[i], list.btnBuy[i].transform);
            }
            list.reduce10 = LobbyUi.Panel("Reduce10", list.transform, false);

            // Resources.FindObjectsOfTypeAll also returns inactive objects, so a hidden menu is
            // found. With none, [0] throws IndexOutOfRangeException.
            var menu = Resources.FindObjectsOfTypeAll<MenuEventListener>()[0];
            var t = menu.transform;
            menu.popupNotiLock = LobbyUi.Panel("PopupNotiLock", t, false);
            menu.txtNotiLock = LobbyUi.Label("TxtNotiLock", menu.popupNotiLock.transform);
            LobbyUi.Button("BtnCloseNotiLock", menu.popupNotiLock.transform).onClick.AddListener(() => menu.popupNotiLock.SetActive(false));
            menu.effUpgrade = LobbyUi.Panel("EffUpgrade", t, false);
            // Transform.Find searches only direct children by name. A missing PanelUpgradePlane
            // returns null and makes this line throw.
            t.Find("PanelUpgradePlane").gameObject.AddComponent<UIUpgradeControl>();

            var shop = t.Find("PanelShop").GetComponent<UIItemControl>();
            shop.btnRemoveAds = LobbyUi.Button("BtnRemoveAds", shop.transform).gameObject;
            shop.popUpOneTimePurchase = LobbyUi.Panel("PopupOneTimePurchase", shop.transform, false);

            // menu.panelBox must already be assigned on the scene's MenuEventListener, or this
            // throws.
            var box = menu.panelBox.AddComponent<BoxController>();
            box.panelReward = LobbyUi.Panel("PanelReward", menu.panelBox.transform, false);
            box.panelRewardList = LobbyUi.Panel("PanelRewardList", menu.panelBox.transform, false);

            // The level offer shown: the Starfall pack (plane index 7 at level 5).
            var offer = LobbyUi.Panel("PopupOffer", null, false).AddComponent<PopupOfferController>();
            offer.planes = new[] { 7 };
            offer.planeLevel = 5;
            LobbyUi.Button("BtnCloseOffer", offer.transform).onClick.AddListener(() => offer.gameObject.SetActive(false));
            // The open button sits under the menu, while its close button sits inside the popup.
            LobbyUi.Button("BtnOffer", t).onClick.AddListener(() => offer.gameObject.SetActive(true));

            // The daily offer shown: the treasure.
            var daily = Resources.FindObjectsOfTypeAll<DailyRewardController>()[0].popupDailyOffer.AddComponent<DailyBonusOffer>();
            daily.gold = 10000;
            daily.crystal = 50;
            daily.items = 5;
            LobbyUi.Button("BtnCloseDailyOffer", daily.transform).onClick.AddListener(() => daily.gameObject.SetActive(false));
        }
    }
}
