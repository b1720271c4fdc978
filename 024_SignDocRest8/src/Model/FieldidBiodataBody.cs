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
    /// Request body carrying a private key as raw bytes under the JSON name privkey. The
    /// constructor requires a non-null array, but an empty array passes.
    /// </summary>
    [DataContract]
    public class FieldidBiodataBody :  IEquatable<FieldidBiodataBody>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldidBiodataBody" /> class.
        /// Initializes a new instance of the <see cref="FieldidBiodataBody" />class.
        /// </summary>
        /// <param name="privkey">RSA private key in PEM format.</param>
        public FieldidBiodataBody(byte[] privkey = default(byte[]))
        {
            // to ensure "privkey" is required (not null)
            if (privkey == null)
            {
                // Only the constructor enforces this. The public setter still accepts null
                // afterwards, and the member is then omitted from JSON.
                throw new InvalidDataException("privkey is a required property for FieldidBiodataBody and cannot be null");
            }
            else
            {
                this.Privkey = privkey;
            }
        }
        
        /// <summary>
        /// RSA private key in PEM format
        /// </summary>
        /// <value>RSA private key in PEM format</value>
        [DataMember(Name="privkey", EmitDefaultValue=false)]
        public byte[] Privkey { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FieldidBiodataBody {\n");
            // Appending the array writes only its type name, so the key bytes do not appear in
            // this text.
            sb.Append("  Privkey: ").Append(Privkey).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Unlike ToString, this writes the key bytes in full as a base64 string under privkey.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as FieldidBiodataBody);
        }

        /// <summary>
        /// Returns true if FieldidBiodataBody instances are equal
        /// </summary>
        /// <param name="input">Instance of FieldidBiodataBody to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(FieldidBiodataBody input)
        {
            if (input == null)
                return false;

            // Keys match only when they are the same array reference; identical bytes in separate
            // arrays compare unequal.
            return 
                (
                    this.Privkey == input.Privkey ||
                    (this.Privkey != null &&
                    this.Privkey.Equals(input.Privkey))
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
                // A null key leaves the result at 41. Otherwise it is 41 * 59 plus the array's
                // per-instance hash.
                int hashCode = 41;
                if (this.Privkey != null)
                    hashCode = hashCode * 59 + this.Privkey.GetHashCode();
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
            // Always yields no results; the key format is not checked here.
            yield break;
        }
    }
}
