/*
 * JSON shape of the auth/token payload: the token, its lifetime in seconds (expires_in) and the
 * user id, mapped by Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class TokenResponse
    {
        public TokenResponse()
        {
        }

        [JsonProperty("token")]
        public string accessToken { get; set; }

        [JsonProperty("expires_in")]
        public int expireTime { get; set; }

        [JsonProperty("user_id")]
        public long userId { get; set; }
    }
}
