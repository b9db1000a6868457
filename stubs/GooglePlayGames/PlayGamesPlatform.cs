// Stand-in for the Google Play Games service (sign-in, leaderboards, cloud saves): the platform.
// Sign-in goes through UnityEngine.Social; the saved-game client exists when the configuration
// enables saved games. Callbacks run at once.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            EngineLoop.onReset += () => instance = null;
        }

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            if (configuration.savedGamesEnabled)
            {
                SavedGame = new SavedGameClient();
            }
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration(false)));

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate() => Instance;

        /// <summary>Null unless the configuration enabled saved games.</summary>
        public ISavedGameClient SavedGame { get; }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            callback(new LeaderboardScoreData());
        }
    }
}
