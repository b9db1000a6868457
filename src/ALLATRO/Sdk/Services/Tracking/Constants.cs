/*
 * Collects the tracking server base URLs, the iOS UTM page URLs, the event routes, the PlayerPrefs
 * keys and the request header names used across the tracking code.
 */
namespace ALLATRO.Sdk.Services.Tracking
{
    public class Constants
    {
        public const string SERVER_SANDBOX_URL = "http://sandbox-api.example/";
        public const string SERVER_RELEASE_URL = "https://api.example/";
        public const string GET_UTM_SANDBOX_API_URL_IOS = "http://sandbox-api.example:8200/test.html";
        public const string GET_UTM_RELEASE_API_URL_IOS = "https://onelink.example/index.html";

        /// <summary>
        /// Routes are appended directly to a base URL that ends in a slash, so they carry no
        /// leading slash; base plus route gives the full endpoint.
        /// </summary>
        public const string TRACKING_EVENT_ROUTE= "sdk/app/activity";
        public const string TRACKING_FIRST_INSTALL_ROUTE = "sdk/app/firstinstall";

        /// <summary>
        /// These keys name PlayerPrefs entries, so renaming one loses the value cached under the
        /// old name.
        /// </summary>
        public const string CACHE_ACCOUNT_NAME_KEY = "ALLATRO.Sdk.Tracking_AccountName";
        public const string CACHE_ACCOUNT_ID_KEY = "ALLATRO.Sdk.Tracking_AccountId";
        public const string CACHE_INSTALL_REFERRER_KEY = "ALLATRO.Sdk.Tracking_Utm";
        public const string FIRST_OPEN_KEY = "ALLATRO.Sdk.Tracking_FirstOpen";

        public const string CLIENT_ID_HEADER = "client_id";
        public const string CONTENT_TYPE_HEADER = "Content-Type";
        public const string USER_AGENT_HEADER = "USER-AGENT";
        public const string ACCEPT_LANGUAGE_HEADER = "ACCEPT-LANGUAGE";
        public const string CONTENT_LENGTH_HEADER = "Content-Length";

        public const string PAYMENT_TYPE_EXTEND = "GAME_PAYMENT_UPDATE";
    }
}
