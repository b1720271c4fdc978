using System;
using System.Collections.Generic;
using System.Linq;

/*! \mainpage SDApi
  
     This is an API to use Templates and replace document files (2.7.0+).
     
     It has one breaking change in the 2.7.0 version, the \b UsePackageWithReplacedDocument() method.
 
     If you are already using SDApi, please update to this version.
 
     Updating to this version is easy: just add 'false' to every call you are making to this method.
 */

namespace SD
{    
    //base class of all the concrete API classes, exposes the main (i.e. in-package) calls
    /// <summary>
    /// Base class to the version-aware implementations (SDApi_7 and SDApi_8)
    /// </summary>
    public abstract class SDApiBase
    {
        #region TEST & LOGIN

        /// <summary>
        /// Sample method.
        /// </summary>
        public abstract void hello();

        /// <summary>
        /// Authentication token, the result of Login().
        /// </summary>
        public abstract string Token { get; set; }

        /// <summary>
        /// Perform a Login to the SD.Server.
        /// </summary>
        /// <param name="accountId">account ID for login</param>
        /// <param name="userName">user ID</param>
        /// <param name="password">password</param>
        /// <returns>1 if success, other values indicate error</returns>
        public abstract int Login(string accountId, string userName, string password);

        /// <summary>
        /// Perform a Login to the SD.Server using the default account ID (assumes authentication version 2).
        /// </summary>
        /// <param name="user">username</param>
        /// <param name="password">password</param>
        /// <returns>1 if success, other values indicate error</returns>
        public abstract int Login(string user, string password);

        /// <summary>
        /// Returns the version of the SD.Server.
        /// </summary>
        /// <returns>a string with the version</returns>
        public abstract string GetSDVersion();

        /// <summary>
        /// The API version implemented.
        /// </summary>
        /// <remarks>
        /// 7 - implements SDApi_7
        /// 
        /// 8 - implements SDApi_8
        /// </remarks>
        public abstract int SDApiVersion { get; }
        #endregion


        #region PACKAGE CREATION

        /// <summary>
        /// Creates a package (envelope) and returns its unique ID (e.g. 'PKG1234ABCD').
        /// </summary>
        /// <param name="name">The package's name</param>
        /// <param name="description">Some description value that every signer will be able to read (before requesting signature)</param>
        /// <param name="subject">The subject of the message that will be sent to each signer and await their reaction</param>
        /// <param name="message">The body of the message that will be sent to each signer and await their reaction</param>
        /// <param name="isParallel">Sign order (true - in parallel, false - serial)</param>
        /// <param name="isDraft">Is the package a draft (will not send emails) or final (will send request emails)</param>
        /// <returns>The package's ID</returns>
        public abstract string CreatePackage(string name, string description, string subject, string message, bool isParallel, bool isDraft);

        /// <summary>
        /// Linkes a document to a package (it must exist, it cannot be a draft; use SDApi_8 for template packages).
        /// </summary>
        /// <remarks>
        /// packageId is not verified and there will be no error if it doesn't exist.
        /// </remarks>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="filePath">The PDF document's full path</param>
        /// <param name="docName">The document unique name; this name will be used later in AddField and other Add*</param>
        /// <returns>Document id within the package, or null if something goes wrong (e.g. unsupported file type or file not found messages)</returns>
        public abstract string AddDocument(string packageId, string filePath, string docName);

        /// <summary>
        /// Adds an email recipient to a package returning its unique recipient id (e.g. 'CD12345'), which will be used in all other API calls.
        /// </summary>
        /// <remarks>
        /// Only signers can be added. Therefore isSigner cannot be false in this API.
        /// </remarks>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="isSigner">Is this recipient a signer</param>
        /// <param name="name">Recipient name (must be as accurate as possible so document can be defensibly used)</param>
        /// <param name="email">Recipient email</param>
        /// <returns>recipient id (in the form 'CD12345'); if isSigner is false then null is returned because no ID is generated</returns>
        public abstract string AddRecipient(string packageId, bool isSigner, string name, string email);

        /// <summary>
        /// Adds a "Click to Sign" Field to a package linked to an existing recipient.
        /// </summary>
        /// <remarks>
        /// Use pageNum -1 to sign the last page.
        /// 
        /// If the HW and/or Photo parameters are checked in SignDoc Admin then the Field has a fixed size: 80x30 for HW; 160x120 for Photo.
        /// 
        /// Fields are shown in the top-left corner overlapping other fields as well as the protected area (e.g. the _SIG area if any).
        /// 
        /// Check the PDF in SignDoc or internally in your library to see if field coordinates are as expected. Always remember in PDFs the top-left corner is the 0,0 point, which is different than in some DI/EDM libraries.
        /// 
        /// If you create more than one Field per Document only the last one went through.
        /// </remarks>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="docId">The ID of the target document (in-package only)</param>
        /// <param name="signerId">The ID of the recpient/signer</param>
        /// <param name="label">A prefill/input/in-situ label value</param>
        /// <param name="isRequired">Is filling the Field mandatory</param>
        /// <param name="pageNum">The destination page (1-based sequential)</param>
        /// <param name="left">the left coordinate of the field</param>
        /// <param name="top">the top coordinate of the field</param>
        /// <param name="right">the right coordinate of the field</param>
        /// <param name="bottom">the bottom coordinate of the field</param>
        /// <param name="hw">does the signer have HW capture capability 
        /// <param name="ph">does the signer have Photo capture capability
        /// <param name="c2s">does the signer have Click2Sign capability
        /// <param name="img">does the signer have image capture capability
        /// <returns>a field id with the prefix "SF", or null if different that Click-to-Sign is chosen</returns>
        public abstract string AddField(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool hw, bool ph, bool c2s, bool img);

