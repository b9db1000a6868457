/*
 * Routes, the JSON Content-Type header and storage key prefixes for player data. Load and save
 * share one route and differ only by HTTP method, and each key prefix gets a user id appended.
 */
namespace ALLATRO.Sdk.Services.PlayerData
{
    public class PlayerDataConstants
    {
        public const string LOAD_PLAYER_DATA_ROUTE = "player";
        public const string SAVE_PLAYER_DATA_ROUTE = "player";
        public const string CONTENT_TYPE_KEY = "Content-Type";
        public const string CONTENT_TYPE_VALUE = "application/json";

        public const string CACHED_PLAYER_DATA_KEY = "ALLATRO.Sdk.Services.PlayerData_";
        public const string IS_LOCAL_DATA_CHANGED_KEY = "ALLATRO.Sdk.Services.PlayerData_IsLocalDataChanged_";
    }
}
