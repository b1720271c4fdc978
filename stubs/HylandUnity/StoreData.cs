// Stand-in for the OnBase server API: the records a store folder holds (store.json), read and
// written by Hyland.Unity.Application. Not the vendor's types.
using System;
using System.Collections.Generic;

namespace Hyland.Types
{
    public class StoreData
    {
        public long NextID = 1;
        public List<StoreUser> Users = new List<StoreUser>();
        public List<StoreFileType> FileTypes = new List<StoreFileType>();
        public List<StoreGroup> Groups = new List<StoreGroup>();
        public List<StoreKeywordType> KeywordTypes = new List<StoreKeywordType>();
        public List<StoreRecordType> RecordTypes = new List<StoreRecordType>();
        public List<StoreDocumentType> DocumentTypes = new List<StoreDocumentType>();
        public List<StoreDocument> Documents = new List<StoreDocument>();
    }

    public class StoreUser { public string Name; public string Password; }
    public class StoreFileType { public long ID; public string Name; public string DisplayType; public string Extension; public string Mime; }
    public class StoreGroup { public long ID; public string Name; }

    /// <summary>DataType is the name of an OnBaseAPI.KeywordDataType member; Values feed drop-down lists.</summary>
    public class StoreKeywordType
    {
        public long ID; public string Name; public string DataType = "AlphaNumeric"; public long Length = 250;
        public bool CaseSensitive; public string Mask; public List<string> Values;
    }

    /// <summary>Storage is the name of an OnBaseAPI.RecordStorageType member.</summary>
    public class StoreRecordType { public long ID; public string Name; public string Storage = "StandAlone"; public List<long> KeywordTypeIDs = new List<long>(); }

    public class StoreDocumentType
    {
        public long ID; public string Name; public long GroupID; public long DefaultFileTypeID;
        public bool Revisable; public bool Renditionable; public bool Versioning; public bool ReadOnly;
        public bool PersistentCheckout; public bool ForceComments; public bool NoFirstRevisionComment; public bool DisableComments;
        public bool CanCreateDocument = true; public bool CanCreateRevision = true; public bool CanReindex = true;
        public List<long> RecordTypeIDs = new List<long>();
    }

    public class StoreKeyword { public long RecordTypeID; public int Instance; public long KeywordTypeID; public string Value; }

    /// <summary>One file of a revision: its file type and its pages (paths relative to the store folder).</summary>
    public class StoreRendition { public long FileTypeID; public List<string> Pages = new List<string>(); }

    public class StoreRevision { public long ID; public string Comment; public DateTime Stored; public List<StoreRendition> Renditions = new List<StoreRendition>(); }

    public class StoreDocument
    {
        public long ID; public string Name; public long DocumentTypeID; public DateTime DocumentDate; public DateTime DateStored;
        public string CheckedOutBy; public string LockedBy; public string LockSession;
        public List<StoreKeyword> Keywords = new List<StoreKeyword>();
        public List<StoreRevision> Revisions = new List<StoreRevision>();
    }

    /// <summary>One keyword condition of a query. Op is the name of an OnBaseAPI.KeywordOperator
    /// member; Or joins the condition with the next one.</summary>
    public class StoreCondition { public long KeywordTypeID; public string Value; public string Op = "Equal"; public bool Or; }

    public class StoreQuery
    {
        public long DocumentID;
        public List<long> DocumentTypeIDs = new List<long>();
        public DateTime From = DateTime.MinValue, To = DateTime.MaxValue;
        public List<StoreCondition> Conditions = new List<StoreCondition>();
    }
}
