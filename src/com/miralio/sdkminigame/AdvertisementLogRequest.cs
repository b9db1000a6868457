/*
 * Request body for ad logs: view logs fill AdsId, ApplicationId, UserOS and Type; click and close
 * logs fill Id, Type and ViewingTime.
 */
namespace com.miralio.sdkminigame
{
    public class AdvertisementLogRequest
    {
        public string Id { get; set; }
        public string AdsId { get; set; }
        public string ApplicationId { get; set; }
        public int ViewingTime { get; set; }
        public byte? Type { get; set; }
        public byte? UserOS { get; set; }
    }
}
