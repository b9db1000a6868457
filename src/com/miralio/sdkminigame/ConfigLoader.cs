using LitJson;
using UnityEngine;

namespace com.miralio.sdkminigame
{
    /// <summary>
    /// The ad server's addresses and the app's API key, read from the settings file shipped with
    /// the game (Resources/SDKMiniGame/config).
    /// </summary>
    public class ConfigLoader
    {
        public const string CONFIG_PATH = "SDKMiniGame/config";

        public string urlGetAdsFromServer;
        public string urlRequestLogClickAds;
        public string apiKey;

        public ConfigLoader()
        {
            TextAsset config = Resources.Load<TextAsset>(CONFIG_PATH);
            JsonData data = JsonMapper.ToObject(config.text);
            urlGetAdsFromServer = (string)data["urlGetAdsFromServer"];
            urlRequestLogClickAds = (string)data["urlRequestLogClickAds"];
            apiKey = (string)data["apiKey"];
        }
    }
}