        /// <summary>
        /// Adds a Textbox Field to a package linked to an existing recipient.
        /// </summary>
        /// <remarks>
        /// Use pageNum -1 to sign the last page.
        /// 
        /// If the HW and/or Photo parameters are checked in SignDoc Admin then the Field has a fixed size: 80x30 for HW; 160x120 for Photo.
        /// 
        /// Fields are shown in the top-left corner overlapping other fields as well as the protected area (e.g. the _SIG area if any).
        /// 
        /// Check the PDF in SignDoc or internally in your library to see if field coordinates are as expected. Always remember in PDFs the top-left corner is the 0,0 point, which is different than in some DI/EDM libraries.
        /// 
        /// If you create more than one Field per Document only the last one went through.
        /// 
        /// Setting multiline=true also increases the font size.
        /// </remarks>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="docId">The ID of the target document (in-package only)</param>
        /// <param name="signerId">The ID of the recpient/signer</param>
        /// <param name="label">A prefill/input/in-situ label value</param>
        /// <param name="isRequired">Is filling the Field mandatory</param>
        /// <param name="pageNum">The destination page (1-based sequential)</param>
        /// <param name="left">the left coordinate of the field</param>
        /// <param name="top">the top coordinate of the field</param>
        /// <param name="right">the right coordinate of the field</param>
        /// <param name="bottom">the bottom coordinate of the field</param>
        /// <param name="isReadonly">if true only the initial value is accepted, if false the value can be changed by the signer</param>
        /// <param name="multiline">Allow more than one line</param>
        /// <param name="initial">The value to place in the Field (regardless of isReadonly setting)</param>
        /// <returns>a field id with the prefix "SF", or null if different that Click-to-Sign is chosen</returns>
        public abstract string AddTextbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool isReadonly, bool multiline, string initial);

        /// <summary>
        /// Adds a Checkbox Field to a package linked to an existing recipient.
        /// </summary>
        /// <remarks>
        /// Use pageNum -1 to sign the last page.
        /// 
        /// If the HW and/or Photo parameters are checked in SignDoc Admin then the Field has a fixed size: 80x30 for HW; 160x120 for Photo.
        /// 
        /// Fields are shown in the top-left corner overlapping other fields as well as the protected area (e.g. the _SIG area if any).
        /// 
        /// Check the PDF in SignDoc or internally in your library to see if field coordinates are as expected. Always remember in PDFs the top-left corner is the 0,0 point, which is different than in some DI/EDM libraries.
        /// 
        /// If you create more than one Field per Document only the last one went through.
        /// </remarks>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="docId">The ID of the target document (in-package only)</param>
        /// <param name="signerId">The ID of the recpient/signer</param>
        /// <param name="label">A prefill/input/in-situ label value</param>
        /// <param name="isRequired">Is filling the Field mandatory</param>
        /// <param name="pageNum">The destination page (1-based sequential)</param>
        /// <param name="left">the left coordinate of the field</param>
        /// <param name="top">the top coordinate of the field</param>
        /// <param name="right">the right coordinate of the field</param>
        /// <param name="bottom">the bottom coordinate of the field</param>
        /// <param name="isReadonly">The signer cannot change the value of the field</param>
        /// <param name="isChecked">The checkbox initial value</param>
        /// <returns>a field id with the prefix "SF", or null if different that Click-to-Sign is chosen</returns>
        public abstract string AddCheckbox(string packageId, string docId, string signerId, string label, bool isRequired, int pageNum, double left, double top, double right, double bottom, bool isReadonly, bool isChecked);
        #endregion
        #region FIRE & OBSERVE

        /// <summary>
        /// Tries to send request emails to all recipients (if it is final and serial), or its only recipient (if final and parallel).
        /// </summary>
        /// <remarks>
        /// You can use GetPackageResultMessageCount() to see how many errors and/or warnings and/or info messages were generated.
        /// 
        /// All error messages will abort the firing and they can be obtained from GetPackageResult*() methods.
        /// </remarks>
        /// <param name="packageId">the target package to fire</param>
        /// <returns>1 if success, > 0 (warnings only) if success, < 0 if error (cancelled)</returns>
        public abstract int FirePackage(string packageId);

        /// <summary>
        /// Used to set the pacakge 'type' flag to 'default' (too obscure to create a method but the type is very important...).
        /// </summary>
        /// <param name="packageId">package ID</param>
        /// <param name="type">type (0 by default)</param>
        public abstract void SetPackageType(string packageId, int type);

