namespace SD.HelperClasses
{
    /// <summary>
    /// A field of a template recipient: its label, whether it must be filled, and where it
    /// stands (page and rectangle).
    /// </summary>
    public class Field
    {
        public string Label { get; set; }
        public bool Required { get; set; }
        public int PageNum { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
}
