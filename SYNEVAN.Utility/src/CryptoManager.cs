using System;
using System.Security.Cryptography;
using System.Text;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// Reversible encryption of settings and stored keys (AES with a fixed key, UTF-8 text,
    /// Base64 result). The encrypted DBConnString in the settings is made with Encrypt.
    /// </summary>
    public static class CryptoManager
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("SYNEVAN.Labor.Utility.CryptoKey!");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("SYNEVAN.Labor.IV");

        /// <summary>
        /// Encrypts the text and returns it as Base64.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Decrypts Base64 text made by Encrypt.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
