/*
 * Wraps a keyword operator together with the short symbol shown for it, and shows a question mark
 * for unknown operators. ToString returns the same symbol, so any control that displays the object
 * through ToString shows it.
 */
namespace OnBaseAPI
{
    public class KeywordOperatorView
    {
        public KeywordOperatorView(KeywordOperator key)
        {
            Operator = key;
        }
        public KeywordOperator Operator { get; set; }
        public string DisplayName 
        { 
            get{
                switch (Operator)
                {
                    case KeywordOperator.Equal:
                        return "=";
                    case KeywordOperator.NotEqual:
                        return "<>";
                    case KeywordOperator.GreaterThan:
                        return ">";
                    case KeywordOperator.GreaterThanEqual:
                        return ">=";
                    case KeywordOperator.LessThan:
                        return "<";
                    case KeywordOperator.LessThanEqual:
                        return "<=";
                    case KeywordOperator.ExactMatch:
                        // ExactMatch is shown as a single double-quote character.
                        return '"'.ToString();
                    default:
                        return "?";
                }
            }
        }
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
