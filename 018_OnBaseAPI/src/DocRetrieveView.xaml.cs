using System;
using System.Windows.Controls;

namespace OnBaseAPI
{
    /// <summary>
    /// Search dialog for DocRetrieveViewModel. Picking a month from the preset list sets the date
    /// range to that month; typing a date clears the preset.
    /// </summary>
    public partial class DocRetrieveView : ViewBase
    {
        public static string ViewId { get { return "DocRetrieveView"; } }
        public override string UniqViewId { get { return ViewId; } }

        public DocRetrieveView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                DocRetrieveViewModel vm = DataContext as DocRetrieveViewModel;
                if (vm != null)
                    vm.ClearDatesList = () => datesList.SelectedItem = null;
            };
        }

        private void DatesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DocRetrieveViewModel vm = DataContext as DocRetrieveViewModel;
            if (vm != null && datesList.SelectedItem is DateTime month)
                vm.SetDatesFromDatesList(month.FirstDayOfMonth(), month.LastDayOfMonthLastMs());
        }
    }
}
