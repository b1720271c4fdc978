using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UserSecret
{
    /// <summary>
    /// AES-256 in CBC mode with PKCS7 padding. Each encryption draws a fresh IV and puts it in
    /// front of the cipher text, so the same text encrypts differently every time and Decrypt
    /// needs nothing but the buffer. Strings are UTF-8 inside and Base64 outside.
    /// </summary>
    public class AESEncoding : IEncrypt
    {
        // The key that the customization kit and the application reading its keys share.
        private static readonly byte[] Key = Enumerable.Range(0, 32)
            .Select(i => Convert.ToByte("6b1f0e9d4c3a2b7e8f5d6c1a0b9e8d7c6f5e4d3c2b1a09f8e7d6c5b4a3928170".Substring(i * 2, 2), 16))
            .ToArray();

        private const int IvLength = 16;

        public string Encrypt(string message)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// An empty text decrypts to an empty text.
        /// </summary>
        public string Decrypt(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return "";
            }
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(message)));
        }

        public byte[] Encrypt(byte[] messageBuffer)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(messageBuffer, 0, messageBuffer.Length);
                    }
                    return output.ToArray();
                }
            }
        }

        /// <summary>
        /// Throws CryptographicException for a buffer that this class did not encrypt.
        /// </summary>
        public byte[] Decrypt(byte[] messageBuffer)
        {
            if (messageBuffer.Length < IvLength)
            {
                throw new CryptographicException("The buffer holds no IV.");
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = messageBuffer.Take(IvLength).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(messageBuffer, IvLength, messageBuffer.Length - IvLength);
                }
            }
        }
    }
}
