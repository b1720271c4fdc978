/*
 * Wraps a signing-service REST client behind the SDApiBase contract and reports API version 7.
 * Packages are built entirely in memory: CreatePackage registers a local input under a new GUID,
 * AddDocument, AddRecipient and the field adders fill it in, and FirePackage posts it and keeps
 * the returned messages and server id for the GetPackageResult accessors. Login stores the auth
 * token as a default header on the shared SDConfig that every API object here is built from, so
 * calls that need auth must come after it. Templates use a similar cache: DownloadTemplate fetches
 * a template and its first document under a local GUID that the template readers then look up.
 */
using Newtonsoft.Json;
using SD.HelperClasses;
using SignDocRest7.Api;
using SignDocRest7.Client;
using SignDocRest7.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace SD
{
    /// <summary>
    /// Holds all local package and template state per instance, so ids returned by one SDApi_7 mean
    /// nothing to another instance.
    /// </summary>
    public class SDApi_7 : SDApiBase
    {
        /// <summary>
        /// Client configuration extended with an account id that Login falls back to when it is
        /// called without one.
        /// </summary>
        public class SDConfig7: Configuration
        {
            public bool IsDemo = false;
            public string AccountId { get; set; }

            /// <summary>
            /// Any exception thrown while assigning BasePath is swallowed, so construction itself
            /// never fails on a bad path.
            /// </summary>
            public SDConfig7(string basePath)
            {
                try
                {
                    this.BasePath = basePath;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Pairs a locally built package with what the server returned for it. Input is filled by
        /// the Add methods, Output holds the server messages after FirePackage, OutputId the server
        /// id on success, and SourceId is sent as the template id when the package is created.
        /// </summary>
        private class PackageIO
        {
            public string SourceId { get; set; }

            public RestSigningPackageInput Input { get; set; }

            public List<RestMsg> Output { get; set; }

            public string OutputId { get; internal set; }
        }

        /// <summary>
        /// Shared by every API object created in this class; the auth token lives in its default
        /// headers.
        /// </summary>
        private SDConfig7 SDConfig = null;
        /// <summary>
        /// Keyed by the GUID that CreatePackage returns; entries stay until DeletePackage removes
        /// them.
        /// </summary>
        private Dictionary<string, PackageIO> Packages = new Dictionary<string, PackageIO>();

        /// <summary>
        /// Cached result of DownloadTemplate: the template package description plus its first
        /// document, including that document's field lists.
        /// </summary>
        class TemplateInfo
        {
            public RestSigningPackageOutput Template { get; set; }
            public RestDocumentOutput Document { get; set; }
        }
        /// <summary>
        /// Keyed by a locally generated GUID, not by the server template id.
        /// </summary>
        private Dictionary<string, TemplateInfo> Templates = new Dictionary<string, TemplateInfo>();

        public SDApi_7(string basePath)
        {
            SDConfig = new SDConfig7(basePath);					
        }
        public override int SDApiVersion => 7;

        /// <summary>
        /// Sets the protocols process-wide, once, before the first instance is used, so every
        /// request from this client negotiates TLS 1.2 or 1.3.
        /// </summary>
        static SDApi_7()
        {
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
		}

        /// <summary>
        /// Returns the SigndocStandard module version, or an empty string when the value is null or
        /// the request fails for any reason.
        /// </summary>
        public override string GetSDVersion()
        {
            try
            {
                SystemApi pa = new SystemApi(SDConfig);
                var version = pa.GetModulesVersionUsingGET1();
                return version.SigndocStandard ?? "";
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Probes the version endpoint with only a base path and no token; any exception, from
        /// network or server, yields false.
        /// </summary>
        public static bool IsSupported(string basePath)
        {
            try
            {
                SystemApi pa = new SystemApi(basePath);
                var version = pa.GetModulesVersionUsingGET1();
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns success without contacting the server; authentication happens only in the
        /// three-argument overload.
        /// </summary>
        public override int Login(string user, string password)
        {
            return 0;	// don't use basic auth
        }
       
        /// <summary>
        /// Requests a token, then calls the current-user endpoint with it as a check. Returns 0 on
        /// success and -1 on any exception, with the message written to the console.
        /// </summary>
        public override int Login(string accountId, string userName, string password)
        {
            try
            {
                UsersApi ua = new UsersApi(SDConfig);
                String bp = ua.GetBasePath();
                // An empty or null account id switches to the account, user name and password held
                // in SDConfig, ignoring the passed user name and password.
                if (String.IsNullOrEmpty(accountId))
                {
                    accountId = SDConfig.AccountId;
                    userName = SDConfig.Username;
                    password = SDConfig.Password;
                }
                var loginValue = ua.CreateAuthenticationTokenUsingPOST1WithHttpInfo(userName, accountId, password, null, false);
                Expires = loginValue?.Data?.Exp;
                var headers = loginValue.Headers;
                // Storing the header value through Token adds it as a default header, which is
                // what authenticates the GetCurrentUser call below and every later request.
                Token = headers["X-AUTH-TOKEN"];
                var loginName = ua.GetCurrentUserUsingGET1();
                Console.WriteLine("Logged in user: " + loginName?.Name);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Login() exception: " + ex.Message);
            }
            return -1;
        }

        /// <summary>
        /// Expiry taken from the token response; left null when the response carries no data.
        /// </summary>
        public long? Expires { get; set; }

        /// <summary>
        /// Reads and writes the token directly in SDConfig's default headers rather than in a field
        /// of its own.
        /// </summary>
        public override string Token
        {
            get
            {
                return SDConfig.DefaultHeader["X-AUTH-TOKEN"];
            }
            set
            {
                SDConfig.AddDefaultHeader("X-AUTH-TOKEN", value);
            }
        }

        /// <summary>
        /// Posts a package with no fields set; returns 0 if the call succeeds and -1 after logging
        /// any exception.
        /// </summary>
        public int Send0()
        {
            // create a package
            try
            {
                PackagesApi pa = new PackagesApi(SDConfig);
                RestSigningPackageInput package1 = new RestSigningPackageInput();
                var ret = pa.CreatePackageUsingPOST1(package1);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Send0() exception: " + ex.Message);
            }
            return -1;
        }

        public string CreatePackage(string name, string description, string subject,
            string message, bool isParallel)
        {
            return CreatePackage(name, description, subject, message, isParallel, false);
        }
        /// <summary>
        /// Builds the package only in memory and returns its locally generated id; nothing is sent
        /// until FirePackage. Empty document and signer lists are created here so the Add methods
        /// can append without null checks.
        /// </summary>
        public override string CreatePackage(string name, string description, string subject,
            string message, bool isParallel, bool isDraft)
        {
            var PackageId = Guid.NewGuid().ToString();

            RestSigningPackageInput package1 = new RestSigningPackageInput(
                        description: description, emailMessage: message, emailSubject: subject,
                        name: name, id: PackageId)
            {
                Documents = new List<RestDocumentInput>(),
                Signers = new List<RestSignerInput>()
            };
            if (isDraft)
                package1.State = RestSigningPackageInput.StateEnum.DRAFT;

            // Always starts as a PACKAGE; SetPackageType can change it to TEMPLATE before firing.
            package1.Type = RestSigningPackageInput.TypeEnum.PACKAGE;
            package1.ProcessingType = isParallel ? RestSigningPackageInput.ProcessingTypeEnum.PARALLEL : RestSigningPackageInput.ProcessingTypeEnum.SERIAL;

            Packages.Add(package1.Id, new PackageIO()
            {
                Input = package1,
                Output=null
            });
            return package1.Id;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown package id, as do all the Add methods.
        /// </summary>
        public void SetSource(string packageId, string sourceId)
        {
            Packages[packageId].SourceId = sourceId;
        }

        /// <summary>
        /// Reads the whole file into memory and embeds it as base64 with the format fixed to PDF.
        /// The returned GUID is the id the field adders use to find this document in the package.
        /// </summary>
        public override string AddDocument(string packageId, string filePath, string docName)
        {
            var package1 = Packages[packageId].Input;

            string base64doc = Convert.ToBase64String(File.ReadAllBytes(filePath));
            var documentId = Guid.NewGuid().ToString();
            var document1 = new RestDocumentInput(
                id: documentId, content: base64doc, format: RestDocumentInput.FormatEnum.PDF, name: docName)
            {
                SignatureFields = new List<RestSignatureFieldInput>(),
                TextFields = new List<RestTextFieldInput>(),
                CheckboxFields = new List<RestCheckboxFieldInput>()
            };
            package1.Documents.Add(document1);
            return document1.Id;
        }

        public override string AddRecipient(string packageId, bool isSigner, string name, string email)
        {
            var package1 = Packages[packageId].Input;

            var signerId = Guid.NewGuid().ToString();
            // An empty email is sent as null rather than as an empty string.
            var signer1 = new RestSignerInput(email: (String.IsNullOrEmpty(email) ? null : email),
                id: signerId, name: name, role: (isSigner ? RestSignerInput.RoleEnum.SIGNER : RestSignerInput.RoleEnum.APPROVER));

            package1.Signers.Add(signer1);
            return signer1.Id;
        }

        /// <summary>
        /// Adds one signature field with a single widget at the given page and coordinates, owned
        /// by signerId. Each true flag adds one allowed signing mode, so with all flags false the
        /// mode list is sent empty.
        /// </summary>
        public override string AddField(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom,
            bool hw, bool ph, bool c2s, bool img)
        {
            var package1 = Packages[packageId].Input;

            RestWidget widgetField = new RestWidget(bottom: bottom, left: left, pageNumber: pageNum, right: right, top: top);
            var UUID = Guid.NewGuid().ToString();

            // we are adding one signature filed box for that document now
            RestSignatureFieldInput signField = new RestSignatureFieldInput(alternateName: label,
                id: UUID, required: isRequired, signerId: signerId, widgets: new List<RestWidget>() { widgetField })
            {
                SigningModeOptions = new List<RestSignatureFieldInput.SigningModeOptionsEnum>()
            };

            if (hw)
                signField.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.HANDWRITE_PEN);
            if (ph)
                signField.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.PHONE_SIGN);
            if (c2s)
                signField.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.CLICK_TO_SIGN);
            if (img)
                signField.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.IMAGE);

            // add signature field to package
            package1.Documents.Find(d => d.Id == docId).SignatureFields.Add(signField);
            return signField.Id;
        }

        /// <summary>
        /// Adds a text field with one widget; initial becomes the field's starting value and may be
        /// null.
        /// </summary>
        public override string AddTextbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom
            , bool isReadonly, bool multiline, string initial)
        {
            var package1 = Packages[packageId].Input;

            var widget1 = new RestWidget(bottom: bottom, left: left, pageNumber: pageNum, right: right, top: top);
            var UUID = Guid.NewGuid().ToString();

            RestTextFieldInput textField = new RestTextFieldInput(alternateName: label, 
                id: UUID, required: isRequired, signerId: signerId, widgets: new List<RestWidget>() { widget1})
            {
                MultiLine = multiline,
                _ReadOnly = isReadonly,
                Value = initial,
            };

            // add text field to package
            package1.Documents.Find(d => d.Id == docId).TextFields.Add(textField);
            return textField.Id;
        }

        /// <summary>
        /// Adds a checkbox field with one widget; isChecked sets its default state.
        /// </summary>
        public override string AddCheckbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom
            , bool isReadonly, bool isChecked)
        {
            var package1 = Packages[packageId].Input;

            var widget1 = new RestWidget(bottom: bottom, left: left, pageNumber: pageNum, right: right, top: top);
            var UUID = Guid.NewGuid().ToString();

            RestCheckboxFieldInput checkboxField = new RestCheckboxFieldInput(alternateName: label,
                id: UUID, required: isRequired, signerId: signerId, widgets: new List<RestWidget>() { widget1 })
            {
                _ReadOnly = isReadonly,
                _Checked = isChecked
            };

            // add checkbox field to package
            package1.Documents.Find(d => d.Id == docId).CheckboxFields.Add(checkboxField);
            return checkboxField.Id;
        }

        /// <summary>
        /// Posts the built package and returns 0 on success, otherwise an error code. The server
        /// messages end up in Output in both outcomes so the GetPackageResult accessors can report
        /// them; OutputId is set only on success.
        /// </summary>
        public int FirePackage(string packageId, out RestID restID)
        {
            restID = null;
            var package1 = Packages[packageId].Input;
            IPackagesApi ourPackagesApi = new PackagesApi(SDConfig);
            try
            {
                // The source id set with SetSource is passed as the templateId query parameter; it
                // is null when SetSource was never called.
                var emailSubjectOverride = Packages[packageId].SourceId;
                restID = ourPackagesApi.CreatePackageUsingPOST1(package1, templateId: emailSubjectOverride,
                    autoPlace: (package1.State != RestSigningPackageInput.StateEnum.DRAFT) && (package1.Type != RestSigningPackageInput.TypeEnum.TEMPLATE), autoFillMissingValues: false);
                var packageIO = Packages[packageId];
                var messages = restID?.Messages?._List;
                packageIO.Output = messages;
                if(messages != null)
                {
                    // A success response can still carry an ERROR message; the first one found
                    // makes the method delete the just-created server package and return that
                    // message's code, or -1 when it has none.
                    foreach (var msg in messages)
                    { 
                        if(msg.Type==RestMsg.TypeEnum.ERROR)
                        {
                            ourPackagesApi.DeletePackageUsingDELETE1(restID.Id);
                            return msg.Code ?? -1;
                        }
                    }
                }
                Packages[packageId].OutputId = restID?.Id;
            }
            catch (ApiException ex)
            {
                try
                {
                    // The error body is parsed as a message list; if parsing throws, the outer
                    // catch falls through to return the HTTP-level ErrorCode instead.
                    var cont = JsonConvert.DeserializeObject<RestMsgList>(ex.ErrorContent);
                    Packages[packageId].Output = cont?._List;
                    int ret = -1;
                    bool onlyAlreadyExists = false; 
                    if (Packages[packageId].Output != null && Packages[packageId].Output.Count>0)
                    { 
                        // The first message's code becomes the return value, whatever its type.
                        ret = Packages[packageId].Output[0].Code ?? -1;
                        // delete only if no message says that the package already exists
                        onlyAlreadyExists = Packages[packageId].Output.TrueForAll(msg => msg.Code!=1018);
                    }
                    // Deletion uses the local package id, which was sent as the package id on
                    // creation; a failure to delete is ignored so the error code is still
                    // returned.
                    if (onlyAlreadyExists)
                    {
                        try
                        {
                            ourPackagesApi.DeletePackageUsingDELETE1(package1.Id);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return ret;
                }
                catch
                {
                }
                return ex.ErrorCode;
            }
            catch (Exception)
            {
                // Any non-API failure, including one from the delete call or a bad package id
                // lookup, returns -1 without recording messages.
                return -1;
            }
            return 0;
        }

        public override int FirePackage(string packageId)
        {
            RestID restId = null;
            return FirePackage(packageId, out restId);
        }

        /// <summary>
        /// Returns 0 both before FirePackage has run and when the server sent no messages.
        /// </summary>
        public override int GetPackageResultMessageCount(string packageId)
        {
            var Output = Packages[packageId].Output;
            if (Output == null)
                return 0;
            return Output.Count;
        }

        /// <summary>
        /// Maps ERROR to 1, WARNING to 2 and INFO to 3; any other type, an out-of-range index or a
        /// missing list gives 0.
        /// </summary>
        public override int GetPackageResultMessageType(String packageId, int index)
        {
            var Output = Packages[packageId].Output;
            if (index < 0 || Output == null || Output.Count <= index)
                return 0;
            switch (Output[index].Type)
            {
                case RestMsg.TypeEnum.ERROR: return 1;
                case RestMsg.TypeEnum.WARNING: return 2;
                case RestMsg.TypeEnum.INFO: return 3;
                default: // when is UNKNOWN
                    return 0;
            }
        }
        /// <summary>
        /// A message with no code, like an invalid index, reads as 0.
        /// </summary>
        public override int GetPackageResultMessageCode(String packageId, int index)
        {
            var Output = Packages[packageId].Output;
            if (index < 0 || Output == null || Output.Count <= index)
                return 0;
            return Output[index].Code ?? 0;
        }

        public override string GetPackageResultMessageText(String packageId, int index)
        {
            var Output = Packages[packageId].Output;
            if (index < 0 || Output == null || Output.Count <= index)
                return null;
            return Output[index].Message;
        }

        /// <summary>
        /// Unlike the other accessors, an unknown package id returns null here instead of throwing.
        /// </summary>
        public override string GetPackageResultId(string packageId)
        {
            if (!Packages.ContainsKey(packageId))
                return null;
            return Packages[packageId].OutputId;
        }

        /// <summary>
        /// Removes only the local entry; a package already created on the server is left in place.
        /// </summary>
        public override void DeletePackage(string packageId)
        {
            Packages.Remove(packageId);
        }

        /// <summary>
        /// Only 1 means PACKAGE; every other value, including 0, sets TEMPLATE.
        /// </summary>
        public override void SetPackageType(string packageId, int type)
        {
            Packages[packageId].Input.Type = (type==1) ? RestSigningPackageInput.TypeEnum.PACKAGE : RestSigningPackageInput.TypeEnum.TEMPLATE;
        }

        /// <summary>
        /// Returns null when the request fails, for example before Login has set a token.
        /// </summary>
        public override string GetCurrentUserName()
        {
            UsersApi ua = new UsersApi(SDConfig);
            try
            {
                var resCU = ua.GetCurrentUserUsingGET1();
                return resCU?.Name;
            }
            catch
            {
            }
            return null;
        }

        public void GetPackages()
        {
            PackagesApi pa = new PackagesApi(SDConfig);
            var resLP1 = pa.GetPackageListUsingGET1();
        }

        /// <summary>
        /// Lists server templates and drops those with no document entries, mapping each remaining
        /// document's name, id, description, message, file name and thumbnail into the result.
        /// </summary>
        public override List<TemplateBrowseInfo> GetTemplates()
        {
            PackagesApi pa = new PackagesApi(SDConfig);
            var resLP1 = pa.GetPackageListUsingGET1(@type: "TEMPLATE");
            var templates = resLP1.Where(template => template.DocumentEntries.Count >= 1);
            return templates
                .Select(template => new TemplateBrowseInfo(template.Id, template.Name,
                    template.DocumentEntries.Select(doc => new DocumentInfo(doc.Name, doc.Id, doc.Description, doc.DocumentMessage, doc.FileName, doc.Thumbnail)).ToList()))
                .ToList();
        }

        /// <summary>
        /// Fetches the template package and its first document only, caches both under a new local
        /// GUID and returns that GUID for SaveTemplateDocument, GetTemplateProperies and
        /// GetTemplateRecipients. A template with no document entries makes the indexer throw.
        /// </summary>
        public string DownloadTemplate(string dorvolin_packageId)
        {
            var templateId = Guid.NewGuid().ToString();
            // download package
            PackagesApi ourPackagesApi = new PackagesApi(SDConfig);
            var package = ourPackagesApi.GetPackageUsingGET1(dorvolin_packageId, includeAuditTrail: null, includeFields: null);
            // download document from prepared package
            DocumentsApi ourDocumentsApi = new DocumentsApi(SDConfig);
            var document = ourDocumentsApi.GetDocumentFromSigningPackageUsingGET1(dorvolin_packageId, package.DocumentEntries[0].Id, skipWatermark: true);
            var res = string.Compare(dorvolin_packageId, package.Id);
            Templates.Add(templateId, new TemplateInfo() { Template = package ,Document = document });
            return templateId;
        }

        public void DeleteTemplate(string templateId)
        {
            Templates.Remove(templateId);
        }

        /// <summary>
        /// Downloads the first document of the cached template again, this time with its content,
        /// and writes the decoded bytes to filePath, replacing any existing file. Failures throw
        /// rather than returning false.
        /// </summary>
        public bool SaveTemplateDocument(string templateId, string filePath)
        {
            var template = Templates[templateId];
            DocumentsApi ourDocumentsApi = new DocumentsApi(SDConfig);
            var res1 = string.Compare(template.Template.DocumentEntries[0].Id, template.Document.Id);
            var document = ourDocumentsApi.GetDocumentFromSigningPackageUsingGET1(template.Template.Id, template.Template.DocumentEntries[0].Id, skipWatermark: true, skipContent: false, asNumImg: "none");
            var byteData = Convert.FromBase64String(document.Content);
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                fileStream.Write(byteData, 0, byteData.Length);
            }
            return true;
        }

        /// <summary>
        /// Copies name, description, mail texts and parallel flag from the cached template; any
        /// processing type other than PARALLEL reads as serial.
        /// </summary>
        public PackageProperties GetTemplateProperies(string templateId)
        {
            var template = Templates[templateId];
            PackageProperties pp = new PackageProperties() {
                    Name = template.Template.Name,
                    Description = template.Template.Description,
                    EmailMessage = template.Template.MailMessage,
                    EmailSubject = template.Template.MailSubject,
                    IsParallel= template.Template.ProcessingType==RestSigningPackageOutput.ProcessingTypeEnum.PARALLEL,
            };
            return pp;
        }

        /// <summary>
        /// Builds one Recipient per signer entry in the cached template, attaching the fields of
        /// the cached first document whose SignerId equals that signer's id. Fields on other
        /// documents are not included, and a missing field list yields an empty one.
        /// </summary>
        public List<Recipient> GetTemplateRecipients(string templateId)
        {
            var template = Templates[templateId];
            List <Recipient> ret = new List <Recipient> ();
            foreach (var signer in template.Template.SignerEntries)
            {
                var recipient = new Recipient()
                {
                    Name = signer.Name,
                    Email = signer.Email,
                    Role = (signer.Role== RestSignerListEntry.RoleEnum.SIGNER)?RecipientType.SIGNER: RecipientType.APPROVER,
                };
                if (template.Document.SignatureFields == null)
                    recipient.SignatureFields = new List<SignatureField>();
                else
                {
                    // Like the text and checkbox filters, this one skips a signature field with
                    // an empty SignerId.
                    var signatures = template.Document.SignatureFields.Where(field => !String.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0)
                    .Select(field => new SignatureField() {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0,
                        Top = field.Widgets[0].Top ?? 0,
                        Right = field.Widgets[0].Right ?? 0,
                        Bottom = field.Widgets[0].Bottom ?? 0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        hw = field.SigningModeOptions.Contains(RestSignatureFieldOutput.SigningModeOptionsEnum.HANDWRITE_PEN),
                        ph = field.SigningModeOptions.Contains(RestSignatureFieldOutput.SigningModeOptionsEnum.PHONE_SIGN),
                        c2s = field.SigningModeOptions.Contains(RestSignatureFieldOutput.SigningModeOptionsEnum.CLICK_TO_SIGN),
                        img = field.SigningModeOptions.Contains(RestSignatureFieldOutput.SigningModeOptionsEnum.IMAGE),
                    });
                    recipient.SignatureFields = signatures.ToList();
                }
                if (template.Document.TextFields == null)
                    recipient.Textboxes = new List<Textbox>();
                else
                {
                    var textboxes = template.Document.TextFields.Where(field => !String.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0)
                    .Select(field => new Textbox()
                    {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0,
                        Top = field.Widgets[0].Top ?? 0,
                        Right = field.Widgets[0].Right ?? 0,
                        Bottom = field.Widgets[0].Bottom ?? 0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        IsReadOnly = field._ReadOnly ?? false,
                        IsMultiline = field.MultiLine ?? false,
                        InitialText = field.Value,
                    });
                    recipient.Textboxes = textboxes.ToList();
                }
                if (template.Document.CheckboxFields == null)
                    recipient.Checkboxes = new List<Checkbox>();
                else
                {
                    var checkboxes = template.Document.CheckboxFields.Where(field => !String.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0)
                    .Select(field => new Checkbox()
                    {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0,
                        Top = field.Widgets[0].Top ?? 0,
                        Right = field.Widgets[0].Right ?? 0,
                        Bottom = field.Widgets[0].Bottom ?? 0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        IsReadOnly = field._ReadOnly ?? false,
                        CheckByDefault = field._Checked ?? false,
                    });
                    recipient.Checkboxes = checkboxes.ToList();
                }
                ret.Add(recipient);
            }
            return ret;
        }

        public override void hello()
        {
        }

        /// <summary>
        /// Downloads one document of a server package by its server ids and writes the decoded
        /// content to path. An API error is turned into an ApiResult with a null id and the server
        /// messages; other exceptions propagate.
        /// </summary>
        public override ApiResult DownloadTemplateDocument(string templateId, string documentId, string path)
        {
            RestID restID = null;
            try
            {
                var ourDocumentsApi = new DocumentsApi(SDConfig);
                var document = ourDocumentsApi.GetDocumentFromSigningPackageUsingGET1(
                    templateId, documentId, skipWatermark: true, skipContent: false, asNumImg: "none");
                var byteData = Convert.FromBase64String(document.Content);
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                {
                    fileStream.Write(byteData, 0, byteData.Length);
                }
                return new ApiResult();
            }
            catch (ApiException ex)
            {
                var contentJson = JsonConvert.DeserializeObject<RestMsgList>(ex.ErrorContent);
                restID = new RestID(null, contentJson);

            }
            return RestIDToApiResult(restID);
        }

        /// <summary>
        /// Creates a new draft on the server from templateId with one document replaced by the
        /// local file at newDocumentPath, reusing documentId so the server can match the document
        /// being replaced. saveAsTemplate chooses TEMPLATE over PACKAGE.
        /// </summary>
        public override ApiResult UsePackageWithReplacedDocument(string templateId, string documentId,
            string newPackageName, string newDocumentPath, bool saveAsTemplate)
        {
            if (!System.IO.File.Exists(newDocumentPath))
            {
                // A missing file is reported in the same ApiResult shape as server errors, with an
                // empty id and message code 1, without contacting the server.
                return new ApiResult()
                {
                    Id = "",
                    Messages = new List<ResultMsg> { new ResultMsg() { Code = 1, Message = "File doesn't exists", MsgType = ResultMsg.TypeEnum.ERROR } }
                };
            }
            var docName = System.IO.Path.GetFileName(newDocumentPath);
            string base64doc = Convert.ToBase64String(File.ReadAllBytes(newDocumentPath));
            var document1 = new RestDocumentInput(
                id: documentId, content: base64doc, format: RestDocumentInput.FormatEnum.PDF, name: docName, alternateName: docName, documentSource: "DOCUMENT_REPLACEMENT");
            var package = new RestSigningPackageInput()
            {
                Name = newPackageName,
                Type = saveAsTemplate ? RestSigningPackageInput.TypeEnum.TEMPLATE : RestSigningPackageInput.TypeEnum.PACKAGE,
                State = RestSigningPackageInput.StateEnum.DRAFT,
                Documents = new List<RestDocumentInput>(),
            };
            package.Documents.Add(document1);
            IPackagesApi pa = new PackagesApi(SDConfig);
            RestID restID = null;
            try
            {
                restID = pa.CreatePackageUsingPOST1(package, templateId: templateId);
            }
            catch (ApiException ex)
            {
                // API errors become a RestID with a null id and the parsed messages, so callers
                // always receive an ApiResult for server-side failures.
                var contentJson = JsonConvert.DeserializeObject<RestMsgList>(ex.ErrorContent);
                restID = new RestID(null, contentJson);
            }
            return RestIDToApiResult(restID);
        }

        /// <summary>
        /// Converts one server message; a missing code becomes 0, and any type other than ERROR or
        /// WARNING, including an unknown one, becomes INFO.
        /// </summary>
        public static ResultMsg FromRestId(RestMsg msg)
        {
            ResultMsg m = new ResultMsg() {
                Code = msg.Code ?? 0,
                Message = msg.Message,
            };
            switch (msg.Type)
            {
                case RestMsg.TypeEnum.ERROR:
                    m.MsgType = ResultMsg.TypeEnum.ERROR;
                    break;
                case RestMsg.TypeEnum.WARNING:
                    m.MsgType = ResultMsg.TypeEnum.WARNING;
                    break;
                default:
                    m.MsgType = ResultMsg.TypeEnum.INFO;
                    break;
            }
            return m;
        }
        /// <summary>
        /// Copies the server id and converts each message; a null message list stays null instead
        /// of becoming empty.
        /// </summary>
        private static ApiResult RestIDToApiResult(RestID restID)
        {
            return new ApiResult()
            {
                Id = restID.Id,
                Messages = (restID.Messages == null) ?
                    null : restID.Messages._List.Select(message => FromRestId(message)).ToList()
            };
        }

    }
}
