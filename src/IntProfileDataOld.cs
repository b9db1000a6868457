/*
 * Holds one int setting in a SecuredIntOld wrapper that XOR-masks it in memory, and stores it in
 * PlayerPrefs as encrypted decimal text under encryptedTag. initData builds the wrapper before
 * load or save assign its Value. IntBitMaskProfileDataOld builds its bit operations on this same
 * data and save.
 */
using UnityEngine;

public class IntProfileDataOld : BaseProfileDataTypeOld<int>
{
    #region Variables
    protected com.dev.util.SecurityHelper.SecuredIntOld data;
    #endregion

    #region Properties
    public com.dev.util.SecurityHelper.SecuredIntOld Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public IntProfileDataOld(string tag, int defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator int(IntProfileDataOld intProfileData)
    {
        return intProfileData.Data.Value;
    }
    #endregion

    #region Methods
    public override void setValue(int value)
    {
        // The wrapper converts to int for the comparison, so an equal value skips the encrypt and
        // the write.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(int defaultValue)
    {
        data.Value = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(int value)
    {
        data.Value = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(int defaultValue)
    {
        // load and save only set Value on data, so without this object they would have nothing to
        // write into.
        data = new com.dev.util.SecurityHelper.SecuredIntOld(defaultValue);
        base.initData(defaultValue);
    }

    protected override int getFromPlayerPrefs(int defaultValue)
    {
        try
        {
            // Missing, undecryptable or non-numeric text, or a number outside the int range,
            // throws and falls back to defaultValue.
            return int.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(int value)
    {
        // Written with the same parameterless ToString that the int.Parse above reads back.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString()));
    }
    #endregion
}
