/*
 * Keeps an int setting in a SecuredInt and stores it in PlayerPrefs as an encrypted decimal string
 * under encryptedTag. InitData builds the holder before calling the base. Set skips unchanged
 * values, and Save writes memory first and then storage. A missing, undecryptable or unparsable
 * stored value makes Load fall back to the given default.
 */
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    public class IntProfileData : BaseProfileDataType<int>
    {
        public IntProfileData(string tag, int defaultValue, DataEncryption dataEncryption) :
            base(tag, defaultValue, dataEncryption)
        {
        }

        public SecuredInt data { get; private set; }

        /// <summary>
        /// Lets the instance be used wherever an int is expected, reading the in-memory value
        /// rather than PlayerPrefs.
        /// </summary>
        public static implicit operator int(IntProfileData intProfileData) => intProfileData.data.Value;

        public override void Set(int value)
        {
            // An equal value costs no encryption and no PlayerPrefs write.
            if ((int)data == value) return;
            Save(value);
        }

        public override string ToString() => data.ToString();

        protected override void Load(int defaultValue)
        {
            data.Value = LoadFromPlayerPrefs(defaultValue);
        }

        protected override void Save(int value)
        {
            data.Value = value;
            SaveToPlayerPrefs(value);
        }

        protected override void InitData(int defaultValue)
        {
            data = new SecuredInt(defaultValue);
            base.InitData(defaultValue);
        }

        protected override int LoadFromPlayerPrefs(int defaultValue)
        {
            int originalValue;
            try
            {
                // Parses with the current culture, the same one ToString uses when saving.
                originalValue = int.Parse(dataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
            }
            catch
            {
                // Covers every failure path, for example stored text "abc" or a decrypt that
                // throws, by returning defaultValue.
                return defaultValue;
            }

            return originalValue;
        }

        protected override void SaveToPlayerPrefs(int value)
        {
            PlayerPrefs.SetString(encryptedTag, dataEncryption.Encrypt(value.ToString()));
        }
    }
}
