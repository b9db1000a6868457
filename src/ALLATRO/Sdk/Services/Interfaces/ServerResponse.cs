using ALLATRO.Sdk.Services.Manager;
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// The studio API's envelope: a return code and the payload, or the error text on failure.
    /// </summary>
    public class ServerResponse<T>
    {
        [JsonProperty("code")]
        public int code { get; set; }

        [JsonProperty("data")]
        public T data { get; set; }

        public bool IsSuccess()
        {
            return code == SdkReturnCode.SUCCESS;
        }
    }
}
