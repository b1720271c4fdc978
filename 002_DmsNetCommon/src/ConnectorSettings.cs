/*
 * Declares shared menu item identifiers and a settings contract that is generic over its account
 * type.
 */
using System.Collections.Generic;

namespace DmsNetCommon
{
    #region enums

    public enum ItemId 
	{
		DEFAULT = 0,
		/// <summary>
		/// SEPARATOR shares value 0 with DEFAULT, so OPEN continues from it as 1.
		/// </summary>
		SEPARATOR = 0,
		OPEN,     // 1
		SAVE,     // 2
		SAVEAS,   // 3
		INSERT,   // 4
		EXTRACT,  // 5
		ATTACH,   // 6
		DOCPROPS, // 7
		SAVEAS_EMBEDDED, // 8
		CONNECT,  // 9
		Open = OPEN, Save = SAVE, DocProps = DOCPROPS,
		MNU_OPEN = OPEN, MNU_SAVE = SAVE, MNU_PROPERTIES = DOCPROPS, // the HPTrim connector's names
	};
    #endregion

    public interface IConnectorSettings<A>
    {
        bool SyncSave { get; set; }
        string DefaultAccount { get; set; }
        List<A> Accounts { get; set; }

        A GetAccount(string id);
    }
}
