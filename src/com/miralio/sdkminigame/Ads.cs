using UnityEngine;

namespace com.miralio.sdkminigame
{
    /// <summary>
    /// One house ad as the server describes it, with its image once it is loaded.
    /// </summary>
    public class Ads
    {
        public string Id { get; set; }
        public string ImagePath { get; set; }
        public string StoreURL { get; set; }
        public string Type { get; set; }
        public Texture2D textureAds;
    }
}
