/*
 * Holds connector accounts and settings and keeps them in an XML file under the per-user
 * application data folder. StoredConnectorSettings owns one Settings instance and loads it in the
 * constructor. Most getters reload it whenever the file's write time is newer than the last load,
 * so changes written elsewhere replace the in-memory copy. Save writes the current Settings back
 * with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security;

using Galtarix.PowerPDF.globals;
using DmsNetCommon.GenericTypes;

namespace DmsNetCommon
{
    [Serializable]
    public class ConnectorAccount : IConnectorAccount
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create accounts. It still generates a
        /// new ID, which is overwritten when the XML contains one.
        /// </summary>
        public ConnectorAccount() : this(string.Empty, string.Empty, string.Empty) { }
        public ConnectorAccount(string displayName, string email, string localUserId) {
            this.Email = (email == null) ? "" : email;
            this.DisplayName = (displayName == null) ? "" : displayName;
            // A missing ID becomes a new GUID written as 32 hex digits without dashes.
            this.ID = string.IsNullOrEmpty(localUserId) ? Guid.NewGuid().ToString().Replace("-", "") : localUserId;

            this.DefaultLoadLocation = null;
            this.DefaultSaveLocation = null;
        }

        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string ID { get; set; }
        
        public PathItemCollection DefaultLoadLocation { get; set; }
        public PathItemCollection DefaultSaveLocation { get; set; } 
    }

    [Serializable]
    public class ConnectorSettings<A> : IConnectorSettings<A> where A : IConnectorAccount
	{
        public ConnectorSettings() 
		{
            this.SyncSave = false;
            this.DefaultAccount = "";
            this.Accounts = new List<A>();
		}
        public bool SyncSave { get; set; }
        public string DefaultAccount { get; set; }
        public List<A> Accounts { get; set; }

        public A GetAccount(string id) 
		{
            // Linear search using ordinal string equality. The first match wins, and default(A),
            // which is null for a reference type, is returned when nothing matches.
            foreach (var account in this.Accounts) 
			{
                if (account.ID == id) return account;
            }
            return default(A);
        }
    }

    public abstract class StoredConnectorSettings<S, A> where S : IConnectorSettings<A>, new() where A : IConnectorAccount
    {
        public string GetSettingFile()
        {
            return this.SettingFile;
        }
        protected string SettingFile = "";
        public S Settings = new S();
        /// <summary>
        /// This start value is older than any file write time, so the first Load always reads an
        /// existing file.
        /// </summary>
        private DateTime LastModified = new DateTime(1,1,1);
        
		public StoredConnectorSettings(string name)
        {
            // If get_appdata_folder returns an empty string, the path is just "<name>.xml",
            // relative to the current directory.
            this.SettingFile = System.IO.Path.Combine(Galtarix.PowerPDF.globals.globals.get_appdata_folder(), (name + ".xml"));
            this.Load();
        }
        public bool IsSyncSave()
        {
            this.Load();
            return this.Settings.SyncSave;
        }
        public void SetSyncSave(bool syncSave)
        {
            this.Settings.SyncSave = syncSave;
        }
        public List<A> GetAccounts()
        {
            this.Load();
            return this.Settings.Accounts;
        }
        public void AddAccount(A account)
        {
            // Load runs before the add, so an unsaved in-memory change is discarded if the file
            // changed since the last load. SetSyncSave and ClearAccounts do not reload.
            this.Load();
            this.Settings.Accounts.Add((A)account);
        }
        public void ClearAccounts()
        {
            this.Settings.Accounts.Clear();
        }
        protected bool IsModified()
        {
            return (this.LastModified < File.GetLastWriteTime(this.SettingFile));
        }
        public void Load()
        {
            // Any error, such as malformed XML, is swallowed and the previous Settings stay in
            // place.
            try
            {
                if (!string.IsNullOrEmpty((this.SettingFile)) && File.Exists(this.SettingFile))
                {
                    if (this.IsModified())
                    {
                        var serializer = new XmlSerializer(typeof(S));
                        using (var reader = XmlReader.Create(this.SettingFile))
                        {
                            this.Settings = (S)serializer.Deserialize(reader);
                        }
                        this.LastModified = File.GetLastWriteTime(this.SettingFile);
                    }
                }
            }
			catch { }
        }
        /// <summary>
        /// Errors here reach the caller. LastModified is not updated, so the next Load rereads the
        /// file just written.
        /// </summary>
        public void Save()
        {
            var serializer = new XmlSerializer(this.Settings.GetType());
            using (var writer = XmlWriter.Create(this.SettingFile))
            {
                serializer.Serialize(writer, this.Settings);
            }
        }
    }
}
