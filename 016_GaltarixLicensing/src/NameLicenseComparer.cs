/*
 * Compares activations over LicenseName lines only, so activations whose names match for each
 * license ID compare equal even when their other lines differ.
 */
using Galtarix.Licensing.Activation.LicenseTypes;
using System.Collections.Generic;

namespace Galtarix.Licensing
{
    internal class NameLicenseComparer : LicenseActivationComparer
    {
        internal NameLicenseComparer()
            : base(GetComparedTypes())
        {
        }

        private static IList<System.Type> GetComparedTypes()
        {
            return new List<System.Type>()
            {
                typeof(LicenseName)
            };
        }
    }
}
