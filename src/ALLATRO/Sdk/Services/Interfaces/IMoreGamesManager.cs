using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// The "more games" cross-promotion panel, as SdkManager hands it out.
    /// </summary>
    public interface IMoreGamesManager : IG2Service
    {
        void RegisterListener(Action onLoaded, Action<int, string> onFailedToLoad, Action onOpened, Action onClosed, Action onLeavingApplication, Action<int> onGetReward);
        bool OnBack();
        bool IsMoreGamesShowing();
        bool IsMoreGamesLoading();
        void LoadMoreGames(int offset = 0, int limit = 0, bool isGetNew = false);
        bool ShowMoreGames();
        bool HideMoreGames();
    }
}
