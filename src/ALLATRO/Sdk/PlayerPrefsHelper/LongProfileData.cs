/*
 * Keeps a long setting in a SecuredLong and stores it in PlayerPrefs as an encrypted decimal
 * string under encryptedTag. InitData creates the holder, then defers to the base. Set writes only
 * on change, and Save keeps memory and storage in step. On load, any exception while reading,
 * decrypting or parsing yields the supplied default.
 */
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    public class LongProfileData : BaseProfileDataType<long>
    {
        public LongProfileData(string tag, long defaultValue, DataEncryption dataEncryption) : base(tag, defaultValue,
            dataEncryption)
        {
        }

        public SecuredLong data { get; private set; }

        /// <summary>
        /// Reads the in-memory value, so callers can use the instance directly as a long.
        /// </summary>
        public static implicit operator long(LongProfileData longProfileData) => longProfileData.data.Value;

        public override void Set(long value)
        {
            // Skips the save when the stored value already equals the new one.
            if ((long)data == value) return;
            Save(value);
        }

        public override string ToString() => data.ToString();

        protected override void Load(long defaultValue)
        {
            data.Value = LoadFromPlayerPrefs(defaultValue);
        }

        protected override void Save(long value)
        {
            data.Value = value;
            SaveToPlayerPrefs(value);
        }

        protected override void InitData(long defaultValue)
        {
            data = new SecuredLong(defaultValue);
            base.InitData(defaultValue);
        }

        protected override long LoadFromPlayerPrefs(long defaultValue)
        {
            long originalValue;
            try
            {
                // long.Parse accepts the full 64-bit range, so a value such as 9000000000, which
                // overflows int, still round-trips.
                originalValue = long.Parse(dataEncryption.Decrypt(PlayerPrefs.GetString(encryptedTag)));
            }
            catch
            {
                // A missing key, bad ciphertext or non-numeric text all end here with
                // defaultValue.
                return defaultValue;
            }

            return originalValue;
        }

        protected override void SaveToPlayerPrefs(long value)
        {
            PlayerPrefs.SetString(encryptedTag, dataEncryption.Encrypt(value.ToString()));
        }
    }
}
