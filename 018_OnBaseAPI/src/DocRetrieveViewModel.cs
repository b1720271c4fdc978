/*
 * Drives a document search form. The user picks a document type group, a document type within it,
 * an optional date range and keyword values, then queries through the OnBaseApi object. The
 * constructor loads the groups and types from the API and restores earlier selections from a
 * DocRetrieveModel. StoreToModel writes them back when the view closes or a result is accepted.
 * Changing the group rebuilds DocumentTypeList, and changing the type rebuilds the keyword view
 * through KeywordBox, which lays out its rows by calling back into PrepareKeywordGrid and
 * GenerateKeywordView on this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Hyland.Types;

namespace OnBaseAPI
{
    public class DocRetrieveViewModel : ViewModelBase, IKeywordViewGenerator
    {
        private DocumentTypeGroup selectedGroup;
        private DocumentTypeList documentTypeList;
        private DocumentType selectedType;
        private DateTime? fromDate, toDate;
        private ICommand clearKeywordsCommand;
        private ICommand clearAllCommand;
        private DelegateCommand queryDocumentsCommand;
        /// <summary>
        /// Holds and validates the keyword rows. It receives this instance as its
        /// IKeywordViewGenerator, so every row it renders is laid out by GenerateKeywordView below.
        /// </summary>
        private KeywordBox Keywords;
        /// <summary>
        /// Mirrors KeywordBox.HasValidationErrors through KeywordBoxPropertyChanged; while true the
        /// query command is disabled.
        /// </summary>
        private bool hasValidationErrors;

        public DocRetrieveModel Model { get; private set; }
        public DocumentTypeGroupList Groups { get; set; }
        public DocumentTypeList Types { get; set; }
        public OnBaseApi OnBase { get; private set; }

        public List<DateTime> DateList { get; set; }

        public DocumentTypeList DocumentTypeList 
        {
            get { return documentTypeList; }
            set
            {
                if (value != documentTypeList)
                {
                    documentTypeList = value;
                    RaisePropertyChangedEvent("DocumentTypeList");
                }
            }
        }

        /// <summary>
        /// A new group rebuilds the type list and re-evaluates the query command, whose enablement
        /// depends on the group. SelectedType is not touched here.
        /// </summary>
        public DocumentTypeGroup SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                if (value != selectedGroup)
                {
                    selectedGroup = value;
                    RaisePropertyChangedEvent("SelectedGroup");
                    SetDocumentTypeList(selectedGroup);
                    QueryDocumentsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DocumentType SelectedType
        {
            get { return selectedType; }
            set
            {
                if (value != selectedType)
                {
                    selectedType = value;
                    // Runs before the change notification, so the keyword view is already rebuilt
                    // and HasValidationErrors reset by the time bindings see the new type.
                    OnSelectedTypeChanged();
                    RaisePropertyChangedEvent("SelectedType");
                    QueryDocumentsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public DateTime? FromDate 
        { 
            get 
            { 
                return fromDate; 
            } 
            set 
            {
                if (value != fromDate)
                {
                    fromDate = value;
                    RaisePropertyChangedEvent("FromDate");
                    // dontClearDatesList is true only inside SetDatesFromDatesList. A date typed
                    // directly therefore invokes ClearDatesList, while a date set from the preset
                    // list leaves the list as it is.
                    if (!dontClearDatesList)
                    {
                        ClearDatesList?.Invoke();
                    }
                } 
            } 
        }

        public DateTime? ToDate 
        { 
            get 
            { 
                return toDate; 
            } 
            set 
            {
                if (value != toDate)
                {
                    toDate = value;
                    RaisePropertyChangedEvent("ToDate");
                    if (!dontClearDatesList)
                    {
                        ClearDatesList?.Invoke();
                    }
                } 
            }  
        }

        /// <summary>
        /// Unlike the other setters there is no equality check, so every assignment re-raises the
        /// notification and re-evaluates QueryDocumentsCommand.
        /// </summary>
        public bool HasValidationErrors
        {
            get { return hasValidationErrors; }
            set
            {
                hasValidationErrors = value;
                RaisePropertyChangedEvent("HasValidationErrors");
                QueryDocumentsCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand ClearKeywordsCommand
        {
            get
            {
                if (clearKeywordsCommand == null)
                {
                    clearKeywordsCommand = new DelegateCommand(ClearKeywords);
                }
                return clearKeywordsCommand;
            }
        }

        public ICommand ClearAllCommand
        {
            get
            {
                if (clearAllCommand == null)
                {
                    clearAllCommand = new DelegateCommand(ClearAll);
                }
                return clearAllCommand;
            }
        }

        /// <summary>
        /// Exposed as DelegateCommand rather than ICommand so the property setters can call
        /// RaiseCanExecuteChanged. It is created lazily, and the first SelectedGroup assignment in
        /// the constructor creates it.
        /// </summary>
        public DelegateCommand QueryDocumentsCommand
        {
            get
            {
                if (queryDocumentsCommand == null)
                {
                    queryDocumentsCommand = new DelegateCommand(QueryDocuments, QueryDocumentsCanExecute);
                }
                return queryDocumentsCommand;
            }
        }

        public ContentControl KeywordsView { get; set; }

        /// <summary>
        /// Order matters here. KeywordsView and Keywords must exist before any SelectedType
        /// assignment, because that setter rebuilds the keyword view through both.
        /// </summary>
        public DocRetrieveViewModel(OnBaseApi onBase, DocRetrieveModel model)
        {
            InitDateList();
            KeywordsView = new ContentControl();
            OnBase = onBase;
            Keywords = new KeywordBox(this, new KeywordValueTableGenerator(onBase));
            Keywords.PropertyChanged += KeywordBoxPropertyChanged;

            if (onBase != null)
            {
                Groups = onBase.DocumentTypeGroups;
                Types = onBase.DocumentTypes;
                // Provisional choice that triggers the first type-list build; it is replaced from
                // the model just below.
                SelectedGroup = Groups.FirstOrDefault();
            }
            else
            {
                throw new System.ArgumentException("OnBase can't be null.");
            }
            // Result is replaced on every construction, so a selection from an earlier search
            // never carries over into this one.
            model.Result = new DocRevFt();
            model.Result.SelecedFileType = null;
            model.Result.SelectedDocument = null;
            model.Result.SelectedRevision = null;

            Model = model;

            // If the model holds no group, this sets SelectedGroup to null, which builds an empty
            // type list; the fallback further down then picks the first group again.
            SelectedGroup = Model.DocumentTypeGroup;
            SelectedType = Model.DocumentType;
            FromDate = Model.FromDate;
            ToDate = Model.ToDate;
            // Saved keyword records replace the empty keyword view that the SelectedType
            // assignment just built.
            if (Model.KeywordRecords != null && Model.KeywordRecords.Count > 0)
            {
                KeywordsView.Content = Keywords.ViewFromKeywordList(Model.KeywordRecords);
            }

            if (SelectedGroup == null)
            {
                SelectedGroup = Groups.FirstOrDefault();
            }
            // Defaults to the first type in Types whose group ID equals the selected group's ID,
            // which leaves it null if the group has no types.
            if (SelectedType == null && SelectedGroup != null)
            {
                SelectedType = Types.FirstOrDefault(type => type.DocumentTypeGroup.ID == SelectedGroup.ID);
            }
        }

        /// <summary>
        /// Fills DateList with the first day of the current month and of each of the 24 months
        /// before it, newest first, 25 entries in all. If today falls in month M, the list runs M,
        /// M-1, and so on back to M-24.
        /// </summary>
        private void InitDateList()
        {
            DateList = new List<DateTime>();
            DateTime today = DateTime.Today;
            DateTime FirstOfCurrentMonth = new DateTime(today.Year, today.Month, 1);
            for (int i = 0; i <= 24; i++)
            {
                DateTime nextDate = FirstOfCurrentMonth.AddMonths(-i);
                DateList.Add(nextDate);
            }
        }

        /// <summary>
        /// Only HasValidationErrors is forwarded; other property changes from KeywordBox are
        /// ignored.
        /// </summary>
        private void KeywordBoxPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HasValidationErrors":
                    HasValidationErrors = Keywords.HasValidationErrors;
                    break;
            }
        }

        private void StoreToModel()
        {
            Model.DocumentTypeGroup = SelectedGroup;
            Model.DocumentType = SelectedType;
            Model.FromDate = FromDate;
            Model.ToDate = ToDate;

            // Snapshot taken on close or on an accepted result. The flags differ in their first
            // two arguments from the call in QueryDocuments.
            Model.KeywordRecords = Keywords.GetKeywordRecords(SelectedType, true, true, true);
        }

        /// <summary>
        /// Matches types by group ID. A null group yields an empty list rather than null, so
        /// bindings always receive a list.
        /// </summary>
        private void SetDocumentTypeList(DocumentTypeGroup group)
        {
            DocumentTypeList list = new DocumentTypeList();
            if (group != null)
            {
                foreach (DocumentType dt in Types)
                {
                    if (dt.DocumentTypeGroup.ID == group.ID)
                    {
                        list.Add(dt);
                    }
                }
            }
            DocumentTypeList = list;
        }

        private void OnSelectedTypeChanged()
        {
            SetKeywordsView(SelectedType);
        }

        private void SetKeywordsView(DocumentType documentType)
        {
            KeywordsView.Content = Keywords.SetKeywordsView(documentType);
            // A freshly built keyword view starts with no errors. Clearing the flag here also
            // re-enables the query command if a group is selected.
            HasValidationErrors = false;
        }

        /// <summary>
        /// Persists the form so that a later DocRetrieveViewModel built with the same model
        /// restores these choices.
        /// </summary>
        protected override void ViewClosing(object param)
        {
            StoreToModel();
        }

        private void ClearKeywords(object param)
        {
            SetKeywordsView(SelectedType);
        }

        private void ClearAll(object param)
        {
            // Setting null first forces the setter to run, because it ignores an unchanged value;
            // without it the type list would not be rebuilt when the first group was already
            // selected.
            SelectedGroup = null;
            SelectedGroup = Groups.FirstOrDefault();
            // Clearing the dates goes through the setters, so ClearDatesList is invoked as well.
            FromDate = new DateTime?();
            ToDate = new DateTime?();
        }

        private bool QueryDocumentsCanExecute(object param)
        {
            // Requires a group and no keyword validation errors. A null SelectedType does not
            // block the command.
            return (!HasValidationErrors && SelectedGroup != null);
        }

        private void QueryDocuments(object param)
        {
            DocumentQueryConstraints constraints = new DocumentQueryConstraints();
            // A missing bound becomes open-ended: no FromDate means DateTime.MinValue, and no
            // ToDate means DateTime.MaxValue.
            constraints.AddFromDate(FromDate.HasValue ? FromDate.Value : DateTime.MinValue);
            constraints.AddToDate(ToDate.HasValue ? ToDate.Value : DateTime.MaxValue);
            constraints.AddDocumentType(SelectedType);
            // The keyword constraint is added only when at least one record comes back; otherwise
            // the query filters by type and dates alone.
            KeywordRecordList keywordRecs = Keywords.GetKeywordRecords(SelectedType, false, false, true);
            if (keywordRecs != null && keywordRecs.Count > 0)
            {
                constraints.AddKeywordRecordList(keywordRecs);
            }

            // A null result ends the command silently, without showing the result dialog.
            DocumentList docList = OnBase.QueryDocuments(constraints, null);
            if (docList == null)
            {
                return;
            }
            // Documents with no revisions are dropped, and the rest are copied into a new
            // DocumentList for QueryResultsViewModel.
            var relDocList = docList.Where(doc => doc.Revisions.Count > 0);
            DocumentList docResult = new DocumentList();
            foreach (Document doc in relDocList)
            {
                docResult.Add(doc);
            }

            QueryResultView qv = new QueryResultView();
            // Hands the API's persistor to the result view so it can save and restore its own
            // layout.
            qv.Persistor = OnBase.Persistor;
            QueryResultsViewModel qvm = new QueryResultsViewModel(docResult);
            // Nothing is stored and the search view stays open unless ShowDialog is assigned and
            // returns true. On acceptance the result dialog's selection goes into Model.Result
            // before the form is saved and the view closes.
            if (ShowDialog?.Invoke(qvm, qv) ?? false)
            {
                Model.Result.SelecedFileType = qvm.SelectedFileType;
                Model.Result.SelectedDocument = qvm.SelectedDocument;
                Model.Result.SelectedRevision = qvm.SelectedRevision;
                StoreToModel();
                CloseView?.Invoke();
            }
        }

        /// <summary>
        /// Defines four columns in the order GenerateKeywordView fills them: label, operator, value
        /// and relation. Only the value column is star-sized, so it takes the remaining width.
        /// </summary>
        public void PrepareKeywordGrid(Grid grid)
        {
            ColumnDefinition cd1 = new ColumnDefinition();
            cd1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition cd2 = new ColumnDefinition();
            cd2.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition cd3 = new ColumnDefinition();
            cd3.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition cd4 = new ColumnDefinition();
            cd4.Width = new GridLength(1, GridUnitType.Auto);

            grid.ColumnDefinitions.Add(cd1);
            grid.ColumnDefinitions.Add(cd2);
            grid.ColumnDefinitions.Add(cd3);
            grid.ColumnDefinitions.Add(cd4);
        }

        /// <summary>
        /// Inserts at insertPos and increments it after each control, so the controls of one row
        /// stay contiguous in grid.Children. A KeywordView adds four controls and a KeywordGroup
        /// adds only its label in column 0. Each label's Tag keeps its row so the double-click
        /// handlers can find it.
        /// </summary>
        public void GenerateKeywordView(IKeywordRow krow, Grid grid, int row, int insertPos)
        {

            KeywordView kw = krow as KeywordView;
            if (kw != null)
            {
                Label labelTb = new Label();
                labelTb.Content = kw.Label;
                labelTb.Style = StyleResources.GetStyle("KeywordLabelStyle");
                labelTb.MouseDoubleClick += labelTb_MouseDoubleClick;
                labelTb.Tag = kw;
                Grid.SetColumn(labelTb, 0);
                Grid.SetRow(labelTb, row);
                grid.Children.Insert(insertPos++, labelTb);

                var opCtrl = kw.GenerateOpCtrlView();
                opCtrl.Style = StyleResources.GetStyle("KeywordOpCtrlStyle");
                Grid.SetColumn(opCtrl, 1);
                Grid.SetRow(opCtrl, row);
                grid.Children.Insert(insertPos++, opCtrl);

                UserControl ctrl = kw.GenerateCtrlView();
                ctrl.Style = StyleResources.GetStyle("KeywordCtrlStyle");
                Grid.SetColumn(ctrl, 2);
                Grid.SetRow(ctrl, row);
                grid.Children.Insert(insertPos++, ctrl);

                UserControl relCtrl = kw.GenerateRelationView();
                relCtrl.Style = StyleResources.GetStyle("KeywordRelationStyle");
                Grid.SetColumn(relCtrl, 3);
                Grid.SetRow(relCtrl, row);
                grid.Children.Insert(insertPos++, relCtrl);
                return;
            }
            KeywordGroup kg = krow as KeywordGroup;
            if (kg != null)
            {
                Label labelTb = new Label();
                labelTb.Content = kg.Label;
                labelTb.Style = StyleResources.GetStyle("KeywordLabelStyle");
                labelTb.MouseDoubleClick += labelTbGroup_MouseDoubleClick;
                labelTb.Tag = kg;

                Grid.SetColumn(labelTb, 0);
                Grid.SetRow(labelTb, row);
                grid.Children.Insert(insertPos++, labelTb);
            }
        }

        /// <summary>
        /// Left double-click clones the keyword, passing the current grid row and the first child
        /// ID from Keywords.GetNextRowFirstChildId. Right double-click removes it, but only when
        /// CloneId is above 0, so rows with CloneId 0 cannot be removed.
        /// </summary>
        private void labelTb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Label lb = sender as Label;
            if (lb == null)
            {
                return;
            }
            int currRow = Grid.GetRow(lb);
            int firstChildId = Keywords.GetNextRowFirstChildId(currRow, 0);
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    Keywords.CloneKeyword(lb.Tag as KeywordView, currRow, firstChildId);
                    break;
                case MouseButton.Right:
                    if (lb.Tag is IKeywordRow keyword && keyword.CloneId > 0)
                    {
                        Keywords.RemoveKeyword(keyword as Keyword, currRow);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Group counterpart of labelTb_MouseDoubleClick, with the same rule that only a group with
        /// CloneId above 0 can be removed.
        /// </summary>
        private void labelTbGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Label lb = sender as Label;
            if (lb == null)
            {
                return;
            }
            int currRow = Grid.GetRow(lb);
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    Keywords.CloneKeywordGroup(lb.Tag as KeywordGroup, currRow);
                    break;
                case MouseButton.Right:
                    if (lb.Tag is IKeywordRow keyword && keyword.CloneId > 0)
                    {
                        Keywords.RemoveKeywordGroup(keyword as KeywordGroup, currRow);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Callback set by the view. It is invoked when a date is edited directly, and a null value
        /// is skipped.
        /// </summary>
        public Action ClearDatesList;
        private bool dontClearDatesList;

        /// <summary>
        /// Sets both dates from a preset while suppressing ClearDatesList. The flag is reset
        /// afterwards so later manual edits clear the list again.
        /// </summary>
        public void SetDatesFromDatesList(DateTime? from, DateTime? to)
        {
            dontClearDatesList = true;
            FromDate = from;
            ToDate = to;
            dontClearDatesList = false;
        }
    }
}
