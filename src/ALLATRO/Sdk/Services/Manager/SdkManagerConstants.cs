/*
 * Holds the sandbox and real server base URLs and the names of the headers that carry the client
 * key, secret key, device id, device OS and auth token.
 */
namespace ALLATRO.Sdk.Services.Manager
{
    public class SdkManagerConstants
    {
        public const string SERVER_SANDBOX_URL = "http://203.0.113.10:8080/";
        public const string SERVER_REAL_URL = "https://studio-api.example/";
        
        public const string HEADER_CLIENT_KEY = "X-Client-Key";
        public const string HEADER_SECRET_KEY = "X-Secret-Key";
        public const string HEADER_DEVICE_ID = "X-Device-Id";
        public const string HEADER_DEVICE_OS = "X-Device-Os";
        public const string HEADER_AUTH_TOKEN = "X-Auth-Token";
    }
}
