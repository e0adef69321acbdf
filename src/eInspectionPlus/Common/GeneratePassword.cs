/*
 * Encrypts text with AES under a key and IV derived from fixed values, and returns Base64. Decrypt
 * reverses Encrypt, because both methods derive the same key and IV through CreateAes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Two-way encryption of passwords, e-mail addresses and link parameters (AES, Base64 text).
    /// </summary>
    public class GeneratePassword
    {
        private const string PassPhrase = "eInspectionPlus";
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("eInspectionPlusSalt");

        public string Encrypt(string plainText)
        {
            using Aes aes = CreateAes();
            using MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // Encoding.Unicode is UTF-16 little-endian, two bytes per character, and Decrypt
                // must use the same encoding.
                byte[] data = Encoding.Unicode.GetBytes(plainText);
                cs.Write(data, 0, data.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        public string Decrypt(string cipherText)
        {
            using Aes aes = CreateAes();
            using MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
            {
                // Spaces are turned back into '+', since URL query decoding turns a '+' of Base64
                // into a space.
                byte[] data = Convert.FromBase64String(cipherText.Replace(" ", "+"));
                cs.Write(data, 0, data.Length);
            }
            return Encoding.Unicode.GetString(ms.ToArray());
        }

        private static Aes CreateAes()
        {
            // PBKDF2 with SHA-1 and 1000 rounds yields 48 bytes. The first 32 become an AES-256
            // key and the last 16 the IV.
            byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(PassPhrase, Salt, 1000, HashAlgorithmName.SHA1, 48);
            Aes aes = Aes.Create();
            aes.Key = bytes[..32];
            aes.IV = bytes[32..];
            return aes;
        }
    }
}
