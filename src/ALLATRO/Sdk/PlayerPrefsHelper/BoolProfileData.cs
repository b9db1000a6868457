/*
 * Holds a bool setting in PlayerPrefs. The base constructor calls InitData, which calls Load, so
 * data is filled before this constructor's body runs. A missing, unreadable or unparsable stored
 * value falls back to the default.
 */
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    /// <summary>
    /// Flag stored encrypted as the text "True" or "False" under encryptedTag.
    /// </summary>
    public class BoolProfileData : BaseProfileDataType<bool>
    {
        public BoolProfileData(string tag, bool defaultValue, DataEncryption dataEncryption) : base(tag, defaultValue,
            dataEncryption)
        {
        }

        public bool data { get; private set; }

        /// <summary>
        /// A null BoolProfileData throws NullReferenceException when converted.
        /// </summary>
        public static implicit operator bool(BoolProfileData boolProfileData) => boolProfileData.data;

        public override void Set(bool value)
        {
            // An unchanged value writes nothing, so repeated Set(true) calls cost no encryption or
            // PlayerPrefs access.
            if (data == value) return;
            Save(value);
        }

        public override string ToString() => data.ToString();

        protected override void Load(bool defaultValue)
        {
            data = LoadFromPlayerPrefs(defaultValue);
        }

        protected override void Save(bool value)
        {
            data = value;
            SaveToPlayerPrefs(value);
        }

        protected override bool LoadFromPlayerPrefs(bool defaultValue)
        {
            try
            {
                // Any failure in decrypting or in bool.Parse falls to the catch block and returns
                // defaultValue.
                return bool.Parse(dataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
            }
            catch
            {
                return defaultValue;
            }
        }

        protected override void SaveToPlayerPrefs(bool value)
        {
            PlayerPrefs.SetString(encryptedTag, dataEncryption.Encrypt(value.ToString()));
        }
    }
}