        /// <summary>
        /// Returns the number of messages to be retrieved; these messages are generated in case of errors, warnings, or just informative.
        /// </summary>
        /// <param name="packageId">The ID of the target package</param>
        /// <returns>Number of messages to be retrieved by GetMessageCode, GetMessageType, and GetMessageText</returns>
        public abstract int GetPackageResultMessageCount(string packageId);

        /// <summary>
        /// Returns the message 'code' so each one has a unique way of being identified (e.g. for translation).
        /// </summary>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="index">0-based message index, within the range [0, GetPackageResultMessageCount())</param>
        /// <returns>message code</returns>
        public abstract int GetPackageResultMessageCode(string packageId, int index);

        /// <summary>
        /// Returns the type of message (1 == error; 2 == warning; 3 == info).
        /// </summary>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="index">0-based message index, within the range [0, GetPackageResultMessageCount())</param>
        /// <returns>message type</returns>
        public abstract int GetPackageResultMessageType(string packageId, int index);

        /// <summary>
        /// Returns the message text.
        /// </summary>
        /// <param name="packageId">The ID of the target package</param>
        /// <param name="index">0-based message index, within the range [0, GetPackageResultMessageCount())</param>
        /// <returns>message text</returns>
        public abstract string GetPackageResultMessageText(string packageId, int index);

        /// <summary>
        /// Returns the document result ID after a package was filled or docs was rejected.
        /// </summary>
        /// <param name="packageId">The ID of the target package</param>
        /// <returns>A string with encoded COMPLETE and REJECTED document IDs (if any)</returns>
        public abstract string GetPackageResultId(string packageId);

        /// <summary>
        /// Delete a given Draft Package.
        /// </summary>
        /// <param name="packageId">The ID of the target package (draft or final)</param>
        public abstract void DeletePackage(string packageId);
        #endregion
        #region INFO & BROWSE

        /// <summary>
        /// Returns the current user name (i.e. the one that has logged in).
        /// </summary>
        /// <returns>A string with the user name</returns>
        public abstract string GetCurrentUserName();

        /// <summary>
        /// Returns a list of available templates for the current user that has logged in (and NOT a Draft; Draft Template packages are not supported in SDApi).
        /// </summary>
        /// <returns>A list of TemplateBrowseInfo objects</returns>
        public abstract List<TemplateBrowseInfo> GetTemplates();
        #endregion


        #region Templates

        /// <summary>
        /// Downloads a template document from the repository
        /// </summary>
        /// <param name="templateId">the template ID</param>
        /// <param name="documentId">the template document ID</param>
        /// <param name="path">the destination path and name</param>
        /// <returns>an ApiResult object with the Messages array field set to something in case of errors encountered while downloading</returns>
        public abstract ApiResult DownloadTemplateDocument(string templateId, string documentId, string path);

        /// <summary>
        /// Creates a package based on an existing template but changed for documentId with the content fro newDocumentPath
        /// </summary>
        /// <remarks>
        /// This method must be called FreshEyes right after the template is listed in a TemplateBrowseInfo object (use GetTemplates() for that) because 
        /// ther is no (new) local storage linking package IDs to Template Documents IDs.
        /// </remarks>
        /// <param name="templateId">ID of the template to use</param>
        /// <param name="documentId">the template document ID to be replaced</param>
        /// <param name="newPackageName">name of the package</param>
        /// <param name="newDocumentPath">full path of the document file that can replace documentId (or complement it, if saveAsTemplate is TRUE)</param>
        /// <param name="saveAsTemplate">two meanings: TRUE if newDocumentPath is meant to be kept in the template after the package is done, FALSE for "keep the new document but do NOT save it in the template for future uses"</param>
        /// <returns>An ApiResult object with Id and Messages fields set</returns>
        public abstract ApiResult UsePackageWithReplacedDocument(string templateId, string documentId, string newPackageName, string newDocumentPath, bool saveAsTemplate);

        #endregion

        #region BASE CLASS

        /// <summary>
        /// Factory method that uses the actual server to detect and return an object that corresponds to the well-supported version.
        /// </summary>
        /// <param name="basePath">server URI</param>
        /// <returns>the instantiated version that can handle this particular server, or null in case of error/incompatibility</returns>
        public static SDApiBase GetLatest(string basePath) {
            // Probing newest first matters: a server that passes both checks gets SDApi_8, the
            // richer interface with template package support, and SDApi_7 is only the fallback.
            // Reordering these checks would silently hand such servers the older implementation.
            // Each IsSupported call asks the server at basePath, so this factory can cost up to
            // two round trips before any object exists. A null result means neither version
            // accepted the server, and callers must check for it before calling Login or any other
            // member, since there is no default implementation.
            if (SDApi_8.IsSupported(basePath))
                return new SDApi_8(basePath);
            else if (SDApi_7.IsSupported(basePath))
                return new SDApi_7(basePath);
            else return null;
        }
        #endregion
    }
}
