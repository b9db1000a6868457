/*
 * Holds one Rect setting and stores it in PlayerPrefs as encrypted "x,y,width,height" text with
 * invariant-culture floats. getFromPlayerPrefs splits that text at its three commas and rebuilds
 * the Rect, returning the default whenever the text does not split or parse.
 */
using UnityEngine;
using System.Globalization;

public class RectProfileDataOld : BaseProfileDataTypeOld<Rect>
{
    #region Variables
    protected Rect data;
    #endregion

    #region Properties
    public Rect Data
    {
        get { return data; }
    }
    #endregion

    #region Constructors
    public RectProfileDataOld(string tag, Rect defaultValue) : base(tag, defaultValue) { }
    #endregion

    #region Cast Operator
    public static implicit operator Rect(RectProfileDataOld rectProfileData)
    {
        return rectProfileData.Data;
    }
    #endregion

    #region Methods
    public override void setValue(Rect value)
    {
        // Rect inequality compares the four fields exactly, so any change at all is saved.
        if (data != value)
        {
            save(value);
        }
    }

    public override string ToString()
    {
        return data.ToString();
    }

    protected override void load(Rect defaultValue)
    {
        data = getFromPlayerPrefs(defaultValue);
    }

    protected override void save(Rect value)
    {
        data = value;
        saveToPlayerPrefs(value);
    }

    protected override void initData(Rect defaultValue)
    {
        data = defaultValue;
        base.initData(defaultValue);
    }

    protected override Rect getFromPlayerPrefs(Rect defaultValue)
    {
        string valueString = ProfileManagerOld.DataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
        try
        {
            // Example: "10,20,300,40" gives x = Substring(0, 2) = "10", then y = Substring(3,
            // 5-2-1 = 2) = "20", width = Substring(6, 9-5-1 = 3) = "300", and height =
            // Substring(10, 12-9-1 = 2) = "40".
            int start = 0;
            // If a comma is missing, IndexOf returns -1 and Substring throws on the negative
            // length, which ends in defaultValue.
            int end = valueString.IndexOf(',');
            float x = float.Parse(valueString.Substring(start, end - start), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float y = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            end = valueString.IndexOf(',', start + 1);
            float width = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            start = end;
            // height runs from just past the third comma to the end of the text.
            end = valueString.Length;
            float height = float.Parse(valueString.Substring(start + 1, end - start - 1), CultureInfo.InvariantCulture);
            // width and height are taken as stored; no check for negative sizes is made.
            return new Rect(x, y, width, height);
        }
        catch
        {
            return defaultValue;
        }
    }

    protected override void saveToPlayerPrefs(Rect value)
    {
        // The field order here must match the parse order in getFromPlayerPrefs: x, y, width,
        // height.
        PlayerPrefs.SetString(encryptedTag, ProfileManagerOld.DataEncryption.Encrypt(value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.width.ToString(CultureInfo.InvariantCulture) + "," + value.height.ToString(CultureInfo.InvariantCulture)));
    }
    #endregion
}
