/*
 * JSON shape of a link code reply: the code string and its expires_in value, mapped by Newtonsoft
 * attributes.
 */
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class LinkCodeResponse
    {
        public LinkCodeResponse()
        {
        }

        [JsonProperty("code")]
        public string code { get; set; }

        [JsonProperty("expires_in")]
        public long expireTime { get; set; }
    }
}
