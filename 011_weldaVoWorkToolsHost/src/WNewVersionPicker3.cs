/*
 * Exposes the new-version picker wrapper to COM under the newer interface. The constructors
 * forward to WNewVersionPickerBase, and SelectedAction passes on the picker's SelectedAction once
 * the dialog has run.
 */
using System;
using System.Runtime.InteropServices;
using weldaVo.IWInterfaces;

namespace weldaVo.Work.Tools.Host
{
    [ComVisible(true)]
    [ProgId("WTools.Host.WNewVersionPicker3")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("373EC75E-F174-4D8C-A093-A69C78A419F0")]
    [ComDefaultInterface(typeof(IWNewVersionPicker3))]
    [Obsolete("WNewVersionPicker3 is deprecated, please use DocumentNewVersionPickerDialog from Com.weldaVo.Work.Pickers")]
    public class WNewVersionPicker3 : WNewVersionPickerBase
    {
        public IWNewVersionPicker3 PickerObject { get { return _picker; } }

        /// <summary>
        /// Reads through _picker directly, so it throws NullReferenceException when the factory
        /// produced no picker or after Dispose has cleared it.
        /// </summary>
        public FormAction SelectedAction { get { return _picker.SelectedAction; } }

        public WNewVersionPicker3(IWHostSession2 session, IWDocumentProfile doc) : 
            base (session, doc)
        {
        }

        public WNewVersionPicker3(IWHostSession2 session, string originalDocumentID) : 
            base (session, originalDocumentID)
        {
        }
    }
}
