/*
 * Wraps a document's profile, held as a dynamic JSON object, and exposes its fields as typed
 * properties. The profile comes from one of three constructors: parsing a JSON string, taking an
 * object already built, or asking the server for the document's properties by library and ID.
 * Every field accessor checks both the profile and the key for null, so a missing profile or field
 * yields an empty string, false or DateTime.MinValue instead of throwing. Trustee lists are kept
 * as raw JSON strings and are not parsed here.
 */
using System;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using weldaVo.IWInterfaces;


using weldaVo.Work.Tools;

using Microsoft.Web.WebView2.WinForms;

namespace tordeVan
{
  public class PickedProfile
  {
    #region non static stuff here

    // Properties
    protected dynamic docProfile_;
    public dynamic DocProfile
    {
      get { return docProfile_; }
      set { docProfile_ = value; }
    }

    protected string userTrustees_;
    public string UserTrustees
    {
      get { return userTrustees_; }
      set { userTrustees_ = value; }
    }

    protected string groupTrustees_;
    public string GroupTrustees
    {
      get { return groupTrustees_; }
      set { groupTrustees_ = value; }
    }

    // Constructor
    public PickedProfile(string profileAsJson, string userTrusteesAsJson = null, string groupTrusteesAsJson = null)
    {
      userTrustees_ = userTrusteesAsJson;
      groupTrustees_ = groupTrusteesAsJson;
      // Any parse exception leaves the profile null, so every accessor returns its default instead
      // of the caller handling the error.
      try
      {
        docProfile_ = JToken.Parse(profileAsJson);
      } // try
      catch (System.Exception)
      {
        docProfile_ = null;
      } // catch
    } // PickedProfile - Constructor for dynamic doc

    // Constructor
    public PickedProfile(dynamic p)
    {
      // The object is stored as is, so its indexer must behave like a JObject's for the accessors
      // to work; both trustee strings stay null.
      docProfile_ = p;
    } // PickedProfile

    // Constructor
    public PickedProfile(CServer server, IWDocumentProfile dp)
    {

      var docInfoJson = server.Handler.get_docproperties(server, server.CustomerID, dp.DocumentLibrary, dp.DocumentID);
      // A null or empty reply leaves docProfile_ null, which the accessors treat as a profile with
      // no fields.
      if (!string.IsNullOrEmpty(docInfoJson))
      {
        docProfile_ = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(docInfoJson);
      }
    }// Constructor

    #endregion
    #region Convenience property accessors for picked doc fields

    public string ID
    { get { return (docProfile_ != null && docProfile_["id"] != null) ? docProfile_["id"] : string.Empty; } }

    /// <summary>
    /// LibraryID and Database both read the "database" key, so they always return the same value.
    /// </summary>
    public string LibraryID
    { get { return (null != docProfile_ && null != docProfile_["database"]) ? docProfile_["database"] : string.Empty; } }

    public string Name
    { get { return (docProfile_ != null && docProfile_["name"] != null) ? docProfile_["name"] : string.Empty; } }

    public string Extension
    { get { return (docProfile_ != null && docProfile_["extension"] != null) ? docProfile_["extension"] : string.Empty; } }

    public string Version
    { get { return (docProfile_ != null && docProfile_["version"] != null) ? docProfile_["version"] : string.Empty; } }

    public string Database
    { get { return (docProfile_ != null && docProfile_["database"] != null) ? docProfile_["database"] : string.Empty; } }

    public string Workspace
    { get { return (docProfile_ != null && docProfile_["workspace_name"] != null) ? docProfile_["workspace_name"] : string.Empty; } }

    public string DocumentNumber
    { get { return (docProfile_ != null && docProfile_["document_number"] != null) ? docProfile_["document_number"] : string.Empty; } }

    public string DocClass
    { get { return (docProfile_ != null && docProfile_["class"] != null) ? docProfile_["class"] : string.Empty; } }

    public string DocType
    { get { return (docProfile_ != null && docProfile_["type"] != null) ? docProfile_["type"] : string.Empty; } }

    /// <summary>
    /// The field is cast to bool, so it must hold a boolean value; a missing key gives false.
    /// </summary>
    public bool CheckedOut
    { get { return (docProfile_ != null && docProfile_["is_checked_out"] != null) ? (bool)docProfile_["is_checked_out"] : false; } }

    public string CheckoutPath
    { get { return (docProfile_ != null && docProfile_["checkout_path"] != null) ? docProfile_["checkout_path"] : string.Empty; } }

    public string InUseBy
    { get { return (docProfile_ != null && docProfile_["in_use_by"] != null) ? docProfile_["in_use_by"] : string.Empty; } }

    /// <summary>
    /// DateTime.MinValue marks an absent edit date, so callers can test for it.
    /// </summary>
    public DateTime EditDate
    { get { return (docProfile_ != null && docProfile_["edit_date"] != null) ? (DateTime)docProfile_["edit_date"] : DateTime.MinValue; } }

    #endregion

  }

}
