/*
 * Holds one float setting in a SecuredFloatOld wrapper that keeps it XOR-masked in memory, and
 * stores it in PlayerPrefs as encrypted invariant-culture text under encryptedTag. initData must
 * build the wrapper first, because load and save only assign its Value and never create it.
 */
using UnityEngine;
using System.Globalization;

public class FloatProfileDataOld : BaseProfileDataTypeOld<float>
{
    #region Variables
    protected com.dev.util.SecurityHelper.SecuredFloatOld data;
    #endregion

    #region Properties
    public com.dev.util.SecurityHelper.SecuredFloatOld Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public FloatProfileDataOld(string tag, float defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator float(FloatProfileDataOld floatProfileData)
    {
        return floatProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(float value)
    {
        // The wrapper converts to float for the comparison, so an equal value skips the write; NaN
        // never compares equal and always saves.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(float defaultValue)
    {
        // Writing into Value keeps the wrapper instance and re-masks the new number.
        data.Value = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(float value)
    {
        data.Value = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(float defaultValue)
    {
        // load and save dereference data, so this must run before either of them.
        data = new com.dev.util.SecurityHelper.SecuredFloatOld(defaultValue);
        base.initData(defaultValue);
    }

    protected override float getFromPlayerPrefs(float defaultValue)
    {
        try
        {
            // Parsing with the invariant culture matches saveToPlayerPrefs, so a decimal comma
            // locale cannot break the round trip.
            return float.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)), CultureInfo.InvariantCulture);
        }
        catch
        {
            // Any failure in decrypting or parsing gives defaultValue.
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(float value)
    {
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
