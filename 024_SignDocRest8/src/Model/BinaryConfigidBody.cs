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
    /// Request body carrying binary configuration data under the JSON name confdata_bin. The
    /// constructor demands a non-null array, but an empty array passes.
    /// </summary>
    [DataContract]
    public class BinaryConfigidBody :  IEquatable<BinaryConfigidBody>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryConfigidBody" /> class.
        /// Initializes a new instance of the <see cref="BinaryConfigidBody" />class.
        /// </summary>
        /// <param name="confdataBin">public key entries in PEM format .</param>
        public BinaryConfigidBody(byte[] confdataBin = default(byte[]))
        {
            // to ensure "confdataBin" is required (not null)
            if (confdataBin == null)
            {
                // Only the constructor enforces this. The public setter still accepts null
                // afterwards, and ToJson then leaves the member out because EmitDefaultValue is
                // false.
                throw new InvalidDataException("confdataBin is a required property for BinaryConfigidBody and cannot be null");
            }
            else
            {
                this.ConfdataBin = confdataBin;
            }
        }
        
        /// <summary>
        /// public key entries in PEM format 
        /// </summary>
        /// <value>public key entries in PEM format </value>
        [DataMember(Name="confdata_bin", EmitDefaultValue=false)]
        public byte[] ConfdataBin { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BinaryConfigidBody {\n");
            // Appending the array writes its type name, not its bytes.
            sb.Append("  ConfdataBin: ").Append(ConfdataBin).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The array is serialized as a base64 string under confdata_bin.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as BinaryConfigidBody);
        }

        /// <summary>
        /// Returns true if BinaryConfigidBody instances are equal
        /// </summary>
        /// <param name="input">Instance of BinaryConfigidBody to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BinaryConfigidBody input)
        {
            if (input == null)
                return false;

            // Arrays match only when they are the same reference, so equal contents in separate
            // arrays compare unequal.
            return 
                (
                    this.ConfdataBin == input.ConfdataBin ||
                    (this.ConfdataBin != null &&
                    this.ConfdataBin.Equals(input.ConfdataBin))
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
                // With a null array the result stays 41. Otherwise it is 41 * 59 plus the array's
                // per-instance hash.
                int hashCode = 41;
                if (this.ConfdataBin != null)
                    hashCode = hashCode * 59 + this.ConfdataBin.GetHashCode();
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
            // Always yields no results; the bytes are not inspected.
            yield break;
        }
    }
}
