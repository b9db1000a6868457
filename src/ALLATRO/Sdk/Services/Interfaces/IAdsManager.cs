using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Full-screen cross-promotion popups, as SdkManager hands them out.
    /// </summary>
    public interface IAdsManager
    {
        void RegisterInterstitialListener(Action onOpening, Action onClosed, Action onLeavingApplication, Action<int> onGetReward);
        bool IsInterstitialLoaded(int id);
        void ShowInterstitial(int id);
    }
}
