using System.Windows.Input;

namespace CustomizationKit
{
    /// <summary>
    /// Application-wide routed commands.
    /// </summary>
    public static class CustomCommands
    {
        /// <summary>Opens a package (Ctrl+O).</summary>
        public static readonly RoutedUICommand OpenPackage = new RoutedUICommand(
            "OpenPackage",
            "OpenPackage",
            typeof(CustomCommands),
            new InputGestureCollection()
            {
                new KeyGesture(Key.O, ModifierKeys.Control)
            });
    }
}
