/*
 * Checkbox field with flags for being read-only and checked by default.
 */
namespace SD.HelperClasses
{
    public class Checkbox : Field
    {
        public bool IsReadOnly { get; set; }
        public bool CheckByDefault { get; set; }
    }
}
