/*
 * Wraps a location picker dialog for COM callers. The constructors turn one or more host sessions
 * into a picker server list with the first as current, and create a location picker bound to that
 * list. ShowModal hooks the auth-required event so the current session reconnects and supplies its
 * token, then runs the dialog. The selected locations are read straight from the picker, and
 * Dispose releases it.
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
    [ProgId("WTools.Host.WLocationPicker2")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3F37CDEF-4DBF-4DBF-AA51-7E6DA086E08B")]
    [ComDefaultInterface(typeof(IWLocationPicker))]
    [Obsolete("WLocationPicker2 is deprecated, please use DestinationPickerDialog from Com.weldaVo.Work.Pickers")]
    public class WLocationPicker2 : WPicker2Base, IDisposable
    {
        IWPickerServerList PickerServers { get; set; }
        IWLocationPicker Picker { get; set; }

        public WLocationPicker2(IWHostSession2 session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Array wrapping routes both constructors through Initialize. The null check is needed
            // because a one-element array holding null would pass Initialize's emptiness test.
            Initialize(new[] { session });
        }

        void Initialize(IWHostSession2[] sessions)
        {
            if (sessions == null || !sessions.Any())
            {
                throw new ArgumentNullException("sessions");
            }

            PickerServers = WHostFactory.CreatePickerServerList(sessions);
            // The first session becomes current before the picker is created, so the picker starts
            // against it.
            PickerServers.CurrentSession = sessions[0];
            Picker = WPickerFactory.CreateLocationPicker(PickerServers);
        }

        public WLocationPicker2(IWHostSession2[] sessions)
        {
            Initialize(sessions);
        }

        public IWLocationPicker PickerObject { get { return Picker; } }

        public void SetStartingLocation(StartingLocationNode node)
        {
            Picker.StartingLocation = ConvertStartingLocationNode(node);
        }

        public void SetStartingLocation(string id)
        {
            Picker.StartingLocation = id;
        }

        public WObject SelectedLocation
        {
            get
            {
                // Null both for no selection and for several; use SelectedLocations to read a
                // multi-selection.
                if (Picker.SelectedLocations == null || Picker.SelectedLocations.Count != 1)  // one location only
                {
                    return null;
                }

                return Picker.SelectedLocations[0];
            }
        }

        /// <summary>
        /// Unlike SelectedLocation, this returns the picker's collection as is, which may be null.
        /// </summary>
        public WObjects SelectedLocations { get { return Picker.SelectedLocations; } }

        public IWHostSession2 SelectedSession
        {
            get
            {
                return PickerServers.CurrentSession as IWHostSession2;
            }
            set
            {
                // Only a session from the server list may become current; any other value throws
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
            // SelectedSession is read when the event fires. A failed Connect leaves the event's
            // AuthToken unset.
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
        /// Repeat calls do nothing because of disposedValue. The picker is disposed only when it
        /// implements IDisposable, and the reference is then cleared.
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
