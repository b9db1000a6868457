using com.miralio.sdkminigame;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The mini-game SDK object (area E), kept across scenes: SDKManager, the house ad with its
        /// hidden full-screen panel and default ad, and customer care with its FAQ web view.
        /// </summary>
        private static void AddMiniGameSdk()
        {
            var sdk = new GameObject("SDKManager");
            sdk.AddComponent<SDKManager>();
            sdk.AddComponent<GoogleAnalyticsV4>();

            var panel = new GameObject("AdsPanel");
            panel.transform.SetParent(sdk.transform);
            var image = new GameObject("AdsImage");
            image.transform.SetParent(panel.transform);
            panel.SetActive(false);
            var ads = sdk.AddComponent<AdsManager>();
            ads.panel = panel;
            ads.rawImage = image.AddComponent<RawImage>();
            var adsDefault = new Texture2D(720, 1280) { name = "ads_default" };
            ads.spriteAdsDefault = Sprite.Create(adsDefault, new Rect(0, 0, 720, 1280), new Vector2(0.5f, 0.5f));

            var webView = new GameObject("FAQWebView");
            webView.transform.SetParent(sdk.transform);
            var care = sdk.AddComponent<CareManager>();
            care._webView = webView.AddComponent<UniWebView>();
            care._webView.url = "http://support.game-portal.example/care/faq";
        }
    }
}
