/*
 * Chooses the concrete KeywordView subclass for a keyword type. Drop-down types become multiselect
 * views whatever their data type; numeric and currency types become numeric views, date and
 * date-time types become date views, and everything else, including unlisted data types, becomes a
 * text view. Only the multiselect branch uses the value generator, and only when one is given;
 * Clone passes none and copies the value list itself.
 */
using System;

namespace OnBaseAPI
{
    public static class KeywordViewFactory
    {
        public static KeywordView CreateKeywordView(KeywordType kt, string value, long krtID, KeywordGroup parent, IKeywordValueTableGenerator gen)
        {
            // Checked before the data type, so a drop-down numeric or date keyword still gets a
            // multiselect view.
            if (kt.DropDownList)
            {
                var muki = new KeywordMultiselect(kt, value, krtID, parent);
                if (gen != null)
                {
                    muki.Values = gen.GetKeywordValues(kt);
                }
                return muki;
            }
            switch (kt.DataType)
            {
                case KeywordDataType.LargeNumeric:
                    return new KeywordNumeric(kt, value, krtID, parent);
                case KeywordDataType.AlphaNumeric:
                    return new KeywordText(kt, value, krtID, parent);
                case KeywordDataType.Currency:
                    return new KeywordNumeric(kt, value, krtID, parent);
                case KeywordDataType.Date:
                    return new KeywordDate(kt, value, krtID, parent);
                case KeywordDataType.DateTime:
                    return new KeywordDate(kt, value, krtID, parent);
                case KeywordDataType.Float:
                    return new KeywordNumeric(kt, value, krtID, parent);
                case KeywordDataType.SmallNumeric:
                    return new KeywordNumeric(kt, value, krtID, parent);
                case KeywordDataType.SpecificCurrency:
                    return new KeywordNumeric(kt, value, krtID, parent);
                            
                case KeywordDataType.Null:
                case KeywordDataType.AlphaNumericCSInsensitiveSearch:
                case KeywordDataType.AlphaNumericSingleTableCSInsensitiveSearch:
                default:
                    return new KeywordText(kt, value, krtID, parent);
            }
        }
    }
}
