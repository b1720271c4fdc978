/*
 * Protects strings for the current Windows user with DPAPI, storing the result as Base64. Decode
 * reverses Encode step by step: Base64 to bytes, unprotect, then UTF-16 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SD
{
    public class SDUtils
    {
        public static string Encode(string text)
        {
            try
            {
                // Null or empty input returns an empty string, skipping DPAPI.
                if (string.IsNullOrEmpty(text))
                {
                    return "";
                }
                byte[] protectedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(text), null, DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(protectedData);
            }
            catch
            {

            }
            return null;
        }

        public static string Decode(string protectedText)
        {
            try
            {
                if (string.IsNullOrEmpty(protectedText))
                {
                    return "";
                }
                byte[] bytes = Convert.FromBase64String(protectedText);
                byte[] clearBytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(clearBytes);
            }
            catch
            {

            }
            // Any exception, such as invalid Base64 or another user's data, lands here as null.
            return null;
        }
    }
}
