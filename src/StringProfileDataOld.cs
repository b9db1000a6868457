/*
 * Holds one string setting, stored in PlayerPrefs as its encrypted text with no parsing step, so
 * the decrypted text is returned as is. setValue saves only on change, and load replaces data with
 * whatever decrypts.
 */
using UnityEngine;

public class StringProfileDataOld : BaseProfileDataTypeOld<string>
{
    #region Variables
    protected string data;
    #endregion

    #region Properties
    public string Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public StringProfileDataOld(string tag, string defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator string(StringProfileDataOld stringProfileData)
    {
        return stringProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(string value)
    {
        // String inequality compares contents, so an equal string, even a different instance,
        // skips the write.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        // Returns data unchanged, which is null after setValue(null).
        return data;
    }

    protected override void load(string defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(string value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override string getFromPlayerPrefs(string defaultValue)
    {
        try
        {
            return ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        }
        catch
        {
            // Only a failure while reading or decrypting reaches here, since there is no parse
            // step that could fail.
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(string value)
    {
        // save still puts null into data, but nothing is written, so the stored entry keeps its
        // previous text and a later load returns that text rather than null.
        if (value != null)
        {
            PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value));
        }
    }
    #endregion
}
