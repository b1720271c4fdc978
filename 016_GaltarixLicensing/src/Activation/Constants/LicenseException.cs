using System;
using System.Globalization;
using System.Linq;

namespace Galtarix.Licensing.Activation.Constants
{
    /// <summary>
    /// A refused activation or licence line, with its error code and the values that go with it.
    /// </summary>
    internal class LicenseException : Exception
    {
        internal LicenseException(object source, SALicErrorCodes errorCode, params string[] arguments)
            : base(string.Join(" ", new[] { ᐁ(errorCode) }.Concat(arguments)))
        {
            ErrorCode = errorCode;
            Source = (source as Type ?? source?.GetType())?.Name;
        }

        public SALicErrorCodes ErrorCode { get; private set; }

        /// <summary>
        /// The product's text for a code is hidden and its table is in no file, so the code is
        /// passed on unread, as its number.
        /// </summary>
        internal static string ᐁ(SALicErrorCodes errorCode)
        {
            return ((int)errorCode).ToString(CultureInfo.InvariantCulture);
        }
    }
}
