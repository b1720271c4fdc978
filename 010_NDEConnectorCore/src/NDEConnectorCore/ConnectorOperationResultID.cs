/*
 * Result codes for connector operations. Each Description holds a string, empty for OK, and
 * UnknownError's string is GeneralError rather than its own name.
 */
using System.ComponentModel;

namespace NDEConnectorCore
{
    public enum ConnectorOperationResultID
    {
        [Description("")]
        OK = 0,
        [Description("Canceled")]
        Canceled = 1,
        [Description("GeneralError")]
        UnknownError = 2,
        [Description("ErrMsgUpdateFailed")]
        UpdateFailed = 3,
        [Description("ErrMsgCreateFailed")]
        CreateFailed = 4,
        [Description("ErrMsgAlreadyOpened")]
        AlreadyOpened = 5
    }
}
