/*
 * Compares line lists directly over six line types. Unlike FullLicenseComparer it leaves out
 * station and volume lines, so differences in those lines are ignored.
 */
using Galtarix.Licensing.Activation.LicenseTypes;
using System.Collections.Generic;

namespace Galtarix.Licensing
{
    internal class ShortLicenseListComparer : LicenseListComparer
    {
        internal ShortLicenseListComparer()
            : base(GetComparedTypes())
        {
        }

        private static IList<System.Type> GetComparedTypes()
        {
            return new List<System.Type>()
            {
                typeof(DateUnlock),
                typeof(EvaluationLicense),
                typeof(ExpirationLicense),
                typeof(LicenseHeader),
                typeof(SystemLicense),
                typeof(TemporaryLicense)
            };
        }
    }
}
