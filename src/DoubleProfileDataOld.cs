/*
 * Holds one double setting inside a SecuredDoubleOld wrapper, which keeps the value XOR-masked in
 * memory, and stores it in PlayerPrefs as encrypted invariant-culture text. initData creates the
 * wrapper, and load and save then only overwrite its Value, so both depend on that object already
 * existing.
 */
using UnityEngine;
using System.Globalization;

public class DoubleProfileDataOld : BaseProfileDataTypeOld<double>
{
    #region Variables
    protected com.dev.util.SecurityHelper.SecuredDoubleOld data;
    #endregion

    #region Properties
    public com.dev.util.SecurityHelper.SecuredDoubleOld Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public DoubleProfileDataOld(string tag, double defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator double(DoubleProfileDataOld doubleProfileData)
    {
        return doubleProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(double value)
    {
        // data converts to double for this comparison; NaN never equals itself, so setting NaN
        // saves every time.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(double defaultValue)
    {
        // Value is assigned rather than data replaced, so the wrapper made in initData stays the
        // same object.
        data.Value = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(double value)
    {
        data.Value = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(double defaultValue)
    {
        // Without this wrapper, the Value assignments in load and save would have no object to
        // write into.
        data = new com.dev.util.SecurityHelper.SecuredDoubleOld(defaultValue);
        base.initData(defaultValue);
    }

    protected override double getFromPlayerPrefs(double defaultValue)
    {
        try
        {
            // Invariant culture on both parse and save keeps '.' as the decimal point, so text
            // written under one device locale reads back under another.
            return double.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)), CultureInfo.InvariantCulture);
        }
        catch
        {
            // Missing, undecryptable or non-numeric text falls back to defaultValue.
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(double value)
    {
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
