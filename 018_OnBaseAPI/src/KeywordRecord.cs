using System;
using System.Collections.Generic;

namespace OnBaseAPI
{
	/// <summary>
	/// A record of one KeywordRecordType; the parameterless constructor leaves Type and Keywords
	/// null, so AddKeyword throws on such a record.
	/// </summary>
	public class KeywordRecord
	{
		public KeywordRecord()
		{
		}
        public KeywordRecord(KeywordRecordType type)
        {
            Type = type;
            Keywords = new KeywordList();
        }

        public KeywordRecordType Type { get; private set; }
        public KeywordList Keywords { get; private set; }
    
        public bool AddKeyword(Keyword k)
        {
            return AddKeyword(k, false);
        }

        public bool AddKeyword(Keyword k, bool isQuery)
        {
            // check to see if this is a completely free form record - in this case any
            // type is allowed - we can just add them
            if (this.Type.Type == RecordStorageType.StandAlone && this.Type.KeywordTypes.Count == 0)
            {
                this.Keywords.Add(k);
                return true;
            }

            // if the incoming keyword isn't of the correct type,
            // then return false
            if (this.Type.KeywordTypes.Contains(k.Type))
            {
                // if this is not a query
                if (!isQuery && this.Type.Type != RecordStorageType.StandAlone && this.Type.Type != RecordStorageType.MultiInstance)
                {
                    foreach (Keyword keyword in this.Keywords)
                    {
                        // This compares references, so a same-ID keyword type from another
                        // instance is not caught as a duplicate.
                        if (keyword.Type == k.Type)
                        {
                            return false;
                        }
                    }
                }
                this.Keywords.Add(k);
                return true;
            }
            return false;
        }

        public void SortKeywords()
        {
            this.Keywords.Sort(new Comparison<Keyword>(this.KeywordComparision));
        }
        public int KeywordComparision(Keyword k1, Keyword k2)
        {
            // A keyword whose type is missing from the list gets IndexOf -1 and sorts first.
            return Type.KeywordTypes.IndexOf(k1.Type) - Type.KeywordTypes.IndexOf(k2.Type);
        }

    }

    public class KeywordRecordList : List<KeywordRecord> { };
}
