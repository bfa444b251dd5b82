/*
 * Encrypts and decrypts strings with AES using a key and IV derived from a fixed passphrase and
 * salt, so every call uses the same key and a given text always encrypts to the same Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Model.Helper
{
    /// <summary>
    /// Encrypts text for the user logs and stored passwords (AES, Base64 text).
    /// </summary>
    public static class EncryptionUtility
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("BusinessLogicLayer.Salt");
        private const string PassPhrase = "BusinessLogicLayer.EncryptionUtility";

        /// <summary>
        /// Takes 32 bytes for the key and then the next 16 for the IV from one PBKDF2 stream at
        /// 1000 iterations; swapping the two GetBytes calls would change both values and stop
        /// stored text from decrypting.
        /// </summary>
        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(PassPhrase, Salt, 1000))
            {
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
            }
            return aes;
        }

        public static string Encrypt(string vPlainText)
        {
            // Null and empty input come back unchanged rather than encrypted.
            if (string.IsNullOrEmpty(vPlainText)) return vPlainText;
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(vPlainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Decrypt(string vCipherText)
        {
            if (string.IsNullOrEmpty(vCipherText)) return vCipherText;
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // Text that isn't valid Base64 throws FormatException here, before any decryption
                // is attempted.
                byte[] bytes = Convert.FromBase64String(vCipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
