/*
 * Wraps a keyword relation together with its display name, taken from the localized string
 * resources for And, Or and To; any other relation shows three question marks. ToString is not
 * overridden, so display code has to use DisplayName.
 */
using OnBaseAPI.Properties;

namespace OnBaseAPI
{
    public class KeywordRelationView
    {
        public KeywordRelationView(KeywordRelation relation)
        {
            Relation = relation;
        }
        public KeywordRelation Relation { get; set; }
        public string DisplayName
        {
            get
            {
                switch (Relation)
                {
                    case KeywordRelation.And:
                        return Resources.opAnd;
                    case KeywordRelation.Or:
                        return Resources.opOr;
                    case KeywordRelation.To:
                        return Resources.opTo;
                    default:
                        return "???";
                }
            }
        }
    }
}
