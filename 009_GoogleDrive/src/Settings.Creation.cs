/*
 * Persists the connector's accounts under the "GoogleDrive" key and answers account and path
 * questions from them. Every public query calls Load first, so it reads the stored state fresh.
 * Connection choice falls back from a requested id, to the stored default account, to the first
 * account, and finally to null. Default load and save paths fall back to the static initial paths,
 * virtual root and virtual root > My Drive. SaveDefaults is the only writer: it loads, updates,
 * then saves.
 */
using DmsNetCommon;
using DmsNetCommon.GenericTypes;
using static GoogleDrive.Core.GoogleApiWrapper;
using System.Collections.Generic;

namespace GoogleDrive
{
    public sealed class StoredSettings : StoredConnectorSettings<ConnectorSettings<ConnectorAccount>, ConnectorAccount>
    {
        /// <summary>
        /// The shared templates are handed out through the PathItemCollection constructor in
        /// GetInitialLoadPath and GetInitialSavePath, not as the static instances themselves.
        /// </summary>
        private static PathItemCollection InitialLoadPath = new PathItemCollection(SpecialFolder.VirtualRoot.ID, SpecialFolder.VirtualRoot.Name, " > ");

        private static PathItemCollection InitialSavePath = new PathItemCollection(new List<PathItem>() { 
            new PathItem(SpecialFolder.VirtualRoot.ID, SpecialFolder.VirtualRoot.Name),
            new PathItem(SpecialFolder.MyDrive.ID, SpecialFolder.MyDrive.Name)
        });

        public StoredSettings(bool load = false) : base("GoogleDrive") { }

        public List<ConnectionItem> GetConnectionItems()
        {
            List<ConnectionItem> itemList = new List<ConnectionItem>();

            try
            {
                // A failed Load or any other error is swallowed and yields an empty list.
                Load();
                foreach (var account in Settings.Accounts)
                {
                    itemList.Add(new ConnectionItem(account.ID, account.Email));
                }
            }
            catch { }
            return itemList;
        }

        /// <summary>
        /// 1. Default Connection from DMSConnector == Settings.Email
        /// 2. IF Default Empty THEN FIRST Connection of all Connections
        /// </summary>
        public ConnectionItem GetDefaultConnection() {
            // Unlike GetConnectionItems, exceptions from Load propagate here. The result is null
            // only when there are no accounts.
            ConnectionItem connectionItem = null;

            Load();

            if (!string.IsNullOrEmpty(Settings.DefaultAccount) && Settings.Accounts.Count > 0) {
                foreach (var account in Settings.Accounts) {
                    if (Settings.DefaultAccount == account.ID) {
                        connectionItem = new ConnectionItem(account.ID, account.Email);
                        break;
                    }
                }
            }

            if (connectionItem == null && Settings.Accounts.Count > 0) {
                connectionItem = new ConnectionItem(Settings.Accounts[0].ID, Settings.Accounts[0].Email);
            }

            return connectionItem;
        }

        public bool HasAccount() {
            try {
                Load();
                return Settings.Accounts.Count > 0;
            }
            catch {  }

            return false;
        }

        /// <summary>
        /// An unknown or null accountId falls back to GetDefaultConnection.
        /// </summary>
        public ConnectionItem GetValidConnectionItem(string accountId) {
            ConnectionItem connectionItem = null;

            Load();

            foreach (ConnectorAccount account in Settings.Accounts) {
                if (accountId == account.ID) {
                    connectionItem = new ConnectionItem(account.ID, account.Email);
                    break;
                }
            }

            if (connectionItem == null) {
                connectionItem = GetDefaultConnection();
            }

            return connectionItem;
        }

        /// <summary>
        /// Returns the account's stored collection object itself, not a copy. If no default
        /// connection exists or its location is empty, the initial path is used.
        /// </summary>
        public PathItemCollection GetDefaultLoadPath() {
            Load();
            ConnectionItem connectionItem = GetDefaultConnection();
            if (connectionItem != null && !string.IsNullOrEmpty(connectionItem.Id))
            {
                ConnectorAccount account = Settings.GetAccount(connectionItem.Id);
                if (account != null && account.DefaultLoadLocation != null && account.DefaultLoadLocation.Length > 0)
                {
                    return account.DefaultLoadLocation;
                }
            }

            return GetInitialLoadPath();
        }

        public static PathItemCollection GetInitialLoadPath() {
            return new PathItemCollection(InitialLoadPath);
        }

        public PathItemCollection GetDefaultSavePath() {
            Load();
            ConnectionItem connectionItem = GetDefaultConnection();
            if (connectionItem != null && !string.IsNullOrEmpty(connectionItem.Id))
            {
                ConnectorAccount account = Settings.GetAccount(connectionItem.Id);
                if (account != null && account.DefaultSaveLocation != null && account.DefaultSaveLocation.Length > 0)
                {
                    return account.DefaultSaveLocation;
                }
            }

            return GetInitialSavePath();
        }

        public static PathItemCollection GetInitialSavePath()
        {
            return new PathItemCollection(InitialSavePath);
        }

        private void SetDefaultLoadLocation(PathItemCollection location) {
            // Uses Settings.DefaultAccount directly, without GetDefaultConnection's first-account
            // fallback. Nothing changes when GetAccount returns null.
            ConnectorAccount account = Settings.GetAccount(Settings.DefaultAccount);
            if (account != null)
            {
                account.DefaultLoadLocation = location;
            }
        }

        private void SetDefaultSaveLocation(PathItemCollection location) {
            ConnectorAccount account = Settings.GetAccount(Settings.DefaultAccount);
            if (account != null)
            {
                account.DefaultSaveLocation = location;
            }
        }

        public void SaveDefaults(string defaultConection, PathItemCollection loadPath, PathItemCollection savePath) {
            Load();

            // The default account is set before the locations because the setters look up the
            // account by Settings.DefaultAccount. The new paths therefore go to the new default
            // account.
            if (defaultConection != null)
                Settings.DefaultAccount = defaultConection;

            if (loadPath != null) {
                SetDefaultLoadLocation(loadPath);
            }

            if (savePath != null) {
                SetDefaultSaveLocation(savePath);
            }

            Save();
        }
    }
}
