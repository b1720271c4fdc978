/*
 * Compares two line lists by pairing each line of a compared type with the first line of the same
 * type and license ID on the other side. The paired lines' text is compared ordinally. The first
 * difference decides the result, and lines of other types are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing
{
    internal class LicenseListComparer : IComparer<IEnumerable<LicenseType>>
    {
        private readonly IList<Type> comparedTypes;

        internal LicenseListComparer(IList<Type> types)
        {
            comparedTypes = types;
        }

        public int Compare(IEnumerable<LicenseType> x, IEnumerable<LicenseType> y)
        {
            // Both sequences are materialized once, so each pass can enumerate them again.
            var ax = x.ToList();
            var ay = y.ToList();
            int ret = this.CompareOneWay(ax, ay);
            if (ret != 0)
            {
                return ret;
            }

            // A line that exists only in y is found in this second pass, which also returns -1 for
            // it.
            ret = this.CompareOneWay(ay, ax);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        private int CompareOneWay(IEnumerable<LicenseType> a, IEnumerable<LicenseType> b)
        {
            if (a == null)
            {
                return b == null ? 0 : -1;
            }

            foreach (LicenseType l1 in a)
            {
                if (comparedTypes.Contains(l1.GetType()))
                {
                    // If b holds several lines with the same type and ID, only the first is used.
                    LicenseType l2 = this.FindMatchingLine(l1, b);
                    if (l2 == null)
                    {
                        return -1;
                    }

                    // Compares the lines' text ordinally and returns the sign of the first
                    // difference.
                    int i = string.CompareOrdinal(l1.GetLine(), l2.GetLine());
                    if (i != 0)
                    {
                        return i;
                    }
                }
            }

            return 0;
        }

        private LicenseType FindMatchingLine(LicenseType lineToFind, IEnumerable<LicenseType> ls)
        {
            return ls.Where(i => lineToFind.GetType() == i.GetType()).FirstOrDefault(i => lineToFind.LicenseID == i.LicenseID);
        }
    }
}
