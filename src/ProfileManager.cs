using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

/// <summary>
/// Static holder for the shared DataEncryption and the settings profile. Init creates both once,
/// and later calls return early while settingProfile is set.
/// </summary>
public class ProfileManager
{
    private static DataEncryption dataEncryption;

    #region Profile data

    public static SettingProfile settingProfile;

    #endregion

    public static DataEncryption DataEncryption => dataEncryption;

    public static void Init(string password = "PASSWORD_PLACEHOLDER", string saltKey = "SALT_PLACEHOLDER")
    {
        // A repeat Init can't replace the encryption key.
        if (settingProfile != null) return;

        dataEncryption = new DataEncryption(password, saltKey);
        Load();
    }

    public static void Load()
    {
        // Uses whatever dataEncryption holds, so calling Load before Init passes null.
        settingProfile = new SettingProfile(dataEncryption);
    }

    public static void SaveAll()
    {
        // Flushes pending PlayerPrefs changes to disk; profile Set calls only update PlayerPrefs.
        PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        // Clears every PlayerPrefs key of the app, but profiles keep their in-memory values.
        PlayerPrefs.DeleteAll();
    }
}
