/*
 * Carries a message box request from a view model to its view. Message, caption, buttons and icon
 * go in, and the view writes the clicked button back into Result.
 */
using System.Windows;

namespace OnBaseAPI
{
    public class MessageBoxRequestArgs
    {
        public string Message
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public MessageBoxButton Buttons
        {
            get;
            set;
        }

        public MessageBoxImage Image
        {
            get;
            set;
        }

        public MessageBoxResult Result
        {
            get;
            set;
        }
    }
}
