/*
 * Holds the relative routes for the token, link and link-code calls, the status codes the helpers
 * report for setup errors and missing responses, and the keys under which token data is cached.
 */
using UnityEngine;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class AuthenticationConstants
    {
        public const string GET_ACCESS_TOKEN_ROUTE = "auth/token";
        public const string LINK_ACCOUNT_ROUTE = "auth/provider/link";
        public const string GET_ACCOUNT_LINK_CODE_ROUTE = "auth/code";
        public const string AUTHENTICATE_ACCOUNT_LINK_CODE_ROUTE = "auth/code/verify";

        /// <summary>
        /// The helpers produce these two codes themselves: 400 when a request cannot be prepared or
        /// sent, and 408 when no response arrives.
        /// </summary>
        public const int HTTP_BAD_REQUEST = 400;
        public const int HTTP_TIMEOUT = 408;

        public const string CACHED_ACCESS_TOKEN = "ALLATRO.Sdk.Services.Authentication_access_token";
        public const string CACHED_EXPIRE_TIME = "ALLATRO.Sdk.Services.Authentication_expire_time";
        public const string CACHED_USER_ID = "ALLATRO.Sdk.Services.Authentication_user_id";
        public const string CACHED_PROVIDER_KEY = "ALLATRO.Sdk.Services.Authentication_provider_key";
    }
}
