/// This namespace contains the interface for all encryption and decryption

using System;

namespace UserSecret
{
    /// <summary>
    /// Each string or byte overload is meant to be paired with its matching Decrypt.
    /// </summary>
    public interface IEncrypt
    {
        // String encrypt
        string Encrypt(string message);
        string Decrypt(string message);

        // Byte[] encrypt
        byte[] Encrypt(byte[] messageBuffer);
        byte[] Decrypt(byte[] messageBuffer);
    }
}
