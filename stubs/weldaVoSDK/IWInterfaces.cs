// Stand-in (weldaVo Work SDK): the interfaces that 011's sessions, requesters and pickers
// implement or call, and the document profile that the pickers hand back.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using weldaVo.iwObjects;
using WPickerData;

namespace weldaVo.IWInterfaces
{
    /// <summary>What the HTTP layer reads from a session.</summary>
    public interface IWHttpSession
    {
        string Url { get; }
        string AuthToken { get; set; }
        DateTime AuthTokenExpiry { get; set; }
        string RestBaseUri { get; }
        string UserId { get; }
        string Domain { get; }
    }

    /// <summary>What the REST (v2) layer reads beside IWHttpSession.</summary>
    public interface IWHttpSessionEx
    {
        string CustomerRestEndPoint { get; }
        string PreferredLibrary { get; }
        string CustomerId { get; }
        string RestHostUrl { get; }
    }

    public interface IWHttpRequester
    {
        IWHttpSession Session { get; }
        int GetRequest(string operation, ref string response);
        int FormPostRequest(string operation, string formInput, ref string response);
    }

    public interface IWHttpRequesterQuery
    {
    }

    public interface IWFormServer
    {
        string Token { get; set; }
        string Url { get; set; }
        string LoginUserId { get; set; }
    }

    public interface IWFormServerEx
    {
        string WebUrlPrefix { get; set; }
        string CustomerId { get; set; }
    }

    public interface IWFormServerList
    {
        string current_server { get; set; }
        string[] servers { get; }
        bool TryGetServerByName(string name, object token, out IWFormServer server);
    }

    public class WAuthRequiredEventArgs : EventArgs
    {
        public string AuthToken { get; set; }
    }

    public delegate void WAuthRequiredEventHandler(object sender, WAuthRequiredEventArgs e);

    /// <summary>A document that a picker returns, as the server's profile JSON.</summary>
    public interface IWPickedDocument
    {
        string ProfileAsJson { get; }
    }

    public interface IWPicker
    {
        string StartingLocation { get; set; }
        event WAuthRequiredEventHandler PickerAuthRequired;
        DialogResult ShowModal();
    }

    public interface IWFilePicker : IWPicker
    {
        IList<IWPickedDocument> SelectedDocuments { get; }
    }

    public interface IWLocationPicker : IWPicker
    {
        WObjects SelectedLocations { get; }
    }

    public interface IWNewProfilePicker : IWPicker
    {
        IWPickedDocument NewDocument { get; }
        WObject SaveLocation { get; }
    }

    public interface IWNewVersionPicker : IWPicker
    {
        string OriginalDocumentID { get; set; }
        IWPickedDocument NewVersionDocument { get; }
    }

    public enum FormAction
    {
        Cancel,
        NewVersion,
        Replace
    }

    public interface IWNewVersionPicker3 : IWNewVersionPicker
    {
        FormAction SelectedAction { get; }
    }

    /// <summary>Profile attributes, each read from the profile JSON key that WDocument.AttributeKey gives.</summary>
    public enum WSProfileAttributeID
    {
        DocProfileNameID, DocProfileTypeID, DocProfileSizeID, DocProfileAuthorID, DocProfileOperatorID,
        DocProfileClassID, DocProfileSubClassID, DocProfileCommentID, DocProfileDefaultSecurityID,
        DocProfileFileCreateDateID, DocProfileFileEditDateID, DocProfileHasAttachmentsID,
        DocProfileMessageIDID, DocProfileSentDateID,
        DocProfileCustom1ID, DocProfileCustom2ID, DocProfileCustom3ID, DocProfileCustom4ID,
        DocProfileCustom5ID, DocProfileCustom6ID, DocProfileCustom7ID, DocProfileCustom8ID,
        DocProfileCustom9ID, DocProfileCustom10ID, DocProfileCustom11ID, DocProfileCustom12ID,
        DocProfileCustom13ID, DocProfileCustom14ID, DocProfileCustom15ID, DocProfileCustom16ID,
        DocProfileCustom17ID, DocProfileCustom18ID, DocProfileCustom19ID, DocProfileCustom20ID,
        DocProfileCustom21ID, DocProfileCustom22ID, DocProfileCustom23ID, DocProfileCustom24ID,
        DocProfileCustom25ID, DocProfileCustom26ID, DocProfileCustom27ID, DocProfileCustom28ID,
        DocProfileCustom29ID, DocProfileCustom30ID, DocProfileCustom31ID
    }

    public interface IWDocumentProfile
    {
        string DocumentID { get; }
        string DocumentLibrary { get; }
        string UserTrustees { get; }
        string GroupTrustees { get; }
        object GetAttributeValueByID(WSProfileAttributeID id);
    }

    /// <summary>An IWDocumentProfile over a WDocument.</summary>
    public class WDocumentProfile : IWDocumentProfile
    {
        private readonly WDocument _doc;

        private WDocumentProfile(WDocument doc)
        {
            _doc = doc;
        }

        public static IWDocumentProfile Parse(WDocument doc)
        {
            return doc == null ? null : new WDocumentProfile(doc);
        }

        public string DocumentID => _doc.ID;
        public string DocumentLibrary => _doc.Database;
        public string UserTrustees => _doc.UserTrustees;
        public string GroupTrustees => _doc.GroupTrustees;

        public object GetAttributeValueByID(WSProfileAttributeID id)
        {
            return _doc.GetValue(WDocument.AttributeKey(id));
        }
    }
}
