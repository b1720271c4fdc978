/*
 * Base view model that raises PropertyChanged, holds CloseView and ShowDialog callbacks a view can
 * fill in, and exposes a lazily created ViewClosingCommand that calls the overridable ViewClosing.
 * Message boxes are requested through an event whose handler writes the answer into the args.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace OnBaseAPI
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            // With no subscribers the call does nothing.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public Action CloseView { get; set; }

        public Func<ViewModelBase, ViewBase, Nullable<bool>> ShowDialog { get; set; }

        ICommand viewClosingCommand;
        protected virtual void ViewClosing(Object param)
        {
        }

        public ICommand ViewClosingCommand
        {
            get
            {
                // Created on first access and then cached, so every caller gets the same command.
                if (viewClosingCommand == null)
                {
                    viewClosingCommand = new DelegateCommand(ViewClosing);
                }
                return viewClosingCommand;
            }
        }

        public delegate void MessageBoxRequestDelegate(MessageBoxRequestArgs args);

        public event MessageBoxRequestDelegate MessageBoxRequest;

        public void RequestMessageBox(MessageBoxRequestArgs args)
        {
            // With no view attached nothing is shown and args.Result keeps its prior value.
            if (MessageBoxRequest != null)
            {
                MessageBoxRequest(args);
            }
        }
    }
}
