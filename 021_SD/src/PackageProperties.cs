namespace SD
{
    /// <summary>
    /// The properties of a template package that a new package takes over.
    /// </summary>
    public class PackageProperties
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string EmailSubject { get; set; }
        public string EmailMessage { get; set; }
        public bool IsParallel { get; set; }
    }
}
