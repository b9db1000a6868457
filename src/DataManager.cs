using UnityEngine;

/// <summary>
/// Writes the player's saved state to the device.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Flushes PlayerPrefs to disk, so what is set so far survives the app being killed.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.Save();
    }
}
