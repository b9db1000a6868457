using ALLATRO.Sdk.SecurityHelper;

namespace ALLATRO.Sdk.PlayerPrefsHelper
{
    /// <summary>
    /// A setting kept in PlayerPrefs under its tag, encrypted, with its value encrypted too. The
    /// value is loaded when the setting is created.
    /// </summary>
    public abstract class BaseProfileDataType<T>
    {
        protected readonly DataEncryption dataEncryption;
        protected readonly string encryptedTag;

        protected BaseProfileDataType(string tag, T defaultValue, DataEncryption dataEncryption)
        {
            this.dataEncryption = dataEncryption;
            encryptedTag = dataEncryption.Encrypt(tag);
            InitData(defaultValue);
        }

        public abstract void Set(T value);

        protected abstract void Load(T defaultValue);

        protected abstract void Save(T value);

        protected abstract T LoadFromPlayerPrefs(T defaultValue);

        protected abstract void SaveToPlayerPrefs(T value);

        protected virtual void InitData(T defaultValue)
        {
            Load(defaultValue);
        }
    }
}
