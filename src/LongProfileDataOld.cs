/*
 * Holds one long setting in a SecuredLongOld wrapper that keeps it XOR-masked in memory, and
 * stores it in PlayerPrefs as encrypted decimal text. initData creates the wrapper, and load and
 * save then overwrite only its Value, so they rely on it existing first.
 */
using UnityEngine;

public class LongProfileDataOld : BaseProfileDataTypeOld<long>
{
    #region Variables
    protected com.dev.util.SecurityHelper.SecuredLongOld data;
    #endregion

    #region Properties
    public com.dev.util.SecurityHelper.SecuredLongOld Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public LongProfileDataOld(string tag, long defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator long(LongProfileDataOld longProfileData)
    {
        return longProfileData.Data.Value;
    }
    #endregion

    #region Methods
    public override void setValue(long value)
    {
        // data converts to long here, so setting the current number again does not rewrite
        // storage.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(long defaultValue)
    {
        data.Value = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(long value)
    {
        data.Value = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(long defaultValue)
    {
        // Without this object the Value assignments in load and save would have no target.
        data = new com.dev.util.SecurityHelper.SecuredLongOld(defaultValue);
        base.initData(defaultValue);
    }

    protected override long getFromPlayerPrefs(long defaultValue)
    {
        try
        {
            // Non-numeric, undecryptable or out-of-range text throws and is replaced by
            // defaultValue below.
            return long.Parse(ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(long value)
    {
        // Same decimal form that long.Parse reads back in getFromPlayerPrefs.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.ToString()));
    }
    #endregion
}
