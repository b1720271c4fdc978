using System;
using System.Collections.Generic;
using System.Linq;
using DmsNetCommon;
using DmsNetCommon.Security;

namespace BoxConnector
{
  /// <summary>
  /// A signed-in Box account as it is kept in BoxConnector.xml; the tokens are protected.
  /// </summary>
  [Serializable]
  public class BoxAccount : ConnectorAccount
  {
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
  }

  public class BoxSettings : StoredConnectorSettings<ConnectorSettings<BoxAccount>, BoxAccount>
  {
    public BoxSettings() : base("BoxConnector") { }
  }

  public sealed partial class ConnectionManager
  {
    private string selectedId;

    /// <summary>
    /// Signs the new connection in with the code and reads its user; an account already in the
    /// list is not added twice.
    /// </summary>
    public bool CreateConnection(BoxConnection connection, string authCode)
    {
      if (!connection.Authenticate(authCode) || !connection.GetUserInfo())
        return false;
      if (Map.ContainsKey(connection.UserId))
      {
        UWeldaVor.Instance.DisplayFormattedWarning("MsgAlreadyConnected", connection.UserName);
        return false;
      }
      Map.Add(connection.UserId, connection);
      selectedId = connection.UserId;
      SaveConnections();
      return true;
    }

    public IConnection GetSelectedConnection()
    {
      string id = GetSelectedConnectionId();
      return id.Length > 0 ? Map[id] : null;
    }

    /// <summary>
    /// The last account added or used, else the first one; "" when there is none.
    /// </summary>
    public string GetSelectedConnectionId()
    {
      if (selectedId != null && Map.ContainsKey(selectedId))
        return selectedId;
      return Map.Keys.FirstOrDefault() ?? string.Empty;
    }

    public void SelectConnection(string connectionId)
    {
      selectedId = connectionId;
    }

    public IEnumerator<KeyValuePair<string, IConnection>> GetEnumerator()
    {
      return Map.GetEnumerator();
    }

    public void LoadConnections()
    {
      var settings = new BoxSettings();
      foreach (BoxAccount account in settings.GetAccounts().Where(a => !Map.ContainsKey(a.ID)))
        LoadConnection(new BoxConnection(DataProtection.Unprotect(account.AccessToken), DataProtection.Unprotect(account.RefreshToken),
                                         account.ID, account.DisplayName, account.Email));
      selectedId = settings.Settings.DefaultAccount;
    }

    public void SaveConnections()
    {
      var settings = new BoxSettings();
      settings.ClearAccounts();
      foreach (IConnection c in Map.Values.Where(c => c.AccessToken != null))
        settings.Settings.Accounts.Add(new BoxAccount
        {
          ID = c.UserId, DisplayName = c.UserName, Email = c.LogonEmail,
          AccessToken = DataProtection.Protect(c.AccessToken), RefreshToken = DataProtection.Protect(c.RefreshToken)
        });
      settings.Settings.DefaultAccount = GetSelectedConnectionId();
      settings.Save();
    }
  }
}
