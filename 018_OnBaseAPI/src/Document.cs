using System;
using System.Collections.Generic;
using System.Linq;

namespace OnBaseAPI
{
	/// <summary>
	/// Identity (ID, Name, DocumentType) is fixed at construction; keyword records stay settable so
	/// callers can load or replace them.
	/// </summary>
	public class Document : IIdentifierKey
	{
       public Document(DocumentType dt) : this(dt,0,string.Empty){}
		public Document (DocumentType dt, long id, string name)
		{
			this.ID = id;
			this.Name = name;
			this.DocumentType = dt;
            this.KeywordRecords = new KeywordRecordList();
		}

        /// <summary>
        /// Revisions are copied into a new list ordered by descending rvID, so index 0 holds the
        /// highest revision ID. A null revisions argument throws here.
        /// </summary>
        public Document(DocumentType dt, long id, string name,DateTime documentDate, DateTime dateStored, long maxRevisionID, VersionList versions, RevisionList revisions,
            long latestRevID, FileTypeList latestRevFileTypeIDs)
        {
            this.ID = id;
            this.Name = name;
            this.DocumentType = dt;
            this.DocumentDate = documentDate;
            this.DateStored = dateStored;
            this.MaxRevisionID = maxRevisionID;
            this.Versions = versions;
            this.Revisions = new RevisionList();
            this.Revisions.AddRange(revisions.OrderByDescending(rev => rev.rvID));

            // allow clients to populate the rest
            this.KeywordRecords = new KeywordRecordList();
            this.LatestRevisionID = latestRevID;
            this.LatestRevisionFileTypeIDs = latestRevFileTypeIDs;
        }

		public long ID{ get; private set; }
		public string Name{ get; private set; }
        public DocumentType DocumentType { get; private set; }
        public KeywordRecordList KeywordRecords { get; set; }
        public DateTime DocumentDate{get; private set; }
		public DateTime DateStored{ get; private set; }
		public long MaxRevisionID{ get; private set; }
		public VersionList Versions{ get; private set; }
		public RevisionList Revisions{ get; private set; }
        // LatestRevisionID will let us determine what the last revision ID is for 
        // the given document. We can grab the highest revision ID off the revisions
        // list that's passed in, but it's not clear how to handle a null or ambiguous 
        // passed list. Specifically, a list containing revisions with IDs (-3, 7) could
        // have a highest revisionID of 7 (if the negatives are ignored) or 4 (if they're absolute). The
        // LRID property is a simple way to let the business logic do that calculation, or handle as
        // it likes, and only store the relevant number.
        public long LatestRevisionID{ get; private set; }
        public FileTypeList LatestRevisionFileTypeIDs { get; private set; }

