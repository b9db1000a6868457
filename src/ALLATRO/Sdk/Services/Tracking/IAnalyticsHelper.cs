namespace ALLATRO.Sdk.Services.Tracking
{
    /// <summary>
    /// An analytics service that tracked activities are mirrored to.
    /// </summary>
    public interface IAnalyticsHelper
    {
        void StartSession();
        void StopSession();
        void LogActivity(ActivityType actionType, string typeExtend = "", int amount = 0);
    }
}
