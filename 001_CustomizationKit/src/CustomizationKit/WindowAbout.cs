/*
 * Builds the About box in code rather than markup. The window sizes itself to its content, cannot
 * be resized and opens centered on its owner. One stacked panel shows the product name in bold,
 * the two package names joined by a comma, and the version of the assembly holding this class,
 * above an OK button that closes the window.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace CustomizationKit
{
    /// <summary>
    /// The About box: product name, the packages it customizes and the program's version.
    /// </summary>
    public class WindowAbout : Window
    {
        public WindowAbout()
        {
            Title = Properties.Resources.String_ProductName;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = Properties.Resources.String_ProductName, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = string.Format("{0}, {1}", Properties.Resources.String_ProductNamePPDF, Properties.Resources.String_ProductNamePPDFReader) });
            panel.Children.Add(new TextBlock { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version });
            // Being both default and cancel, the button answers Enter and Escape alike.
            Button ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, MinWidth = 75, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => Close();
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
