using System.Text;
using Newtonsoft.Json;

/// <summary>
/// The player's state as PlayGameServiceManager keeps it in the saved game: the items, the currency,
/// the item levels, the level and lock of each plane and the high score and stars of each level.
/// </summary>
[System.Serializable]
public class SaveData
{
    public int rocket;
    public int shield;
    public int support;

    public int levelCompleted;
    public int highScore;
    public int gold;
    public int energy;
    public int crystal;
    public int levelMissile;
    public int levelSupport;
    public int levelShield;

    public int[] levelPlane;
    public int[] lockPlane;
    public int[] levelScore;
    public int[] starLevel;

    /// <summary>
    /// The saved game's bytes: the fields as UTF-8 JSON.
    /// </summary>
    public static byte[] ToBytes(SaveData data)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
    }

    /// <summary>
    /// Reads bytes that ToBytes wrote; an empty saved game gives null.
    /// </summary>
    public static SaveData FromBytes(byte[] data)
    {
        return JsonConvert.DeserializeObject<SaveData>(Encoding.UTF8.GetString(data));
    }
}
