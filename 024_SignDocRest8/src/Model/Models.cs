/*
 * Holds the data contracts that the API classes send and read: packages with their documents,
 * signers and reminders; documents with signature, text and checkbox fields placed by widgets; and
 * server messages, tokens, users and versions. Members that a kind shares sit in an abstract base,
 * and its Input and Output subclasses add what differs, chiefly the nested field, document and
 * signer lists, whose element types differ between the two sides. Every class with members is a
 * DataContract, so only members marked DataMember reach the JSON, under the Name given there.
 * EmitDefaultValue false leaves out any member that holds its type's default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// The models of the REST API v8 that the code names, with the members that it uses. The JSON
// names are the camel-case property names, enums travel as their upper-case names. An input enum
// and its output enum have the same values, since Extensions casts one to the other. Enums whose
// values no code names are left empty.
namespace SignDocRest8.Model
{
    [DataContract]
    public class RestModulesVersion
    {
        [DataMember(Name = "signdocStandard", EmitDefaultValue = false)]
        public string SigndocStandard { get; set; }
    }

    [DataContract]
    public class RestAuthentication
    {
        /// <summary>
        /// Expiry of the token, in seconds since 1970.
        /// </summary>
        [DataMember(Name = "exp", EmitDefaultValue = false)]
        public long? Exp { get; set; }
    }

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
        /// Carries no EnumMember values, so StringEnumConverter writes and reads the member names
        /// ERROR, WARNING and INFO as they are; renaming a member here changes what matches on the
        /// wire.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ERROR = 1, WARNING = 2, INFO = 3 }

        /// <summary>
        /// Nullable, so a message without a type reads as null rather than as 0, a value that no
        /// member names because the values start at 1.
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public int? Code { get; set; }

        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
    }

    [DataContract]
    public class RestMsgList
    {
        /// <summary>
        /// The DataMember Name list, not the property name, sets the JSON key, so
        /// RestID.Messages._List holds the messages of a create answer.
        /// </summary>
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
        /// Every argument is optional and defaults to null, so new RestID() puts neither key into
        /// its JSON.
        /// </summary>
        public RestID(string Id = default(string), RestMsgList Messages = default(RestMsgList))
        {
            this.Id = Id;
            this.Messages = Messages;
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
        /// All five arguments are optional. For example, new RestWidget(Left: 50, Bottom: 100,
        /// Right: 250, Top: 150, PageNumber: 1) gives a box 200 points wide and 50 high on the
        /// first page; any argument left out stays null and is not written.
        /// </summary>
        public RestWidget(double? Bottom = default(double?), double? Left = default(double?), int? PageNumber = default(int?), double? Right = default(double?), double? Top = default(double?))
        {
            this.Bottom = Bottom;
            this.Left = Left;
            this.PageNumber = PageNumber;
            this.Right = Right;
            this.Top = Top;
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
        /// <summary>
        /// Protected, and it takes only five of the nine members, so Description, Name, _ReadOnly
        /// and Stage are set through their properties after construction. Each subclass passes its
        /// own arguments straight through.
        /// </summary>
        protected RestFieldBase(string AlternateName, string Id, bool? Required, string SignerId, List<RestWidget> Widgets)
        {
            this.AlternateName = AlternateName;
            this.Id = Id;
            this.Required = Required;
            this.SignerId = SignerId;
            this.Widgets = Widgets;
        }

        [DataMember(Name = "alternateName", EmitDefaultValue = false)]
        public string AlternateName { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "readOnly", EmitDefaultValue = false)]
        public bool? _ReadOnly { get; set; }

        /// <summary>
        /// Being bool?, its default is null, not false, so false is written and only null leaves
        /// the key out; a field can therefore be sent as explicitly not required.
        /// </summary>
        [DataMember(Name = "required", EmitDefaultValue = false)]
        public bool? Required { get; set; }

        [DataMember(Name = "signerId", EmitDefaultValue = false)]
        public string SignerId { get; set; }

        [DataMember(Name = "stage", EmitDefaultValue = false)]
        public int? Stage { get; set; }

        [DataMember(Name = "widgets", EmitDefaultValue = false)]
        public List<RestWidget> Widgets { get; set; }
    }

    [DataContract]
    public class RestSignatureFieldInput : RestFieldBase
    {
        /// <summary>
        /// The EnumMember values give the wire names, so Hw goes out as HW and C2s as C2S; a list
        /// holding Hw and C2s serializes to ["HW","C2S"].
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SigningModeOptionsEnum { [EnumMember(Value = "HW")] Hw = 1, [EnumMember(Value = "PH")] Ph = 2, [EnumMember(Value = "C2S")] C2s = 3, [EnumMember(Value = "LNK")] Lnk = 4 }

        public RestSignatureFieldInput(string AlternateName = default(string), string Id = default(string), bool? Required = default(bool?), string SignerId = default(string), List<RestWidget> Widgets = default(List<RestWidget>))
            : base(AlternateName, Id, Required, SignerId, Widgets) { }

        [DataMember(Name = "signingModeOptions", EmitDefaultValue = false)]
        public List<SigningModeOptionsEnum> SigningModeOptions { get; set; }
    }

    /// <summary>
    /// Unlike the text and checkbox outputs, this class derives from RestFieldBase and not from its
    /// input class, so turning it into input needs a new RestSignatureFieldInput with each mode
    /// cast across.
    /// </summary>
    [DataContract]
    public class RestSignatureFieldOutput : RestFieldBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum SigningModeOptionsEnum { [EnumMember(Value = "HW")] Hw = 1, [EnumMember(Value = "PH")] Ph = 2, [EnumMember(Value = "C2S")] C2s = 3, [EnumMember(Value = "LNK")] Lnk = 4 }

        /// <summary>
        /// Parameterless, and it passes null for all five base members, so a field read from the
        /// server gets its values from the JSON alone.
        /// </summary>
        public RestSignatureFieldOutput() : base(null, null, null, null, null) { }

        [DataMember(Name = "signingModeOptions", EmitDefaultValue = false)]
        public List<SigningModeOptionsEnum> SigningModeOptions { get; set; }
    }

    [DataContract]
    public class RestTextFieldInput : RestFieldBase
    {
        public RestTextFieldInput(string AlternateName = default(string), string Id = default(string), bool? Required = default(bool?), string SignerId = default(string), List<RestWidget> Widgets = default(List<RestWidget>))
            : base(AlternateName, Id, Required, SignerId, Widgets) { }

        [DataMember(Name = "maxLength", EmitDefaultValue = false)]
        public int? MaxLength { get; set; }

        [DataMember(Name = "multiLine", EmitDefaultValue = false)]
        public bool? MultiLine { get; set; }

        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }
    }

    /// <summary>
    /// Derives from the input class, so a text field read from the server already is a
    /// RestTextFieldInput; the checkbox output does the same.
    /// </summary>
    [DataContract]
    public class RestTextFieldOutput : RestTextFieldInput
    {
    }

    [DataContract]
    public class RestCheckboxFieldInput : RestFieldBase
    {
        public RestCheckboxFieldInput(string AlternateName = default(string), string Id = default(string), bool? Required = default(bool?), string SignerId = default(string), List<RestWidget> Widgets = default(List<RestWidget>))
            : base(AlternateName, Id, Required, SignerId, Widgets) { }

        [DataMember(Name = "checked", EmitDefaultValue = false)]
        public bool? _Checked { get; set; }
    }

    [DataContract]
    public class RestCheckboxFieldOutput : RestCheckboxFieldInput
    {
    }

    /// <summary>
    /// What a document holds, in and out.
    /// </summary>
    [DataContract]
    public abstract class RestDocumentBase
    {
        /// <summary>
        /// Shared by the input and the output document, so the members kept here can be copied
        /// between the two through a RestDocumentBase reference.
        /// </summary>
        [DataMember(Name = "content", EmitDefaultValue = false)]
        public string Content { get; set; }

        [DataMember(Name = "custom", EmitDefaultValue = false)]
        public string Custom { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "documentMessage", EmitDefaultValue = false)]
        public string DocumentMessage { get; set; }

        [DataMember(Name = "fileName", EmitDefaultValue = false)]
        public string FileName { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        [DataMember(Name = "thumbnail", EmitDefaultValue = false)]
        public string Thumbnail { get; set; }
    }

    [DataContract]
    public class RestDocumentInput : RestDocumentBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum FormatEnum { [EnumMember(Value = "PDF")] Pdf = 1 }

        /// <summary>
        /// Every argument is optional. The lists take input types: elements of a
        /// RestDocumentOutput's TextFields and CheckboxFields can be added to them as they are, but
        /// signature fields must be converted first.
        /// </summary>
        public RestDocumentInput(List<RestCheckboxFieldInput> CheckboxFields = default(List<RestCheckboxFieldInput>), string Content = default(string), string Custom = default(string),
            string Description = default(string), string DocumentMessage = default(string), string FileName = default(string), FormatEnum? Format = default(FormatEnum?),
            string Id = default(string), string Name = default(string), int? Order = default(int?), List<RestSignatureFieldInput> SignatureFields = default(List<RestSignatureFieldInput>),
            List<RestTextFieldInput> TextFields = default(List<RestTextFieldInput>), string Thumbnail = default(string))
        {
            this.CheckboxFields = CheckboxFields;
            this.Content = Content;
            this.Custom = Custom;
            this.Description = Description;
            this.DocumentMessage = DocumentMessage;
            this.FileName = FileName;
            this.Format = Format;
            this.Id = Id;
            this.Name = Name;
            this.Order = Order;
            this.SignatureFields = SignatureFields;
            this.TextFields = TextFields;
            this.Thumbnail = Thumbnail;
        }

        [DataMember(Name = "format", EmitDefaultValue = false)]
        public FormatEnum? Format { get; set; }

        [DataMember(Name = "signatureFields", EmitDefaultValue = false)]
        public List<RestSignatureFieldInput> SignatureFields { get; set; }

        [DataMember(Name = "textFields", EmitDefaultValue = false)]
        public List<RestTextFieldInput> TextFields { get; set; }

        [DataMember(Name = "checkboxFields", EmitDefaultValue = false)]
        public List<RestCheckboxFieldInput> CheckboxFields { get; set; }
    }

    /// <summary>
    /// Not derived from RestDocumentInput and without a constructor that takes values, so it is
    /// filled only from JSON or by setting its properties.
    /// </summary>
    [DataContract]
    public class RestDocumentOutput : RestDocumentBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum FormatEnum { [EnumMember(Value = "PDF")] Pdf = 1 }

        [DataMember(Name = "format", EmitDefaultValue = false)]
        public FormatEnum? Format { get; set; }

        [DataMember(Name = "signatureFields", EmitDefaultValue = false)]
        public List<RestSignatureFieldOutput> SignatureFields { get; set; }

        [DataMember(Name = "textFields", EmitDefaultValue = false)]
        public List<RestTextFieldOutput> TextFields { get; set; }

        [DataMember(Name = "checkboxFields", EmitDefaultValue = false)]
        public List<RestCheckboxFieldOutput> CheckboxFields { get; set; }
    }

    /// <summary>
    /// Stands alone, with six members and no content or fields, so a package's document entries
    /// give ids and names only; content and fields come from GetDocumentFromSigningPackageUsingGET2
    /// as a RestDocumentOutput.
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

    /// <summary>
    /// What a signer holds, in and out.
    /// </summary>
    [DataContract]
    public abstract class RestSignerBase
    {
        [DataMember(Name = "accessCodeDeliveryParameters", EmitDefaultValue = false)]
        public string AccessCodeDeliveryParameters { get; set; }

        [DataMember(Name = "accessCodeDeliveryPluginId", EmitDefaultValue = false)]
        public string AccessCodeDeliveryPluginId { get; set; }

        [DataMember(Name = "clientCertificateRequired", EmitDefaultValue = false)]
        public bool? ClientCertificateRequired { get; set; }

        [DataMember(Name = "commentForDecline", EmitDefaultValue = false)]
        public string CommentForDecline { get; set; }

        [DataMember(Name = "delegate", EmitDefaultValue = false)]
        public bool? _Delegate { get; set; }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "esignConsentRequired", EmitDefaultValue = false)]
        public bool? EsignConsentRequired { get; set; }

        [DataMember(Name = "firstName", EmitDefaultValue = false)]
        public string FirstName { get; set; }

        [DataMember(Name = "gdprConsentRequired", EmitDefaultValue = false)]
        public bool? GdprConsentRequired { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "lastName", EmitDefaultValue = false)]
        public string LastName { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        [DataMember(Name = "preferredLanguage", EmitDefaultValue = false)]
        public string PreferredLanguage { get; set; }

        [DataMember(Name = "relatedUser", EmitDefaultValue = false)]
        public string RelatedUser { get; set; }

        [DataMember(Name = "stage", EmitDefaultValue = false)]
        public int? Stage { get; set; }
    }

    [DataContract]
    public class RestSignerInput : RestSignerBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum { [EnumMember(Value = "SIGNER")] Signer = 1, [EnumMember(Value = "CC")] CC = 2 }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum AuthenticationModeEnum { }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ReasonForDeclineEnum { }

        /// <summary>
        /// Only four members can be given here; the rest, including those of RestSignerBase, are
        /// set as properties. A Role left null is not written.
        /// </summary>
        public RestSignerInput(string Email = default(string), string Id = default(string), string Name = default(string), RoleEnum? Role = default(RoleEnum?))
        {
            this.Email = Email;
            this.Id = Id;
            this.Name = Name;
            this.Role = Role;
        }

        /// <summary>
        /// AuthenticationModeEnum names no value, so this member is null or a number set by a cast;
        /// null keeps it out of the JSON.
        /// </summary>
        [DataMember(Name = "authenticationMode", EmitDefaultValue = false)]
        public AuthenticationModeEnum? AuthenticationMode { get; set; }

        [DataMember(Name = "reasonForDecline", EmitDefaultValue = false)]
        public ReasonForDeclineEnum? ReasonForDecline { get; set; }

        [DataMember(Name = "role", EmitDefaultValue = false)]
        public RoleEnum? Role { get; set; }

        [DataMember(Name = "tspSignerInfo", EmitDefaultValue = false)]
        public RestTSPSignerInfoInput TspSignerInfo { get; set; }
    }

    [DataContract]
    public class RestSignerOutput : RestSignerBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum { [EnumMember(Value = "SIGNER")] Signer = 1, [EnumMember(Value = "CC")] CC = 2 }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum AuthenticationModeEnum { }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ReasonForDeclineEnum { }

        [DataMember(Name = "authenticationMode", EmitDefaultValue = false)]
        public AuthenticationModeEnum? AuthenticationMode { get; set; }

        [DataMember(Name = "reasonForDecline", EmitDefaultValue = false)]
        public ReasonForDeclineEnum? ReasonForDecline { get; set; }

        [DataMember(Name = "role", EmitDefaultValue = false)]
        public RoleEnum? Role { get; set; }

        [DataMember(Name = "tspSignerInfo", EmitDefaultValue = false)]
        public RestTSPSignerInfoOutput TspSignerInfo { get; set; }
    }

    [DataContract]
    public class RestSignerListEntry
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum { [EnumMember(Value = "SIGNER")] Signer = 1, [EnumMember(Value = "CC")] CC = 2 }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "role", EmitDefaultValue = false)]
        public RoleEnum? Role { get; set; }
    }

    [DataContract]
    public class RestTSPSignerInfoInput
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TspSignatureTypeEnum { }

        /// <summary>
        /// Unlike the other models, all four arguments are required. TspSignatureType is not
        /// nullable and its enum names no value, so it holds 0 unless a cast sets another number,
        /// and 0, being the default, is left out of the JSON.
        /// </summary>
        public RestTSPSignerInfoInput(string TspCredentials, string TspPluginId, List<string> TspSignatureDocuments, TspSignatureTypeEnum TspSignatureType)
        {
            this.TspCredentials = TspCredentials;
            this.TspPluginId = TspPluginId;
            this.TspSignatureDocuments = TspSignatureDocuments;
            this.TspSignatureType = TspSignatureType;
        }

        [DataMember(Name = "tspCredentials", EmitDefaultValue = false)]
        public string TspCredentials { get; set; }

        [DataMember(Name = "tspPluginId", EmitDefaultValue = false)]
        public string TspPluginId { get; set; }

        /// <summary>
        /// The ids of the documents to sign.
        /// </summary>
        [DataMember(Name = "tspSignatureDocuments", EmitDefaultValue = false)]
        public List<string> TspSignatureDocuments { get; set; }

        [DataMember(Name = "tspSignatureType", EmitDefaultValue = false)]
        public TspSignatureTypeEnum TspSignatureType { get; set; }
    }

    [DataContract]
    public class RestTSPSignerInfoOutput
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TspSignatureTypeEnum { }

        [DataMember(Name = "tspCredentials", EmitDefaultValue = false)]
        public string TspCredentials { get; set; }

        [DataMember(Name = "tspPluginId", EmitDefaultValue = false)]
        public string TspPluginId { get; set; }

        /// <summary>
        /// Entries here are objects with a documentId, while the input takes plain id strings, so
        /// moving from output to input means taking the DocumentId of each: [{"documentId":"d1"}]
        /// becomes ["d1"].
        /// </summary>
        [DataMember(Name = "tspSignatureDocuments", EmitDefaultValue = false)]
        public List<RestTSPSignatureDocument> TspSignatureDocuments { get; set; }

        /// <summary>
        /// Nullable here, though not on the input, so an answer without a type reads as null.
        /// </summary>
        [DataMember(Name = "tspSignatureType", EmitDefaultValue = false)]
        public TspSignatureTypeEnum? TspSignatureType { get; set; }
    }

    [DataContract]
    public class RestTSPSignatureDocument
    {
        [DataMember(Name = "documentId", EmitDefaultValue = false)]
        public string DocumentId { get; set; }
    }

    [DataContract]
    public class RestReminderInput
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { }

        /// <summary>
        /// Days is nullable, so a reminder with 0 days still sends 0; only null is left out.
        /// </summary>
        [DataMember(Name = "days", EmitDefaultValue = false)]
        public int? Days { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }
    }

    [DataContract]
    public class RestReminderOutput
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { }

        [DataMember(Name = "days", EmitDefaultValue = false)]
        public int? Days { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }
    }

    /// <summary>
    /// What a package holds, in and out.
    /// </summary>
    [DataContract]
    public abstract class RestSigningPackageBase
    {
        [DataMember(Name = "auditTrailOptions", EmitDefaultValue = false)]
        public List<string> AuditTrailOptions { get; set; }

        [DataMember(Name = "custom", EmitDefaultValue = false)]
        public string Custom { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// An unset ExpirationDate or StartDate stays null and out of the JSON.
        /// </summary>
        [DataMember(Name = "expirationDate", EmitDefaultValue = false)]
        public DateTime? ExpirationDate { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "inPersonEnabled", EmitDefaultValue = false)]
        public bool? InPersonEnabled { get; set; }

        [DataMember(Name = "mailMessage", EmitDefaultValue = false)]
        public string MailMessage { get; set; }

        [DataMember(Name = "mailSubject", EmitDefaultValue = false)]
        public string MailSubject { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "startDate", EmitDefaultValue = false)]
        public DateTime? StartDate { get; set; }
    }

    [DataContract]
    public class RestSigningPackageInput : RestSigningPackageBase
    {
        /// <summary>
        /// Draft is the only state named, so State is either DRAFT or null and not sent.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StateEnum { [EnumMember(Value = "DRAFT")] Draft = 1 }

        /// <summary>
        /// Its wire names TEST and TEMPLATE are the same words that GetPackageListUsingGET2 names
        /// for its type filter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { [EnumMember(Value = "TEST")] Test = 1, [EnumMember(Value = "TEMPLATE")] Template = 2 }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProcessingTypeEnum { [EnumMember(Value = "PARALLEL")] Parallel = 1, [EnumMember(Value = "SEQUENTIAL")] Sequential = 2 }

        /// <summary>
        /// The mail subject under its short name.
        /// </summary>
        [IgnoreDataMember]
        public string Subject { get { return MailSubject; } set { MailSubject = value; } }

        /// <summary>
        /// The mail message under its short name.
        /// </summary>
        [IgnoreDataMember]
        public string Message { get { return MailMessage; } set { MailMessage = value; } }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public StateEnum? State { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }

        [DataMember(Name = "processingType", EmitDefaultValue = false)]
        public ProcessingTypeEnum? ProcessingType { get; set; }

        /// <summary>
        /// The input carries whole documents, signers and reminders, while the output carries list
        /// entries under other keys (documentEntries, signerEntries, reminderEntries), so a package
        /// that was read back cannot be posted again as it is.
        /// </summary>
        [DataMember(Name = "documents", EmitDefaultValue = false)]
        public List<RestDocumentInput> Documents { get; set; }

        [DataMember(Name = "reminders", EmitDefaultValue = false)]
        public List<RestReminderInput> Reminders { get; set; }

        [DataMember(Name = "signers", EmitDefaultValue = false)]
        public List<RestSignerInput> Signers { get; set; }
    }

    [DataContract]
    public class RestSigningPackageOutput : RestSigningPackageBase
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StateEnum { [EnumMember(Value = "DRAFT")] Draft = 1 }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { [EnumMember(Value = "TEST")] Test = 1, [EnumMember(Value = "TEMPLATE")] Template = 2 }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProcessingTypeEnum { [EnumMember(Value = "PARALLEL")] Parallel = 1, [EnumMember(Value = "SEQUENTIAL")] Sequential = 2 }

        [DataMember(Name = "state", EmitDefaultValue = false)]
        public StateEnum? State { get; set; }

        [DataMember(Name = "type", EmitDefaultValue = false)]
        public TypeEnum? Type { get; set; }

        [DataMember(Name = "processingType", EmitDefaultValue = false)]
        public ProcessingTypeEnum? ProcessingType { get; set; }

        /// <summary>
        /// The entries hold only ids, names and a few texts; each full document is read with its
        /// own call, using the package id and the entry's Id.
        /// </summary>
        [DataMember(Name = "documentEntries", EmitDefaultValue = false)]
        public List<RestDocumentListEntry> DocumentEntries { get; set; }

        [DataMember(Name = "reminderEntries", EmitDefaultValue = false)]
        public List<RestReminderOutput> ReminderEntries { get; set; }

        [DataMember(Name = "signerEntries", EmitDefaultValue = false)]
        public List<RestSignerListEntry> SignerEntries { get; set; }
    }

    // Named by the API interfaces only; no code reads their members.
    public class RestEntry { }
    public class RestSigningAuthentication { }
    public class RestTSPInfo { }
    public class RestAccountLicenseInput { }
    /// <summary>
    /// With no members it carries nothing a caller can read, so GetGlobalLicenseInfoUsingGET2 and
    /// ImportLicenseUsingPOST8 give back no readable data; the same holds for the other empty
    /// classes here.
    /// </summary>
    public class RestAccountLicenseOutput { }
    public class RestEntityStatus { }
    public class RestLocaleInfo { }
    public class RestTeamInput { }
    public class RestTeamOutput { }
    public class RestConfigEntry { }
    public class RestConfigurationDescription { }
}
