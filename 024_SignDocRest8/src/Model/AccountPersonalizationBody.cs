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
    /// Request body for account branding. No constructor argument is checked, so any combination of
    /// members can be built, including none. Only members marked DataMember take part in
    /// serialization, under the names given there.
    /// </summary>
    [DataContract]
    public class AccountPersonalizationBody :  IEquatable<AccountPersonalizationBody>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountPersonalizationBody" /> class.
        /// Initializes a new instance of the <see cref="AccountPersonalizationBody" />class.
        /// </summary>
        /// <param name="accountid">Account id of the account to be configured..</param>
        /// <param name="headerLogo">Raw bytes of a image file containing the new header logo file..</param>
        /// <param name="loginLogo">Raw bytes of a image file containing the new login logo file..</param>
        /// <param name="headingsTitleForeground">HTML RGB hex value for the new title link color..</param>
        /// <param name="headerBackground">HTML RGB hex value for the new header background color..</param>
        /// <param name="headerForeground">HTML RGB hex value for the new header foreground color..</param>
        /// <param name="footerBackground">HTML RGB hex value for the new footer background color..</param>
        /// <param name="footerForeground">HTML RGB hex value for the new footer foreground color..</param>
        /// <param name="footerLinks">A list with URLs in the form &#x27;title|URL; title|URL; title|URL&#x27;..</param>
        public AccountPersonalizationBody(string accountid = default(string), byte[] headerLogo = default(byte[]), byte[] loginLogo = default(byte[]), string headingsTitleForeground = default(string), string headerBackground = default(string), string headerForeground = default(string), string footerBackground = default(string), string footerForeground = default(string), List<string> footerLinks = default(List<string>))
        {
            // Values are stored as passed. The arrays and the list are held by reference, so
            // changes the caller makes to them later show through in this body.
            this.Accountid = accountid;
            this.HeaderLogo = headerLogo;
            this.LoginLogo = loginLogo;
            this.HeadingsTitleForeground = headingsTitleForeground;
            this.HeaderBackground = headerBackground;
            this.HeaderForeground = headerForeground;
            this.FooterBackground = footerBackground;
            this.FooterForeground = footerForeground;
            this.FooterLinks = footerLinks;
        }
        
        /// <summary>
        /// Account id of the account to be configured.
        /// </summary>
        /// <value>Account id of the account to be configured.</value>
        [DataMember(Name="accountid", EmitDefaultValue=false)]
        public string Accountid { get; set; }

        /// <summary>
        /// Raw bytes of a image file containing the new header logo file.
        /// </summary>
        /// <value>Raw bytes of a image file containing the new header logo file.</value>
        [DataMember(Name="headerLogo", EmitDefaultValue=false)]
        public byte[] HeaderLogo { get; set; }

        /// <summary>
        /// Raw bytes of a image file containing the new login logo file.
        /// </summary>
        /// <value>Raw bytes of a image file containing the new login logo file.</value>
        [DataMember(Name="loginLogo", EmitDefaultValue=false)]
        public byte[] LoginLogo { get; set; }

        /// <summary>
        /// HTML RGB hex value for the new title link color.
        /// </summary>
        /// <value>HTML RGB hex value for the new title link color.</value>
        [DataMember(Name="headingsTitleForeground", EmitDefaultValue=false)]
        public string HeadingsTitleForeground { get; set; }

        /// <summary>
        /// HTML RGB hex value for the new header background color.
        /// </summary>
        /// <value>HTML RGB hex value for the new header background color.</value>
        [DataMember(Name="headerBackground", EmitDefaultValue=false)]
        public string HeaderBackground { get; set; }

        /// <summary>
        /// HTML RGB hex value for the new header foreground color.
        /// </summary>
        /// <value>HTML RGB hex value for the new header foreground color.</value>
        [DataMember(Name="headerForeground", EmitDefaultValue=false)]
        public string HeaderForeground { get; set; }

        /// <summary>
        /// HTML RGB hex value for the new footer background color.
        /// </summary>
        /// <value>HTML RGB hex value for the new footer background color.</value>
        [DataMember(Name="footerBackground", EmitDefaultValue=false)]
        public string FooterBackground { get; set; }

        /// <summary>
        /// HTML RGB hex value for the new footer foreground color.
        /// </summary>
        /// <value>HTML RGB hex value for the new footer foreground color.</value>
        [DataMember(Name="footerForeground", EmitDefaultValue=false)]
        public string FooterForeground { get; set; }

        /// <summary>
        /// A list with URLs in the form &#x27;title|URL; title|URL; title|URL&#x27;.
        /// </summary>
        /// <value>A list with URLs in the form &#x27;title|URL; title|URL; title|URL&#x27;.</value>
        [DataMember(Name="footerLinks", EmitDefaultValue=false)]
        public List<string> FooterLinks { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AccountPersonalizationBody {\n");
            sb.Append("  Accountid: ").Append(Accountid).Append("\n");
            // StringBuilder.Append(object) writes a byte array's type name ("System.Byte[]")
            // rather than its bytes, and the list likewise shows as its type name. A null member
            // leaves the value after the label empty.
            sb.Append("  HeaderLogo: ").Append(HeaderLogo).Append("\n");
            sb.Append("  LoginLogo: ").Append(LoginLogo).Append("\n");
            sb.Append("  HeadingsTitleForeground: ").Append(HeadingsTitleForeground).Append("\n");
            sb.Append("  HeaderBackground: ").Append(HeaderBackground).Append("\n");
            sb.Append("  HeaderForeground: ").Append(HeaderForeground).Append("\n");
            sb.Append("  FooterBackground: ").Append(FooterBackground).Append("\n");
            sb.Append("  FooterForeground: ").Append(FooterForeground).Append("\n");
            sb.Append("  FooterLinks: ").Append(FooterLinks).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Newtonsoft honours the DataMember names and EmitDefaultValue=false, so null members
            // are left out of the JSON. Byte arrays are written as base64 strings.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null, or an object that is not an AccountPersonalizationBody, becomes null here
            // and so compares unequal.
            return this.Equals(input as AccountPersonalizationBody);
        }

        /// <summary>
        /// Returns true if AccountPersonalizationBody instances are equal
        /// </summary>
        /// <param name="input">Instance of AccountPersonalizationBody to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AccountPersonalizationBody input)
        {
            // A null argument is never equal, even to a body whose members are all null.
            if (input == null)
                return false;

            // A member matches when both sides are null or the same reference, or when this side's
            // Equals agrees. Strings compare ordinally and case-sensitively, so "#FFFFFF" and
            // "#ffffff" differ. byte[].Equals is reference equality, so two logos with identical
            // bytes in separate arrays do not match. FooterLinks instead compares element by
            // element and in order, and a null list never equals an empty one.
            return 
                (
                    this.Accountid == input.Accountid ||
                    (this.Accountid != null &&
                    this.Accountid.Equals(input.Accountid))
                ) && 
                (
                    this.HeaderLogo == input.HeaderLogo ||
                    (this.HeaderLogo != null &&
                    this.HeaderLogo.Equals(input.HeaderLogo))
                ) && 
                (
                    this.LoginLogo == input.LoginLogo ||
                    (this.LoginLogo != null &&
                    this.LoginLogo.Equals(input.LoginLogo))
                ) && 
                (
                    this.HeadingsTitleForeground == input.HeadingsTitleForeground ||
                    (this.HeadingsTitleForeground != null &&
                    this.HeadingsTitleForeground.Equals(input.HeadingsTitleForeground))
                ) && 
                (
                    this.HeaderBackground == input.HeaderBackground ||
                    (this.HeaderBackground != null &&
                    this.HeaderBackground.Equals(input.HeaderBackground))
                ) && 
                (
                    this.HeaderForeground == input.HeaderForeground ||
                    (this.HeaderForeground != null &&
                    this.HeaderForeground.Equals(input.HeaderForeground))
                ) && 
                (
                    this.FooterBackground == input.FooterBackground ||
                    (this.FooterBackground != null &&
                    this.FooterBackground.Equals(input.FooterBackground))
                ) && 
                (
                    this.FooterForeground == input.FooterForeground ||
                    (this.FooterForeground != null &&
                    this.FooterForeground.Equals(input.FooterForeground))
                ) && 
                (
                    this.FooterLinks == input.FooterLinks ||
                    this.FooterLinks != null &&
                    input.FooterLinks != null &&
                    this.FooterLinks.SequenceEqual(input.FooterLinks)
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
                // Seed 41; each non-null member folds in as hash = hash * 59 + member hash. With
                // only Accountid set and its hash 7, the result is 41 * 59 + 7 = 2426. Null
                // members are skipped rather than counted as zero, so a member's position in the
                // chain depends on which earlier members are set.
                int hashCode = 41;
                if (this.Accountid != null)
                    hashCode = hashCode * 59 + this.Accountid.GetHashCode();
                // Array hash codes are per instance, which matches the reference comparison Equals
                // uses for the logos.
                if (this.HeaderLogo != null)
                    hashCode = hashCode * 59 + this.HeaderLogo.GetHashCode();
                if (this.LoginLogo != null)
                    hashCode = hashCode * 59 + this.LoginLogo.GetHashCode();
                if (this.HeadingsTitleForeground != null)
                    hashCode = hashCode * 59 + this.HeadingsTitleForeground.GetHashCode();
                if (this.HeaderBackground != null)
                    hashCode = hashCode * 59 + this.HeaderBackground.GetHashCode();
                if (this.HeaderForeground != null)
                    hashCode = hashCode * 59 + this.HeaderForeground.GetHashCode();
                if (this.FooterBackground != null)
                    hashCode = hashCode * 59 + this.FooterBackground.GetHashCode();
                if (this.FooterForeground != null)
                    hashCode = hashCode * 59 + this.FooterForeground.GetHashCode();
                if (this.FooterLinks != null)
                    hashCode = hashCode * 59 + this.FooterLinks.GetHashCode();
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
            // Always yields no results. Colour strings, logo contents and footer links are not
            // checked here.
            yield break;
        }
    }
}
