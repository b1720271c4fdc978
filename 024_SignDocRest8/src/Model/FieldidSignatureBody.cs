using System;
using System.Linq;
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
    /// Request body carrying a signature image as raw bytes under the JSON name sigdata_bin. This
    /// is the only one of these bodies whose constructor accepts null.
    /// </summary>
    [DataContract]
    public class FieldidSignatureBody :  IEquatable<FieldidSignatureBody>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldidSignatureBody" /> class.
        /// Initializes a new instance of the <see cref="FieldidSignatureBody" />class.
        /// </summary>
        /// <param name="sigdataBin">the new signature image in PNG or JPG format.</param>
        public FieldidSignatureBody(byte[] sigdataBin = default(byte[]))
        {
            // Stored as passed; null is allowed. The array is held by reference, so later changes
            // by the caller show through.
            this.SigdataBin = sigdataBin;
        }
        
        /// <summary>
        /// the new signature image in PNG or JPG format
        /// </summary>
        /// <value>the new signature image in PNG or JPG format</value>
        [DataMember(Name="sigdata_bin", EmitDefaultValue=false)]
        public byte[] SigdataBin { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class FieldidSignatureBody {\n");
            // Appending the array writes its type name, not the image bytes.
            sb.Append("  SigdataBin: ").Append(SigdataBin).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // The image is written as a base64 string. A null image is left out, so the JSON is
            // then an empty object.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as FieldidSignatureBody);
        }

        /// <summary>
        /// Returns true if FieldidSignatureBody instances are equal
        /// </summary>
        /// <param name="input">Instance of FieldidSignatureBody to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(FieldidSignatureBody input)
        {
            if (input == null)
                return false;

            // Images match only when they are the same array reference or both are null.
            return 
                (
                    this.SigdataBin == input.SigdataBin ||
                    (this.SigdataBin != null &&
                    this.SigdataBin.Equals(input.SigdataBin))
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
                // A null image leaves the result at 41. Otherwise it is 41 * 59 plus the array's
                // per-instance hash.
                int hashCode = 41;
                if (this.SigdataBin != null)
                    hashCode = hashCode * 59 + this.SigdataBin.GetHashCode();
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
            // Always yields no results; the image format is not checked.
            yield break;
        }
    }
}
