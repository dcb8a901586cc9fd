using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TellaRa.Utils;

namespace TellaRa.Plugins.Encryption
{
    /// <summary>
    /// Encrypts the SQLite columns marked [Encrypt] with AES-256. The key is made once and kept in
    /// secure storage; each value gets its own random IV, stored in front of the cipher text, and
    /// the whole is Base64 text.
    /// </summary>
    public class EncryptionManager
    {
        public const string EncryptionKeyName = "TELLARA_SQLITE_ENCRYPTION_KEY";

        private static EncryptionManager _instance;
        private static readonly object _lock = new object();

        private readonly byte[] _key;

        private EncryptionManager(byte[] key)
        {
            _key = key;
        }

        public static bool EncryptionKeyExists => !string.IsNullOrEmpty(SecureStorageHelper.FindValueForKey<string>(EncryptionKeyName));

        /// <summary>
        /// The manager with the stored key; a key is made and stored on first use.
        /// </summary>
        public static EncryptionManager Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        var stored = SecureStorageHelper.FindValueForKey<string>(EncryptionKeyName);
                        _instance = string.IsNullOrEmpty(stored) ? CreateWithNewKey() : new EncryptionManager(Convert.FromBase64String(stored));
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Replaces the key with a new one, after the data encrypted with the old one was wiped.
        /// </summary>
        public static EncryptionManager NewInstance()
        {
            lock (_lock)
            {
                _instance = CreateWithNewKey();
                return _instance;
            }
        }

        private static EncryptionManager CreateWithNewKey()
        {
            var key = RandomNumberGenerator.GetBytes(32);
            SecureStorageHelper.Save(Convert.ToBase64String(key), EncryptionKeyName);
            return new EncryptionManager(key);
        }

        /// <summary>
        /// Null and empty text are kept as they are.
        /// </summary>
        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            using var aes = Aes.Create();
            aes.Key = _key;
            aes.GenerateIV();
            var plain = Encoding.UTF8.GetBytes(plainText);
            var cipher = aes.EncryptCbc(plain, aes.IV);
            var result = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Throws on text that was not made by Encrypt with this key.
        /// </summary>
        public string Decrypt(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
            {
                return encryptedText;
            }

            var data = Convert.FromBase64String(encryptedText);
            using var aes = Aes.Create();
            aes.Key = _key;
            var ivLength = aes.BlockSize / 8;
            if (data.Length <= ivLength)
            {
                throw new CryptographicException("Encrypted value is too short");
            }
            var iv = new byte[ivLength];
            Buffer.BlockCopy(data, 0, iv, 0, ivLength);
            var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), iv);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
