/*
 * Sample save payload with a single field, serialized as level_max.
 */
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class PlayerDataTest
    {
        public PlayerDataTest()
        {
        }

        [JsonProperty("level_max")]
        public int LevelMax { get; set; }
    }
}
