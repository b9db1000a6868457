/*
 * Hashes a string's UTF-8 bytes with MD5 or SHA-256 and returns the digest as lowercase hex, or
 * null for null input.
 */
using System.Text;
using System.Security.Cryptography;

namespace ALLATRO.Sdk.SecurityHelper
{
    public class HashHelper
    {
        /// <summary>
        /// Formats each byte as two lowercase hex digits, e.g. 10 becomes "0a", so a 16-byte MD5
        /// digest gives 32 characters.
        /// </summary>
        const string stringFormat = "x2";

        public static string HashMD5(string input)
        {
            if (input == null) {
                return null;
            }
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            var sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString(stringFormat));
            }
            return sBuilder.ToString();
        }


        public static string HashSHA256(string input)
        {
            if (input == null) {
                return null;
            }

            SHA256 sha256Hash = new SHA256Managed();
            // The count equals the full encoded length, so every byte is hashed; the 32-byte
            // result becomes 64 hex characters.
            byte[] data = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(input),0,Encoding.UTF8.GetByteCount(input));
            
            var sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {             
                 sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString().ToLower();
        }
    }
}
