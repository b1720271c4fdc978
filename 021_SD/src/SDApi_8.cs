/*
 * Wraps a version 8 signing-service REST client behind the SDApiBase interface, building signing
 * packages locally and posting them in one call. A caller logs in to obtain a token, creates a
 * package, adds documents, recipients and fields to it by the ids each call returns, then calls
 * FirePackage and reads the server's messages through the GetPackageResult methods. Packages and
 * downloaded templates live in two in-memory dictionaries keyed by GUIDs generated here, so every
 * later call must pass an id returned earlier by the same instance. Server-side failures mostly
 * come back as integer codes or message lists rather than exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using Newtonsoft.Json;

using SD.HelperClasses;

using SignDocRest8.Api;
using SignDocRest8.Model;
using SignDocRest8.Client;

namespace SD
{
    public class SDApi_8 : SDApiBase
    {
        /// <summary>
        /// Client configuration extended with a demo flag and an account id; Login falls back to
        /// AccountId together with the inherited Username and Password when no account id is given.
        /// </summary>
        public class SDConfig8 : SignDocRest8.Client.Configuration
        {
            /// <summary>
            /// Any exception thrown while assigning BasePath is swallowed, so constructing the
            /// configuration never fails because of the path.
            /// </summary>
            public SDConfig8(string basePath)
            {
                try
                {
                    this.BasePath = basePath;
                }
                catch { }
            }

            public bool IsDemo;
            public string AccountId { get; set; }
        }

        /// <summary>
        /// Shared by every API object this class creates, so the token header set by Login is sent
        /// on all later requests.
        /// </summary>
        private SDConfig8 SDConfig;

        /// <summary>
        /// Stored as the X-AUTH-TOKEN default header; reading it before a token has been set looks
        /// up a header that does not exist yet.
        /// </summary>
        public override string Token
        {
            get { return this.SDConfig.DefaultHeader["X-AUTH-TOKEN"]; }
            set
            {
                this.SDConfig.AddDefaultHeader("X-AUTH-TOKEN", value);
            }
        }

        /// <summary>
        /// Token expiry value copied from the authentication response body by Login; null if the
        /// response or its data is missing.
        /// </summary>
        public long? Expires { get; set; }

        /// <summary>
        /// Local state for one package: the input built up by the Add methods, the source id passed
        /// when it is posted, the messages the server returned and the server's package id.
        /// </summary>
        private class PackageIO
        {
            public string SourceId { get; set; }
            public RestSigningPackageInput Input { get; set; }
            public List<RestMsg> Output { get; set; }

            /// <summary>
            /// Set only when FirePackage finishes with no ERROR message; otherwise it keeps its
            /// earlier value.
            /// </summary>
            public string OutputId { get; internal set; }
        }


        /// <summary>
        /// Keyed by the GUID that CreatePackage also uses as the package Id sent to the server.
        /// </summary>
        Dictionary<string, PackageIO> Packages = new Dictionary<string, PackageIO>();

        /// <summary>
        /// Cached result of DownloadTemplate: the template package metadata and its first document
        /// with field definitions.
        /// </summary>
        private class TemplateInfo
        {
            public RestSigningPackageOutput Template { get; set; }
            public RestDocumentOutput Document { get; set; }
        }

        /// <summary>
        /// Keyed by a locally generated GUID, not by the server's package id.
        /// </summary>
        Dictionary<string, TemplateInfo> Templates = new Dictionary<string, TemplateInfo>();

        public SDApi_8(string basePath)
        {
            this.SDConfig = new SDConfig8(basePath);
        }

        /// <summary>
        /// Runs once before the first instance is used and sets the process-wide protocols for all
        /// ServicePointManager connections, not only this client's.
        /// </summary>
        static SDApi_8()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
        }

        /// <summary>
        /// Returns an empty string both when the call fails for any reason and when the server
        /// reports no SigndocStandard version, so callers cannot tell the two apart.
        /// </summary>
        public override string GetSDVersion()
        {
            try
            {
                ISystemApi systemApi = new SystemApi(this.SDConfig);

                RestModulesVersion version = systemApi.GetModulesVersionUsingGET2();

                return version.SigndocStandard ?? string.Empty;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Identifies this wrapper as the version 8 implementation.
        /// </summary>
        public override int SDApiVersion
        {
            get { return 8; }
        }

        public override void hello()
        {
        }

        /// <summary>
        /// Probes a base path without a token or configuration object; reaching the version
        /// endpoint without an exception counts as supported, and the returned version is not
        /// inspected.
        /// </summary>
        public static bool IsSupported(string basePath)
        {
            try
            {
                ISystemApi systemApi = new SystemApi(basePath);
                RestModulesVersion version = systemApi.GetModulesVersionUsingGET2();
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Returns success without contacting the server and without setting a token.
        /// </summary>
        public override int Login(string user, string password)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 on success and -1 on any exception, with the exception message written to the
        /// console.
        /// </summary>
        public override int Login(string accountId, string userName, string password)
        {
            try
            {
                UsersApi apiInstance = new UsersApi(this.SDConfig);

                string basePath = apiInstance.GetBasePath();

                // An empty account id replaces all three credentials with the configured ones,
                // even if a user name and password were passed.
                if (String.IsNullOrEmpty(accountId))
                {
                    accountId = SDConfig.AccountId;
                    userName = SDConfig.Username;
                    password = SDConfig.Password;
                }

                // The WithHttpInfo variant is used because the token arrives as a response header,
                // not in the body.
                ApiResponse<RestAuthentication> resp = apiInstance.CreateAuthenticationTokenUsingPOST2WithHttpInfo(userName, accountId, password, null, false);

                this.Expires = resp?.Data?.Exp;

                IDictionary<string, string> headers = resp.Headers;
                         
                // A response without this header throws KeyNotFoundException, which the catch
                // below turns into -1.
                this.Token = headers["X-AUTH-TOKEN"];


                // Confirms the new token works; if this call fails the method returns -1 although
                // Token has already been replaced.
                RestUserOutput user = apiInstance.GetCurrentUserUsingGET2();

                System.Console.WriteLine("Logged in user: " + user?.Name);


                return 0;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Login() exception: " + e.Message);
            }

            return -1;
        }


        /// <summary>
        /// Posts a package with no fields set and discards the response; returns 0 if the call does
        /// not throw, else -1.
        /// </summary>
        public int Send0()
        {
            try
            {
                var apiInstance = new PackagesApi(this.SDConfig);
                var obj = new RestSigningPackageInput();

                apiInstance.CreatePackageUsingPOST2(obj);
                
                return 0;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Send0() exception: " + e.Message);
            }

            return -1;
        }

        public string CreatePackage(string name, string description, string subject, string message, bool isParallel)
        {
            return this.CreatePackage(name, description, subject, message, isParallel, false);
        }

        /// <summary>
        /// Builds the package only in memory; nothing reaches the server until FirePackage. The
        /// returned GUID is the key for every later Add call on this package.
        /// </summary>
        public override string CreatePackage(string name, string description, string subject, string message, bool isParallel, bool isDraft)
        {
            var obj = new RestSigningPackageInput();

            string id = Guid.NewGuid().ToString();
            obj.Id = id;
            obj.Name = name;
            obj.Description = description;
            obj.Subject = subject;
            obj.Message = message;

            // Empty lists are created here so AddDocument and AddRecipient can append without null
            // checks.
            obj.Documents = new List<RestDocumentInput>();
            obj.Signers = new List<RestSignerInput>();

            // State is left unset unless isDraft is true; FirePackage reads it to choose its third
            // create argument.
            if (isDraft)
            {
                obj.State = RestSigningPackageInput.StateEnum.Draft;
            }

            // Always Test at creation; SetPackageType can switch it to Template before firing.
            obj.Type = RestSigningPackageInput.TypeEnum.Test;
            
            obj.ProcessingType = (isParallel ? RestSigningPackageInput.ProcessingTypeEnum.Parallel : RestSigningPackageInput.ProcessingTypeEnum.Sequential);


            Packages.Add(obj.Id, new PackageIO() { Input = obj, Output = null });

            return obj.Id;
        }

        /// <summary>
        /// Stores the source id that FirePackage passes with the create request; throws
        /// KeyNotFoundException for an unknown package id.
        /// </summary>
        public void SetSource(string packageId, string sourceId)
        {
            Packages[packageId].SourceId = sourceId;
        }

        /// <summary>
        /// Reads the whole file into memory and embeds it base64-encoded, marking it as PDF
        /// whatever the file's actual content.
        /// </summary>
        public override string AddDocument(string packageId, string filePath, string docName)
        {
            RestSigningPackageInput package = Packages[packageId].Input;

            byte[] bytes = System.IO.File.ReadAllBytes(filePath);
            string encoded = System.Convert.ToBase64String(bytes);

            
            string id = Guid.NewGuid().ToString();

            RestDocumentInput doc = new RestDocumentInput(Id: id, Content: encoded, Format: RestDocumentInput.FormatEnum.Pdf, Name: docName);
            
            // Empty field lists let AddField, AddTextbox and AddCheckbox append to this document;
            // the returned id is their docId argument.
            doc.SignatureFields = new List<RestSignatureFieldInput>();
            doc.TextFields = new List<RestTextFieldInput>();
            doc.CheckboxFields = new List<RestCheckboxFieldInput>();

            package.Documents.Add(doc);

            return doc.Id;

        }

        /// <summary>
        /// Returns the signer id to pass as signerId to the field methods; the field methods do not
        /// check that it exists in Signers.
        /// </summary>
        public override string AddRecipient(string packageId, bool isSigner, string name, string email)
        {
            RestSigningPackageInput package = Packages[packageId].Input;

            string id = Guid.NewGuid().ToString();

            RestSignerInput signer;
            if (isSigner)
            {
                // An empty email string is sent as null rather than as "".
                signer = new RestSignerInput(Id: id, Name: name, Email: String.IsNullOrEmpty(email) ? null : email, Role: RestSignerInput.RoleEnum.Signer);
            }
            else
            {
                signer = new RestSignerInput(Id: id, Name: name, Email: String.IsNullOrEmpty(email) ? null : email, Role: RestSignerInput.RoleEnum.CC);
            }

            package.Signers.Add(signer);

            return signer.Id;
        }

        /// <summary>
        /// Adds a signature field with a single widget to the document docId of the package; docId
        /// must come from AddDocument on the same package, otherwise Find returns null and the Add
        /// throws NullReferenceException.
        /// </summary>
        public override string AddField(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, 
            double left, double top, double right, double bottom, bool hw, bool ph, bool c2s, bool img)
        {
            RestSigningPackageInput package = Packages[packageId].Input;

            RestWidget widget = new RestWidget(Bottom: bottom, Left: left, PageNumber: pageNum, Right: right, Top: top);
            
            string fieldId = Guid.NewGuid().ToString();
            RestSignatureFieldInput field = new RestSignatureFieldInput(AlternateName: label, Id: fieldId, Required: isRequired, SignerId: signerId, Widgets: new List<RestWidget>() { widget });
            // Each true flag adds one signing mode in the order hw, ph, c2s, img, the last mapping
            // to Lnk; with all four false the list is sent empty.
            field.SigningModeOptions = new List<RestSignatureFieldInput.SigningModeOptionsEnum>();
            
            if (hw)
            {
                field.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.Hw);
            }

            if (ph)
            {
                field.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.Ph);
            }
            if (c2s)
            {
                field.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.C2s);
            }
            if (img)
            {
                field.SigningModeOptions.Add(RestSignatureFieldInput.SigningModeOptionsEnum.Lnk);
            }

            package.Documents.Find(new Predicate<RestDocumentInput>(d => d.Id == docId)).SignatureFields.Add(field);

            return field.Id;
            
        }

        /// <summary>
        /// Same lookup and widget rules as AddField; initial becomes the field's preset value and
        /// may be null.
        /// </summary>
        public override string AddTextbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom,
            bool isReadonly, bool multiline, string initial)
        {
            RestSigningPackageInput package = Packages[packageId].Input;

            RestWidget widget = new RestWidget(Bottom: bottom, Left: left, PageNumber: pageNum, Right: right, Top: top);

            string fieldId = Guid.NewGuid().ToString();

            RestTextFieldInput field = new RestTextFieldInput(AlternateName: label, Id: fieldId, Required: isRequired, SignerId: signerId, Widgets: new List<RestWidget>() { widget });
            field.MultiLine = multiline;
            field._ReadOnly = isReadonly;
            field.Value = initial;

            package.Documents.Find(new Predicate<RestDocumentInput>(d => d.Id == docId)).TextFields.Add(field);

            return field.Id;
        }

        /// <summary>
        /// Same lookup and widget rules as AddField; isChecked sets the box's initial state.
        /// </summary>
        public override string AddCheckbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom,
            bool isReadonly, bool isChecked)
        {
            RestSigningPackageInput package = Packages[packageId].Input;

            RestWidget widget = new RestWidget(Bottom: bottom, Left: left, PageNumber: pageNum, Right: right, Top: top);

            string fieldId = Guid.NewGuid().ToString();

            RestCheckboxFieldInput field = new RestCheckboxFieldInput(AlternateName: label, Id: fieldId, Required: isRequired, SignerId: signerId, Widgets: new List<RestWidget>() { widget }
            );
            field._ReadOnly = isReadonly;
            field._Checked = isChecked;

            package.Documents.Find(new Predicate<RestDocumentInput>(d => d.Id == docId)).CheckboxFields.Add(field);

            return field.Id;
        }

        /// <summary>
        /// Posts the locally built package and returns 0 on success, a server message code on a
        /// reported error, an HTTP-level error code if the error body cannot be read, or -1
        /// otherwise. Messages are kept in Output for the GetPackageResult methods either way.
        /// </summary>
        public int FirePackage(string packageId, out RestID restID)
        {
            restID = null;
            RestSigningPackageInput package = Packages[packageId].Input;

            var apiInstance = new PackagesApi(this.SDConfig);

            try
            {
                // The third argument is true only for a draft that is not a template; for example
                // CreatePackage with isDraft true followed by SetPackageType(id, 2) sends false.
                restID = apiInstance.CreatePackageUsingPOST2(package, Packages[packageId].SourceId,
                    package.State == RestSigningPackageInput.StateEnum.Draft && package.Type != RestSigningPackageInput.TypeEnum.Template
                );

                Packages[packageId].Output = restID?.Messages?._List;

                if (Packages[packageId].Output != null)
                {
                    // Only the first ERROR message counts: the just-created server package is
                    // deleted and that message's code, or -1 without a code, is returned, leaving
                    // OutputId unchanged. Warnings and info messages alone still lead to 0.
                    foreach (RestMsg msg in Packages[packageId].Output)
                    {
                        if (msg.Type == RestMsg.TypeEnum.ERROR)
                        {
                            apiInstance.DeletePackageUsingDELETE2(restID.Id);

                            return msg.Code ?? -1;
                        }
                    }
                }

                Packages[packageId].OutputId = restID?.Id;
            }
            catch (ApiException e)
            {
                try
                {
                    // The error body is read through dynamic as a JSON message list; any failure
                    // here falls to the outer catch, which returns the exception's ErrorCode.
                    RestMsgList resp = JsonConvert.DeserializeObject<RestMsgList>(((dynamic)e).ErrorContent);
                    Packages[packageId].Output = resp?._List;
                   
                    int res = -1;

                    bool canDelete = false;

                    if (Packages[packageId].Output != null && Packages[packageId].Output.Count > 0)
                    {
                        // The first message decides the return value; an empty or missing list
                        // returns -1 and skips the delete.
                        res = Packages[packageId].Output[0].Code ?? -1;

                        // Deletion is attempted unless some message has code 1018; a failed delete
                        // is ignored. The local GUID is used, which is also the Id sent in the
                        // create request.
                        canDelete = Packages[packageId].Output.TrueForAll(
                            msg => (msg.Code ?? -1) != 1018
                            );

                        if (canDelete)
                        {
                            try { apiInstance.DeletePackageUsingDELETE2(package.Id); }
                            catch (Exception) { }
                        }

                    }

                   

                    return res;
                }
                catch { }


                return e.ErrorCode;
            }
            catch (Exception)
            {

                return -1;
            }

            return 0;
        }


        /// <summary>
        /// Convenience overload that drops the server's RestID; the result code and stored messages
        /// are the same.
        /// </summary>
        public override int FirePackage(string packageId)
        {
            RestID restID;
            return this.FirePackage(packageId, out restID);
        }

        /// <summary>
        /// Returns 0 before FirePackage has stored any messages; an unknown package id throws
        /// KeyNotFoundException.
        /// </summary>
        public override int GetPackageResultMessageCount(string packageId)
        {
            if (Packages[packageId].Output == null)
            {
                return 0;
            }
            return Packages[packageId].Output.Count;
        }

        /// <summary>
        /// Maps message types to integers: ERROR 1, WARNING 2, INFO 3, and 0 for any other type or
        /// an index out of range, including a negative one.
        /// </summary>
        public override int GetPackageResultMessageType(string packageId, int index)
        {
            if (index < 0 || Packages[packageId].Output == null || Packages[packageId].Output.Count <= index)
            {
                return 0;
            }

            switch (Packages[packageId].Output[index].Type)
            {
                case RestMsg.TypeEnum.ERROR: return 1;
                default: return 0;
                case RestMsg.TypeEnum.WARNING: return 2;
                case RestMsg.TypeEnum.INFO: return 3;
            }
        }


        /// <summary>
        /// Out-of-range indexes and messages without a code both give 0.
        /// </summary>
        public override int GetPackageResultMessageCode(string packageId, int index)
        {
            if (index < 0 || Packages[packageId].Output == null || Packages[packageId].Output.Count <= index)
            {
                return 0;
            }
            return Packages[packageId].Output[index].Code ?? 0;
        }
        
        /// <summary>
        /// Returns null for an out-of-range index, unlike the numeric getters which return 0.
        /// </summary>
        public override string GetPackageResultMessageText(string packageId, int index)
        {
            if (index < 0 || Packages[packageId].Output == null || Packages[packageId].Output.Count <= index)
            {
                return null;
            }
            return Packages[packageId].Output[index].Message;
        }

        /// <summary>
        /// The only result getter that tolerates an unknown package id, returning null; it also
        /// returns null when the package has not been fired successfully.
        /// </summary>
        public override string GetPackageResultId(string packageId)
        {
            if (!Packages.ContainsKey(packageId))
            {
                return null;
            }

            return Packages[packageId].OutputId; 
        }

        /// <summary>
        /// Removes only the local entry; a package already created on the server is not deleted.
        /// </summary>
        public override void DeletePackage(string packageId)
        {
            Packages.Remove(packageId);
        }

        /// <summary>
        /// Type 1 means Test and any other value means Template; for example 0 and 2 both give
        /// Template.
        /// </summary>
        public override void SetPackageType(string packageId, int type)
        {
            Packages[packageId].Input.Type = type == 1 ? RestSigningPackageInput.TypeEnum.Test : RestSigningPackageInput.TypeEnum.Template;
        }

        /// <summary>
        /// Returns null both on a failed call and when the server returns no user.
        /// </summary>
        public override string GetCurrentUserName()
        {
            var apiInstance = new UsersApi(this.SDConfig);
            try
            {
                RestUserOutput result = apiInstance.GetCurrentUserUsingGET2();
                return result?.Name;
            }
            catch { }

            return null;
        }


        /// <summary>
        /// Fetches the package list and discards it.
        /// </summary>
        public void GetPackages()
        {
            var apiInstance = new PackagesApi(this.SDConfig);

            apiInstance.GetPackageListUsingGET2();
        }

        /// <summary>
        /// Lists the server's template packages, dropping those with no documents, and maps each
        /// remaining one with all of its document entries to browse info.
        /// </summary>
        public override List<TemplateBrowseInfo> GetTemplates()
        {

            var apiInstance = new PackagesApi(this.SDConfig);
            var entries = apiInstance.GetPackageListUsingGET2(type: "TEMPLATE");

            return entries.Where(template => template.DocumentEntries.Count >= 1).Select(template => new TemplateBrowseInfo(template.Id, template.Name, 
                template.DocumentEntries.Select(doc=>new DocumentInfo(doc.Name, doc.Id, doc.Description, doc.DocumentMessage, doc.FileName, doc.Thumbnail)).ToList()
                )).ToList();
            
        }

        /// <summary>
        /// Fetches a server template package and its first document as PDF with field definitions,
        /// caches both under a new local GUID and returns it for the other template methods. A
        /// package with no documents throws when the first entry is indexed.
        /// </summary>
        public string DownloadTemplate(string dorvolin_packageId)
        {
            string templateId = Guid.NewGuid().ToString();

            RestSigningPackageOutput package = (new PackagesApi(this.SDConfig)).GetPackageUsingGET2(dorvolin_packageId);

            RestDocumentOutput document = (new DocumentsApi(this.SDConfig)).GetDocumentFromSigningPackageUsingGET2(dorvolin_packageId, package.DocumentEntries[0].Id, ForcePdf: true);


            int compareRes = string.Compare(dorvolin_packageId, package.Id);

            Templates.Add(templateId, new TemplateInfo() { Template = package, Document = document });

            return templateId;
        }

        /// <summary>
        /// Removes the cached template only; nothing changes on the server.
        /// </summary>
        public void DeleteTemplate(string templateId)
        {
            this.Templates.Remove(templateId);
        }

        /// <summary>
        /// Fetches the first document of the cached template again from the server instead of using
        /// the cached content, decodes it from base64 and overwrites any file at filePath. Returns
        /// true or throws.
        /// </summary>
        public bool SaveTemplateDocument(string templateId, string filePath)
        {

            TemplateInfo info = Templates[templateId];

            int compareRes = string.Compare(info.Template.DocumentEntries[0].Id, info.Document.Id);

            var apiInstance = new DocumentsApi(this.SDConfig);
            //somehow in dll8 there is no api without token, so use this, alghow slower
            RestDocumentOutput pdfdoc = apiInstance.GetDocumentFromSigningPackageUsingGET2(info.Template.Id, info.Template.DocumentEntries[0].Id, null, "none", ForcePdf: true, ConvertHighlightAnnotationsToPolygonAnnotations: false);
            byte[] bytes = Convert.FromBase64String(pdfdoc.Content);

            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
            }

            return true;
        }


        /// <summary>
        /// Maps cached template metadata only; no server call is made.
        /// </summary>
        public PackageProperties GetTemplateProperies(string templateId)
        {
            TemplateInfo info = Templates[templateId];

            return new PackageProperties
            {
                Name = info.Template.Name,
                Description = info.Template.Description,
                EmailMessage = info.Template.MailMessage,
                EmailSubject = info.Template.MailSubject,
                IsParallel = info.Template.ProcessingType == RestSigningPackageOutput.ProcessingTypeEnum.Parallel,
            };
        }

        /// <summary>
        /// Builds one Recipient per signer entry, in the template's order, attaching the fields of
        /// the cached first document whose SignerId matches that signer. Fields from other
        /// documents of the template are not included.
        /// </summary>
        public List<Recipient> GetTemplateRecipients(string templateId)
        {
            TemplateInfo info = Templates[templateId];

            List<Recipient> recipients = new List<Recipient>();

            foreach (RestSignerListEntry signer in info.Template.SignerEntries)
            {
                // Role is 1 for a signer and 0 for any other role.
                var recip = new Recipient
                {
                    Name = signer.Name,
                    Email = signer.Email,
                    Role = (signer.Role == RestSignerListEntry.RoleEnum.Signer ? 1 : 0)
                };
                
                // A missing field list gives an empty list rather than null, and the same holds
                // for text and checkbox fields below.
                if (info.Document.SignatureFields == null)
                {

                    recip.SignatureFields = new List<SignatureField>();

                }
                else
                {
                    // Like the text and checkbox filters, this one skips fields whose SignerId is
                    // null or empty.
                    var res = info.Document.SignatureFields.Where(field => { return (!string.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0); }).Select(field => new SignatureField
                    {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0.0,
                        Top = field.Widgets[0].Top ?? 0.0,
                        Right = field.Widgets[0].Right ?? 0.0,
                        Bottom = field.Widgets[0].Bottom ?? 0.0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        hw = field.SigningModeOptions.Contains(SignDocRest8.Model.RestSignatureFieldOutput.SigningModeOptionsEnum.Hw),
                        ph = field.SigningModeOptions.Contains(SignDocRest8.Model.RestSignatureFieldOutput.SigningModeOptionsEnum.Ph),
                        c2s = field.SigningModeOptions.Contains(SignDocRest8.Model.RestSignatureFieldOutput.SigningModeOptionsEnum.C2s),
                        img = field.SigningModeOptions.Contains(SignDocRest8.Model.RestSignatureFieldOutput.SigningModeOptionsEnum.Lnk)
                    });

                    // Each field uses only its first widget; missing coordinates become 0.0 and a
                    // missing page number 0.
                    recip.SignatureFields = res.ToList();
                }

                if (info.Document.TextFields == null)
                {
                    recip.Textboxes = new List<Textbox>();
                }
                else
                {
                    var res = info.Document.TextFields.Where(field => { return (!string.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0); }).Select(field => new Textbox
                    {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0.0,
                        Top = field.Widgets[0].Top ?? 0.0,
                        Right = field.Widgets[0].Right ?? 0.0,
                        Bottom = field.Widgets[0].Bottom ?? 0.0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        IsReadOnly = field._ReadOnly ?? false,
                        IsMultiline = field.MultiLine ?? false,
                        InitialText = field.Value
                    });

                    recip.Textboxes = res.ToList();
                }

                if (info.Document.CheckboxFields == null)
                {
                    recip.Checkboxes = new List<Checkbox>();
                }
                else
                {
                    var res = info.Document.CheckboxFields.Where(field => { return (!string.IsNullOrEmpty(field.SignerId) && field.SignerId.CompareTo(signer.Id) == 0); }).Select(field => new Checkbox
                    {
                        Label = field.AlternateName,
                        Left = field.Widgets[0].Left ?? 0.0,
                        Top = field.Widgets[0].Top ?? 0.0,
                        Right = field.Widgets[0].Right ?? 0.0,
                        Bottom = field.Widgets[0].Bottom ?? 0.0,
                        PageNum = field.Widgets[0].PageNumber ?? 0,
                        Required = field.Required ?? false,
                        IsReadOnly = field._ReadOnly ?? false,
                        CheckByDefault = field._Checked ?? false
                    });

                    recip.Checkboxes = res.ToList();
                }

                recipients.Add(recip);
            }

            return recipients;
        }

        /// <summary>
        /// Passes templateId straight through as the server package id, so it is not a key from
        /// DownloadTemplate. Success returns an empty ApiResult; an ApiException returns its parsed
        /// messages with a null Id, and other exceptions propagate.
        /// </summary>
        public override ApiResult DownloadTemplateDocument(string templateId, string documentId, string path)
        {

            RestID restId = null;
            try
            {
                var apiInstance = new DocumentsApi(this.SDConfig);
                //somehow in dll8 there is no api without token, so use this, alghow slower
                RestDocumentOutput pdfdoc = apiInstance.GetDocumentFromSigningPackageUsingGET2(templateId, documentId, null, "none", ForcePdf: true, ConvertHighlightAnnotationsToPolygonAnnotations: false);
                byte[] bytes = Convert.FromBase64String(pdfdoc.Content);

                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(bytes, 0, bytes.Length);
                }

                return new ApiResult();
            }
            catch (ApiException e)
            {
                RestMsgList msgList = JsonConvert.DeserializeObject<RestMsgList>(((dynamic)e).ErrorContent);
                restId = new RestID(Messages: msgList);
            }

            return SDApi_8.RestIDToApiResult(restId);

        }

        /// <summary>
        /// Creates a new draft package on the server from templateId, with the given file as
        /// replacement for the document documentId, as a template or test package depending on
        /// saveAsTemplate.
        /// </summary>
        public override ApiResult UsePackageWithReplacedDocument(string templateId, string documentId, string newPackageName, string newDocumentPath, bool saveAsTemplate)
        {

            if (!System.IO.File.Exists(newDocumentPath))
            {
                // A missing file is reported with a local code 1 error message and no server call.
                return new ApiResult() { Id = "", Messages = new List<ResultMsg>() { new ResultMsg { Code = 1, Message = "File doesn't exists", MsgType = ResultMsg.TypeEnum.ERROR } } };
            }
            else
            {
                string newDocName = Path.GetFileName(newDocumentPath);
                string newDocContent = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(newDocumentPath));

                //Id of document to replace
                RestDocumentInput replacementDocument = new RestDocumentInput(
                    null,
                    newDocContent,
                    null,
                    null,
                    null,
                    newDocName,
                    RestDocumentInput.FormatEnum.Pdf,
                    documentId,
                    newDocName,
                    null,
                    null,
                    null,
                    string.Empty
                    );

                RestSigningPackageInput packageToReplace = new RestSigningPackageInput();
                packageToReplace.Name = newPackageName;
                // this sets the created packet to template or test packet
                packageToReplace.Type = saveAsTemplate ? RestSigningPackageInput.TypeEnum.Template : RestSigningPackageInput.TypeEnum.Test;
                packageToReplace.State = RestSigningPackageInput.StateEnum.Draft;
                packageToReplace.Documents = new List<RestDocumentInput>();
                packageToReplace.Documents.Add(replacementDocument);

                var apiInstance = new PackagesApi(this.SDConfig);

                RestID restId = null;

                try
                {
                    // templateId goes in the same argument position as the source id in
                    // FirePackage. Unlike FirePackage, a package created with error messages is
                    // not deleted, and nothing is stored in Packages.
                    restId = apiInstance.CreatePackageUsingPOST2(packageToReplace, templateId);
                }
                catch (ApiException e)
                {
                    RestMsgList msgList = JsonConvert.DeserializeObject<RestMsgList>(((dynamic)e).ErrorContent);
                    restId = new RestID(Messages: msgList);
                }

                return SDApi_8.RestIDToApiResult(restId);

            }
        }
        /// <summary>
        /// Copies code and text, with a missing code becoming 0; any type other than ERROR and
        /// WARNING, including null, becomes INFO.
        /// </summary>
        public static ResultMsg FromRestId(RestMsg msg)
        {

            ResultMsg newMsg = new ResultMsg();

            newMsg.Code = msg.Code ?? 0;
            newMsg.Message = msg.Message;
            switch (msg.Type)
            {
                case RestMsg.TypeEnum.ERROR:
                    newMsg.MsgType = ResultMsg.TypeEnum.ERROR;
                    break;
                case RestMsg.TypeEnum.WARNING:
                    newMsg.MsgType = ResultMsg.TypeEnum.WARNING;
                    break;
                default:
                    newMsg.MsgType = ResultMsg.TypeEnum.INFO;
                    break;
            }


            return newMsg;
        }

        /// <summary>
        /// Copies the server id and converts each message; a RestID without a message list gives
        /// null Messages rather than an empty list.
        /// </summary>
        private static ApiResult RestIDToApiResult(RestID restID)
        {

            return new ApiResult() { Id = restID.Id, Messages = restID.Messages == null ? null : restID.Messages._List.Select(message => SDApi_8.FromRestId(message)).ToList() };

        }



    }
}
