/*
 * Helpers for a WPF window: fixing the thread's UI culture, keeping a base window title with an
 * optional prefix, walking the visual tree to bold the contents of a grid cell on hover, and
 * opening a guide file stored next to the running assembly. The classes share no state; each
 * AppTitle keeps its own original and current title.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using obraVan.Logging;
using CustomizationKit.Properties;
using System.Globalization;

namespace CustomizationKit.Code
{
    class UILanguage
    {
        public static void SetUILanguage()
        {
            // Only the calling thread's CurrentUICulture changes, so resource lookups on that
            // thread resolve en-US strings; CurrentCulture, which drives number and date
            // formatting, and other threads are left alone.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }
    }

    class AppTitle
    {
        private string _originalTitle;
        private string _actualTitle;
        private string _template = "{0} - {1}";
        #region Construction
        public AppTitle(string title)
        {
            _originalTitle = title;
            _actualTitle = title;
        }
        /// <summary>
        /// Formats from the original title each time, so prefixes replace rather than stack: on
        /// "Kit", Modify("A") then Modify("B") gives "B - Kit", not "B - A - Kit".
        /// </summary>
        public string Modify(string additonal)
        {
            _actualTitle = string.Format(_template, additonal, _originalTitle);

            return Title;
        }
        #endregion Construction

        #region "Property" Like
        public string Title
        {
            get
            {
                return _actualTitle;
            }
        }

        public string OriginalTitle
        {
            get
            {
                return _originalTitle;
            }
        }
        /// <summary>
        /// Message boxes show the original title, never a prefix added by Modify.
        /// </summary>
        public string MessageBoxTitle
        {
            get
            {
                return _originalTitle;
            }
        }
        #endregion "Property" Like

        #region Method
        public string Reset()
        {
            _actualTitle = _originalTitle;
            return Title;
        }
        #endregion Method
    }

    class AdvanceControlManipulation
    {
        #region static method
        /// <summary>
        /// Depth-first and pre-order: each child is added before its own descendants, so a parent
        /// precedes its subtree. The starting control itself is not in the list, and with
        /// IsRecursive false only direct children are returned.
        /// </summary>
        public static List<Visual> GetChildControlsList(Visual control, bool IsRecursive)
        {
            List<Visual> childPanelInTable = new List<Visual>();
            int childrenCount = VisualTreeHelper.GetChildrenCount(control);

            for (var i = 0; i <= childrenCount - 1; i++)
            {
                Visual childVisual = (Visual)VisualTreeHelper.GetChild(control, i);
                childPanelInTable.Add(childVisual);

                if (IsRecursive && VisualTreeHelper.GetChildrenCount(childVisual) > 0)
                {
                    childPanelInTable.AddRange(GetChildControlsList(childVisual, IsRecursive));
                }
            }
            return childPanelInTable;
        }

        /// <summary>
        /// Hover helper for a check box placed directly in a Grid: finds each element in the check
        /// box's row at the given column and sets every CheckBox or TextBlock beneath it to bold on
        /// enter and normal on leave. A check box in row 2 with column 1 passed restyles whatever
        /// sits at row 2, column 1. Any other sender, or one whose parent is not a Grid, is
        /// ignored.
        /// </summary>
        public static void MouseMove_GridCellEffect(object sender, MouseEventArgs e, int column, bool IsEnter)
        {
            if (!(sender is CheckBox))
            {
                return;
            }

            CheckBox checkBox = (CheckBox)sender;
            if (!(checkBox.Parent is Grid))
            {
                return;
            }

            UIElementCollection uiControls = ((Grid)checkBox.Parent).Children;
            int row = Grid.GetRow(checkBox);
            int col = Grid.GetColumn(checkBox);

            int targetRow = row;
            int targetCol = column;

            foreach (UIElement uiControl in uiControls)
            {
                if ((Grid.GetRow(uiControl) == targetRow && Grid.GetColumn(uiControl) == targetCol))
                {
                    // The recursive walk covers the cell element's descendants but not the element
                    // itself, so a CheckBox or TextBlock placed directly in the cell keeps its
                    // weight.
                    List<Visual> childControlList = GetChildControlsList(uiControl, true);
                    foreach (Visual childControl in childControlList)
                    {
                        if (childControl is CheckBox)
                        {
                            ((CheckBox)childControl).FontWeight = IsEnter ? FontWeights.Bold : FontWeights.Normal;
                        }

                        if (childControl is TextBlock)
                        {
                            ((TextBlock)childControl).FontWeight = IsEnter ? FontWeights.Bold : FontWeights.Normal;
                        }
                    }
                }
            }
        }
        #endregion Static method
    }

    class GuideLauncher
    {
        public static void LaunchGuide()
        {
            string localPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string guidePath = Path.Combine(localPath, Resources.String_Guide_RelativeName);

            try
            {
                // Process.Start with a path hands it to the shell, which opens it with its
                // associated program; any exception, not only a missing file, leads to the
                // file-not-found warning showing the path.
                Process.Start(guidePath);
            }
            catch
            {
                MessageBox.Show(string.Format(Resources.String_Error_FileNotExist, guidePath),
                 Resources.String_ProductName,
                 MessageBoxButton.OK,
                 MessageBoxImage.Warning);
            }
        }
    }
}
