using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the battle's data: the enemy types, and the waves of the level to play. MapControll calls
/// the loaders when the battle starts; WaveManager reads what they loaded.
/// </summary>
public class LoadJson : MonoBehaviour
{
    public static LoadJson instance;

    /// <summary>Every enemy type, looked up by id.</summary>
    public List<EnemyInfo> enemies;
    /// <summary>The waves of the level to play.</summary>
    public LevelInfo levelData;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A missing or broken file is logged and leaves the list as it was.
    /// </summary>
    public void LoadJsonDataEnemy()
    {
        try
        {
            string textEnemy = Resources.Load<TextAsset>("Json/Enemy").text;

            enemies = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EnemyInfo>>(textEnemy);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Reads the level file of that name, e.g. "LevelData20".
    /// </summary>
    public void LoadJsonDataLevel(string name)
    {
        try
        {
            string textLevel = Resources.Load<TextAsset>("Json/Level/" + name).text;

            levelData = Newtonsoft.Json.JsonConvert.DeserializeObject<LevelInfo>(textLevel);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Reads the level file by its number: level 5 reads "Level5".
    /// </summary>
    public void LoadJsonDataLevelNew(int level)
    {
        LoadJsonDataLevel("Level" + level);
    }
}

/// <summary>
/// One enemy type of Json/Enemy.
/// </summary>
[System.Serializable]
public class EnemyInfo
{
    public int id { get; set; }
    public string name { get; set; }
}

/// <summary>
/// Layout of one Json/Level file: its waves, in the order they come.
/// </summary>
[System.Serializable]
public class LevelInfo
{
    public List<WaveInfo> waves { get; set; }
}

/// <summary>
/// One wave: the ids of its enemies, one entry an enemy, and the seconds it lasts at most.
/// </summary>
[System.Serializable]
public class WaveInfo
{
    public float time { get; set; }
    public List<int> enemies { get; set; }
}
