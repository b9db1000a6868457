/*
 * Keeps a float setting in memory inside a SecuredFloat and mirrors it to PlayerPrefs as an
 * encrypted string under encryptedTag. InitData creates the holder and only then calls
 * base.InitData. Set writes only when the value changes, and Save updates memory and storage
 * together. Loading falls back to the default when the key is missing or its text can't be
 * decrypted or parsed.
 */
using System.Globalization;
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    public class FloatProfileData : BaseProfileDataType<float>
    {
        public FloatProfileData(string tag, float defaultValue, DataEncryption dataEncryption) : base(tag, defaultValue, dataEncryption)
        {
        }

        public SecuredFloat data { get; private set; }

        public static implicit operator float(FloatProfileData floatProfileData) => (float)floatProfileData.data;

        public override void Set(float value)
        {
            // Exact float comparison: an equal value skips both the memory update and the
            // PlayerPrefs write.
            if ((float)data == value) return;
            Save(value);
        }

        public override string ToString() => data.ToString();

        protected override void Load(float defaultValue)
        {
            data.Value = LoadFromPlayerPrefs(defaultValue);
        }

        protected override void Save(float value)
        {
            data.Value = value;
            SaveToPlayerPrefs(value);
        }

        protected override void InitData(float defaultValue)
        {
            data = new SecuredFloat(defaultValue);
            base.InitData(defaultValue);
        }

        protected override float LoadFromPlayerPrefs(float defaultValue)
        {
            float originalValue;
            try
            {
                // Invariant culture matches SaveToPlayerPrefs, so "1.5" reads back as 1.5 even on
                // a device whose locale uses a comma for decimals.
                originalValue = float.Parse(dataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)),
                    CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any failure here returns the default, including a null from Decrypt making
                // float.Parse throw.
                return defaultValue;
            }

            return originalValue;
        }

        protected override void SaveToPlayerPrefs(float value)
        {
            PlayerPrefs.SetString(encryptedTag, dataEncryption.Encrypt(value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
