namespace SD.HelperClasses
{
    /// <summary>
    /// The values of Recipient.Role.
    /// </summary>
    public static class RecipientType
    {
        public const int APPROVER = 0;
        public const int SIGNER = 1;
    }
}
