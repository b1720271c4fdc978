/*
 * Builds and checks keyword input for the keyword grids. Each keyword subclass sets an operator
 * set for its data type, creates its input control with itself as DataContext, and rewrites its
 * Value into a standard text form in Normalize. KeywordValidationRule runs KeywordValueChecker on
 * a value and writes the outcome into the keyword's Validity, so the binding's error and the
 * keyword's own state agree. The small read-only and operator controls bind by property name to
 * whatever keyword is their DataContext, and ReadOnlyKeywordViewGenerator lays out a label and a
 * read-only value per row in a two-column grid.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace OnBaseAPI
{
    /// <summary>
    /// Base of the keyword input controls (the XAML views' root type).
    /// </summary>
    public class KeywordViewBase : UserControl
    {
    }

    /// <summary>
    /// Text keyword; it shares the plain text box of the numeric view.
    /// </summary>
    public class KeywordText : KeywordView
    {
        public KeywordText(KeywordType kt, string value, long krtID, KeywordGroup parent)
            : base(kt, value, krtID, parent)
        {
            OperatorSet = OperatorSetText;
            InitRelationSet();
        }

        public override UserControl GenerateCtrlView()
        {
            // Text keywords reuse KeywordNumericView, so a change to that view also changes text
            // input.
            return new KeywordNumericView { DataContext = this };
        }

        protected override void Normalize()
        {
            // Only trims; a null value stays null rather than becoming an empty string.
            Value = Value == null ? null : Value.Trim();
        }
    }

    public class KeywordNumeric : KeywordView
    {
        public KeywordNumeric(KeywordType kt, string value, long krtID, KeywordGroup parent)
            : base(kt, value, krtID, parent)
        {
            OperatorSet = OperatorSetNumeric;
            InitRelationSet();
        }

        public override UserControl GenerateCtrlView()
        {
            return new KeywordNumericView { DataContext = this };
        }

        protected override void Normalize()
        {
            decimal d;
            // A value that parses under the current culture is rewritten in that culture's default
            // form, e.g. "1,500.50" in en-US becomes "1500.50" since decimal keeps its scale; an
            // unparsable value is left as typed for the validation rule to flag.
            if (decimal.TryParse(Value, NumberStyles.Number, CultureInfo.CurrentCulture, out d))
                Value = d.ToString(CultureInfo.CurrentCulture);
        }
    }

    public class KeywordDate : KeywordView
    {
        public KeywordDate(KeywordType kt, string value, long krtID, KeywordGroup parent)
            : base(kt, value, krtID, parent)
        {
            OperatorSet = OperatorSetNumeric;
            InitRelationSet();
        }

        public override UserControl GenerateCtrlView()
        {
            return new KeywordDateView { DataContext = this };
        }

        /// <summary>
        /// A readable date is rewritten in the short form of the current culture.
        /// </summary>
        protected override void Normalize()
        {
            DateTime d;
            // DateTime keywords keep the time through the culture's general format, while Date
            // keywords are cut to the short date and lose any time part; unreadable text is left
            // unchanged.
            if (DateTime.TryParse(Value, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                Value = Type.DataType == KeywordDataType.DateTime ? d.ToString(CultureInfo.CurrentCulture) : d.ToShortDateString();
        }
    }

    /// <summary>
    /// Keyword with a drop-down list of the server's values (Values).
    /// </summary>
    public class KeywordMultiselect : KeywordView
    {
        public KeywordMultiselect(KeywordType kt, string value, long krtID, KeywordGroup parent)
            : base(kt, value, krtID, parent)
        {
            // A drop-down can hold numbers, dates or text, so the operators follow the keyword
            // type's data type instead of a fixed set.
            OperatorSet = OperatorSetByKeywordDataType(kt.DataType);
            InitRelationSet();
        }

        public override UserControl GenerateCtrlView()
        {
            return new KeywordMultiselectView { DataContext = this };
        }

        /// <summary>
        /// Values are picked from the server's list, so they are stored exactly as picked.
        /// </summary>
        protected override void Normalize()
        {
        }
    }

    /// <summary>
    /// Checks a keyword value against its type and sets the keyword's Validity, which the keyword
    /// box turns into HasValidationErrors.
    /// </summary>
    public class KeywordValidationRule : ValidationRule
    {
        public KeywordView Keyword { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // With no Keyword every value passes; when the binding supplies no culture the current
            // culture is used.
            string error = Keyword == null ? null : KeywordValueChecker.Check(Keyword.Type, value as string, cultureInfo ?? CultureInfo.CurrentCulture);
            // Validity is written on every run, so correcting a bad value sets it back to true.
            if (Keyword != null)
                Keyword.Validity = error == null;
            return error == null ? ValidationResult.ValidResult : new ValidationResult(false, error);
        }
    }

    /// <summary>
    /// The rules of a keyword value (length, mask, number or date); empty is valid.
    /// </summary>
    public static class KeywordValueChecker
    {
        /// <summary>
        /// Gives the message of the first broken rule, or null for a valid value.
        /// </summary>
        public static string Check(KeywordType kt, string value, CultureInfo culture)
        {
            // Blank is valid so an optional keyword can stay empty; the rules below run in order
            // and the first failure's message is returned.
            if (string.IsNullOrEmpty(value))
                return null;
            if (value.Any(char.IsControl))
                return Properties.Resources.vldInvalidCharacter;
            // A DataLength of zero or less means no length limit.
            if (kt.DataLength > 0 && value.Length > kt.DataLength)
                return string.Format(Properties.Resources.vldValueTooLongP1, kt.DataLength);
            // For example, mask "##-AA" accepts "12-ab" but rejects "1x-ab" (letter in a digit
            // slot) and "12-a" (wrong length).
            if (!string.IsNullOrEmpty(kt.Mask) && !MatchesMask(value, kt.Mask))
                return Properties.Resources.vldMisMatchedMaskP2;
            switch (kt.DataType)
            {
                case KeywordDataType.SmallNumeric:
                case KeywordDataType.LargeNumeric:
                    long l;
                    // Integers only, with an optional sign and surrounding white space: "-7"
                    // passes, "12.5" fails.
                    if (!long.TryParse(value, NumberStyles.Integer, culture, out l))
                        return Properties.Resources.vldInvalidInteger;
                    break;
                case KeywordDataType.Currency:
                case KeywordDataType.SpecificCurrency:
                case KeywordDataType.Float:
                    decimal d;
                    // Thousands separators, a decimal point, a sign and the culture's currency
                    // symbol are all accepted.
                    if (!decimal.TryParse(value, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, culture, out d))
                        return Properties.Resources.vldInvalidDecimal;
                    break;
                case KeywordDataType.Date:
                case KeywordDataType.DateTime:
                    DateTime dt;
                    if (!DateTime.TryParse(value, culture, DateTimeStyles.None, out dt))
                        return Properties.Resources.vldInvalidDate;
                    break;
            }
            return null;
        }

        /// <summary>
        /// In a mask '#' or '9' stands for a digit, 'A' for a letter, '?' for any character, and
        /// any other character for itself.
        /// </summary>
        private static bool MatchesMask(string value, string mask)
        {
            // Lengths must match exactly, so a mask has no optional positions.
            if (value.Length != mask.Length)
                return false;
            for (int i = 0; i < mask.Length; i++)
            {
                char m = mask[i], c = value[i];
                // char.IsDigit and char.IsLetter accept any Unicode digit or letter, not only
                // ASCII; literal characters compare case-sensitively.
                bool ok = m == '#' || m == '9' ? char.IsDigit(c) : m == 'A' ? char.IsLetter(c) : m == '?' || m == c;
                if (!ok)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Shows a keyword's value, read only.
    /// </summary>
    public class ReadOnlyKeywordView : UserControl
    {
        public ReadOnlyKeywordView()
        {
            TextBlock tb = new TextBlock();
            // The binding path is relative to DataContext, so this shows the Value of whatever
            // keyword is set as its DataContext.
            tb.SetBinding(TextBlock.TextProperty, new Binding("Value"));
            Content = tb;
        }
    }

    /// <summary>
    /// Operator picker of a search keyword (OperatorSet, KeyOperator).
    /// </summary>
    public class OperatorCtrlView : UserControl
    {
        public OperatorCtrlView()
        {
            ComboBox cb = new ComboBox { DisplayMemberPath = "DisplayName" };
            cb.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("OperatorSet"));
            // Selector.SelectedItem binds two-way by default, so picking an operator writes it
            // back to the keyword's KeyOperator.
            cb.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("KeyOperator"));
            Content = cb;
        }
    }

    /// <summary>
    /// Keyword grid of the conflict dialog: label and read-only value.
    /// </summary>
    public class ReadOnlyKeywordViewGenerator : IKeywordViewGenerator
    {
        public void PrepareKeywordGrid(Grid grid)
        {
            // Column 0 sizes to the widest label; column 1 takes the remaining width for the
            // values.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
        }

        public void GenerateKeywordView(IKeywordRow krow, Grid grid, int row, int insertPos)
        {
            Label label = new Label { Style = StyleResources.GetStyle("KeywordLabelStyle") };
            Grid.SetColumn(label, 0);
            Grid.SetRow(label, row);
            // The post-increment puts the label at insertPos and the value control right after it,
            // so Children keeps each label directly before its value.
            grid.Children.Insert(insertPos++, label);
            KeywordView kw = krow as KeywordView;
            if (kw != null)
            {
                label.Content = kw.Label;
                UserControl ctrl = kw.GenerateReadOnlyCtrlView();
                ctrl.Style = StyleResources.GetStyle("KeywordCtrlStyle");
                Grid.SetColumn(ctrl, 1);
                Grid.SetRow(ctrl, row);
                grid.Children.Insert(insertPos, ctrl);
            }
            else if (krow is KeywordGroup kg)
            {
                label.Content = kg.Label;
            }
        }
    }
}
