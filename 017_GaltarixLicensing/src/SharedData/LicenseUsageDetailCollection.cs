using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace Galtarix.Licensing.SharedData
{
    /// <summary>
    /// A collection of license usage details.
    /// </summary>
    [DataContract]
    internal class LicenseUsageDetailCollection : IEnumerable<LicenseUsageDetailData>, IComparable<LicenseUsageDetailCollection>
    {
        /// <summary>
        /// The line items that need to be added to the line item collection.
        /// </summary>
        [DataMember]
        private readonly List<LicenseUsageDetailData> _licenses = new List<LicenseUsageDetailData>(11);

        /// <summary>
        /// Gets an enumerator that will iterate through this collection.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator<LicenseUsageDetailData> GetEnumerator()
        {
            return _licenses.GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator that will iterate through this collection.
        /// </summary>
        /// <returns>An enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds details to the collection.
        /// </summary>
        /// <param name="data">The detail to add to the collection.</param>
        public void Add(LicenseUsageDetailData data)
        {
            // Re-sorting after every single add keeps the list ordered at all times, so
            // enumeration and CompareTo can walk both lists index by index without sorting first.
            _licenses.Add(data);
            _licenses.Sort();
        }

        /// <summary>
        /// Adds a collection of details to the collection.
        /// </summary>
        /// <param name="collection">Details to add to the collection.</param>
        public void AddRange(IEnumerable<LicenseUsageDetailData> collection)
        {
            // The range is appended first and then sorted once, which costs one sort instead of
            // one per item as repeated calls to Add would.
            _licenses.AddRange(collection);
            _licenses.Sort();
        }

        /// <summary>
        /// Gets the number of elements in this collection.
        /// </summary>
        public int Count
        {
            get { return _licenses.Count; }
        }

        /// <summary>
        /// Creates a shallow copy of this object.
        /// </summary>
        /// <returns>A shallow copy of this object.</returns>
        public LicenseUsageDetailCollection Clone()
        {
            // The new collection gets its own list but shares the same line objects; AddRange
            // sorts it again, giving the same order as this collection.
            LicenseUsageDetailCollection duplicate = new LicenseUsageDetailCollection();
            duplicate.AddRange(_licenses);
            return duplicate;
        }

        /// <summary>
        /// Compares this object to another object.
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        /// <returns>
        ///	Greater than zero if this object is greater than <paramref name="other" />.
        ///	Equal to zero if this object is equal to <paramref name="other" />.
        ///	Less than zero if this object is less than <paramref name="other" />.
        /// </returns>
        public int CompareTo(LicenseUsageDetailCollection other)
        {
            if (other == null)
            {
                return 1;
            }

            // Collections with fewer lines sort first, so per-line comparison only runs when both
            // counts match and both arrays have the same length.
            int comparison = Count.CompareTo(other.Count);
            if (comparison != 0)
            {
                return comparison;
            }

            // Copying into arrays keeps the pairwise loop over fixed snapshots of both lists; the
            // loop relies on both being in sorted order so that matching positions line up.
            LicenseUsageDetailData[] theseLines = _licenses.ToArray();
            LicenseUsageDetailData[] otherLines = other._licenses.ToArray();

            for (int i = 0; i < theseLines.Length; i++)
            {
                LicenseUsageDetailData thisLine = theseLines[i];
                LicenseUsageDetailData otherLine = otherLines[i];

                // The first unequal pair settles the order; two collections compare as zero only
                // when every pair compares as zero.
                comparison = thisLine.CompareTo(otherLine);
                if (comparison != 0)
                {
                    return comparison;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns a string representation of the collection.
        /// </summary>
        /// <returns>A string representation of the collection.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            // Each line is followed by a line break, so an empty collection returns an empty
            // string.
            foreach (LicenseUsageDetailData data in this)
            {
                builder.AppendLine(data.ToString());
            }

            return builder.ToString();
        }
    }
}
