namespace Galtarix.Licensing.Activation.Constants
{
    /// <summary>
    /// Why an activation code or a licence line is refused.
    /// </summary>
    internal enum SALicErrorCodes
    {
        BadDate,
        BadLine,
        BadSignature,
        NoHeader,
        AdditiveActivationNotSupported,
        AlreadyActivated,
        NoEvalTemp,
        NoFeatures,
        ExpireSoon,
        Expired,
        NotLicensed
    }

    /// <summary>
    /// Licence IDs that the activation checks name.
    /// </summary>
    internal static class SALicenseIds
    {
        /// <summary>
        /// The feature that every activation code must hold.
        /// </summary>
        public const int SoftwareBasedLicensing = 515;
    }
}
