/*
 * Compares two activations by their lines, limited to the line types that the subclass passes in.
 * The work is handed to LicenseListComparer and run in both directions, so zero means each
 * compared line on either side has an equal counterpart on the other.
 */
using System;
using System.Collections.Generic;

namespace Galtarix.Licensing
{
    internal class LicenseActivationComparer : IComparer<LicenseActivation>
    {
        private readonly IList<Type> comparedTypes;

        internal LicenseActivationComparer(IList<Type> types)
        {
            comparedTypes = types;
        }

        public int Compare(LicenseActivation x, LicenseActivation y)
        {
            // One pass only looks for lines of the first argument in the second. The reverse pass
            // finds lines that exist only in y.
            int ret = this.CompareOneWay(x, y);
            if (ret != 0)
            {
                return ret;
            }

            ret = this.CompareOneWay(y, x);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        private int CompareOneWay(LicenseActivation a, LicenseActivation b)
        {
            // A null first argument sorts before a non-null one, and two nulls are equal.
            if (a == null)
            {
                return b == null ? 0 : -1;
            }

            LicenseListComparer comparer = new LicenseListComparer(comparedTypes);
            return comparer.Compare(a.Lines, b.Lines);
        }
    }
}
