/*
 * Text field with read-only, multiline and initial-text settings.
 */
namespace SD.HelperClasses
{
    public class Textbox : Field
    {
        public bool IsReadOnly { get; set; }
        public string InitialText { get; set; }
        public bool IsMultiline { get; set; }
    }
}
