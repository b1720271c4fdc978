using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// "Check all" and "Uncheck all" links above a panel's visibility check boxes; the panel does
    /// the checking in its ClickCheckAll and ClickCheckUnAll handlers.
    /// </summary>
    public class CustomControlCheckAll : StackPanel
    {
        public event RoutedEventHandler ClickCheckAll;
        public event RoutedEventHandler ClickCheckUnAll;

        public CustomControlCheckAll()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            Children.Add(NewButton("Check all", (s, e) => ClickCheckAll?.Invoke(this, e)));
            Children.Add(NewButton("Uncheck all", (s, e) => ClickCheckUnAll?.Invoke(this, e)));
        }

        internal static Button NewButton(string text, RoutedEventHandler click)
        {
            Button button = new Button { Content = text, Margin = new Thickness(4), MinWidth = 80 };
            button.Click += click;
            return button;
        }
    }

    /// <summary>
    /// Back, Next and Cancel of a wizard page; each raises its own event for the page to handle.
    /// </summary>
    public class CustomControlWizardButtons : StackPanel
    {
        public event RoutedEventHandler ClickBack;
        public event RoutedEventHandler ClickNext;
        public event RoutedEventHandler ClickCancel;

        private readonly Button buttonBack;

        public CustomControlWizardButtons()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            buttonBack = NewButton("< Back", (s, e) => ClickBack?.Invoke(this, e));
            Children.Add(buttonBack);
            Children.Add(NewButton("Next >", (s, e) => ClickNext?.Invoke(this, e)));
            Children.Add(NewButton("Cancel", (s, e) => ClickCancel?.Invoke(this, e)));
        }

        public bool ButtonBack_IsEnabled
        {
            get { return buttonBack.IsEnabled; }
            set { buttonBack.IsEnabled = value; }
        }

        private static Button NewButton(string text, RoutedEventHandler click)
        {
            return CustomControlCheckAll.NewButton(text, click);
        }
    }

    /// <summary>
    /// A dialog's header: a bold title over a one-line description.
    /// </summary>
    public class CustomControlDialogHeader : StackPanel
    {
        private readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(10, 10, 10, 2) };
        private readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10, 0, 10, 10) };

        public CustomControlDialogHeader()
        {
            Children.Add(title);
            Children.Add(description);
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }
    }

    /// <summary>
    /// A horizontal line between two groups of settings.
    /// </summary>
    public class CustomControlGroupSeparator : Separator
    {
        public CustomControlGroupSeparator()
        {
            Margin = new Thickness(0, 8, 0, 8);
        }
    }
}
