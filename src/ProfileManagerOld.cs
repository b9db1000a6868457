/*
 * Builds the shared DataEncryptionOld that every profile data type uses to encrypt and decrypt
 * PlayerPrefs entries, creates the SettingProfileOld, and flushes or clears PlayerPrefs.
 */
using com.dev.util.SecurityHelper;

/// <summary>
/// Only way to save data profile, every save action should be redirect in this class
/// </summary>

public class ProfileManagerOld
{
    #region Profile Instance
    private static DataEncryptionOld dataEncryption;
    public static SettingProfileOld settingProfile;
    #endregion

    #region Properties
    public static DataEncryptionOld DataEncryption
    {
        get { return dataEncryption; }
    }
    #endregion

    #region Base Methods
    public static void init(string password = "PASSWORD_PLACEHOLDER", string saltKey = "SALT_PLACEHOLDER")
    {
        // settingProfile serves as the initialized flag, so a second init keeps the first password
        // and salt.
        if (settingProfile == null)
        {
            // Set before Reload so that anything built there can already decrypt.
            dataEncryption = new DataEncryptionOld(password, saltKey);
            Reload();
        }
    }

    public static void Reload()
    {
        settingProfile = new SettingProfileOld();
    }

    public static void SaveAll()
    {
        // Setters only call SetString, and this flushes those pending writes to disk.
        UnityEngine.PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        // Clears every PlayerPrefs key, not only this profile's, and leaves values already cached
        // in memory untouched until Reload.
        UnityEngine.PlayerPrefs.DeleteAll();
    }
    #endregion
}
