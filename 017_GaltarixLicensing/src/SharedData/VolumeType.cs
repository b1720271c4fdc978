/*
 * Kinds of license volume, each with a fixed integer value.
 */
namespace Galtarix.Licensing.SharedData {

	public enum VolumeType {
		Station			= 0,
		Absolute		= 1,
		Periodic		= 2,
		Expiring		= 3,
		StationReserve	= 4
	}
}
