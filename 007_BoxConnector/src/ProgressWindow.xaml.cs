/*
 * A WPF progress dialog whose owner is a native window handle. UpdateProgress, Indeterminate and
 * LabelText post their changes through the dispatcher captured at construction, so they can be
 * called from other threads. The cancel button is shown only if Cancelled has a subscriber when
 * the window loads. Otherwise the button is hidden and the window's system menu is removed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace BoxConnector
{
  public partial class ProgressWindow : Window
  {
    private const int GWL_STYLE = -16;
    private const int WS_SYSMENU = 0x80000;


    public event EventHandler Cancelled;

    public void UpdateProgress(int value)
    {
      // Clamps to 0–100, so 150 becomes 100 and -5 becomes 0.
      value = Math.Max(0, Math.Min(value, 100));
      try {
        // BeginInvoke only queues the change and returns before the UI updates; errors while
        // posting are ignored.
        disp.BeginInvoke(new Action(()=>{
          // Any definite value turns off indeterminate mode first.
          if(progressbar1.IsIndeterminate)
            progressbar1.IsIndeterminate = false;
          progressbar1.Value = (double)value;
        }
        ));
      } catch {
      }
    }

    public bool Indeterminate {
      set {
        try {
          disp.BeginInvoke(new Action(()=>{
            progressbar1.IsIndeterminate = value;
          }
          ));
        } catch {
        }
      }
    }
    public string LabelText {
      set {
        try {
          disp.BeginInvoke(new Action(()=>{
            labelInfo.Content = value;
          }
          ));
        } catch {
        }
      }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this holds the constructing thread's
    /// dispatcher before LabelText and Indeterminate are used there.
    /// </summary>
    private Dispatcher disp = Dispatcher.CurrentDispatcher;

    public ProgressWindow(IntPtr parentHandle, string title, string labelText, bool indeterminate)
    {
      InitializeComponent();
      progressbar1.Value = 0.0;
      SetWin32Owner(parentHandle);
      if(!string.IsNullOrEmpty(title))
        Title = title;
      if(!string.IsNullOrEmpty(labelText))
        LabelText = labelText;
      Indeterminate = indeterminate;
    }

    private void buttonCancel_Click(object sender,RoutedEventArgs e)
    {
      if(Cancelled != null) {
        Cancelled(this, new EventArgs());
      }
    }

    private void Window_Loaded(object sender,RoutedEventArgs e)
    {
      if(Owner == null)
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
      // Cancelled must be subscribed before the window loads; a handler added later does not bring
      // back the button.
      if(Cancelled == null) {
        buttonCancel.Visibility = Visibility.Hidden; // If the visible property is 'Hidden', the button space occupied by the control is preserved.
        buttonCancel.IsEnabled = false;

        IntPtr hwnd = new WindowInteropHelper(this).Handle;
        // Clears the WS_SYSMENU bit from the window style, which removes the title-bar system menu
        // and close button.
        SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
      } else {
        buttonCancel.Content = Properties.Resources.ProgressWindow_CancelBtnText;
      }
    }
    [DllImport("user32.dll", SetLastError = true)]
    static extern int GetWindowLong(IntPtr hWnd, int nIndex);
    [DllImport("user32.dll")]
    static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

    /// <summary>
    /// Sets the native owner, so the dialog belongs to the host window even though that window is
    /// not a WPF Window.
    /// </summary>
    public void SetWin32Owner(IntPtr parentHandle)
    {
      WindowInteropHelper wih = new WindowInteropHelper(this);
      wih.Owner = parentHandle;
    }
  }
}
