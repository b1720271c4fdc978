/*
 * Holds a reserved feature count with its expiry date; LicenseInfo stores these as its
 * ReserveFeatures.
 */
using ACLicInf;
using System;

namespace Galtarix.Licensing
{
	internal class ReserveFeature : IReserveFeature
	{
		public DateTime Expires { get; private set; }

		public long FeatureCountCurrent { get; private set; }

		internal ReserveFeature(long featureCountCurrent, DateTime expires)
		{
			FeatureCountCurrent = featureCountCurrent;
			Expires = expires;
		}
	}
}
