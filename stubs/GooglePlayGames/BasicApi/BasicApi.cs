// Stand-in for the Google Play Games service (sign-in, leaderboards, cloud saves): the client
// configuration and the leaderboard query's types.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal readonly bool savedGamesEnabled;

        internal PlayGamesClientConfiguration(bool savedGamesEnabled)
        {
            this.savedGamesEnabled = savedGamesEnabled;
        }

        public class Builder
        {
            private bool savedGamesEnabled;

            public Builder EnableSavedGames()
            {
                savedGamesEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(savedGamesEnabled);
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public enum LeaderboardStart
    {
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public
    }

    public enum LeaderboardTimeSpan
    {
        AllTime
    }

    /// <summary>A page of scores; no member of it is read.</summary>
    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData()
        {
        }
    }
}
