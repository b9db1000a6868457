namespace com.dev.util.SecurityHelper
{
    using ALLATRO.Sdk.SecurityHelper;

    /// <summary>
    /// The legacy settings' encryption, the same AES as the newer settings.
    /// </summary>
    public class DataEncryptionOld : AesEncryption
    {
        #region Constructors
        public DataEncryptionOld(string password, string saltKey) : base(password, saltKey) { }
        #endregion
    }
}
