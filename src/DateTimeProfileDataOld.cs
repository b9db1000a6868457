using UnityEngine;
using System.Globalization;

/// <summary>
/// Holds a date setting, kept as plain text in memory and stored as its encrypted invariant-culture
/// round-trip text under encryptedTag.
/// </summary>
public class DateTimeProfileDataOld : BaseProfileDataTypeOld<System.DateTime>
{
    #region Variables
    protected System.DateTime data;
    #endregion

    #region Properties
    public System.DateTime Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public DateTimeProfileDataOld(string tag, System.DateTime defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator System.DateTime(DateTimeProfileDataOld dateTimeProfileData)
    {
        return dateTimeProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(System.DateTime value)
    {
        // Writes to PlayerPrefs only when the value changes, so repeated sets of the same date
        // cost nothing.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(System.DateTime defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(System.DateTime value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(System.DateTime defaultValue)
    {
        // Starts data at the default before the base step runs.
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override System.DateTime getFromPlayerPrefs(System.DateTime defaultValue)
    {
        // Any failure while decrypting or parsing falls back to defaultValue.
        try
        {
            return System.DateTime.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(System.DateTime value)
    {
        // Stored in the round-trip form ("o"), which keeps the ticks and the kind whatever the
        // device's culture; reading also takes the invariant culture's general form.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString("o", CultureInfo.InvariantCulture)));
    }
    #endregion
}
