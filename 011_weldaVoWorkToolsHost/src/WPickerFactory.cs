/*
 * Creates picker dialogs, either for a single session or for a list of servers. Every path first
 * refreshes the session with SnapConnect and only then reads its token. It builds the form through
 * IWorkActivator with positional constructor arguments and returns it cast with as to the
 * requested interface, so a form that does not implement that interface yields null. Sessions
 * implementing IWHostSession2 supply their REST host URL in place of Url.
 */
using weldaVo.Utilities;
using weldaVo.IWInterfaces;
using weldaVo.Work.Tools;
using weldaVo.Work.RestServices;
using iwForms;
using System;

namespace weldaVo.Work.Tools.Host
{
    public static class WPickerFactory
    {
        public static IWFilePicker CreateFilePicker(IWHostSession session)
        {
            // The single-session overloads pass null as the server list argument.
            return CreatePickerNullServerList<iwFileOpenForm>(session) as IWFilePicker;
        }

        public static IWFilePicker CreateFilePicker(IWPickerServerList servers)
        {
            return CreatePicker<iwFileOpenForm>(servers) as IWFilePicker;
        }

        public static IWLocationPicker CreateLocationPicker(IWHostSession session)
        {
            return CreatePickerNullServerList<iwBrowseForm>(session) as IWLocationPicker;
        }

        public static IWLocationPicker CreateLocationPicker(IWPickerServerList servers)
        {
            return CreatePicker<iwBrowseForm>(servers) as IWLocationPicker;
        }

        public static IWNewProfilePicker CreateNewProfilePicker(IWHostSession session)
        {
            return CreatePickerNullServerList<iwFileSaveForm>(session) as IWNewProfilePicker;
        }

        public static IWNewProfilePicker CreateNewProfilePicker(IWPickerServerList servers)
        {
            return CreatePicker<iwFileSaveForm>(servers) as IWNewProfilePicker;
        }

        public static IWNewVersionPicker CreateNewVersionPicker(IWHostSession session)
        {
            // Both version-picker methods build the same form and differ only in the interface it
            // is returned as.
            return CreateNewVersionPicker<IWNewVersionPicker>(session);
        }

        public static IWNewVersionPicker3 CreateNewVersionPicker3(IWHostSession session)
        {
            return CreateNewVersionPicker<IWNewVersionPicker3>(session);
        }

        // helpers
        private static T CreateNewVersionPicker<T>(IWHostSession session) where T:class, IWNewVersionPicker
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // ensure session informaiton is up to date
            session.SnapConnect();

            T picker = default(T);
            IWHostSession2 session2 = session as IWHostSession2;
            if (session2 != null)
            {
                // For IWHostSession2 the form also gets a picker server holding the token, REST
                // URL, web prefix, user and customer, passed as a third constructor argument.
                IWFormServer rest = new WPickerServer() 
                { 
                    Token = session2.AuthToken, 
                    Url = session2.RestHostUrl, 
                    WebUrlPrefix = session2.WebUrlPrefix, 
                    LoginUserId = session2.UserId, 
                    CustomerId = session2.CustomerId
                };
                picker = IWorkActivator.CreateInstanceWithArgs(typeof(iwNewVersionForm),
                   new object[] { session2.RestHostUrl, session.AuthToken, rest }) as T;
            }
            else
            {
                // Plain sessions use a two-argument constructor with the session's Url and token.
                picker = IWorkActivator.CreateInstanceWithArgs(typeof(iwNewVersionForm),
                   new object[] { session.Url, session.AuthToken }) as T;
            }
            return picker;
        }

        private static IWPicker CreatePickerNullServerList<T>(IWHostSession session) where T:class
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // ensure session informaiton is up to date
            session.SnapConnect();

            return IWorkActivator.CreateInstanceWithArgs(typeof(T),
                        new object[] { GetPickerUrl(session), session.AuthToken, null }) as IWPicker;
        }

        private static IWPicker CreatePicker<T>(IWPickerServerList servers)  where T : class
        {
            if (servers == null)
            {
                throw new ArgumentNullException("servers");
            }
            // check servers mixtures
            int IWHostSession2Count = 0;
            foreach (IWHostSession svr in servers.Sessions)
            {
                if (svr is IWHostSession2)
                {
                    ++IWHostSession2Count;
                }
            }
            // Either all sessions or none may implement IWHostSession2. If 1 of 3 does, the count
            // is 1, which is neither 0 nor 3, so it throws.
            if ((IWHostSession2Count != 0) && (IWHostSession2Count != servers.Sessions.Length))
            {
                throw new NotSupportedException("mixing IWHostSession and IWHostSession2 is not supported");
            }
            // ensure session informaiton is up to date
            servers.CurrentSession.SnapConnect();

            // Only the current session is refreshed, and it supplies the URL and token. The list
            // is passed as IWFormServerList, or as null when it does not implement that interface.
            return IWorkActivator.CreateInstanceWithArgs(typeof(T),
                        new object[] { GetPickerUrl(servers.CurrentSession), servers.CurrentSession.AuthToken, servers as IWFormServerList }) as IWPicker;
        }

        /// <summary>
        /// Uses RestHostUrl for IWHostSession2 sessions and the plain Url otherwise.
        /// </summary>
        private static string GetPickerUrl(IWHostSession session)
        {
            IWHostSession2 session2 = session as IWHostSession2;
            if (session2 != null)
            {
                return session2.RestHostUrl;
            }

            return session.Url;
        }
    }
}
