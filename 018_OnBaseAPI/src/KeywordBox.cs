/*
 * Builds and maintains a WPF Grid of keyword editor rows, either from a stored keyword record list
 * or from a document type's empty record templates, and turns the rows back into keyword records.
 * Keywords holds one entry per grid row in the same order: KeywordGroup headers for multi-instance
 * records, followed by their KeywordView rows. A list index therefore doubles as a Grid row
 * number, and cloning and removal edit the list, the row definitions and the children's rows
 * together to keep that match. Rows report validity changes and clone requests through events
 * subscribed here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

namespace OnBaseAPI
{
    public class KeywordBox : INotifyPropertyChanged
    {
        /// <summary>
        /// Lays out each row's controls in the grid, and also prepares a new grid before any rows
        /// are added.
        /// </summary>
        private IKeywordViewGenerator keywordGenerator;
        /// <summary>
        /// Handed to the view factory so that drop-down keywords get their value lists.
        /// </summary>
        private IKeywordValueTableGenerator valueGenerator;
        /// <summary>
        /// Rows in display order, where entry i is shown on grid row i; each view-building call
        /// rebuilds it from scratch.
        /// </summary>
        public List<IKeywordRow> Keywords { get; private set; }
        /// <summary>
        /// The grid built last; it is null until a view-building call has produced one, and the
        /// clone and remove methods work on it.
        /// </summary>
        public Grid Box { get; private set; }

        public KeywordBox(IKeywordViewGenerator kwGenerator, IKeywordValueTableGenerator vGenerator)
        {
            keywordGenerator = kwGenerator;
            valueGenerator = vGenerator;
        }
        public string SaveKeywords()
        {
            var serializer = new XmlSerializer(typeof(KeywordView));

            var writer = new StringWriter();
            serializer.Serialize(writer, Keywords);
            return writer.ToString();
        }
        public void LoadKeywords(string data)
        {
            var serializer = new XmlSerializer(typeof(List<IKeywordRow>));
            List<IKeywordRow> keywords = (List<IKeywordRow>)serializer.Deserialize(new StringReader(data));
        }
        /// <summary>
        /// Rebuilds the rows from stored records: each multi-instance record gets a KeywordGroup
        /// header row ahead of its keywords, while the keywords of other records are added
        /// directly. A null list clears Keywords and returns null without changing Box.
        /// </summary>
        public UIElement ViewFromKeywordList(KeywordRecordList list)
        {
            Keywords = new List<IKeywordRow>();
            if (list == null)
                return null;
            foreach (KeywordRecord kr in list)
            {
                if (kr.Type.Type == RecordStorageType.MultiInstance)
                {
                    var keyGroup = new KeywordGroup(kr.Type);
                    Keywords.Add(keyGroup);
                    AddKeywords(kr, keyGroup);
                }
                else
                {
                    AddKeywords(kr, null);
                }
            }
            // GenerateKeywordsView always builds a Grid, so this cast holds.
            Box = (Grid)GenerateKeywordsView(Keywords);
            return Box;
        }
        /// <summary>
        /// Creates one view per stored keyword, tied to the record's type ID and group, then copies
        /// value, operator and relation into it through ReadKeyword.
        /// </summary>
        private void AddKeywords(KeywordRecord kr, KeywordGroup group)
        {
            foreach (Keyword key in kr.Keywords)
            {
                var keyView = KeywordViewFactory.CreateKeywordView(key.Type, key.Value, kr.Type.ID, group, valueGenerator);
                keyView.ReadKeyword(key);
                AddKeyword(keyView);
            }
        }
        /// <summary>
        /// Every row added here is watched for validity changes and clone requests; clones made
        /// later subscribe in the same way.
        /// </summary>
        private void AddKeyword(KeywordView view)
        {
            Keywords.Add(view);
            view.ValidityChanged += KeywordValidityChanged;
            view.CloneMe += KeywordCloneMe;
        }

        private bool hasValidationErrors;
        /// <summary>
        /// Raises PropertyChanged on each set, even when the value is unchanged.
        /// </summary>
        public bool HasValidationErrors
        {
            get { return this.hasValidationErrors; }
            set
            {
                this.hasValidationErrors = value;
                this.RaisePropertyChangedEvent("HasValidationErrors");
            }
        }

        /// <summary>
        /// A row turning invalid needs no scan, because one bad row is enough. A row turning valid
        /// triggers a rescan of every KeywordView, since another row may still be invalid; group
        /// headers are skipped.
        /// </summary>
        void KeywordValidityChanged(KeywordView keyword, bool newValue)
        {
            if (newValue == false)
            {
                HasValidationErrors = true;
                return;
            }
            foreach (IKeywordRow row in Keywords)
            {
                KeywordView keyView = row as KeywordView;
                if (keyView == null)
                    continue;
                if (keyView.Validity == false)
                {
                    HasValidationErrors = true;
                    return;
                }
            }
            HasValidationErrors = false;
        }
        /// <summary>
        /// Builds an empty entry form for a document type: one row per keyword type, with a group
        /// header ahead of each multi-instance record type, and all values starting as empty
        /// strings. A null document type gives a styled grid with no rows.
        /// </summary>
        public UIElement SetKeywordsView(DocumentType documentType)
        {
            Keywords = new List<IKeywordRow>();
            if (documentType != null && documentType.keywordTypes != null)
            {
                foreach (KeywordRecordType krt in documentType.KeywordRecordTypes)
                {
                    if (krt.Type == RecordStorageType.MultiInstance)
                    {
                        KeywordGroup group = new KeywordGroup(krt);
                        Keywords.Add(group);
                        foreach (KeywordType kt in krt.KeywordTypes)
                        {
                            var keyView = KeywordViewFactory.CreateKeywordView(kt, "", krt.ID, group, valueGenerator);
                            AddKeyword(keyView);
                        }
                    }
                    else
                    {
                        foreach (KeywordType kt in krt.KeywordTypes)
                        {
                            var keyView = KeywordViewFactory.CreateKeywordView(kt, "", krt.ID, null, valueGenerator);
                            AddKeyword(keyView);
                        }
                    }
                }
            }
            this.Box = (Grid)GenerateKeywordsView(Keywords);
            return this.Box;
        }
        /// <summary>
        /// Lays rows out top to bottom: list entry i goes on grid row i, its controls are appended
        /// at the end of Children, and each row gets an Auto-height definition. A null list returns
        /// a bare Grid with no preparation or style.
        /// </summary>
        private UIElement GenerateKeywordsView(List<IKeywordRow> keywords)
        {
            var panel = new Grid();
            if (keywords == null)
                return panel;
            keywordGenerator.PrepareKeywordGrid(panel);

            int currentRow = 0;
            foreach (IKeywordRow krow in keywords)
            {
                GenerateKeywordView(krow, panel, currentRow, panel.Children.Count);
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1, GridUnitType.Auto);
                panel.RowDefinitions.Add(rd);
                currentRow++;
            }
            panel.Style = StyleResources.GetStyle("KeywordsGridStyle");
            return panel;
        }
        private void GenerateKeywordView(IKeywordRow krow, Grid grid, int row, int insertPos)
        {
            keywordGenerator.GenerateKeywordView(krow, grid, row, insertPos);
        }
        /// <summary>
        /// Numbers tab stops in Children order, which the insert positions keep in row order.
        /// Example: startIndex 5 with three children gives 5, 6 and 7.
        /// </summary>
        private void SetTabIndexByChildren(Panel panel, int startIndex)
        {
            int curIndex = startIndex;
            foreach (UIElement el in panel.Children)
            {
                KeyboardNavigation.SetTabIndex(el, curIndex++);
            }
        }
        /// <summary>
        /// Scans Children from the start and returns the index of the first child past the given
        /// row, which is where a new row's controls must be inserted; this relies on children being
        /// ordered by row. Example: children on rows 0,0,1,1,2 with row 1 give 4. If no later row
        /// exists, it returns Children.Count.
        /// </summary>
        public int GetNextRowFirstChildId(int row, int startChildIndex)
        {
            int firstChild = 0;
            while ((firstChild < Box.Children.Count) && (Grid.GetRow(Box.Children[firstChild]) <= row))
                firstChild++;
            return firstChild;
        }
        /// <summary>
        /// A left double-click on a keyword label clones that keyword below it. A right
        /// double-click removes the keyword, but only when it is a copy (CloneId above zero), so
        /// original rows stay. Afterwards tab order is renumbered, starting just after the Box's
        /// own tab index.
        /// </summary>
        private void labelTb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Label lbl = sender as Label;
            if (lbl == null)
                return;
            int row = Grid.GetRow(lbl);
            // Computed before cloning, so the clone's controls land in front of the first child of
            // the next row.
            int insertPos = GetNextRowFirstChildId(row, Box.Children.IndexOf(lbl));
            if (e.ChangedButton == MouseButton.Left){
                CloneKeyword(lbl.Tag as KeywordView, row, insertPos);
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                IKeywordRow irow = lbl.Tag as IKeywordRow;
                if (irow != null &&  irow.CloneId > 0)
                {
                    RemoveKeyword(irow as Keyword, row);
                }
            }
            SetTabIndexByChildren(Box, KeyboardNavigation.GetTabIndex(Box) + 1);
        }

        /// <summary>
        /// Handles a row's own clone request: it finds the UserControl bound to that keyword to
        /// learn its grid row, clones there, renumbers tabs and stops at the first match. If no
        /// child is bound to the keyword, nothing happens.
        /// </summary>
        void KeywordCloneMe(KeywordView keyword)
        {
            foreach (var child in this.Box.Children)
            {
                var uc = child as UserControl;
                if (uc == null)
                    continue;
                if (uc.DataContext == keyword)
                {
                    int row = Grid.GetRow(uc);
                    int insertPos = GetNextRowFirstChildId(row, Box.Children.IndexOf(uc));

                    CloneKeyword(keyword, row, insertPos);

                    SetTabIndexByChildren(Box, KeyboardNavigation.GetTabIndex(Box) + 1);
                    break;
                }
            }
        }

        /// <summary>
        /// The same gestures apply to group headers: left clones the whole group after its last
        /// row, and right removes a copied group (CloneId above zero) together with its keyword
        /// rows.
        /// </summary>
        private void labelTbGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Label lbl = sender as Label;
            if (lbl == null)
                return;
            int row = Grid.GetRow(lbl);
            if (e.ChangedButton == MouseButton.Left)
                CloneKeywordGroup(lbl.Tag as KeywordGroup, row);
            else if (e.ChangedButton == MouseButton.Right)
            {
                IKeywordRow irow = lbl.Tag as IKeywordRow;
                if (irow != null && irow.CloneId > 0)
                {
                    RemoveKeywordGroup(irow as KeywordGroup, row);
                }
            }
            SetTabIndexByChildren(Box, KeyboardNavigation.GetTabIndex(Box) + 1);
        }
        /// <summary>
        /// Moves every child below afterRow by amount rows, leaving children at or above it in
        /// place. It is called with a positive amount to open a gap and with -1 to close one.
        /// </summary>
        private void ShiftGridRows(Grid grid, int afterRow, int amount)
        {
            foreach (UIElement child in grid.Children)
            {
                int row = Grid.GetRow(child);
                if (row > afterRow)
                    Grid.SetRow(child, row + amount);
            }
        }
        /// <summary>
        /// Inserts an empty copy of kw directly below it, at index row + 1 in Keywords and on the
        /// same grid row, keeping list index equal to grid row. The copy shares the source's value
        /// list, group and record type.
        /// </summary>
        public void CloneKeyword(KeywordView kw, int row, int insertPos)
        {
            if (kw == null)
                return;
            KeywordView kw2 = kw.Clone() as KeywordView;

            kw2.ValidityChanged += KeywordValidityChanged;
            kw2.CloneMe += KeywordCloneMe;
            kw2.ResetValue();
            Keywords.Insert(row + 1, kw2);

            RowDefinition rd = new RowDefinition();
            rd.Height = new GridLength(1, GridUnitType.Auto);
            Box.RowDefinitions.Add(rd);
            // Later rows move down first, so that row + 1 is free for the copy.
            ShiftGridRows(Box, row, 1);
            GenerateKeywordView(kw2, Box, row + 1, insertPos);
            // Every same-type neighbour, including the new copy, is offered And/Or, except the
            // last one found, which is fixed to And; the source is offered And/Or as well.
            // Example: cloning a keyword with no earlier twins gives a list holding only the copy,
            // which is the last and gets And, while the source gets And/Or.
            var twins = GetTwins(kw);
            foreach (KeywordView twin in twins)
            {
                twin.Twinned(twins.Count, twin == twins.LastOrDefault());
            }
            kw.Twinned(twins.Count, false);

        }
        /// <summary>
        /// Removes the list entry and all grid children on that row, then pulls later rows up by
        /// one. All row definitions have Auto height, so dropping the first one only lowers the
        /// count.
        /// </summary>
        public void RemoveKeyword(Keyword kw, int row)
        {
            Keywords.RemoveAt(row);

            List<UIElement> remList = new List<UIElement>();

            foreach (UIElement child in Box.Children)
            {
                int kwRow = Grid.GetRow(child);
                if (kwRow == row)
                {
                    remList.Add(child);
                }
            }
            foreach (UIElement remChild in remList)
            {
                Box.Children.Remove(remChild);
            }
            ShiftGridRows(Box, row, -1);
            Box.RowDefinitions.RemoveAt(0);
        }
        /// <summary>
        /// Appends a fresh, empty copy of the group after the group's last row: one header row,
        /// then one row per keyword type of the record type.
        /// </summary>
        public void CloneKeywordGroup(KeywordGroup group, int row)
        {
            if (group == null)
                return;
            KeywordGroup group2 = group.Clone() as KeywordGroup;

            // find the end of the group
            int idx = row + 1;
            // Cloned keywords keep the same Parent, so they count as part of the group. Example: a
            // header on row 2 with keywords on rows 3 to 5 stops at idx 6.
            while (idx < Keywords.Count)
            {
                KeywordView kv = Keywords[idx] as KeywordView;
                if (kv == null || kv.Parent != group)
                    break;
                idx++;
            }

            RowDefinition rd = new RowDefinition();
            rd.Height = new GridLength(1, GridUnitType.Auto);
            Box.RowDefinitions.Add(rd);
            // Opens a gap for the header plus one row per keyword type. With three types, children
            // below row 5 move down by 4, which frees rows 6 to 9.
            ShiftGridRows(Box, idx - 1, group.Type.KeywordTypes.Count + 1);
            // add the label of the group
            Keywords.Insert(idx, group2);

            // New controls go before the first child past the previous row, so Children stays in
            // row order.
            int insertPos = GetNextRowFirstChildId(idx - 1, 0);
            GenerateKeywordView(group2, Box, idx, insertPos);
            idx++;

            foreach (KeywordType kt in group.Type.KeywordTypes)
            {
                RowDefinition rd2 = new RowDefinition();
                rd2.Height = new GridLength(1, GridUnitType.Auto);
                Box.RowDefinitions.Add(rd2);

                var keyView = KeywordViewFactory.CreateKeywordView(kt, "", group2.Type.ID, group2, valueGenerator);
                keyView.ValidityChanged += KeywordValidityChanged;
                keyView.CloneMe += KeywordCloneMe;
                // Raised so the new row counts as a copy for the right-click removal check
                // (CloneId above zero).
                keyView.CloneId++;
                Keywords.Insert(idx, keyView);

                insertPos = GetNextRowFirstChildId(idx -1, 0);
                GenerateKeywordView(keyView, Box, idx, insertPos);
                idx++;
            }
        }
        /// <summary>
        /// Removes the group's header row and the keyword rows under it.
        /// </summary>
        public void RemoveKeywordGroup(KeywordGroup group, int row)
        {
            // Counts the header plus the following KeywordViews whose Parent is this group, then
            // removes that many times at the same row, because each removal pulls the next row up
            // into it. Example: a header with three keywords takes four calls at row.
            int count = 1;
            while (row + count < Keywords.Count && Keywords[row + count] is KeywordView kv && kv.Parent == group)
                count++;
            for (int i = 0; i < count; i++)
                RemoveKeyword(null, row);
        }


        #region Keyword Records

        /// <summary>
        /// Shortcut that leaves out empty keywords and empty records and builds a non-query record
        /// list.
        /// </summary>
        public KeywordRecordList GetKeywordRecords(DocumentType selectedType)
        {
            return GetKeywordRecords(selectedType, false, false, false);
        }
        /// <summary>
        /// Walks the rows in order and packs consecutive KeywordViews with one record type ID into
        /// a KeywordRecord; a group header closes the current record and starts a new one of the
        /// header's type. Keywords with blank or whitespace values are left out unless
        /// addEmptyKeywords is set, and records with no keywords are left out unless
        /// addEmptyRecords is set. selectedType resolves each record type ID, so it must be
        /// non-null whenever there are rows.
        /// </summary>
        public KeywordRecordList GetKeywordRecords(DocumentType selectedType, bool addEmptyKeywords, bool addEmptyRecords, bool isQuery)
        {
            KeywordRecordList krl = new KeywordRecordList();
            KeywordRecord kr = null;
            bool clearKr = false;
            if (Keywords == null)
                return krl;
            foreach (IKeywordRow krow in Keywords)
            {
                KeywordView kv = krow as KeywordView;
                if (kv == null)
                    clearKr = true;
                // Example: rows A(type 5), B(5), header(7), C(7), header(7), D(7) give the records
                // {A,B}, {C} and {D}; the two groups stay apart even though they share a type ID.
                if ((kr != null && krow.KeywordRecordTypeID != kr.Type.ID) || clearKr)
                {
                    if (kr != null && (kr.Keywords.Count > 0 || addEmptyRecords))
                        krl.Add(kr);
                    kr = null;
                    clearKr = false;
                }
                if (kr == null)
                {
                    kr = new KeywordRecord(selectedType.KeywordRecordTypes.Find(krow.KeywordRecordTypeID));
                }
                if (kv == null)
                    continue;
                if (!String.IsNullOrWhiteSpace(kv.Value) || addEmptyKeywords)
                    kr.AddKeyword(kv, isQuery);
            }
            if (kr != null && (kr.Keywords.Count > 0 || addEmptyRecords))
            {
                krl.Add(kr);
            }
            return krl;
        }
        /// <summary>
        /// Collects same-Type KeywordViews next to key, scanning backward nearest first and then
        /// forward, with each direction stopping at the first group header. key itself is not
        /// included.
        /// </summary>
        private List<KeywordView> GetTwins(KeywordView key)
        {
            var twins = new List<KeywordView>();
            var keyIndex = Keywords.IndexOf(key);
            for (int i = keyIndex - 1; i > 0; i--)
            {
                KeywordView twin = Keywords[i] as KeywordView;
                if (twin == null)
                    break;
                if (twin.Type == key.Type)
                    twins.Add(twin);
            }
            for (int i = keyIndex + 1; i < Keywords.Count; i++)
            {
                KeywordView twin = Keywords[i] as KeywordView;
                if (twin == null)
                    break;
                if (twin.Type == key.Type)
                    twins.Add(twin);
            }
            return twins;
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bound listeners; nothing happens when there are no subscribers.
        /// </summary>
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
