/*
 * Holds one Vector4 setting stored in PlayerPrefs as encrypted "x,y,z,w" text with
 * invariant-culture floats. getFromPlayerPrefs walks the three commas in order, parses each slice
 * and returns the default on any failure; saveToPlayerPrefs writes the same layout.
 */
using UnityEngine;
using System.Globalization;

public class Vector4ProfileDataOld : BaseProfileDataTypeOld<Vector4>
{
    #region Variables
    protected Vector4 data;
    #endregion

    #region Properties
    public Vector4 Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public Vector4ProfileDataOld(string tag, Vector4 defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator Vector4(Vector4ProfileDataOld vector4ProfileData)
    {
        return vector4ProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(Vector4 value)
    {
        // Unity's Vector4 inequality is approximate, so a change smaller than its tolerance is not
        // saved.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(Vector4 defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(Vector4 value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(Vector4 defaultValue)
    {
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override Vector4 getFromPlayerPrefs(Vector4 defaultValue)
    {
        string valueString = ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        try
        {
            // Example: for "0.5,1,-3,2", x = Substring(0, 3) = "0.5"; the next comma is at 5, so y
            // = Substring(4, 5-3-1 = 1) = "1"; then comma 8 gives z = Substring(6, 8-5-1 = 2) =
            // "-3", and w = Substring(9, 10-8-1 = 1) = "2".
            int start = 0;
            // A missing comma leaves end at -1, making the Substring length negative; the
            // exception is caught and defaultValue returned.
            int end = valueString.IndexOf(',');
            float x = float.Parse(valueString.Substring(start, end - start), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float y = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float z = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            // w runs from just past the third comma to the end of the text.
            end = valueString.Length;
            float w = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            return new Vector4(x, y, z, w);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(Vector4 value)
    {
        // Written as x, y, z, w with invariant-culture '.' decimals, so the commas split the text
        // cleanly on read whatever the device locale.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture) + "," + value.w.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
