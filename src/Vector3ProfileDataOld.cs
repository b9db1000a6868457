/*
 * Holds one Vector3 setting stored in PlayerPrefs as encrypted "x,y,z" text with invariant-culture
 * floats. saveToPlayerPrefs joins the components, and getFromPlayerPrefs finds the two commas in
 * turn and rebuilds the vector, falling back to the default when the text cannot be split or
 * parsed.
 */
using UnityEngine;
using System.Globalization;

public class Vector3ProfileDataOld : BaseProfileDataTypeOld<Vector3>
{
    #region Variables
    protected Vector3 data;
    #endregion

    #region Properties
    public Vector3 Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public Vector3ProfileDataOld(string tag, Vector3 defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator Vector3(Vector3ProfileDataOld vector3ProfileData)
    {
        return vector3ProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(Vector3 value)
    {
        // Unity's Vector3 inequality tolerates tiny differences, so a nearly equal vector does not
        // trigger save.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(Vector3 defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(Vector3 value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(Vector3 defaultValue)
    {
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override Vector3 getFromPlayerPrefs(Vector3 defaultValue)
    {
        string valueString = ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        try
        {
            // Example: for "1.5,-2,0.25", x = Substring(0, 3) = "1.5"; start becomes 3, the next
            // comma is at 6, so y = Substring(4, 6-3-1 = 2) = "-2"; then z = Substring(7, 11-6-1 =
            // 4) = "0.25".
            int start = 0;
            int end = valueString.IndexOf(',');
            float x = float.Parse(valueString.Substring(start, end - start), CultureInfo.InvariantCulture);
            start = end;
            // If the second comma is missing, end is -1 and the negative Substring length throws,
            // giving defaultValue.
            end = valueString.IndexOf(',', start + 1);
            float y = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            // z is the rest of the text after the second comma.
            end = valueString.Length;
            float z = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(Vector3 value)
    {
        // The component order must stay x, y, z to match the parse order above.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
