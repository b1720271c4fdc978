namespace ElveRex
{
    /// <summary>
    /// Represents document save confirmation value.
    /// </summary>
    public enum SaveConfirm
    {
        /// <summary>
        /// Zero, so an unset SaveConfirm reads as None.
        /// </summary>
        None = 0,
        Cancel = 1,
        NewVersion = 2,
        Overwrite = 3
    }
}
