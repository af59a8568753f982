using System;
using System.Security.Cryptography;
using System.Text;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// DES with a fixed key and IV. The same input always gives the same Base64 output, so
    /// stored values (login names, passwords) can be compared in SQL.
    /// </summary>
    public class Sym_DES
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("SYNEVAN!");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("Labor#DE");

        /// <summary>
        /// Encrypts the text and returns it as Base64.
        /// </summary>
        public string Encrypt(string plainText)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(Key, IV))
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
