using System;
using System.Text;
using System.Security.Cryptography;

namespace DmsNetCommon.Security
{
    /// <summary>
    /// Helper class for protection and unprotection of a data string by user's data protection scope
    /// </summary>
    public static class DataProtection
    {
        // Application-specific entropy; set the deployment's value here.
        private static byte[] s_additionalEntropy = { 0, 0, 0, 0, 0 };

        /// <summary>
        /// Protect the data to be stored in registry.
        /// </summary>
        /// <param name="data">The data to ble protected.</param>
        /// <returns>The protected data.</returns>
        public static string Protect(string data)
        {
            // Empty input and any failure both return null, so callers cannot tell them apart.
            if (string.IsNullOrEmpty(data))
                return null;

            try
            {
                // UTF-16 bytes, which Unprotect decodes the same way.
                byte[] encryptedData = Encoding.Unicode.GetBytes(data);
                // CurrentUser scope means only the same Windows user can unprotect the data. The
                // entropy must be identical on both sides.
                byte[] protectedData = ProtectedData.Protect(encryptedData, s_additionalEntropy, DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(protectedData);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unprotect the stored data.
        /// </summary>
        /// <param name="data">The data to be unprotected.</param>
        /// <returns>The unprotected data.</returns>
        public static string Unprotect(string data)
        {
            if (string.IsNullOrEmpty(data))
                return null;

            try
            {
                // Invalid Base64, another user, or a different entropy all end in the catch and
                // return null.
                byte[] encryptedData = Convert.FromBase64String(data);
                
                byte[] unprotectedData = ProtectedData.Unprotect(encryptedData, s_additionalEntropy, DataProtectionScope.CurrentUser);
                char[] chars = Encoding.Unicode.GetChars(unprotectedData);
                string decryptedData = new string(chars);
                return decryptedData;
            }
            catch
            {
                return null;
            }
        }
    }
}
