/*
 * Describes one recipient: name, email, integer role, and their signature, text and checkbox
 * fields.
 */
using System.Collections.Generic;

namespace SD.HelperClasses
{
    public class Recipient
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public int Role { get; set; }

        /// <summary>
        /// All three lists stay null until assigned.
        /// </summary>
        public List<SignatureField> SignatureFields { get; set; }
        public List<Textbox> Textboxes { get; set; }
        public List<Checkbox> Checkboxes { get; set; }
    }
}
