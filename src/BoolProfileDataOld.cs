/*
 * Holds one bool setting, cached in data and stored in PlayerPrefs under encryptedTag as the
 * encrypted text of bool.ToString. setValue writes through save only when the value changes, and
 * load fills data from storage.
 */
using UnityEngine;

public class BoolProfileDataOld : BaseProfileDataTypeOld<bool>
{
    #region Variables
    protected bool data;
    #endregion

    #region Properties
    public bool Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public BoolProfileDataOld(string tag, bool defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator bool(BoolProfileDataOld boolProfileData)
    {
        return boolProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(bool value)
    {
        // Skipping an equal value avoids an encrypt and a PlayerPrefs write that would change
        // nothing.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(bool defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(bool value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override bool getFromPlayerPrefs(bool defaultValue)
    {
        try
        {
            // bool.Parse accepts "True" and "False" in any letter case, which matches what
            // bool.ToString writes in saveToPlayerPrefs.
            return bool.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
        }
        catch
        {
            // Any failure in reading, decrypting or parsing, such as unreadable stored text,
            // yields defaultValue instead of an exception.
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(bool value)
    {
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString()));
    }
    #endregion
}
