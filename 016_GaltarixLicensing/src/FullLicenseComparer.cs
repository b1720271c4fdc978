/*
 * Compares activations over eight line types, including station and volume lines, which
 * ShortLicenseListComparer leaves out. It hands this list to the base class, and lines of any
 * other type are ignored.
 */
using Galtarix.Licensing.Activation.LicenseTypes;
using System.Collections.Generic;

namespace Galtarix.Licensing
{
    internal class FullLicenseComparer : LicenseActivationComparer
    {
        internal FullLicenseComparer()
            : base(GetComparedTypes())
        {
        }

        /// <summary>
        /// A new list is built for each comparer instance.
        /// </summary>
        private static IList<System.Type> GetComparedTypes()
        {
            return new List<System.Type>()
            {
                typeof(DateUnlock),
                typeof(EvaluationLicense),
                typeof(ExpirationLicense),
                typeof(LicenseHeader),
                typeof(StationLicense),
                typeof(SystemLicense),
                typeof(TemporaryLicense),
                typeof(VolumeLicense)
            };
        }
    }
}
