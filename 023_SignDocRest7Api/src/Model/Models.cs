/*
 * Data classes that ApiClient turns into and out of JSON with Json.NET for the API classes.
 * RestSigningPackageInput, with its documents, signers and fields, goes out as the body of
 * createPackage. RestID, RestSigningPackageOutput, RestDocumentOutput, RestAuthentication,
 * RestUserOutput and RestModulesVersion come back from the create, package, document, sign-in,
 * user and version calls. For the classes marked DataContract, Json.NET reads and writes only the
 * DataMember properties, under the Name given there, and EmitDefaultValue = false leaves null
 * members out of the JSON, so an unset property is absent rather than sent as null. Input and
 * output kinds mirror each other, but their enums are separate types, and the three field kinds
 * share RestFieldBase.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// The models of the REST API v7 that the code names, with the members that it uses. The JSON
// names are the camel-case property names; enums travel as their names.
namespace SignDocRest7.Model
{
    /// <summary>
    /// Filled by SystemApi.GetModulesVersionUsingGET1; JSON members without a DataMember here are
    /// dropped on reading.
    /// </summary>
    [DataContract]
    public class RestModulesVersion
    {
        [DataMember(Name = "signdocStandard", EmitDefaultValue = false)]
        public string SigndocStandard { get; set; }
    }

    /// <summary>
    /// Body of the token call in UsersApi; the token itself is read from the X-AUTH-TOKEN header of
    /// the ApiResponse, so this class holds the expiry only.
    /// </summary>
    [DataContract]
    public class RestAuthentication
    {
        /// <summary>
        /// Expiry of the token, in seconds since 1970.
        /// </summary>
        [DataMember(Name = "exp", EmitDefaultValue = false)]
        public long? Exp { get; set; }
    }

    /// <summary>
    /// Answer of UsersApi.GetCurrentUserUsingGET1, reduced to the user's name.
    /// </summary>
    [DataContract]
    public class RestUserOutput
    {
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
    }

    [DataContract]
    public class RestMsg
    {
        /// <summary>
        /// With StringEnumConverter on the type, a value travels as its name, for example WARNING
        /// as "WARNING", never as 2, and a name not listed here makes deserialization throw. The
        /// numbers start at 1, so an absent type shows as a null Type rather than as 0.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ERROR = 1, WARNING = 2, INFO = 3, UNKNOWN = 4 }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public int? Code { get; set; }

        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    /// <summary>
    /// _List maps to the JSON key "list" and stays null when the JSON has no such member, so check
    /// it before iterating.
    /// </summary>
    [DataContract]
    public class RestMsgList
    {
        [DataMember(Name = "list", EmitDefaultValue = false)]
        public List<RestMsg> _List { get; set; }
    }

    /// <summary>
    /// The answer to a create: the new id and the server's messages.
    /// </summary>
    [DataContract]
    public class RestID
    {
        /// <summary>
        /// Json.NET builds a RestID through this one constructor, matching the JSON members id and
        /// messages to its parameters by name. After a create, Id holds the new package's id and
        /// Messages whatever the server reported; either can be null.
        /// </summary>
        public RestID(string id = default(string), RestMsgList messages = default(RestMsgList))
        {
            this.Id = id;
            this.Messages = messages;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "messages", EmitDefaultValue = false)]
        public RestMsgList Messages { get; set; }
    }

    /// <summary>
    /// Where a field stands: a page (1-based, -1 the last) and its rectangle in PDF points.
    /// </summary>
    [DataContract]
    public class RestWidget
    {
        /// <summary>
        /// Parameters come in alphabetical order (bottom, left, pageNumber, right, top), not in
        /// Field's left/top/right/bottom order. A positional call such as new RestWidget(10, 20, 1,
        /// 30, 40) sets Bottom 10, Left 20, PageNumber 1, Right 30 and Top 40; naming the arguments
        /// avoids a swap.
        /// </summary>
        public RestWidget(double? bottom = default(double?), double? left = default(double?), int? pageNumber = default(int?), double? right = default(double?), double? top = default(double?))
        {
            this.Bottom = bottom;
            this.Left = left;
            this.PageNumber = pageNumber;
            this.Right = right;
            this.Top = top;
        }

        [DataMember(Name = "bottom", EmitDefaultValue = false)]
        public double? Bottom { get; set; }

        [DataMember(Name = "left", EmitDefaultValue = false)]
        public double? Left { get; set; }

        [DataMember(Name = "pageNumber", EmitDefaultValue = false)]
        public int? PageNumber { get; set; }

        [DataMember(Name = "right", EmitDefaultValue = false)]
        public double? Right { get; set; }

        [DataMember(Name = "top", EmitDefaultValue = false)]
        public double? Top { get; set; }
    }

    /// <summary>
    /// What all field kinds hold, in and out.
    /// </summary>
    [DataContract]
    public abstract class RestFieldBase
    {
        [DataMember(Name = "alternateName", EmitDefaultValue = false)]
        public string AlternateName { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so an absent value is distinct from false: with EmitDefaultValue = false only
        /// null is left out, and false is still sent.
        /// </summary>
        [DataMember(Name = "required", EmitDefaultValue = false)]
        public bool? Required { get; set; }

        [DataMember(Name = "signerId", EmitDefaultValue = false)]
        public string SignerId { get; set; }

        /// <summary>
        /// A list, so one field can stand at several places, each with its own page and rectangle.
        /// </summary>
        [DataMember(Name = "widgets", EmitDefaultValue = false)]
        public List<RestWidget> Widgets { get; set; }

        /// <summary>
        /// Input kinds pass their optional arguments through here; output kinds start with every
        /// member null and leave the rest to Json.NET.
        /// </summary>
        protected RestFieldBase(string alternateName, string id, bool? required, string signerId, List<RestWidget> widgets)
        {
            this.AlternateName = alternateName;
            this.Id = id;
            this.Required = required;
            this.SignerId = signerId;
            this.Widgets = widgets;
        }
    }

    [DataContract]
    public class RestSignatureFieldInput : RestFieldBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SigningModeOptionsEnum { HANDWRITE_PEN = 1, PHONE_SIGN = 2, CLICK_TO_SIGN = 3, IMAGE = 4 }

        public RestSignatureFieldInput(string alternateName = default(string), string id = default(string), bool? required = default(bool?), string signerId = default(string), List<RestWidget> widgets = default(List<RestWidget>))
            : base(alternateName, id, required, signerId, widgets) { }

        /// <summary>
        /// Not set by the constructor, so assign it afterwards. The list travels as names, for
        /// example ["HANDWRITE_PEN","CLICK_TO_SIGN"], and null leaves the member out of the JSON.
        /// </summary>
        [DataMember(Name = "signingModeOptions", EmitDefaultValue = false)]
        public List<SigningModeOptionsEnum> SigningModeOptions { get; set; }
    }

    [DataContract]
    public class RestSignatureFieldOutput : RestFieldBase
    {
        /// <summary>
        /// A separate type from the input field's enum, but with the same names and numbers, so an
        /// output option converts to an input one by cast,
        /// (RestSignatureFieldInput.SigningModeOptionsEnum)o, or by name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SigningModeOptionsEnum { HANDWRITE_PEN = 1, PHONE_SIGN = 2, CLICK_TO_SIGN = 3, IMAGE = 4 }

        /// <summary>
        /// Json.NET creates the object through this parameterless constructor and then sets the
        /// DataMember properties from the JSON.
        /// </summary>
        public RestSignatureFieldOutput() : base(null, null, null, null, null) { }

        [DataMember(Name = "signingModeOptions", EmitDefaultValue = false)]
        public List<SigningModeOptionsEnum> SigningModeOptions { get; set; }
    }

    [DataContract]
    public class RestTextFieldInput : RestFieldBase
    {
        public RestTextFieldInput(string alternateName = default(string), string id = default(string), bool? required = default(bool?), string signerId = default(string), List<RestWidget> widgets = default(List<RestWidget>))
            : base(alternateName, id, required, signerId, widgets) { }

        [DataMember(Name = "multiLine", EmitDefaultValue = false)]
        public bool? MultiLine { get; set; }

        /// <summary>
        /// Maps to the JSON member "readOnly" whatever the property is called.
        /// </summary>
        [DataMember(Name = "readOnly", EmitDefaultValue = false)]
        public bool? _ReadOnly { get; set; }

        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }
    }

    /// <summary>
    /// Adds nothing to the input kind, so a text field read with a document is itself a
    /// RestTextFieldInput and fits an input document's TextFields list as it is. Its implicit
    /// constructor leaves every member null.
    /// </summary>
    [DataContract]
    public class RestTextFieldOutput : RestTextFieldInput
    {
    }

    [DataContract]
    public class RestCheckboxFieldInput : RestFieldBase
    {
        public RestCheckboxFieldInput(string alternateName = default(string), string id = default(string), bool? required = default(bool?), string signerId = default(string), List<RestWidget> widgets = default(List<RestWidget>))
            : base(alternateName, id, required, signerId, widgets) { }

        [DataMember(Name = "readOnly", EmitDefaultValue = false)]
        public bool? _ReadOnly { get; set; }

        /// <summary>
        /// Maps to JSON "checked"; a null value is left out, so an unset box is sent without the
        /// member rather than as false.
        /// </summary>
        [DataMember(Name = "checked", EmitDefaultValue = false)]
        public bool? _Checked { get; set; }
    }

    /// <summary>
    /// As with text fields, a checkbox read from a document is a RestCheckboxFieldInput and can go
    /// straight into an input document's CheckboxFields.
    /// </summary>
    [DataContract]
    public class RestCheckboxFieldOutput : RestCheckboxFieldInput
    {
    }

    [DataContract]
    public class RestDocumentInput
    {
        /// <summary>
        /// PDF is the only format, sent as "PDF".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum FormatEnum { PDF = 1 }

        /// <summary>
        /// The constructor takes no fields. Set SignatureFields, TextFields and CheckboxFields
        /// afterwards; any left null are omitted from the JSON.
        /// </summary>
        public RestDocumentInput(string id = default(string), string content = default(string), FormatEnum? format = default(FormatEnum?), string name = default(string), string alternateName = default(string), string documentSource = default(string))
        {
            this.Id = id;
            this.Content = content;
            this.Format = format;
            this.Name = name;
            this.AlternateName = alternateName;
            this.DocumentSource = documentSource;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        /// <summary>
        /// The file, base64.
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public string Content { get; set; }

        [DataMember(Name = "format", EmitDefaultValue = false)]
        public FormatEnum? Format { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "alternateName", EmitDefaultValue = false)]
        public string AlternateName { get; set; }

        /// <summary>
        /// DOCUMENT_REPLACEMENT: this document replaces the template's document of the same id.
        /// </summary>
        [DataMember(Name = "documentSource", EmitDefaultValue = false)]
        public string DocumentSource { get; set; }

        [DataMember(Name = "signatureFields", EmitDefaultValue = false)]
        public List<RestSignatureFieldInput> SignatureFields { get; set; }

        [DataMember(Name = "textFields", EmitDefaultValue = false)]
        public List<RestTextFieldInput> TextFields { get; set; }

        [DataMember(Name = "checkboxFields", EmitDefaultValue = false)]
        public List<RestCheckboxFieldInput> CheckboxFields { get; set; }
    }

    /// <summary>
    /// Answer of DocumentsApi.GetDocumentFromSigningPackageUsingGET1; Content holds base64 unless
    /// skipContent was asked for.
    /// </summary>
    [DataContract]
    public class RestDocumentOutput
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "content", EmitDefaultValue = false)]
        public string Content { get; set; }

        [DataMember(Name = "signatureFields", EmitDefaultValue = false)]
        public List<RestSignatureFieldOutput> SignatureFields { get; set; }

        [DataMember(Name = "textFields", EmitDefaultValue = false)]
        public List<RestTextFieldOutput> TextFields { get; set; }

        [DataMember(Name = "checkboxFields", EmitDefaultValue = false)]
        public List<RestCheckboxFieldOutput> CheckboxFields { get; set; }
    }

    /// <summary>
    /// Item of RestSigningPackageOutput.DocumentEntries. It has no content or fields;
    /// RestDocumentOutput carries those.
    /// </summary>
    [DataContract]
    public class RestDocumentListEntry
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "documentMessage", EmitDefaultValue = false)]
        public string DocumentMessage { get; set; }

        [DataMember(Name = "fileName", EmitDefaultValue = false)]
        public string FileName { get; set; }

        [DataMember(Name = "thumbnail", EmitDefaultValue = false)]
        public string Thumbnail { get; set; }
    }

    [DataContract]
    public class RestSignerInput
    {
        /// <summary>
        /// Names and numbers differ from RecipientType, where APPROVER is 0 and SIGNER 1. A cast
        /// would turn APPROVER into 0, which names no member here, so a role has to be mapped by
        /// name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum { SIGNER = 1, APPROVER = 2 }

        public RestSignerInput(string email = default(string), string id = default(string), string name = default(string), RoleEnum? role = default(RoleEnum?))
        {
            this.Email = email;
            this.Id = id;
            this.Name = name;
            this.Role = role;
        }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "role", EmitDefaultValue = false)]
        public RoleEnum? Role { get; set; }
    }

    [DataContract]
    public class RestSignerListEntry
    {
        /// <summary>
        /// Same names and numbers as RestSignerInput.RoleEnum but a separate type, so a role read
        /// from a package converts to an input role by cast or by name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum { SIGNER = 1, APPROVER = 2 }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "role", EmitDefaultValue = false)]
        public RoleEnum? Role { get; set; }
    }

    /// <summary>
    /// Body of PackagesApi.CreatePackageUsingPOST1, which throws an ApiException with 400 before
    /// sending when it is null. The constructor sets only the texts and the id. State, Type,
    /// ProcessingType, Documents and Signers are assigned afterwards, and null ones are left out of
    /// the JSON.
    /// </summary>
    [DataContract]
    public class RestSigningPackageInput
    {
        /// <summary>
        /// DRAFT is the only state this client can send.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StateEnum { DRAFT = 1 }

        /// <summary>
        /// PACKAGE or TEMPLATE, the same values GetPackageListUsingGET1 takes as its type filter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { PACKAGE = 1, TEMPLATE = 2 }

        /// <summary>
        /// PARALLEL or SERIAL; left null, the member is not sent.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProcessingTypeEnum { PARALLEL = 1, SERIAL = 2 }

        /// <summary>
        /// Parameters run description, emailMessage, emailSubject, name, id, so a positional call
        /// that gives the name first sets Description instead. Naming the arguments avoids this.
        /// </summary>
        public RestSigningPackageInput(string description = default(string), string emailMessage = default(string), string emailSubject = default(string), string name = default(string), string id = default(string))
        {
            this.Description = description;
            this.EmailMessage = emailMessage;
            this.EmailSubject = emailSubject;
            this.Name = name;
            this.Id = id;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// The mail to the signers; the package output gives it back as MailMessage.
        /// </summary>
        [DataMember(Name = "mailMessage", EmitDefaultValue = false)]
        public string EmailMessage { get; set; }

        /// <summary>
        /// Sent as "mailSubject"; the package output reads the same member into MailSubject.
        /// </summary>
        [DataMember(Name = "mailSubject", EmitDefaultValue = false)]
        public string EmailSubject { get; set; }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public StateEnum? State { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }

        [DataMember(Name = "processingType", EmitDefaultValue = false)]
        public ProcessingTypeEnum? ProcessingType { get; set; }

        [DataMember(Name = "documents", EmitDefaultValue = false)]
        public List<RestDocumentInput> Documents { get; set; }

        [DataMember(Name = "signers", EmitDefaultValue = false)]
        public List<RestSignerInput> Signers { get; set; }
    }

    /// <summary>
    /// Answer of GetPackageUsingGET1 and the item type of GetPackageListUsingGET1. The mail texts
    /// come back as MailMessage and MailSubject, and documents and signers arrive under
    /// documentEntries and signerEntries rather than the input's documents and signers.
    /// </summary>
    [DataContract]
    public class RestSigningPackageOutput
    {
        /// <summary>
        /// Same names and numbers as the input's ProcessingTypeEnum, so a processing type read from
        /// a template converts to a new package's by cast or by name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProcessingTypeEnum { PARALLEL = 1, SERIAL = 2 }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "mailMessage", EmitDefaultValue = false)]
        public string MailMessage { get; set; }

        [DataMember(Name = "mailSubject", EmitDefaultValue = false)]
        public string MailSubject { get; set; }

        [DataMember(Name = "processingType", EmitDefaultValue = false)]
        public ProcessingTypeEnum? ProcessingType { get; set; }

        [DataMember(Name = "documentEntries", EmitDefaultValue = false)]
        public List<RestDocumentListEntry> DocumentEntries { get; set; }

        [DataMember(Name = "signerEntries", EmitDefaultValue = false)]
        public List<RestSignerListEntry> SignerEntries { get; set; }
    }

    // Named by the API interfaces only; no code reads their members.
    public class RestAccountInput { }
    /// <summary>
    /// These classes have no DataContract and no properties, so each serializes to {} and reading
    /// JSON into one keeps nothing.
    /// </summary>
    public class RestAccountLicenseInput { }
    public class RestAccountLicenseOutput { }
    public class RestAccountListEntry { }
    public class RestAccountOutput { }
    public class RestCount { }
    public class RestNotificationTypeDescription { }
    public class RestPersonalization { }
    public class RestConfigEntry { }
    public class RestConfigurationDescription { }
    public class RestDocumentType { }
    public class RestDocumentTypeInstanceInput { }
    public class RestDocumentTypeInstanceOutput { }
    public class RestFindTextResult { }
    public class RestSupplementalDocumentInfo { }
    public class RestEntry { }
    public class RestSignerOutput { }
    public class RestSigningAuthentication { }
    public class RestTSPInfo { }
    public class RestLocaleInfo { }
    public class RestTimeZone { }
    public class RestTeamInput { }
    public class RestTeamOutput { }
}
