/*
 * Abstract base for one editable keyword row. It extends Keyword with change notification for
 * binding, operator and relation choices, validity tracking and a clone request event. Shared
 * static option objects supply each data type's operator list and each row's relation list, and
 * the setters map choices onto those shared instances, so reference checks against them work.
 * KeywordBox listens to ValidityChanged and CloneMe, and it calls Twinned after cloning to decide
 * which copies may pick Or. Subclasses supply the editor control and the value normalization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace OnBaseAPI
{
    [Serializable]
    public abstract class KeywordView : Keyword, INotifyPropertyChanged, IKeywordRow, ICloneable
    {
        /// <summary>
        /// The KeyRelationView setter swaps any And, Or or To choice for these shared instances, so
        /// comparing against them by reference works.
        /// </summary>
        public static KeywordRelationView RelationAnd = new KeywordRelationView(KeywordRelation.And);
        public static KeywordRelationView RelationOr = new KeywordRelationView(KeywordRelation.Or);
        public static KeywordRelationView RelationTo = new KeywordRelationView(KeywordRelation.To);

        /// <summary>
        /// Relation lists offered to the UI: And only for a lone or last same-type row, And/Or
        /// otherwise. Code compares RelationSet with these lists by reference.
        /// </summary>
        public static List<KeywordRelationView> RelationSetAnd = new List<KeywordRelationView> { RelationAnd };
        public static List<KeywordRelationView> RelationSetAndOr = new List<KeywordRelationView> { RelationAnd, RelationOr };

        /// <summary>
        /// Shared operator options, returned by GetOperatorView and used in the operator sets
        /// below.
        /// </summary>
        public static KeywordOperatorView OperatorEqual = new KeywordOperatorView(KeywordOperator.Equal);
        public static KeywordOperatorView OperatorExactMatch = new KeywordOperatorView(KeywordOperator.ExactMatch);
        public static KeywordOperatorView OperatorGreaterThan = new KeywordOperatorView(KeywordOperator.GreaterThan);
        public static KeywordOperatorView OperatorGreaterThanEqual = new KeywordOperatorView(KeywordOperator.GreaterThanEqual);
        public static KeywordOperatorView OperatorLessThan = new KeywordOperatorView(KeywordOperator.LessThan);
        public static KeywordOperatorView OperatorLessThanEqual = new KeywordOperatorView(KeywordOperator.LessThanEqual);
        public static KeywordOperatorView OperatorNotEqual = new KeywordOperatorView(KeywordOperator.NotEqual);

        /// <summary>
        /// Text types allow equal, not equal and exact match; numeric, currency and date types
        /// allow equal and not equal plus the four ordering comparisons.
        /// </summary>
        public static List<KeywordOperatorView> OperatorSetText = new List<KeywordOperatorView>
                                                                      {
                                                                          OperatorEqual,
                                                                          OperatorNotEqual,
                                                                          OperatorExactMatch
                                                                      };
        public static List<KeywordOperatorView> OperatorSetNumeric = new List<KeywordOperatorView>
                                                                         {
                                                                             OperatorEqual,
                                                                             OperatorNotEqual,
                                                                             OperatorLessThan,
                                                                             OperatorLessThanEqual,
                                                                             OperatorGreaterThanEqual,
                                                                             OperatorGreaterThan
                                                                         };
        private KeywordOperatorView keyOperator;
        private KeywordRelationView keyRelationView;
        private List<KeywordRelationView> relationSet;

        public string Label { get; set; }
        /// <summary>
        /// Each Clone sets this to one more than the source, and KeywordBox only lets rows above
        /// zero be removed.
        /// </summary>
        public int CloneId { get; set; }
        /// <summary>
        /// The multi-instance group this row belongs to, or null; KeywordBox uses it to find where
        /// a group ends.
        /// </summary>
        public KeywordGroup Parent { get; private set; }

        /// <summary>
        /// Starts with the Equal operator and the type's name as label. The relation stays unset
        /// until ReadKeyword or InitRelationSet picks one.
        /// </summary>
        protected KeywordView(KeywordType keywordType, string keywordValue, long krtID, KeywordGroup parent)
            : base(keywordType, keywordValue)
        {
            KeyOperator = new KeywordOperatorView(KeywordOperator.Equal);
            Label = Type.Name;
            KeywordRecordTypeID = krtID;
            Parent = parent;
        }

        #region Keyword State
        /// <summary>
        /// Clears the value to null, with change notification for bound editors.
        /// </summary>
        public virtual void ResetValue()
        {
            Value = null;
            FirePropertyChanged("Value");
        }
        /// <summary>
        /// Copies value, operator and relation from a stored keyword. The relation list is widened
        /// to And/Or before Or is selected, so the bound list already contains the chosen item.
        /// </summary>
        public void ReadKeyword(Keyword key)
        {
            Value = key.Value;
            KeyOperator = GetOperatorView(key.Operator);
            if (RelationSet == RelationSetAnd && key.Relation == KeywordRelation.Or)
                RelationSet = RelationSetAndOr;
            KeyRelationView = GetRelationView(key.Relation);
        }
        /// <summary>
        /// Makes an empty copy with the same type, record type and group. Passing no value
        /// generator skips the value lookup, and the copy takes the source's Values list object
        /// instead. The operator is reset to Equal and CloneId is raised by one; the relation is
        /// not copied.
        /// </summary>
        public object Clone()
        {
            var keyView = (KeywordView)KeywordViewFactory.CreateKeywordView(Type, "", KeywordRecordTypeID, Parent, null);
            keyView.Label = Label;
            keyView.KeyOperator = KeywordView.OperatorEqual;
            keyView.CloneId = CloneId + 1;
            keyView.Values = Values;
            return keyView;
        }
        #endregion

        #region Property changed event
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Validity Change Event
        /// <summary>
        /// Starts true, so a new row counts as valid.
        /// </summary>
        private bool validity = true;
        public bool Validity
        {
            get { return validity; }
            // Raises ValidityChanged only on a real change, passing the new value.
            set
            {
                if (validity != value)
                {
                    validity = value;
                    if (ValidityChanged != null)
                    {
                        ValidityChanged(this, value);
                    }
                }
            }
        }

        public event ValidityChangedDelegate ValidityChanged;

        #endregion

        #region Clone Event
        public event CloneMeDelegate CloneMe;
        /// <summary>
        /// Raised by the row to ask its owner for a copy; KeywordBox answers by inserting one below
        /// it.
        /// </summary>
        public void FireCloneEvent()
        {
            if (CloneMe != null)
                CloneMe(this);
        }
        #endregion

        /// <summary>
        /// Lets the subclass rewrite the value into its canonical form, then runs the keyword
        /// validation rule against the result.
        /// </summary>
        public void NormalizeValue()
        {
            Normalize();
            new KeywordValidationRule() {Keyword = this}.Validate(Value, null);
        }
        protected abstract void Normalize();

        /// <summary>
        /// The last same-type row is limited to And and set to And, while the others may choose And
        /// or Or. KeywordBox calls this after cloning.
        /// </summary>
        public virtual void Twinned(int twinCount, bool amItheLast)
        {
            if (amItheLast)
            {
                RelationSet = RelationSetAnd;
                KeyRelationView = RelationAnd;
            }
            else
            {
                RelationSet = RelationSetAndOr;
            }
        }

        #region Value
        /// <summary>
        /// Hides Keyword.Value, so assignments made through a KeywordView raise "Value".
        /// Assignments made through a Keyword reference reach the base property without
        /// notification.
        /// </summary>
        public new string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                FirePropertyChanged("Value");
            }
        }
        /// <summary>
        /// Choice list for drop-down keywords, filled by the factory's value generator or shared
        /// from the source by Clone.
        /// </summary>
        public List<string> Values { get; set; }
        #endregion

        /// <summary>
        /// Setting this also keeps the base Operator in step with the chosen option.
        /// </summary>
        public KeywordOperatorView KeyOperator
        {
            get
            {
                return keyOperator;
            }
            set 
            {
                keyOperator = value;
                Operator = keyOperator.Operator;
                FirePropertyChanged("KeyOperator");
            }
        }

        public List<KeywordOperatorView> OperatorSet {get;set;}

        public virtual UserControl GenerateReadOnlyCtrlView()
        {
            return new ReadOnlyKeywordView { DataContext = this };
        }
        public abstract UserControl GenerateCtrlView();
        
        public virtual UserControl GenerateOpCtrlView()
        {
            return new OperatorCtrlView { DataContext = this };
        }

        /// <summary>
        /// Null selects And, and And, Or and To are mapped to the shared instances; the base
        /// Relation is then synced from the stored choice.
        /// </summary>
        public KeywordRelationView KeyRelationView
        {
            get
            {
                return keyRelationView;
            }
            set
            {
                if (value == null)
                    keyRelationView = RelationAnd;
                else
                    switch (value.Relation)
                    {
                        case KeywordRelation.And:
                            keyRelationView = RelationAnd;
                            break;
                        case KeywordRelation.Or:
                            keyRelationView = RelationOr;
                            break;
                        case KeywordRelation.To:
                            keyRelationView = RelationTo;
                            break;
                    }
                Relation = keyRelationView.Relation;
                FirePropertyChanged("KeyRelationView");
            }
        }
        public List<KeywordRelationView> RelationSet
        {
            get
            {
                return relationSet;
            }
            set
            {
                relationSet = value;
                FirePropertyChanged("RelationSet");
            }
        }

        public virtual UserControl GenerateRelationView()
        {
            return new RelationView { DataContext = this };
        }

        public long KeywordRecordTypeID { get; set; }

        /// <summary>
        /// Maps enum values to the shared instances; values outside the listed cases give null,
        /// which the KeyRelationView setter turns into And.
        /// </summary>
        public static KeywordRelationView GetRelationView(KeywordRelation rel)
        {
            switch (rel)
            {
                case KeywordRelation.And:
                    return RelationAnd;
                case KeywordRelation.Or:
                    return KeywordView.RelationOr;
                case KeywordRelation.To:
                    return KeywordView.RelationTo;
            }
            return null;
        }
        public static KeywordOperatorView GetOperatorView(KeywordOperator op)
        {
            switch (op)
            {
                case KeywordOperator.Equal:
                    return OperatorEqual;
                case KeywordOperator.LessThan:
                    return KeywordView.OperatorLessThan;
                case KeywordOperator.GreaterThan:
                    return KeywordView.OperatorGreaterThan;
                case KeywordOperator.LessThanEqual:
                    return KeywordView.OperatorLessThanEqual;
                case KeywordOperator.GreaterThanEqual:
                    return KeywordView.OperatorGreaterThanEqual;
                case KeywordOperator.NotEqual:
                    return KeywordView.OperatorNotEqual;
                case KeywordOperator.ExactMatch:
                    return KeywordView.OperatorExactMatch;
            }
            return null;
        }

        /// <summary>
        /// Picks the operator list for a data type; types not listed give null.
        /// </summary>
        public static List<KeywordOperatorView> OperatorSetByKeywordDataType(KeywordDataType type)
        {
            switch (type)
            {
                case KeywordDataType.LargeNumeric:
                case KeywordDataType.Currency:
                case KeywordDataType.Date:
                case KeywordDataType.Float:
                case KeywordDataType.SmallNumeric:
                case KeywordDataType.DateTime:
                case KeywordDataType.SpecificCurrency:
                    return KeywordView.OperatorSetNumeric;
                case KeywordDataType.Null:
                case KeywordDataType.AlphaNumeric:
                case KeywordDataType.AlphaNumericSingleTable:
                case KeywordDataType.AlphaNumericCSInsensitiveSearch:
                case KeywordDataType.AlphaNumericSingleTableCSInsensitiveSearch:
                    return KeywordView.OperatorSetText;
            }
            return null;
        }
        /// <summary>
        /// With no relation chosen yet, this limits the list to And and selects it; otherwise it
        /// offers And/Or only when Or is the current choice.
        /// </summary>
        protected void InitRelationSet()
        {
            if (KeyRelationView == null)
            {
                RelationSet = KeywordView.RelationSetAnd;
                KeyRelationView = RelationSet[0];
                return;
            }
            RelationSet = KeyRelationView == KeywordView.RelationOr ? KeywordView.RelationSetAndOr : KeywordView.RelationSetAnd;
        }
    }
}
