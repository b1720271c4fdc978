/*
 * Signature field carrying four boolean flags alongside what Field provides.
 */
namespace SD.HelperClasses
{
    public class SignatureField : Field
    {
        public bool hw { get; set; }
        public bool ph { get; set; }
        public bool c2s { get; set; }
        public bool img { get; set; }
    }
}
