/*
 * Describes a keyword type and builds Keyword values of that type. It covers the ID, name, data
 * type and length, case sensitivity, masking, static string and drop-down flag. All properties are
 * fixed at construction, and KeywordTypeList keys instances by ID.
 */
namespace OnBaseAPI
{
    public class KeywordType : IIdentifierKey
    {
        public KeywordType(long id, string name, KeywordDataType dataType, long dataLength, bool caseSensitive, string staticString, bool isSecurityMasked, string mask, bool dropDownList)
        {
            this.ID = id;
            this.Name = name;
            this.DataType = dataType;
            this.DataLength = dataLength;
            this.CaseSensitive = caseSensitive;
            this.StaticString = staticString;
            this.IsSecurityMasked = isSecurityMasked;
            this.Mask = mask;
            this.DropDownList = dropDownList;
        }

        public long ID { get; private set; }

        public string Name { get; private set; }

        public long DataLength { get; private set; }

        public KeywordDataType DataType { get; private set; }

        public bool CaseSensitive { get; private set; }

        public string Mask { get; private set; }

        public bool IsSecurityMasked { get; private set; }

        public bool DropDownList { get; private set; }

        public string StaticString { get; private set; }

        /// <summary>
        /// Gives a keyword with the And relation and Equal operator that the two-argument Keyword
        /// constructor sets.
        /// </summary>
        public Keyword CreateKeyword(string value)
        {
            return new Keyword(this, value);
        }

        /// <summary>
        /// Lets the caller choose the relation and operator instead of the And and Equal defaults.
        /// </summary>
        public Keyword CreateKeyword(string value, KeywordRelation relation,  KeywordOperator keyOperator)
        {
            return new Keyword(this, value, relation, keyOperator);
        }

        public override string ToString()
        {
            return Name;
        }
    }



    public class KeywordTypeList : KeyedList<KeywordType>{ };
}
