/*
 * Defines a keyword record type: its ID, name, storage type and the keyword types a record of it
 * may hold.
 */
using System;


namespace OnBaseAPI
{
    public class KeywordRecordType : IIdentifierKey
    {
        private KeywordRecordType()
            : this(0, "StandAlone", RecordStorageType.StandAlone, new KeywordTypeList())
        { }

        public KeywordRecordType(long id, string name, RecordStorageType recordType, KeywordTypeList ktl)
        {
            this.ID = id;
            this.Name = name;
            this.Type = recordType;
            this.KeywordTypes = ktl;

        }
        public long ID { get; private set; }
    
        public string Name { get; private set; }
  
        public RecordStorageType Type { get; private set; }
  
        public KeywordTypeList KeywordTypes { get; private set; }

        /// <summary>
        /// Each read builds a new instance with ID 0, storage type StandAlone and an empty keyword
        /// type list, so callers never share one object.
        /// </summary>
        public static KeywordRecordType StandAloneKeywordRecordType { get { return new KeywordRecordType(); } }

        /// <summary>
        /// Returns the default type name, not Name as the other types here do.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }

    public class KeywordRecordTypeList : KeyedList<KeywordRecordType> { };
}
