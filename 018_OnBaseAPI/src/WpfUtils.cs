using System;
using System.Windows;
using System.Windows.Media;

namespace OnBaseAPI
{
    public static class WpfUtils
    {
        /// <summary>
        /// Walks visual parents recursively and returns the nearest ancestor of type T, or null at
        /// the root. The child itself is not tested.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child)
        where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return TryFindParent<T>(parentObject);
            }
        }

		/// <summary>
		/// Sets a Win32 owner so the WPF dialog centers over a window that is not WPF.
		/// </summary>
		public static void SetDlg(Window view, IntPtr parent)
		{
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(view);
            wih.Owner = parent;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

    }
}
