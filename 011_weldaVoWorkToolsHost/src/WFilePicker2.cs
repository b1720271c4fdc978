/*
 * Wraps a document picker dialog for COM callers. The constructors turn one or more host sessions
 * into a picker server list, make the first session current and ask the picker factory for a file
 * picker bound to that list. ShowModal hooks the picker's auth-required event so that the current
 * session reconnects and supplies its token, then runs the dialog. Afterwards the selection
 * properties turn the picker's JSON profiles into document profiles, and Dispose releases the
 * underlying picker.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using weldaVo.IWInterfaces;

namespace weldaVo.Work.Tools.Host
{
    [ComVisible(true)]
    [ProgId("WTools.Host.WFilePicker2")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("EB2ECDEC-AC0E-4FCA-804A-D1F4095AA570")]
    [ComDefaultInterface(typeof(IWFilePicker))]
    [Obsolete("WFilePicker2 is deprecated, please use DocumentPickerDialog from Com.weldaVo.Work.Pickers")]
    public class WFilePicker2 : WPicker2Base, IDisposable
    {
        IWPickerServerList PickerServers { get; set; }
        IWFilePicker Picker { get; set; }

        public WFilePicker2(IWHostSession2 session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Wrapping the single session in a one-element array lets both constructors share one
            // setup path. The null check above is needed because an array holding a null item is
            // not empty, so Initialize's test would let it through.
            Initialize(new[] { session });
        }

        void Initialize(IWHostSession2[] sessions)
        {
            if (sessions == null || !sessions.Any())
            {
                throw new ArgumentNullException("sessions");
            }

            // The list is built before CurrentSession is set, and the picker is created last, so
            // it gets a list that already has a current session. The first array entry is always
            // the starting session.
            PickerServers = WHostFactory.CreatePickerServerList(sessions);
            PickerServers.CurrentSession = sessions[0];
            Picker = WPickerFactory.CreateFilePicker(PickerServers);
        }

        public WFilePicker2(IWHostSession2[] sessions)
        {
            Initialize(sessions);
        }

        public IWFilePicker PickerObject { get { return Picker; } }

        public void SetStartingLocation(StartingLocationNode node)
        {
            Picker.StartingLocation = ConvertStartingLocationNode(node);
        }

        public void SetStartingLocation(string id)
        {
            Picker.StartingLocation = id;
        }

        public IWDocumentProfile SelectedDocument
        {
            get
            {
                // Returns null both when nothing is selected and when several documents are
                // selected; use SelectedDocuments to read a multi-selection.
                if (Picker.SelectedDocuments == null || Picker.SelectedDocuments.Count != 1)  // one document only
                {
                    return null;
                }

                return DocumentConvertFromJson(Picker.SelectedDocuments[0].ProfileAsJson);
            }
        }

        public IWDocumentProfile[] SelectedDocuments
        {
            get
            {
                // No selection yields null rather than an empty array. Otherwise each selected
                // item's JSON profile is converted in picker order, so two selected documents give
                // a two-element array.
                if (Picker.SelectedDocuments == null || !Picker.SelectedDocuments.Any())
                {
                    return null;
                }

                var documents = new System.Collections.Generic.List<IWDocumentProfile>();
                foreach (var doc in Picker.SelectedDocuments)
                {
                    documents.Add(DocumentConvertFromJson(doc.ProfileAsJson));
                }

                return documents.ToArray();
            }
        }

        public IWHostSession2 SelectedSession
        {
            get
            {
                return PickerServers.CurrentSession as IWHostSession2;
            }
            set
            {
                // Only a session already in the picker's server list can become current; any other
                // value throws ArgumentOutOfRangeException.
                if (!PickerServers.Sessions.Contains(value))
                {
                    throw new ArgumentOutOfRangeException();
                }

                PickerServers.CurrentSession = value;
            }
        }

        public DialogResult ShowModal()
        {
            // The handler reads SelectedSession when the event fires, so whichever session is
            // current at that moment reconnects. If Connect fails, AuthToken on the event args is
            // left unset.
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
        /// disposedValue makes repeated calls no-ops. The picker is released only on the disposing
        /// path and only when it implements IDisposable, and the reference is cleared afterwards.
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
