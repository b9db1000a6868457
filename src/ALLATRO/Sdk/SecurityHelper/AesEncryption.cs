/*
 * Encrypts and decrypts strings with AES. The constructor derives key and IV from a password and
 * salt with PBKDF2 (Rfc2898DeriveBytes). Encrypt turns UTF-8 text into Base64 ciphertext, and
 * Decrypt reverses it. Both methods share one AesManaged instance and return null instead of
 * throwing, for null input or any failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ALLATRO.Sdk.SecurityHelper
{
    public class AesEncryption
    {
        private readonly AesManaged aes;

        public AesEncryption(string password, string saltKey)
        {
            // The same password, salt and iteration count always give the same key and IV, so data
            // written in one run decrypts in the next.
            var iterations = 100;
            var encoding = Encoding.UTF8;
            var keyGenarator = new Rfc2898DeriveBytes(password, encoding.GetBytes(saltKey), iterations);

            aes = new AesManaged();
            // Successive GetBytes calls continue one derived stream: the first 16 bytes become an
            // AES-128 key and the next 16 the IV.
            aes.Key = keyGenarator.GetBytes(16);
            aes.IV = keyGenarator.GetBytes(16);
        }

        public string Encrypt(string plain)
        {
            if (plain == null)
            {
                return null;
            }

            try
            {
                var encrypted = string.Empty;
                using (var mstream = new MemoryStream())
                {
                    using (var cstream = new CryptoStream(mstream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var buffer = Encoding.UTF8.GetBytes(plain);
                        cstream.Write(buffer, 0, buffer.Length);
                        // Writes the final padded block. Without it the last block would be
                        // missing from mstream.
                        cstream.FlushFinalBlock();
                        // Read inside the inner using, before disposing the CryptoStream also
                        // closes mstream.
                        encrypted = Convert.ToBase64String(mstream.ToArray());
                    }
                }

                return encrypted;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Decrypt(string encrypted)
        {
            if (encrypted == null)
            {
                return null;
            }

            try
            {
                var plain = string.Empty;
                using (var mstream = new MemoryStream())
                {
                    using (var cstream = new CryptoStream(mstream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // Text that isn't valid Base64 throws FormatException here and ends as
                        // null.
                        var buffer = Convert.FromBase64String(encrypted);
                        cstream.Write(buffer, 0, buffer.Length);
                        // A wrong key or corrupted ciphertext usually fails the padding check
                        // here, caught below as null.
                        cstream.FlushFinalBlock();


                        var sourceBytes = mstream.ToArray();
                        plain = Encoding.UTF8.GetString(sourceBytes, 0, sourceBytes.Length);
                    }
                }

                return plain;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
