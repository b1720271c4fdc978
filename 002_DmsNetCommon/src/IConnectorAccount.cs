/*
 * Requires every connector account to carry a readable and writable string identifier.
 */
namespace DmsNetCommon
{
    #region interfaces

    public interface IConnectorAccount
    {
        string ID { get; set; }
    }

    #endregion
}
