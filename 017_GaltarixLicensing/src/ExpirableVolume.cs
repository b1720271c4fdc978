/*
 * Holds a fixed volume allowance with its current use and expiry date; LicenseInfo adds these into
 * its absolute volume totals.
 */
using ACLicInf;
using System;

namespace Galtarix.Licensing
{
	internal class ExpirableVolume : IExpirableVolume2
	{
		public long VolumeMax { get; private set; }

		public DateTime Expires { get; private set; }

		public long VolumeCurrent { get; private set; }

		internal ExpirableVolume(long volumeMax, long volumeCurrent, DateTime expires)
		{
			VolumeMax = volumeMax;
			VolumeCurrent = volumeCurrent;
			Expires = expires;
		}
	}
}
