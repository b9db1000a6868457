using ALLATRO.Sdk.PlayerPrefsHelper;
using ALLATRO.Sdk.SecurityHelper;

/// <summary>
/// The game's settings, each kept encrypted in PlayerPrefs.
/// </summary>
public class SettingProfile
{
    public IntProfileData IsPurchaseRestored;

    public SettingProfile(DataEncryption dataEncryption)
    {
        IsPurchaseRestored = new IntProfileData("IsPurchaseRestored", 0, dataEncryption);
    }
}
