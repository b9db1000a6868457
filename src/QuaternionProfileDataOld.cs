/*
 * Holds one Quaternion setting and stores it in PlayerPrefs as four invariant-culture floats
 * joined as "x,y,z,w" and encrypted. saveToPlayerPrefs writes that text, and getFromPlayerPrefs
 * cuts it at the commas, returning the default when any piece is missing or unparsable.
 */
using UnityEngine;
using System.Globalization;

public class QuaternionProfileDataOld : BaseProfileDataTypeOld<Quaternion>
{
    #region Variables
    protected Quaternion data;
    #endregion

    #region Properties
    public Quaternion Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public QuaternionProfileDataOld(string tag, Quaternion defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator Quaternion(QuaternionProfileDataOld quaternionProfileData)
    {
        return quaternionProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(Quaternion value)
    {
        // Unity's Quaternion inequality is approximate, so a rotation almost equal to the current
        // one is not saved.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(Quaternion defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(Quaternion value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(Quaternion defaultValue)
    {
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override Quaternion getFromPlayerPrefs(Quaternion defaultValue)
    {
        string valueString = ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        try
        {
            // Each step moves start onto the last comma found and searches past it. Example: for
            // "0,0.5,0,1", x is Substring(0, 1) = "0", y is Substring(2, 5-1-1 = 3) = "0.5", z is
            // Substring(6, 7-5-1 = 1) = "0", and w is Substring(8, 9-7-1 = 1) = "1".
            int start = 0;
            // A missing comma makes IndexOf return -1, giving a negative Substring length; the
            // resulting exception leads to defaultValue.
            int end = valueString.IndexOf(',');
            float x = float.Parse(valueString.Substring(start, end - start), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float y = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float z = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            // w takes everything after the third comma up to the end of the text.
            end = valueString.Length;
            float w = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            // The four components are used as stored, without normalizing.
            return new Quaternion(x, y, z, w);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(Quaternion value)
    {
        // Invariant culture keeps '.' as the decimal point, so the commas are the only separators
        // even on devices whose locale uses a decimal comma.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture) + "," + value.w.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
