/*
 * Defines the result codes of connector operations and the flag set that records a document's
 * state.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;

namespace ECConnectorCore
{
	public enum ConnectorOperationResultID
    {
		/// <summary>
		/// Each Description attribute pairs a result with its message name; OK's is empty.
		/// </summary>
		[Description("")] OK = 0,
		[Description("Canceled")] Canceled = 1,
        [Description("GeneralError")]UnknownError = 2,
        [Description("ErrMsgDocIsCheckedOutToSomeoneElse")]CheckOutConflict = 3,
		[Description("ErrMsgDocIsCheckedOutToYou")]CheckOutBySameUser = 4,
        [Description("ErrMsgNewVersionFailed")]NewVersionFailed = 5,
        [Description("ErrMsgUpdateFailed")]UpdateFailed = 6,
		[Description("ErrMsgCreateFailed")]CreateFailed = 7,
		[Description("ErrMsgAlreadyOpened")]AlreadyOpened = 8,
		[Description("ErrMsgOpenError")]OpenFailed = 9,
        [Description("MsgNoRightsToSave")]NoRightsToSave = 10,
        [Description("ErrMsgNoSaveReadOnly")]NoSaveReadOnly = 11,
		[Description("ErrMsgAppendFailed")]AppendFailed = 12
    };

	/// <summary>
	/// Bit flags that combine, so a document from the DMS that was then changed holds
	/// FROMDMS|MODIFIED, value 3.
	/// </summary>
	[Flags]
	public enum DOCSTATE
	{
		DEFAULT = 0,				// yet untouched
		FROMDMS = (1<<0),			// doc was from dms 
		MODIFIED = (1<<1),			// at least we got prerequistes if to save
		CLOSED = (1<<2),			// has been closed
	}
}
