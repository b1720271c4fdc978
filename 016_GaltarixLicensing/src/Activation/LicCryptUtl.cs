using System;
using System.Security.Cryptography;
using System.Text;

namespace Galtarix.Licensing.Activation
{
    /// <summary>
    /// Signature check of activation codes and the parts of a serial number.
    /// </summary>
    internal static class LicCryptUtl
    {
        /// <summary>
        /// The product's public signing key (RSA, XML form). It is in no file of this code base and
        /// none is made, so no signature verifies.
        /// </summary>
        private static readonly string SigningKeyXml = null;

        /// <summary>
        /// Verifies the Base64 RSA/SHA-256 signature over the signed text followed by the random
        /// number; refuses when the key is missing or the signature is not Base64.
        /// </summary>
        public static bool VerifySignature(string signedText, string signature, int randomNumber)
        {
            if (string.IsNullOrEmpty(SigningKeyXml) || string.IsNullOrEmpty(signature))
            {
                return false;
            }

            byte[] signatureBytes;
            try
            {
                signatureBytes = Convert.FromBase64String(signature);
            }
            catch (FormatException)
            {
                return false;
            }

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(SigningKeyXml);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(signedText + randomNumber), CryptoConfig.MapNameToOID("SHA256"), signatureBytes);
            }
        }

        /// <summary>
        /// The product code is the part of the serial number before its first '-', e.g. "TAP" for
        /// "TAP-100234"; a serial number without one is all product code.
        /// </summary>
        public static string GetProductCode(string serialNumber)
        {
            if (serialNumber == null)
            {
                return null;
            }

            int dash = serialNumber.IndexOf('-');
            return dash < 0 ? serialNumber : serialNumber.Substring(0, dash);
        }
    }
}
