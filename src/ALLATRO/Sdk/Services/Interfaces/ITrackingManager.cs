using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Event tracking, as SdkManager hands it out.
    /// </summary>
    public interface ITrackingManager
    {
        void Init(string accountName, long accountId, Action<bool> onInitCompleted);
        void LogOpenAppEvent();
        void LogLoginEvent();
        void LogPaymentEvent(int amount);
        void LogEvent(int actionType, string typeExtend = "", int amount = 0);
    }
}
