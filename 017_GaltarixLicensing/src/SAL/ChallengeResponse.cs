using System;
using System.Security.Cryptography;

namespace Galtarix.SAL.Common
{
    /// <summary>
    /// The licence server's answer to a client's challenge: a response bound to the challenge, the
    /// licence used and the amounts, so a client sees that this server granted that use.
    /// </summary>
    internal class ChallengeResponse
    {
        private readonly int challenge;

        public ChallengeResponse(int challenge)
        {
            this.challenge = challenge;
        }

        public int ServerResponse { get; private set; }

        public void UseLicense(int licenseId, long amount, long remaining)
        {
            byte[] data = new byte[24];
            BitConverter.GetBytes(challenge).CopyTo(data, 0);
            BitConverter.GetBytes(licenseId).CopyTo(data, 4);
            BitConverter.GetBytes(amount).CopyTo(data, 8);
            BitConverter.GetBytes(remaining).CopyTo(data, 16);
            using (SHA256 sha = SHA256.Create())
            {
                ServerResponse = BitConverter.ToInt32(sha.ComputeHash(data), 0);
            }
        }
    }
}