        /// <summary>
        /// Insert a keyword record for the document.  A keyword record prescribes a 
        /// grouping or individual keywords that must coexist based on the record definition.
        /// 
        /// This method requires that the record be valid for the type of document to which it is
        /// being assigned.  The keyword record added must also meet certain requirements
        /// - all keywords contained in the record must be members of the keyword record type.
        /// </summary>
        /// <param name="record"></param>
        /// <returns>returns the success result of an attempt to add the KeywordRecord</returns>
        public bool AddKeywordRecord(KeywordRecord record)
        {
            // first check to see if the record has relevant data (one pass through allowed types)
            KeywordRecordType foundRecordType = null;
            // Match by ID, not reference, so a record built from a separately loaded type instance
            // is still accepted.
            foreach (KeywordRecordType recordType in this.DocumentType.KeywordRecordTypes)
            {
                if (recordType.ID == record.Type.ID)
                {
                    foundRecordType = recordType;
                    break;
                }
            }

            // if a matching KeywordRecordType is not found then quit right away
            if (foundRecordType == null)
            {
                return false;
            }

            // a matching KeywordRecordTYpe was found, but we need to determine what was is
            switch (foundRecordType.Type)
            {
                // A second record of a single-instance type is refused, whatever its keywords.
                case RecordStorageType.SingleInstance:

                    // we only allow one of this type per document, so we must check for exitance 
                    // in the existing record collection
                    foreach (KeywordRecord someRecord in this.KeywordRecords)
                    {
                        if (someRecord.Type.ID == foundRecordType.ID)
                        {
                            // don't really need to do much other than return false as this instance already exists
                            return false;
                        }
                    }

                    // we didn't find it, so let's make sure we can add it based on the definition
                    KeywordRecord Ret = new KeywordRecord(foundRecordType);
                    // The whole add fails on the first rejected keyword, and nothing is added to
                    // KeywordRecords, so the document is left unchanged.
                    foreach (Keyword keyword in record.Keywords)
                    {
                        // let the Add do it's thing - it performs it own checks and balances on keyword type matches
                        // NOTE: if one fails, the record will not be valid, so indicate to the caller of a failure, but don't 
                        // bother cleaning up the record - we're not even going to save it, so we're cool
                        if (!Ret.AddKeyword(keyword))
                        {
                            return false;
                        }
                    }

                    // we've got valid information, and it doesn't collide with existing document records - so add it to
                    // to the keyword list - this should be all we need to do to ready it for future saves
                    this.KeywordRecords.Add(Ret);
                    return true;
                // Both multi-instance kinds are treated alike here; the per-user distinction is
                // not enforced in this method.
                case RecordStorageType.MultiInstance:
                case RecordStorageType.MultiInstancePerUser:

                    // we permit as many instances of this type of record as we like
                    KeywordRecord NewRecord = new KeywordRecord(foundRecordType);
                    foreach (Keyword keyword in record.Keywords)
                    {
                        // let the Add do it's thing - it performs it own checks and balances on keyword type matches
                        if (!NewRecord.AddKeyword(keyword))
                        {
                            return false;
                        }
                    }

                    // we've got valid information, and it doesn't collide with existing document records - so add it to
                    // to the keyword list - this should be all we need to do to ready it for future saves
                    this.KeywordRecords.Add(NewRecord);
                    return true;
            }

            // any other record storage type cannot be added this way
            return false;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Retrieves a tailored list of KeywordRecords for this given instance of a document, given its type.  The given record list and underlying
        /// keywords have a couple of simple polices:
        /// <ol>
        ///     <li>Every record type of the document type is represented, and missing keywords are filled with empty values.</li>
        ///     <li>All keywords will be in the proper order as determined by the the type (DocumentType) record type order.</li>
        /// </ol>
        /// </summary>
        public KeywordRecordList KeywordRecordsFull
        {
            // Builds a new list on every read. The list is new, but the record objects are shared
            // with KeywordRecords, so the blank keywords and sorting below also change the stored
            // records.
            get
            {
                // we are going to work in a new list was the keyword values for this object instance may be tainted.
                // there are edge cases where this somewhat complicates the copy/clone process, using the idea that the document
                // type characterzation hasn't changed.
                // specifically - a single instance record may be added with new record types.  Because our KeywordRecordList
                // uses the Record TypeID as it's 'key', a new key instance would be created preventing elimination of the
                // old instance (which is what we expect) - this requires a dupe check.
                KeywordRecordList list = new KeywordRecordList();
                // Existing records come first, so a record type that appears more than once keeps
                // every instance and only the first is checked against the type definition in the
                // loop below.
                list.AddRange(this.KeywordRecords);

                // we are going to walk through the type of this document so we can fill completely our list
                // with all the combinatons needed
                foreach (KeywordRecordType recordType in this.DocumentType.KeywordRecordTypes)
                {
                    // find a matching record - remember, the KeywordRecordType is acting as a key, lookups become a breeze
                    int indx = list.FindIndex(x => x.Type.ID == recordType.ID);

                    // if we have no record for the given instance
                    if (indx < 0)
                    {
                        // okay, we don't have a record, so we're just going to add one - avoid the upstream business logic becuase
                        // the keywords will increment upon self addition - we need to know how many - and in what order
                        KeywordRecord kr = new KeywordRecord(recordType);

                        // add the keywords in order
                        foreach (KeywordType kt in recordType.KeywordTypes)
                        {
                            // addkeyword should not error here as we are iterating a list with all of the type keys
                            // even if we do, we are going to ignore it, produce a blank record and move on to keep moving
                            // toward out goal which is an exact set of records conforming to the definition
                            Keyword keyword = new Keyword(kt, "");
                            // The return value is ignored; a rejected keyword just leaves the
                            // default record short, and the pass below tries again.
                            kr.AddKeyword(keyword);
                        }

                        // at this point we should have a recrod where all the type and values are in the correct order
                        // we should have in essence a default record
                        list.Add(kr);
                    }
                    else
                    {
                        // we should have a record (loaded from the server), and we need to verify each type existst
                        // if we don't - just add the empty values for display on the next run
                        KeywordRecord currentRecord = list[indx];

                        foreach (KeywordType kt in recordType.KeywordTypes)
                        {
                            // we now must search for the given keyword and if it doesn't exist we're going to create a default
                            // and add it to the record in the correct order
                            if (currentRecord.Keywords.FindIndex(x => x.Type.ID == kt.ID) < 0)
                            {   
                                // you know the song.... a rose is a rose....
                                Keyword keyword = new Keyword(kt, "");
                                // A missing keyword is appended at the end here; SortKeywords
                                // below moves it into its type position.
                                currentRecord.AddKeyword(keyword);
                            }
                        }
                    }
                }

                // we have an entire collection that is now in shape to work with - it matches all the type definitions in the selected
                // document - BUT the keywords may not be sorted correctly.  Our next task is to complete each record and sort its
                // keywords - then we are done
                foreach (KeywordRecord record in list)
                {
                    // Fills gaps in records whose type is not among the document type's record
                    // types, including duplicate instances, which the loop above skips.
                    foreach (KeywordType keyType in record.Type.KeywordTypes)
                    {
                        if (record.Keywords.FindIndex(x => x.Type.ID == keyType.ID) < 0)
                        {
                            record.AddKeyword(new Keyword(keyType, ""));
                        }
                    }

                    // Orders keywords by their type's position in the record type's KeywordTypes,
                    // e.g. positions (2,0,1) become (0,1,2).
                    record.SortKeywords();
                }

                return list;
            }
        }

        /// <summary>
        /// Determines if a document has the corresponding file type in the latest revision.
        /// (NOTE - will return false if no revisions exist)
        /// </summary>
        /// <param name="fileTypeID">The type ID of the requested type.</param>
        /// <returns></returns>
        public bool LastRevisionHasFileType(long fileTypeID)
        {
            // Null means nothing is known about the latest revision, so the answer is false rather
            // than an exception.
            if (this.LatestRevisionFileTypeIDs == null)
            {
                return false;
            }

            // run through the file types for the last revision, return false if we don't find it
            foreach (FileType ft in this.LatestRevisionFileTypeIDs)
            {
                if (ft.ID == fileTypeID)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
