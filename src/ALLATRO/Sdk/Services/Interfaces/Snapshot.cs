/*
 * Saved-data record whose JSON uses snake_case keys. IsValid accepts it only for the expected user
 * and player, with a non-negative version and non-null data.
 */
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Interfaces
{
    public class Snapshot
    {
        [JsonProperty("user_id")]
        public long userId { get; set; }

        [JsonProperty("player_id")]
        public int playerId { get; set; }

        [JsonProperty("version")]
        public long version { get; set; }

        [JsonProperty("data")]
        public object data { get; set; }

        public bool IsValid(long userId, int playerId)
        {
            // Version 0 passes; any single mismatch fails.
            if (this.userId != userId || this.playerId != playerId || version < 0 || data == null)
            {
                return false;
            }
            return true;
        }
    }
}
