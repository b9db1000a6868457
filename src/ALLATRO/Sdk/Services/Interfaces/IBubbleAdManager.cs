/*
 * A contract with no behavior of its own: SdkManager.BubbleAdManager casts whatever sits in the
 * BUBBLE_ADVERTISEMENT slot to it, and gets null if the slot is empty or holds another type.
 */
using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Bubble cross-promotion ads, as SdkManager hands them out.
    /// </summary>
    public interface IBubbleAdManager : IG2Service
    {
        void RegisterListener(Action onLoaded, Action<int, string> onFailedToLoad, Action onOpened, Action onClosed, Action onLeavingApplication);
        bool OnBack();
        bool IsBubbleAdShowing();
        bool IsBubbleAdLoading();
        void LoadBubbleAd(bool isGetNew = false);
        bool ShowBubbleAd();
        bool HideBubbleAd();
    }
}
