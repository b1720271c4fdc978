using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
    
namespace SignDocRest8.Model
{
    /// <summary>
    /// Request body carrying a whole configuration file as raw bytes. The constructor rejects a
    /// null array, but an empty array passes.
    /// </summary>
    [DataContract]
    public class ConfigurationImportBody :  IEquatable<ConfigurationImportBody>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationImportBody" /> class.
        /// Initializes a new instance of the <see cref="ConfigurationImportBody" />class.
        /// </summary>
        /// <param name="file">The file content as whole, no multipart data..</param>
        public ConfigurationImportBody(byte[] file = default(byte[]))
        {
            // to ensure "file" is required (not null)
            if (file == null)
            {
                // Only the constructor enforces this. The public setter can still set null later,
                // and the member is then omitted from JSON because EmitDefaultValue is false.
                throw new InvalidDataException("file is a required property for ConfigurationImportBody and cannot be null");
            }
            else
            {
                this.File = file;
            }
        }
        
        /// <summary>
        /// The file content as whole, no multipart data.
        /// </summary>
        /// <value>The file content as whole, no multipart data.</value>
        [DataMember(Name="file", EmitDefaultValue=false)]
        public byte[] File { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ConfigurationImportBody {\n");
            // Appending the array writes its type name, not the file contents.
            sb.Append("  File: ").Append(File).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The file bytes are serialized as a base64 string under the name "file".
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ConfigurationImportBody);
        }

        /// <summary>
        /// Returns true if ConfigurationImportBody instances are equal
        /// </summary>
        /// <param name="input">Instance of ConfigurationImportBody to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ConfigurationImportBody input)
        {
            if (input == null)
                return false;

            // Two bodies match only when they hold the same array reference; identical bytes in
            // separate arrays compare unequal.
            return 
                (
                    this.File == input.File ||
                    (this.File != null &&
                    this.File.Equals(input.File))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // A null array leaves the result at 41. Otherwise it is 41 * 59 plus the array's
                // per-instance hash.
                int hashCode = 41;
                if (this.File != null)
                    hashCode = hashCode * 59 + this.File.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields no results; the file content is not examined.
            yield break;
        }
    }
}
