/*
 * Collects search criteria one call at a time and turns them into a DocumentQuery. Each Add method
 * stores or merges one criterion, and CreateDocumentQuery then picks between an ID-only query and
 * a criteria query. Lists are created on first use, so a list constraint that is never added
 * reaches the query as null.
 */
using System;


namespace OnBaseAPI
{
    [Serializable]
    public class DocumentQueryConstraints
    {
        private DocumentTypeList _documentTypes;
        private KeywordRecordList _keywordRecordList;
        private long _documentID;
        private long _docTypeGroupID;
        /// <summary>
        /// These extreme defaults leave the date range open when AddToDate or AddFromDate is never
        /// called.
        /// </summary>
        private DateTime _toDate = DateTime.MaxValue;
        private DateTime _fromDate = DateTime.MinValue;

        public void AddDocumentID(long documentID)
        {
            this._documentID = documentID;
        }

        public void AddDocumentType(DocumentType docType)
        {
            if (this._documentTypes == null)
            {
                this._documentTypes = new DocumentTypeList();
            }
            // TryAddItem ignores null and any type whose ID is already present, so adding the same
            // type twice keeps one entry.
            this._documentTypes.TryAddItem(docType);
        }

        public void AddDocumentTypeList(DocumentTypeList docTypeList)
        {
            if (docTypeList != null)
            {
                foreach (DocumentType docType in docTypeList)
                {
                    this.AddDocumentType(docType);
                }
            }
        }

        public void AddKeywordRecord(KeywordRecord record)
        {
            if (_keywordRecordList == null)
            {
                _keywordRecordList = new KeywordRecordList();
            }

            // MultiInstance records are always appended. Any other storage type, including
            // MultiInstancePerUser, is kept only if no record with the same type ID is present, so
            // a second record of type 12 is silently dropped.
            if (record.Type.Type == RecordStorageType.MultiInstance || _keywordRecordList.Find(kr => kr.Type.ID == record.Type.ID) == null)
            {
                _keywordRecordList.Add(record);
            }
        }

        public void AddKeywordRecordList(KeywordRecordList recordList)
        {
            if (recordList != null)
            {
                foreach (KeywordRecord record in recordList)
                {
                    AddKeywordRecord(record);
                }
            }
        }

        public void AddToDate(DateTime toDate)
        {
            this._toDate = toDate;
        }

        public void AddDocumentTypeGroupID(long docTypeGroupID)
        {
            this._docTypeGroupID = docTypeGroupID;
        }
        public void AddFromDate(DateTime fromDate)
        {
            this._fromDate = fromDate;
        }

        public DocumentQuery CreateDocumentQuery()
        {
            // A positive document ID overrides every other constraint. The default 0 falls through
            // to the criteria query.
            if (this._documentID > 0)
            {
                return new DocumentQuery(_documentID);
            }

            return new DocumentQuery(this._documentTypes,this._keywordRecordList,this._docTypeGroupID, this._toDate, this._fromDate);
        }
    }
}
