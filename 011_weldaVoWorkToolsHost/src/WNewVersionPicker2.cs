/*
 * Exposes the shared new-version picker wrapper to COM under the older interface. Both
 * constructors only forward to WNewVersionPickerBase, which validates the session and the original
 * document and creates the picker. PickerObject returns that picker typed as IWNewVersionPicker.
 */
using System;
using System.Runtime.InteropServices;
using weldaVo.IWInterfaces;

namespace weldaVo.Work.Tools.Host
{
    [ComVisible(true)]
    [ProgId("WTools.Host.WNewVersionPicker2")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("090A7A51-89F5-43B5-999F-6C05AE3D9186")]
    [ComDefaultInterface(typeof(IWNewVersionPicker))]
    [Obsolete("WNewVersionPicker2 is deprecated, please use DocumentNewVersionPickerDialog from Com.weldaVo.Work.Pickers")]
    public class WNewVersionPicker2 : WNewVersionPickerBase
    {
        /// <summary>
        /// Null when the picker factory produced no picker during construction, or after Dispose.
        /// </summary>
        public IWNewVersionPicker PickerObject { get { return _picker; } }

        public WNewVersionPicker2(IWHostSession2 session, IWDocumentProfile doc) : 
            base (session, doc)
        {
        }

        public WNewVersionPicker2(IWHostSession2 session, string originalDocumentID) : 
            base (session, originalDocumentID)
        {
        }
    }
}
