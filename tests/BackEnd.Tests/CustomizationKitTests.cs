using System;
using System.Security.Cryptography;
using UserSecret;
using Xunit;

namespace BackEnd.Tests
{
    public class CustomizationKitTests
    {
        [Fact]
        public void OpenAIKeyEncryptsToFreshBase64AndDecryptsBack()
        {
            IEncrypt aes = new AESEncoding();
            string key = "sk-test-Ключ-é";

            string first = aes.Encrypt(key);
            string second = aes.Encrypt(key);

            Assert.NotEqual(first, second);
            Assert.Equal(key, aes.Decrypt(first));
            Assert.Equal(key, aes.Decrypt(second));
            Assert.Equal("", aes.Decrypt(""));
            Assert.NotEmpty(Convert.FromBase64String(first));
        }

        [Fact]
        public void AesRejectsBuffersItDidNotWrite()
        {
            IEncrypt aes = new AESEncoding();
            byte[] cipher = aes.Encrypt(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, aes.Decrypt(cipher));

            cipher[cipher.Length - 1] ^= 0xff;
            Assert.ThrowsAny<CryptographicException>(() => aes.Decrypt(cipher));
            Assert.ThrowsAny<CryptographicException>(() => aes.Decrypt(new byte[4]));
        }
    }
}
