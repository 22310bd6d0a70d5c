// Plain stand-in for the AvoEx AES plug-in's AesEncryptor, written for this project from the
// scripts' calls: real AES-256-CBC through System.Security.Cryptography. The key is derived
// (SHA-256) from the setting GAME_AES_KEY, read when used, with a default. Encrypt writes Base64 of
// a fresh IV followed by the ciphertext; DecryptString reads exactly that back.
using System;
using System.Security.Cryptography;
using System.Text;

namespace AvoEx
{
    public static class AesEncryptor
    {
        const string DefaultKey = "game-save-key";

        static Aes Create()
        {
            Aes aes = Aes.Create();
            string setting = Environment.GetEnvironmentVariable("GAME_AES_KEY");
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(setting) ? DefaultKey : setting));
            return aes;
        }

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Create())
            {
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, aes.IV.Length);
                return Convert.ToBase64String(data);
            }
        }

        public static string DecryptString(string encrypted)
        {
            using (Aes aes = Create())
            {
                byte[] data = Convert.FromBase64String(encrypted);
                byte[] iv = data.AsSpan(0, 16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), iv));
            }
        }
    }
}
