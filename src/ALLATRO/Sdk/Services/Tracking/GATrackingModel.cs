using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Tracking
{
    /// <summary>
    /// Google Analytics fields attached to a tracking request when a caller supplies them. The Json
    /// names are what the tracking server receives.
    /// </summary>
    public class GATrackingModel
    {
        /// <summary>
        /// GA tracking Id, static by game
        /// </summary>
        [JsonProperty("gaTrackingId")]
        public string trackingId = string.Empty;

        /// <summary>
        /// GA client Id, create and cached by GA sdk
        /// </summary>
        [JsonProperty("gaClientId")]
        public string clientId = string.Empty;

        /// <summary>
        /// GA hit type. Default value: event
        /// </summary>
        [JsonProperty("hitType")]
        public string hitType = "event";

        /// <summary>
        /// Name of action (ActionType.ToString())
        /// </summary>
        [JsonProperty("category")]
        public string category = string.Empty;

        /// <summary>
        /// Name of action Extend
        /// </summary>
        [JsonProperty("action")]
        public string action = string.Empty;
    }
}
