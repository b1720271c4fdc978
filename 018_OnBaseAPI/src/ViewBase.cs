/*
 * ViewState snapshots window position, size and state and saves them under "id.l", ".t", ".w",
 * ".h" and ".st" keys in an IPersistManager. ViewBase is a window shown modally with a
 * ViewModelBase. It wires the model's message box requests and default close and dialog callbacks,
 * restores geometry before showing, and stores it on closing. A nonzero persisted ResetView flag
 * makes one opening size itself to its content, record that size as the minimum, and clear the
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.ComponentModel;

namespace OnBaseAPI
{
    /// <summary>
    /// Properties are set only by the constructor and Load. Load passes the current values as
    /// defaults, so any missing key keeps the value already there.
    /// </summary>
    public class ViewState
    {
        public Double left
        {
            get;
            private set;
        }

        public Double top
        {
            get;
            private set;
        }

        public Double width
        {
            get;
            private set;
        }

        public Double height
        {
            get;
            private set;
        }

        public WindowState state
        {
            get;
            private set;
        }

        public ViewState(double l, double t, double w, double h, WindowState st)
        {
            left = l;
            top = t;
            width = w;
            height = h;
            state = st;
        }


        public void Save(IPersistManager persistor, String id)
        {
            persistor.SetDouble(id + ".l", left);
            persistor.SetDouble(id + ".t", top);
            persistor.SetDouble(id + ".w", width);
            persistor.SetDouble(id + ".h", height);
            persistor.SetInt(id + ".st", (int)state);
        }

        public void Load(IPersistManager persistor, String id)
        {
            left = persistor.GetDouble(id + ".l", left);
            top = persistor.GetDouble(id + ".t", top);
            width = persistor.GetDouble(id + ".w", width);
            height = persistor.GetDouble(id + ".h", height);
            // WindowState round-trips as its int value.
            state = (WindowState)persistor.GetInt(id + ".st", (int)state);
        }
    }

    public abstract class ViewBase : Window
    {
        /// <summary>
        /// Prefixes every persisted key, so views sharing an id share their stored state.
        /// </summary>
        public abstract string UniqViewId { get; }
        
        public IPersistManager Persistor { get; set; }
        public bool ResetView { get; private set; }

        public bool? Show(IntPtr owner, ViewModelBase viewModel)
        {
            // Sets the Win32 owner through the handle, then passes a null owner so the WPF Owner
            // property is left unset.
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
            wih.Owner = owner;
            return Show(null, viewModel);
        }

        public virtual bool? Show(Window owner, ViewModelBase viewModel)
        {
            DataContext = viewModel;
            if (owner != null)
            {
                Owner = owner;
            }
            viewModel.MessageBoxRequest += viewModel_MessageBoxRequest;
            // Callbacks the view model already has are kept. Only unset ones get this window's
            // defaults.
            if (viewModel.CloseView == null)
            {
                viewModel.CloseView = new Action(() =>
                {
                    this.DialogResult = true;
                    // DialogResult true becomes the return value of ShowDialog. Close is queued on
                    // the dispatcher rather than called inside the callback.
                    this.Dispatcher.BeginInvoke(new Action(() => this.Close()));
                });
            }
            if (viewModel.ShowDialog == null)
            {
                // Nested dialogs are owned by this window and shown through the same Show path.
                viewModel.ShowDialog = (vM,view) =>
                {
                    view.Owner = this;
                    view.DataContext = vM;
                    return view.Show(this, vM);
                };
            }
            Loaded += ViewBase_Loaded;
            FlowDirection = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            // Geometry is applied before ShowDialog, so the window opens at the restored position.
            // The Closing handler stores it again.
            InitViewState();
            Closing += ViewBase_Closing;
            
            return ShowDialog();
        }

        void ViewBase_Closing(object sender, CancelEventArgs e)
        {
            ViewModelBase vm = DataContext as ViewModelBase;
            if (vm != null)
            {
                // The view model's closing command runs before the geometry is stored, with the
                // window passed as its parameter.
                vm.ViewClosingCommand.Execute(sender);
            }
            StoreViewState();
        }

        void ViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset pass: the content-sized layout is now measured. Its actual size becomes the
            // minimum, sizing goes back to manual, and the flag is cleared so the next opening
            // restores normally.
            if ((Persistor != null) && ResetView)
            {
                this.MinWidth = ActualWidth;
                this.MinHeight = ActualHeight;
                this.SizeToContent = SizeToContent.Manual;

                // The int cast drops fractional pixels, so 412.6 is stored as 412.
                Persistor.SetInt(UniqViewId + ".MinWidth", (int)MinWidth);
                Persistor.SetInt(UniqViewId + ".MinHeight", (int)MinHeight);
                Persistor.SetInt(UniqViewId + ".ResetView", 0);
            }
        }

        protected virtual void InitViewState()
        {
            if (Persistor != null)
            {
                ResetView = (Persistor.GetInt(UniqViewId + ".ResetView", 0) != 0);
                if (!ResetView)
                {
                    ViewState vs = new ViewState(Left, Top, Width, Height, WindowState);
                    vs.Load(Persistor, UniqViewId + ".ViewState");
                    // Minimums default to 0 when they were never recorded.
                    MinWidth = Persistor.GetInt(UniqViewId + ".MinWidth", 0);
                    MinHeight = Persistor.GetInt(UniqViewId + ".MinHeight", 0);
                    Left = vs.left;
                    Top = vs.top;
                    Width = vs.width;
                    Height = vs.height;
                    WindowState = vs.state;
                }
                else
                {
                    // Sizing to content here is what the Loaded handler later measures.
                    this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                }
            }
        }

        protected virtual void StoreViewState()
        {
            if (Persistor != null)
            {
                // The base stores geometry even during a reset pass. Derived classes check
                // ResetView for their own extra state.
                ViewState vs = new ViewState(Left, Top, Width, Height, WindowState);
                vs.Save(Persistor, UniqViewId + ".ViewState");
            }
        }

        private void viewModel_MessageBoxRequest(MessageBoxRequestArgs args)
        {
            // MessageBox.Show blocks until dismissed. The answer goes back into args, so the view
            // model reads Result once RequestMessageBox returns.
            args.Result = MessageBox.Show(this, args.Message, args.Caption, args.Buttons, args.Image);
        }
    }
}
