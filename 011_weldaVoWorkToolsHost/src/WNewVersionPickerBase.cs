using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using weldaVo.IWInterfaces;
using WPickerData;

namespace weldaVo.Work.Tools.Host
{
    /// <summary>
    /// Shared implementation for the new-version pickers; unlike the other pickers it keeps a
    /// single session.
    /// </summary>
    [ComVisible(true)]
    [ProgId("WTools.Host.WNewVersionPickerBase")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9E807507-F561-4E28-84D1-BF01B1BC41CA")]
    [ComDefaultInterface(typeof(IWNewVersionPicker))]
    public class WNewVersionPickerBase : WPicker2Base, IDisposable
    {
        private readonly IWHostSession2 _selectedSession;

        /// <summary>
        /// May be null when the factory fails; members other than the constructors do not check for
        /// this.
        /// </summary>
        protected internal IWNewVersionPicker3 _picker;

        internal WNewVersionPickerBase(IWHostSession2 session, IWDocumentProfile doc)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            _selectedSession = session;
            _picker = WPickerFactory.CreateNewVersionPicker3(session);
            // OriginalDocument is set before use below, so the ID copy depends on this order.
            OriginalDocument = doc;

            // WPickerFactory.CreateNewVersionPicker3 may return a null object due to:
            // application not supported: COM class factory for component with CLSID {7382A493-FFF8-4D67-8F5A-9352CED1C5DB} failed due to the following error: 80040112 Class does not support aggregation (or class object is remote) (Exception from HRESULT: 0x80040112 (CLASS_E_NOAGGREGATION)).
            // the trouble component is probably the COM binding to iwPickers.dll for some reason

            // adding a null check to avoid another exception
            // the error is already logged
            if (_picker != null)
            {
                _picker.OriginalDocumentID = OriginalDocument.DocumentID;
            }
        }

        internal WNewVersionPickerBase(IWHostSession2 session, string originalDocumentID)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (string.IsNullOrEmpty(originalDocumentID))
            {
                throw new ArgumentException("originalDocumentID");
            }

            _selectedSession = session;
            _picker = WPickerFactory.CreateNewVersionPicker3(session);

            // workaround of not being able to implement IWDocumentProfile (interface to take internal parameter)
            var doc = new weldaVo.iwObjects.WDocument();
            doc.ID = originalDocumentID;
            OriginalDocument = WDocumentProfile.Parse(doc);

            // WPickerFactory.CreateNewVersionPicker3 may return a null object due to:
            // application not supported: COM class factory for component with CLSID {7382A493-FFF8-4D67-8F5A-9352CED1C5DB} failed due to the following error: 80040112 Class does not support aggregation (or class object is remote) (Exception from HRESULT: 0x80040112 (CLASS_E_NOAGGREGATION)).
            // the trouble component is probably the COM binding to iwPickers.dll for some reason

            // adding a null check to avoid another exception
            // the error is already logged
            if (_picker != null)
            {
                _picker.OriginalDocumentID = OriginalDocument.DocumentID;
            }
        }

        public IWDocumentProfile OriginalDocument
        {
            get;
        }

        public IWDocumentProfile NewVersionDocument
        {
            get
            {
                return DocumentConvertFromJson(_picker.NewVersionDocument?.ProfileAsJson);
            }
        }

        public DialogResult ShowModal()
        {
            // A handler is added on every call to ShowModal, as with the other pickers.
            _picker.PickerAuthRequired += new WAuthRequiredEventHandler(delegate (object sender, WAuthRequiredEventArgs e)
            {
                if (_selectedSession.Connect())
                {
                    e.AuthToken = _selectedSession.AuthToken;
                }
            });

            return _picker.ShowModal();
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposal only drops the picker; the session belongs to the caller.
                    if (_picker != null && _picker is IDisposable)
                    {
                        (_picker as IDisposable).Dispose();
                        _picker = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
