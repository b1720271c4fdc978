/*
 * Keeps a list of open msi.dll handles so they can be closed one at a time or all together. Add
 * records a handle, Clean closes one handle and drops it from the list, and CleanAll closes every
 * non-zero handle still listed and then empties the list, so the same instance can be reused
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using obraVan.Logging;

namespace obraVan.Installer
{
	public class ExceptionMsi : ApplicationException {
		public ExceptionMsi(string message) : base(message){
        }
	}

    #region C++ header constants definition
    /* winerror.h */
    struct WINDOWS_ERROR_CODES
    {        
        public static UInt32 ERROR_SUCCESS = 0;        
        public static UInt32 ERROR_NO_MORE_ITEMS = 259;
        public static UInt32 ERROR_NO_DATA = 232;

    }
    /* UInt32 msidefs.h */
    struct MSI_DEFINES
    {  
        public static UInt32 MSIDBOPEN_READONLY = 0;    
        public static UInt32 MSIDBOPEN_TRANSACT = 1;   
        public static UInt32 MSIDBOPEN_DIRECT   = 2;
        public static UInt32 MSIDBOPEN_CREATE   = 3;
        public static UInt32 MSIDBOPEN_CREATEDIRECT = 4;

        public static UInt32 PID_TEMPLATE = 7;
    }

    #endregion

    public class MsiHandles
    {
        #region C++ header functions definition
        [DllImport("msi.dll", ExactSpelling = true)]
        private static extern UInt32 MsiCloseHandle(IntPtr hAny);
        #endregion

        /// <summary>
        /// The handle is appended without a duplicate check, so adding the same handle twice leaves
        /// two entries and CleanAll will call MsiCloseHandle on it twice.
        /// </summary>
        public void Add(IntPtr handle)
        {
            Log.WriteInfo("MsiHandles.Add. (handle={0})",handle);
            openHandles.Add(handle);
        }

        /// <summary>
        /// Zero handles are skipped for closing but are still removed by the Clear that follows, so
        /// the list is always empty afterwards.
        /// </summary>
        public void CleanAll()
        {          
            foreach (IntPtr item in openHandles)
            {
                if (item != IntPtr.Zero)
                {                    
                    MsiCloseHandle(item);
                    Log.WriteInfo("MsiHandles.CleanAll. MsiCloseHandle (handle={0})", item); 
                }
            }
            openHandles.Clear();
        }

        /// <summary>
        /// The handle is closed whether or not it was added here, and List.Remove drops only the
        /// first matching entry.
        /// </summary>
        public void Clean(IntPtr handle)
        {           
            MsiCloseHandle(handle);
            openHandles.Remove(handle);
        }

        /// <summary>
        /// Holds the handles recorded by Add until Clean or CleanAll runs; entries are never closed
        /// automatically.
        /// </summary>
        private readonly List<IntPtr> openHandles = new List<IntPtr>();
    }
}
