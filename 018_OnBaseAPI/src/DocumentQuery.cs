/*
 * Carries the parameters of a document search in data-contract form. It holds either a single
 * document ID, or a set of document types, keyword records, a document type group ID and a date
 * range. The private fields are the serialized members, not the properties. The properties expose
 * them read-only outside the assembly.
 */
using System;
using System.Runtime.Serialization;

namespace OnBaseAPI
{
    [DataContract]
    public class DocumentQuery
    {
        /// <summary>
        /// Stays at -1 unless the single-ID constructor or the internal setter changes it.
        /// DocumentQueryConstraints only passes IDs above 0 here.
        /// </summary>
        [DataMember]
        private long _docID = -1;
        [DataMember]
        private DocumentTypeList _docTypeList;
        [DataMember]
        private KeywordRecordList _keywordRecordList;
        [DataMember]
        private long _documentTypeGroupID = -1;
        [DataMember]
        private DateTime? _toDate;
        [DataMember]
        private DateTime? _fromDate;

        public DocumentQuery() { }

        public DocumentQuery(long docID)
        {
            this._docID = docID;
        }

        /// <summary>
        /// Takes toDate before fromDate. Both dates are stored as nullable, but this constructor
        /// always gives them a value.
        /// </summary>
        public DocumentQuery(DocumentTypeList docTypeList, KeywordRecordList keywordRecordList, long documentTypeGroupID, DateTime toDate, DateTime fromDate)
        {
            this._docTypeList = docTypeList;
            this._keywordRecordList = keywordRecordList;
            this._toDate = toDate;
            this._fromDate = fromDate;
            this._documentTypeGroupID = documentTypeGroupID;
        }

        public long DocID
        {
            get { return _docID; }
            internal set { _docID = value; }
        }

        public DocumentTypeList DocTypeList
        {
            get { return _docTypeList; }
            internal set { _docTypeList = value; }
        }

        public long DocumentTypeGroup
        {
            get { return _documentTypeGroupID; }
            internal set { _documentTypeGroupID = value; }
        }

        public KeywordRecordList KeywordRecordList
        {
            get { return _keywordRecordList; }
            internal set { _keywordRecordList = value; }
        }

        public DateTime? ToDate
        {
            get { return _toDate; }
            internal set { _toDate = value; }
        }

        public DateTime? FromDate
        {
            get { return _fromDate; }
            internal set { _fromDate = value; }
        }

    }
}
