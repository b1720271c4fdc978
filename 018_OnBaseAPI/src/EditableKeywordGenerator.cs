/*
 * Builds the editable keyword grid for a KeywordBox: a two-column layout, a label for each keyword
 * or keyword group, and for single keywords an input control that the keyword itself generates.
 * Each label keeps its keyword or group in Tag. Its double-click handlers use that Tag to change
 * the list through the owning KeywordBox: a left double-click clones, a right double-click removes
 * a clone. Keywords must be set before any label is double-clicked, since the handlers call it
 * directly.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;


namespace OnBaseAPI
{    
     /// <summary>
    /// Implements a keyword generator for user editable keywords.
    /// </summary>
    public class EditableKeywordGenerator : IKeywordViewGenerator
    {
        /// <summary>
        /// Set after construction, because the KeywordBox is itself created with this generator;
        /// the view model links the two.
        /// </summary>
        public KeywordBox Keywords { get; set; }

        public EditableKeywordGenerator()
        {
            
        }

      

        /// <summary>
        /// Column 0 sizes to the widest label, and column 1 takes the remaining width.
        /// </summary>
        public void PrepareKeywordGrid(Grid grid)
        {
            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition col2 = new ColumnDefinition();
            col2.Width = new GridLength(1, GridUnitType.Star);
            grid.ColumnDefinitions.Add(col1);
            grid.ColumnDefinitions.Add(col2);            
        }

        /// <summary>
        /// Generate editable keyword view.
        /// </summary>
        public void GenerateKeywordView(IKeywordRow krow, Grid grid, int row, int insertPos)
        {
            // insertPos is a child index that increases after each insert, so a keyword's label
            // and control stay next to each other in Children. It is passed by value, so the
            // caller never sees the advanced index. Keyword groups get only a label.
            if (krow is KeywordView)
            {
                var keyWordView = krow as KeywordView;                

                Label labelTb = new Label();
                labelTb.Content = keyWordView.Label;
                labelTb.Style = StyleResources.GetStyle("KeywordLabelStyle");
                labelTb.MouseDoubleClick += labelTb_MouseDoubleClick;
                labelTb.Tag = keyWordView;

                Grid.SetColumn(labelTb, 0);
                Grid.SetRow(labelTb, row); 
                grid.Children.Insert(insertPos++, labelTb);

                // get editable keyword control view
                UserControl ctrl = keyWordView.GenerateCtrlView();
                ctrl.Style = StyleResources.GetStyle("KeywordCtrlStyle");
                Grid.SetColumn(ctrl, 2);
                Grid.SetRow(ctrl, row);
                grid.Children.Insert(insertPos++, ctrl);
            }
            else if (krow is KeywordGroup)
            {
                var kgroup = krow as KeywordGroup;
                Label labelTb = new Label();
                labelTb.Content = kgroup.Label;
                labelTb.Style = StyleResources.GetStyle("KeywordLabelStyle");                
                labelTb.MouseDoubleClick += labelTbGroup_MouseDoubleClick;
                labelTb.Tag = kgroup;

                Grid.SetColumn(labelTb, 0);
                Grid.SetRow(labelTb, row);

                grid.Children.Insert(insertPos++, labelTb);
            }
            
        }


        void labelTb_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var lbl = sender as Label;

            if (lbl == null)
            {
                return;
            }

            // get row id
            int row = Grid.GetRow(lbl);

            // The insert position is the first child index of the next row; it is computed before
            // the button check and used only for cloning.
            int insertPos = Keywords.GetNextRowFirstChildId(row, 0);

            // get the keyword with view from the sender
            if (e.ChangedButton == MouseButton.Left)
            {
                var view = lbl.Tag as KeywordView;

                // Only keywords without a Parent are cloned, so keywords inside a group cannot be
                // cloned one by one.
                if (view != null && view.Parent == null)
                {
                    // clone this keyword
                    Keywords.CloneKeyword(view, row, insertPos);
                } 
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                var iview = lbl.Tag as IKeywordRow;


                // Rows whose CloneId is zero or less are never removed, so a clone can be deleted
                // but the keyword it came from cannot.
                if (iview != null && iview.CloneId > 0)
                {
                    // remove this keyword clone
                    Keywords.RemoveKeyword(iview as Keyword, row);

                }
            }         

        }

        void labelTbGroup_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var lbl = sender as Label;
            if (lbl == null)
            {
                return;
            }

            // get row id
            int row = Grid.GetRow(lbl);

            if (e.ChangedButton == MouseButton.Left)
            {
                // Unlike single keywords, a group clone is given only the row, not an insert
                // position.
                Keywords.CloneKeywordGroup(lbl.Tag as KeywordGroup, row);
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                var iview = lbl.Tag as IKeywordRow;

                // The same CloneId rule as for single keywords keeps the group it came from in
                // place.
                if (iview != null && iview.CloneId > 0)
                {
                    // remove this keyword clone
                    Keywords.RemoveKeywordGroup(iview as KeywordGroup, row);

                }
            }
            
            

        }
    }
}
