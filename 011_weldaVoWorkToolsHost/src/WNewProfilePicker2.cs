/*
 * Wraps the new-profile picker for COM callers. Sessions become a picker server list with the
 * first as current, and the factory creates the picker against it. ShowModal wires session
 * reconnects to the picker's auth requests before running the dialog. The result is read back as
 * the new document's profile and its chosen save location, and Dispose releases the picker.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using weldaVo.IWInterfaces;
using WPickerData;

namespace weldaVo.Work.Tools.Host
{
    [ComVisible(true)]
    [ProgId("WTools.Host.WNewProfilePicker2")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3EAA2310-EDDD-41CC-B231-4FF7BBF3DAC5")]
    [ComDefaultInterface(typeof(IWNewProfilePicker))]
    [Obsolete("WNewProfilePicker2 is deprecated, please use either DocumentCreatePickerDialog or DocumentImportPickerDialog from Com.weldaVo.Work.Pickers depending on the use case")]
    public class WNewProfilePicker2 : WPicker2Base, IDisposable
    {
        IWPickerServerList PickerServers { get; set; }
        IWNewProfilePicker Picker { get; set; }

        public WNewProfilePicker2(IWHostSession2 session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // A one-element array lets both constructors share Initialize. The null check is
            // needed because an array holding null would pass Initialize's emptiness test.
            Initialize(new[] { session });
        }

        void Initialize(IWHostSession2[] sessions)
        {
            if (sessions == null || !sessions.Any())
            {
                throw new ArgumentNullException("sessions");
            }

            PickerServers = WHostFactory.CreatePickerServerList(sessions);
            PickerServers.CurrentSession = sessions[0];
            // The picker is created only after a current session is set.
            Picker = WPickerFactory.CreateNewProfilePicker(PickerServers);
        }

        public WNewProfilePicker2(IWHostSession2[] sessions)
        {
            Initialize(sessions);
        }

        public IWNewProfilePicker PickerObject { get { return Picker; } }

        public void SetStartingLocation(StartingLocationNode node)
        {
            Picker.StartingLocation = ConvertStartingLocationNode(node);
        }

        public void SetStartingLocation(string id)
        {
            Picker.StartingLocation = id;
        }

        public IWDocumentProfile NewDocument
        {
            get
            {
                // When the picker has no new document, the null-conditional passes null on to
                // DocumentConvertFromJson instead of throwing here.
                return DocumentConvertFromJson(Picker.NewDocument?.ProfileAsJson);
            }
        }

        /// <summary>
        /// Passed through unchanged from the picker; nothing checks that a document was created.
        /// </summary>
        public WObject SaveLocation { get { return Picker.SaveLocation; } }

        public IWHostSession2 SelectedSession
        {
            get
            {
                return PickerServers.CurrentSession as IWHostSession2;
            }
            set
            {
                // Only sessions in the server list are accepted; any other value throws
                // ArgumentOutOfRangeException.
                if (!PickerServers.Sessions.Contains(value))
                {
                    throw new ArgumentOutOfRangeException();
                }

                PickerServers.CurrentSession = value;
            }
        }

        public DialogResult ShowModal()
        {
            // The session is looked up when the event fires. If Connect fails, the token on the
            // event args stays unset and the picker gets none.
            Picker.PickerAuthRequired += new WAuthRequiredEventHandler(delegate (object sender, WAuthRequiredEventArgs e)
            {
                if (SelectedSession.Connect())
                {
                    e.AuthToken = SelectedSession.AuthToken;
                }
            });

            return Picker.ShowModal();
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Repeat calls are no-ops. Only an IDisposable picker is disposed, and the reference is
        /// then cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Picker != null && Picker is IDisposable)
                    {
                        (Picker as IDisposable).Dispose();
                        Picker = null;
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
