/*
 * Header row for a multi-instance keyword record. It carries the record type and a label, and its
 * CloneId tells copies (above zero) from the original.
 */
using System;

namespace OnBaseAPI
{
    public class KeywordGroup : IKeywordRow, ICloneable
    {
        public int CloneId { get; set; }
        public string Label { get; set; }
        public KeywordRecordType Type 
        { 
            get; 
            private set;
        }
        /// <summary>
        /// Always read from Type; any assigned value is ignored.
        /// </summary>
        public long KeywordRecordTypeID
        {
            get { return Type.ID; }
            set { return; }
        }

        public KeywordGroup(KeywordRecordType krt)
        {
            Type = krt;
            Label = Type.Name;
        }
        public object Clone()
        {
            var kvg = new KeywordGroup(Type) { Label = Label };
            // The copy shares the same record type object and counts one higher than its source.
            kvg.CloneId = CloneId + 1;
            return kvg;
        }
    }
}
