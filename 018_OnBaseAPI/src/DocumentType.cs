/*
 * Describes a document type: its ID, name, group, default file type, allowed keyword record types,
 * behaviour flags and the current user's permissions. Every value is set once through the full
 * constructor. The keywordTypes property derives a flat, cached list of all keyword types from the
 * record types. DocumentTypeList keys these types by ID.
 */
using System.Runtime.Serialization;
namespace OnBaseAPI
{
    /// <summary>
    /// Under the data contract, only the four properties marked DataMember are serialized. ID, Name
    /// and the other flags are not.
    /// </summary>
    [DataContract]

    public class DocumentType : IIdentifierKey
    {
        private KeywordTypeList _keywordTypes;


        /// <summary>
        /// Leaves every property at its default, so KeywordRecordTypes is null until set by other
        /// means.
        /// </summary>
        public DocumentType() { }

		public DocumentType ( long documentTypeID, string documentTypeName, DocumentTypeGroup documentTypeGroup, long fileTypeID, bool isRevisable, 
            bool isRenditionable, KeywordRecordTypeList keywordRecordTypes, bool allowsVersioning, bool isReadOnly, UserPermissions uPrm, bool persistentCheckout,
            bool forceComments, bool noFirstRevComment, bool disableComments)
		{ 
			this.ID = documentTypeID;
			this.Name = documentTypeName; 
			this.DocumentTypeGroup = documentTypeGroup;
			this.DefaultFileTypeID = fileTypeID;
			this.Revisable = isRevisable;
			this.KeywordRecordTypes = keywordRecordTypes; 
			this.AllowsVersioning = allowsVersioning;
			this.ReadOnly = isReadOnly;
			this.Renditionable = isRenditionable;
            this.UserPermissions = uPrm;
            this.AllowsPersistentCheckout = persistentCheckout;
            this.ForceComments = forceComments;
            this.NoFirstRevisionComment = noFirstRevComment;
            // Stored inverted: passing disableComments as true gives EnableComments as false.
            this.EnableComments = !disableComments;

		}

        public long ID { get; private set; }
        public string Name { get; private set; }
        [DataMember]
        public DocumentTypeGroup DocumentTypeGroup { get; private set; }
        [DataMember]
        public long DefaultFileTypeID { get; private set; }
        [DataMember]
        public KeywordRecordTypeList KeywordRecordTypes { get; private set; }
        [DataMember]
        public bool Revisable { get; private set; }
        public bool AllowsVersioning { get; private set; }
        public bool Renditionable { get; private set; }
        public bool ReadOnly { get; private set; }
        public bool AllowsPersistentCheckout { get; private set; }

        public bool ForceComments { get; private set; }
        public bool NoFirstRevisionComment { get; private set; }
        public bool EnableComments { get; private set; }
        

        public UserPermissions UserPermissions { get; private set; }

        /// <summary>
        /// Built once on the first read by flattening the keyword types of each record type in
        /// order, then cached. Later changes to the record types are not reflected. Because the
        /// list is keyed by ID, two record types sharing a keyword type ID make Add throw.
        /// </summary>
        public KeywordTypeList keywordTypes
        {
            get
            {
                if (_keywordTypes == null)
                {
                    _keywordTypes = new KeywordTypeList();
                    foreach (KeywordRecordType recType in this.KeywordRecordTypes)
                    {
                        foreach (KeywordType kt in recType.KeywordTypes)
                        {
                            this._keywordTypes.Add(kt);
                        }
                    }
                }
                return _keywordTypes;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }    
    
    

	/// <summary>
	/// DocumentTypeList is an subclass of the KeyedCollection that supports easy add and find.
	/// The collection keys on ID, so:
	///	if (dt != null){ // dt is of type DocumentType
	///		documentTypeList.TryAddItem(dt);
	///	};
	/// </summary>
	public class DocumentTypeList : KeyedList<DocumentType>{}


}
