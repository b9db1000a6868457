/*
 * Holds a string setting directly in a plain property and stores it encrypted in PlayerPrefs under
 * encryptedTag. Unlike the numeric types it has no secured wrapper and no InitData override. Set
 * writes only on change. Load needs no parsing, so only an exception from reading or decrypting
 * falls back to the default.
 */
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    public class StringProfileData : BaseProfileDataType<string>
    {
        public StringProfileData(string tag, string defaultValue, DataEncryption dataEncryption) : base(tag,
            defaultValue, dataEncryption)
        {
        }

        public string data { get; private set; }

        public static implicit operator string(StringProfileData stringProfileData) => stringProfileData.data;

        public override void Set(string value)
        {
            // Ordinal string equality, so "a" and "A" count as different and trigger a save.
            if (data == value) return;
            Save(value);
        }

        public override string ToString() => data;

        protected override void Load(string defaultValue)
        {
            data = LoadFromPlayerPrefs(defaultValue);
        }

        protected override void Save(string value)
        {
            data = value;
            SaveToPlayerPrefs(value);
        }

        protected override string LoadFromPlayerPrefs(string defaultValue)
        {
            string originalValue;
            try
            {
                // Whatever Decrypt returns without throwing is kept as the value; only an
                // exception uses the default.
                originalValue = dataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag));
            }
            catch
            {
                return defaultValue;
            }

            return originalValue;
        }

        protected override void SaveToPlayerPrefs(string value)
        {
            // A null value is kept in memory by Save but leaves the stored entry untouched.
            if (value == null) return;
            PlayerPrefs.SetString(encryptedTag, dataEncryption.Encrypt(value));
        }
    }
}
