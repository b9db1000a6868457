/*
 * Holds one Vector2 setting stored as encrypted "x,y" text with invariant-culture floats.
 * getFromPlayerPrefs splits the text at the first comma and returns the default when that fails,
 * and saveToPlayerPrefs writes the same form.
 */
using UnityEngine;
using System.Globalization;

public class Vector2ProfileDataOld : BaseProfileDataTypeOld<Vector2>
{
    #region Variables
    protected Vector2 data;
    #endregion

    #region Properties
    public Vector2 Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public Vector2ProfileDataOld(string tag, Vector2 defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator Vector2(Vector2ProfileDataOld vector2ProfileData)
    {
        return vector2ProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(Vector2 value)
    {
        // Unity's Vector2 inequality is approximate, so very small changes never reach save.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(Vector2 defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(Vector2 value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(Vector2 defaultValue)
    {
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override Vector2 getFromPlayerPrefs(Vector2 defaultValue)
    {
        string valueString = ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        try
        {
            // Example: for "1.5,-2" the first comma is at 3, so x = Substring(0, 3) = "1.5" and y
            // = Substring(4, 6-3-1 = 2) = "-2".
            int start = 0;
            // With no comma, IndexOf returns -1, Substring throws on the negative length, and the
            // catch returns defaultValue.
            int end = valueString.IndexOf(',');
            float x = float.Parse(valueString.Substring(start, end - start), CultureInfo.InvariantCulture);
            start = end;
            // y takes all text after the first comma.
            end = valueString.Length;
            float y = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            return new Vector2(x, y);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(Vector2 value)
    {
        // Invariant culture keeps '.' as the decimal point, so the comma stays the only separator
        // even on devices whose locale writes decimal commas.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
