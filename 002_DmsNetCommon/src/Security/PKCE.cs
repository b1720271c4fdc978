using System;
using System.Security.Cryptography;
using System.Text;

namespace DmsNetCommon.Security
{
    /// <summary>
    /// Class for creating PKCE values.
    /// </summary>
    public static class PKCE
    {
        /// <summary>
        /// Generate Code Challenge for PKCE.
        /// </summary>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <returns>The code challenge.</returns>
        private static string GenerateCodeChallenge(string codeVerifier)
        {
            var sha256 = SHA256.Create();
            // S256: SHA-256 of the verifier's UTF-8 bytes gives 32 bytes, which become 43
            // base64url characters.
            var codeChallengeBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(codeVerifier));

            var codeChallenge = ConvertToBase64Url(codeChallengeBytes);
            return codeChallenge;
        }

        /// <summary>
        /// Generates a random nonce.
        /// </summary>    
        /// <returns>The nonce in base64url format.</returns>
        private static string GenerateNonce()
        {
            const string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // 64 bytes, each drawn from the 62 alphanumerics. Base64url gives 86 characters,
            // within the 43–128 PKCE range.
            var buffer = new byte[64];
            var randomBytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < buffer.Length; ++i)
                {
                    random.GetBytes(randomBytes);
                    buffer[i] = (byte)allowedChars[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)allowedChars.Length)];
                }
            }
            return ConvertToBase64Url(buffer);
        }

        /// <summary>
        /// Converts the buffer to a base64url string.
        /// </summary>
        /// <param name="buffer">The buffer to convert.</param>
        /// <returns>The base64url string.</returns>
        private static string ConvertToBase64Url(byte[] buffer)
        {
            // Base64url: "+" becomes "-", "/" becomes "_", and "=" padding is dropped.
            var codeVerifier = Convert.ToBase64String(buffer);
            codeVerifier = codeVerifier.Replace('+', '-');
            codeVerifier = codeVerifier.Replace('/', '_');
            codeVerifier = codeVerifier.TrimEnd(new[] { '=' });
            return codeVerifier;
        }

        /// <summary>
        /// Gets the values for PKCE.
        /// </summary>
        /// <param name="sCodeVerifier">The code verifier.</param>
        /// <param name="sCodeChallenge">The code challenge.</param>
        /// <param name="sCodeChallengeMethod">The code challenge method.</param>
        public static void GetValuesForPKCE(ref string sCodeVerifier, ref string sCodeChallenge, ref string sCodeChallengeMethod)
        {
            // The method must stay "S256" to match how GenerateCodeChallenge derives the
            // challenge.
            sCodeChallengeMethod = "S256";
            sCodeVerifier = GenerateNonce();
            sCodeChallenge = GenerateCodeChallenge(sCodeVerifier);
        }

        /// <summary>
        /// Gets the value for the auth state.
        /// </summary>
        /// <param name="sAuthState">The auth state.</param>
        public static void GetValueForAuthState(ref string sAuthState)
        {
            // Same generator as the verifier, giving an 86-character random state value.
            sAuthState = GenerateNonce();
        }

    }
}
