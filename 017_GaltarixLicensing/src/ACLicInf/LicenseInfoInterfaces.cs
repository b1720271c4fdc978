using System;

namespace ACLicInf
{
    /// <summary>
    /// One licence entry as reported to callers: its limits, its current usage and its kind.
    /// </summary>
    internal interface ILicenseInfo2
    {
        long AbsoluteVolumeMax { get; }
        long AbsoluteVolumeCurrent { get; }
        bool IsVolumeLicense();
        bool IsFeatureLicense();
        bool IsSystemLicense();
        long GetAvailableVolume();
    }

    /// <summary>
    /// A volume grant valid until Expires.
    /// </summary>
    internal interface IExpirableVolume2
    {
        long VolumeMax { get; }
        long VolumeCurrent { get; }
        DateTime Expires { get; }
    }

    /// <summary>
    /// A feature count held in reserve until Expires.
    /// </summary>
    internal interface IReserveFeature
    {
        long FeatureCountCurrent { get; }
        DateTime Expires { get; }
    }
}
