namespace ALLATRO.Sdk.SecurityHelper
{
    /// <summary>
    /// The settings' encryption: AES with the key and IV derived from the password and salt.
    /// </summary>
    public class DataEncryption : AesEncryption
    {
        public DataEncryption(string password, string saltKey) : base(password, saltKey)
        {
        }
    }
}
