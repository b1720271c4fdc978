/*
 * Wraps a Box account behind the IConnection interface: it authenticates over OAuth2, lists
 * folders, reads and writes documents and versions, and answers lock, permission and change
 * questions for callers that expect synchronous results. Each Box SDK call is asynchronous but is
 * run on the thread pool and then blocked on, so every public method returns a plain value. All
 * calls share one BoxClient, whose session holds the tokens; when the SDK reports a new session,
 * the whole connection list is saved. Failures are mostly turned into false, null or empty
 * results, with some shown to the user or written to the trace log.
 */
using System;
using System.IO;
using System.Windows;
using System.Net;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;

using Box.V2;
using Box.V2.Auth;
using Box.V2.Exceptions;
using Box.V2.Models;
using Box.V2.Managers;
using Box.V2.Utility;
using Box.V2.Config;

using DmsNetCommon.GenericTypes;

namespace BoxConnector
{
    /// <summary>
    /// Holds one authenticated Box session and the identity of the user who owns it; UserId is used
    /// by the lock checks to tell the user's own locks and collaborations from other users'.
    /// </summary>
    public class BoxConnection : IConnection
	{
		#region Fields
		private BoxConfig _Config;
		private BoxClient _Client;
		/// <summary>
		/// 20 MiB (20 * 1024 * 1024 bytes); files strictly larger than this use a session upload
		/// with progress, and files of this size or smaller are sent in a single request.
		/// </summary>
		private const int CHUNKED_UPLOAD_MINIMUM = 20971520;
		/// <summary>
		/// Passed as the event id on every trace call made from this class.
		/// </summary>
		private const int LogID = 2;
		private Action<BoxProgress> ReportProgress;
		#endregion

		#region Properties
		/// <summary>
		/// Both token properties read straight from the client's current session, so after the SDK
		/// refreshes the session they return the new values.
		/// </summary>
		public string AccessToken
		{
			get { return _Client.Auth.Session.AccessToken; }
		}
		public string RefreshToken
		{
			get { return _Client.Auth.Session.RefreshToken; }
		}
		public string UserId { get; set; }
		public string UserName { get; set; }
		public string LogonEmail { get; set; }
		/// <summary>
		/// Optional sink for upload progress; when it is null, large uploads run without any
		/// progress reporting.
		/// </summary>
		public Action<int> UpdateProgress { set; get; }
		#endregion

		/// <summary>
		/// Starts an unauthenticated connection; the expected order is GetAuthenticationUri, then
		/// Authenticate with the returned code, then GetUserInfo to fill the user fields.
		/// </summary>
		public BoxConnection()
		{
			_Config = new BoxConfig(box_globals.oauth2_clientid, box_globals.oauth2_secret, box_globals.oauth2_redirect_uri);
			_Client = new BoxClient(_Config);
			_Client.Auth.SessionAuthenticated += Auth_SessionAuthenticated;
			_Client.Auth.SessionInvalidated += Auth_SessionInvalidated;

			this.UserId = string.Empty;
			this.UserName = string.Empty;
			this.LogonEmail = string.Empty;

			// Adapts a BoxProgress report to the plain progress value expected by UpdateProgress,
			// doing nothing while UpdateProgress is unset.
			ReportProgress = (boxProgress) => { UpdateProgress?.Invoke(boxProgress.progress); };
		}

		private void Auth_SessionInvalidated(object sender, EventArgs e)
		{
		}

		private void Auth_SessionAuthenticated(object sender, SessionAuthenticatedEventArgs e)
		{
			// The event is raised anytime the access token is invalidated.
			// It is very important to persist the tokens locally so that they can be refreshed as needed.
			ConnectionManager.Instance.SaveConnections();
		}

		/// <summary>
		/// Restores a saved connection from stored tokens, so no interactive sign-in is needed; the
		/// user fields are taken as given and not re-read from Box.
		/// </summary>
		public BoxConnection(string access_token, string refresh_token, string user_id, string user_name, string logon_mail)
		{
			_Config = new BoxConfig(box_globals.oauth2_clientid, box_globals.oauth2_secret, box_globals.oauth2_redirect_uri);
			// The session is rebuilt with a fixed expiry of 3600 seconds and the bearer token
			// type, because only the two token strings are passed in.
			OAuthSession session = new OAuthSession(access_token, refresh_token, 3600, "bearer");
			_Client = new BoxClient(_Config, session);
			_Client.Auth.SessionAuthenticated += Auth_SessionAuthenticated;
			_Client.Auth.SessionInvalidated += Auth_SessionInvalidated;

			this.UserId = user_id;
			this.UserName = user_name;
			this.LogonEmail = logon_mail;
		}

		public string GetAuthenticationUri()
		{
			return _Client.Config.AuthCodeUri.ToString();
		}

		/// <summary>
		/// Exchanges an authorization code for a session and returns true only when the client ends
		/// up with a non-empty access token; Box errors are shown to the user and give false.
		/// </summary>
		public bool Authenticate(string auth_code)
		{
			try
			{
				// Result wraps any failure in an AggregateException, which is why the second catch
				// looks at the inner exception.
				OAuthSession auth_session = Task.Run(() => _Client.Auth.AuthenticateAsync(auth_code)).Result;
				return _Client.Auth.Session != null && _Client.Auth.Session.AccessToken.Length > 0;
			}
			catch (BoxException ex)
			{
				UWeldaVor.Instance.DisplayMessage(ex.Message);
			}
			catch (AggregateException ex) when (ex.InnerException is BoxException)
			{
				UWeldaVor.Instance.DisplayMessage(ex.InnerException.Message);
			}
			return false;
		}

		/// <summary>
		/// Loads the signed-in user's id, name and login into the connection; it needs an
		/// authenticated session, and returns true only when UserId is non-empty afterwards.
		/// </summary>
		public bool GetUserInfo()
		{
			try
			{
				BoxUser user_info = Task.Run(() => _Client.UsersManager.GetCurrentUserInformationAsync()).Result;
				if (user_info != null)
				{
					this.UserId = user_info.Id;
					this.UserName = user_info.Name;
					this.LogonEmail = user_info.Login;
				}
			}
			catch (BoxException ex)
			{
				UWeldaVor.Instance.DisplayMessage(ex.Message);
				return false;
			}
			catch (AggregateException ex) when (ex.InnerException is BoxException)
			{
				UWeldaVor.Instance.DisplayMessage(ex.InnerException.Message);
				return false;
			}
			// If Box returned no user, the earlier values stay in place, so a connection restored
			// with a user id still reports success.
			return this.UserId.Length > 0;
		}

		/// <summary>
		/// Being async void, the caller cannot await the logout or see whether it failed, since
		/// every exception is swallowed here.
		/// </summary>
		public async void Disconnect()
		{
			try
			{
				await _Client.Auth.LogoutAsync();
			}
			catch { }
		}
		#region DMS Communication methods
		/// <summary>
		/// Builds a map from item id to DMSItem for the active files and folders directly inside
		/// one folder, fetching the listing page by page; web links and items not in the active
		/// state are left out.
		/// </summary>
		public Dictionary<string, DMSItem> GetFolderContent(string folderId)
		{
			Dictionary<string, DMSItem> all_items_in_folder = new Dictionary<string, DMSItem>();
			try
			{
				// Page size for each listing request; offset moves forward by the number of
				// entries each page actually returned.
				int limit = 100;
				int offset = 0;
				// Only these fields are requested, which keeps each page small and gives exactly
				// the values used to build the DMSItem.
				string[] fields = new string[] { "id", "name", "parent", "type", "item_status", "size", "modified_at", "modified_by", "owned_by", "lock" };

				bool continue_loading = false;
				do
				{
					// GetAwaiter().GetResult() rethrows the original exception rather than an
					// AggregateException, so the BoxException catch below handles Box errors
					// directly.
					BoxCollection<BoxItem> all_items = Task.Run(() => _Client.FoldersManager.GetFolderItemsAsync(folderId, limit, offset, fields)).GetAwaiter().GetResult();

					if ((all_items != null) && (all_items.Entries != null))
					{
						// Does the folder have more documents to be loaded?
						continue_loading = ((offset + all_items.Entries.Count) < all_items.TotalCount);
						// With TotalCount 250: the first page gives 100 entries, 0 + 100 < 250 so
						// it continues at offset 100; the second gives 100 more, 200 < 250; the
						// third gives 50, 250 < 250 is false and the loop stops.
						offset += all_items.Entries.Count;

						foreach (var item in all_items.Entries)
						{
							if (item.ItemStatus.CompareTo("active") == 0)
							{
								bool is_folder = item.Type.CompareTo("folder") == 0;
								bool is_file = item.Type.CompareTo("file") == 0;
								if (is_file || is_folder)
								{
									string file_version_id = "";
									// Only files carry a version id; folders keep an empty string.
									if (is_file && ((item as BoxFile).FileVersion != null)) { file_version_id = (item as BoxFile).FileVersion.Id; }

									string locked_by = "";
									string tool_tip = "";
									// A locked file records the lock creator's name and a
									// localized tooltip built from the ToolTipDocIsLockedBy
									// resource format.
									if (is_file && ((item as BoxFile).Lock != null))
									{
										locked_by = (item as BoxFile).Lock.CreatedBy.Name;
										tool_tip = String.Format(Properties.Resources.ResourceManager.GetString("ToolTipDocIsLockedBy"), locked_by);
									}
									string parent_folder_id = "";
									if ((item.Parent != null) && (item.Parent.Id != null)) { parent_folder_id = item.Parent.Id; }
									DMSUser[] owner_list = new DMSUser[] { new DMSUser(item.OwnedBy.Id, item.OwnedBy.Name) };
									// A missing size becomes 0 and a missing modification time
									// becomes the current local time.
									DMSItem dms_item = new DMSItem(item.Id, item.Name, file_version_id, parent_folder_id, is_file, is_folder, item.Size.GetValueOrDefault(0), item.ModifiedAt.GetValueOrDefault(DateTime.Now), item.ModifiedBy.Name, owner_list);
									if (!string.IsNullOrEmpty(locked_by)) dms_item.LockedBy = locked_by;
									if (!string.IsNullOrEmpty(tool_tip)) dms_item.ToolTipText = tool_tip;
									// Add throws on a repeated id; that exception, like any other
									// non-Box one, falls into the empty catch and the items
									// gathered so far are returned.
									all_items_in_folder.Add(item.Id, dms_item);
								}
							}
						}
					}
				}
				while (continue_loading);
			}
			catch (BoxException ex)
			{
				// Box errors are shown to the user, and the partly filled map is still returned
				// instead of throwing.
				UWeldaVor.Instance.DisplayMessage(ex.Message);
				return all_items_in_folder;
			}
			catch { }

			return all_items_in_folder;
		}

		/// <summary>
		/// Rebuilds the folder path of a document as a PathItemCollection starting at the
		/// configured root, and sets currentName to the file's name when Box returns one; on any
		/// failure it returns null with currentName still null.
		/// </summary>
		public PathItemCollection GetDocPath(string docId, out string currentName)
		{
			currentName = null;
			try
			{
				string[] fields = new string[] { "name", "path_collection" };
				BoxFile selected_file = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;

				PathItemCollection curr_path = null;
				// Box lists path entries from the top folder down, so appending them in order
				// yields the path from the root to the document's parent folder.
				if ((selected_file.PathCollection != null) && (selected_file.PathCollection.Entries != null))
				{
					curr_path = new PathItemCollection(box_globals.ROOTFOLDER_ID, box_globals.ROOTFOLDER_NAME, box_globals.PATH_SEPARATOR); // Add the root folder
					foreach (BoxFolder folder in selected_file.PathCollection.Entries)
					{
						// when called fromm a tooltip from the file tree, the root folder will already been added
						if (folder.Id != curr_path.Items[0].FolderId)
							curr_path.Append(new PathItem(folder.Id, folder.Name));
					}
				}
				// currentName stays null when the name comes back empty, which
				// WasDocumentMovedOrRenamed treats the same as a missing document.
				if (!string.IsNullOrEmpty(selected_file.Name)) currentName = selected_file.Name;

				return curr_path;
			}
			catch (Exception ex)
			{
				// Only a not-found error from Box is traced, at verbose level; every other failure
				// returns null without logging.
				if (ex.InnerException is BoxException)
				{
					if ((ex.InnerException as BoxException).StatusCode.ToString().Equals(HttpStatusCode.NotFound.ToString()))
						Connector.Log.TraceData(TraceEventType.Verbose, LogID, string.Format("Document with docId {0} not found in DMS.", docId));
				}
			}
			return null;
		}

		/// <summary>
		/// Downloads the document content, or the given version, as a stream; errors are shown to
		/// the user and give null.
		/// </summary>
		public Stream GetDocContent(string docId, string docVersion)
		{
			try
			{
				// An empty version string is turned into null so that no version id is passed to
				// the download call.
				string version = string.IsNullOrEmpty(docVersion) ? null : docVersion;
				// We download the whole file here and not use a localStream that we then return
				// This could be a long lasting task and the caller might need the stream only after this function ends.
				Stream source_stream = Task.Run(() => _Client.FilesManager.DownloadAsync(docId, version)).Result;
				return source_stream;

			}
			catch (Exception ex)
			{
				UWeldaVor.Instance.DisplayMessage(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Asks Box whether a new file with this name and size may be created in the parent folder,
		/// without uploading it; the reason for a refusal is passed out through message.
		/// </summary>
		public bool PreflightCheck_NewDoc(string itemName, string parentId, long fileSize, out string message)
		{
			message = string.Empty;
			BoxPreflightCheck preflightResult = null;
			try
			{
				BoxPreflightCheckRequest req = new BoxPreflightCheckRequest
				{
					Name = itemName,
					Parent = new BoxRequestEntity { Id = parentId },
					Size = fileSize
				};

				// Failures raised through Result arrive wrapped in an AggregateException, so they
				// reach the last catch, where the inner exception's message is used.
				preflightResult = Task.Run(() => _Client.FilesManager.PreflightCheck(req)).Result;
			}
			catch (BoxPreflightCheckConflictException<BoxFile> ex)
			{
				message = ex.Message;
			}
			catch (BoxException ex)
			{
				message = ex.Message;
			}
			catch (Exception ex)
			{
				message = ex.InnerException.Message;
			}
			// Success needs both a response and its Success flag; any exception leaves
			// preflightResult null, so the result is false.
			bool success = (preflightResult != null) && preflightResult.Success;
			if (! success) { Connector.Log.TraceData(TraceEventType.Verbose, LogID, $"PreflightCheck_NewDoc( itemName: '{itemName}', parentId: '{parentId}', fileSize: '{fileSize}') \n\t returned false with message: '{message}'"); }
			return success;
		}

		/// <summary>
		/// Same check as PreflightCheck_NewDoc, but for uploading a new version of an existing
		/// document, so only the size is sent.
		/// </summary>
		public bool PreflightCheck_ExistingDoc(string docId, long fileSize, out string message)
		{
			message = string.Empty;
			BoxPreflightCheck preflightResult = null;
			try
			{
				BoxPreflightCheckRequest req = new BoxPreflightCheckRequest { Size = fileSize };
				preflightResult = Task.Run(() => _Client.FilesManager.PreflightCheckNewVersion(docId, req)).Result;
			}
			catch (BoxPreflightCheckConflictException<BoxFile> ex)
			{
				message = ex.Message;
			}
			catch (BoxException ex)
			{
				message = ex.Message;
			}
			catch (Exception ex)
			{
				message = ex.InnerException.Message;
			}
			bool success = (preflightResult != null) && preflightResult.Success;
			if (! success) { Connector.Log.TraceData(TraceEventType.Verbose, LogID, $"PreflightCheck_ExistingDoc( docId: '{docId}', fileSize: '{fileSize}') \n\t returned false with message: '{message}'"); }
			return success;
		}

		/// <summary>
		/// Uploads a local file as a new document into a folder after a passing preflight check,
		/// and returns its DMSItem; a failed check, a null upload result or any exception gives
		/// null.
		/// </summary>
		public DMSItem AddNewDoc(string fileToUpload, string destinationFolderID, string name)
		{
			DMSItem res = null;

			try
			{
				// FileShare.ReadWrite lets the file be read even while another process still has
				// it open for writing.
				using (Stream source = File.Open(fileToUpload, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					string message;
					if (PreflightCheck_NewDoc(name, destinationFolderID, source.Length, out message))
					{
						BoxFile uploaded_file = null;
						// Example: a 30 MiB file exceeds the 20 MiB limit and goes through the
						// session upload with progress; a 5 MiB file goes through the
						// single-request upload with a SHA1 content hash.
						if (source.Length > CHUNKED_UPLOAD_MINIMUM)
						{
							// For large files use ChunkedUpload
							Progress<BoxProgress> boxProgressIndicator = null;
							if (UpdateProgress != null)
							{
								// Show progress!
								boxProgressIndicator = new Progress<BoxProgress>();
								// Progress raises ProgressChanged on the synchronization context
								// captured when it was created, so UpdateProgress runs on the
								// thread that started the upload.
								boxProgressIndicator.ProgressChanged += (s, e) => { UpdateProgress(e.progress); };
								// Resets the progress display to zero before the upload starts.
								UpdateProgress(0);
							}

							uploaded_file = Task.Run(() => _Client.FilesManager.UploadUsingSessionAsync(source, name, destinationFolderID, progress: boxProgressIndicator)).Result;
						}
						else
						{
							using (SHA1 sha1 = SHA1.Create())
							{
								BoxFileRequest fileUploadRequest = new BoxFileRequest
								{
									Name = name,
									Parent = new BoxRequestEntity() { Id = destinationFolderID }
								};
								// The SHA1 hash of the file content is sent with the upload as the
								// content checksum.
								byte[] fileSHA = sha1.ComputeHash(source);
								uploaded_file = Task.Run(() => _Client.FilesManager.UploadAsync(fileUploadRequest, source, fileContentSha1: fileSHA)).Result;
							}
						}
						if (uploaded_file != null)
						{
							string parent = string.Empty;
							if (uploaded_file.Parent != null) parent = uploaded_file.Parent.Id;
							DMSUser[] owner_list = new DMSUser[] { new DMSUser(uploaded_file.OwnedBy.Id, uploaded_file.OwnedBy.Name) };
							res = new DMSItem(uploaded_file.Id, uploaded_file.Name, uploaded_file.VersionNumber, parent, true, false,
														uploaded_file.Size.HasValue ? uploaded_file.Size.Value : 0, uploaded_file.ModifiedAt, uploaded_file.ModifiedBy.Name,
														owner_list);
						}
					}
				}
			}
			catch { }
			return res;
		}

		/// <summary>
		/// Uploads a local file as a new version of an existing document, following the same
		/// preflight, size split and progress handling as AddNewDoc, and returns the updated
		/// document or null.
		/// </summary>
		public DMSItem AddNewVersionToDoc(string fileToUpload, string destinationDocId, string destinationDocName)
		{
			DMSItem res = null;
			try
			{
				using (Stream source = File.Open(fileToUpload, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					string message;
					if (PreflightCheck_ExistingDoc(destinationDocId, source.Length, out message))
					{
						BoxFile new_version_doc = null;
						if (source.Length > CHUNKED_UPLOAD_MINIMUM)
						{
							// For large files use ChunkedUpload
							Progress<BoxProgress> boxProgressIndicator = null;
							if (UpdateProgress != null)
							{
								// Show progress!
								boxProgressIndicator = new Progress<BoxProgress>();
								boxProgressIndicator.ProgressChanged += (s, e) => { UpdateProgress(e.progress); };
								UpdateProgress(0);
							}
							new_version_doc = Task.Run(() => _Client.FilesManager.UploadNewVersionUsingSessionAsync(source, destinationDocId, progress: boxProgressIndicator)).Result;
						}
						else
						{
							using (SHA1 sha1 = SHA1.Create())
							{
								byte[] fileSHA = sha1.ComputeHash(source);
								// The small-file path sends the destination name along with the
								// new version.
								new_version_doc = Task.Run(() => _Client.FilesManager.UploadNewVersionAsync(destinationDocName, destinationDocId, source, fileContentSha1: fileSHA)).Result;
							}
						}
						if (new_version_doc != null)
						{
							string parent = string.Empty;
							if (new_version_doc.Parent != null) parent = new_version_doc.Parent.Id;
							DMSUser[] owner_list = new DMSUser[] { new DMSUser(new_version_doc.OwnedBy.Id, new_version_doc.OwnedBy.Name) };
							res = new DMSItem(new_version_doc.Id, new_version_doc.Name, new_version_doc.VersionNumber, parent, true, false, 
								new_version_doc.Size.HasValue ? new_version_doc.Size.Value : 0, new_version_doc.ModifiedAt, new_version_doc.ModifiedBy.Name, owner_list);
						}
					}
				}
			}
			catch { }
			return res;
		}

		/// <summary>
		/// Collects localized label and value pairs for a document's property view, in a fixed
		/// display order; the location value is the docPath supplied by the caller, not read from
		/// Box.
		/// </summary>
		public List<KeyValuePair<string, string>> GetDocProperties(string docId, string docPath)
		{
			List<KeyValuePair<string, string>> doc_props = new List<KeyValuePair<string, string>>();
			string location = Properties.Resources.ResourceManager.GetString("Prop_Location");
			string name = Properties.Resources.ResourceManager.GetString("Prop_Name");
			string description = Properties.Resources.ResourceManager.GetString("Prop_Description");
			string owner_name = Properties.Resources.ResourceManager.GetString("Prop_Owner");
			string uploader = Properties.Resources.ResourceManager.GetString("Prop_Uploader");
			string owner_enterprise = Properties.Resources.ResourceManager.GetString("Prop_EnterpriseOwner");
			string modifiedby_name = Properties.Resources.ResourceManager.GetString("Prop_ModifiedBy");
			string size = Properties.Resources.ResourceManager.GetString("Prop_Size");
			string created_at = Properties.Resources.ResourceManager.GetString("Prop_Created");
			string modified_at = Properties.Resources.ResourceManager.GetString("Prop_Modified");
			// Only the fields shown in the list are requested from Box.
			string[] fields = new string[] { "name", "description", "owned_by", "uploader_display_name", "size", "content_created_at", "content_modified_at", "modified_by" };
			BoxFile selected_file;
			try
			{
				selected_file = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;
				if (selected_file != null)
				{
					doc_props.Add(new KeyValuePair<string, string>(location, docPath));
					doc_props.Add(new KeyValuePair<string, string>(name, selected_file.Name));
					doc_props.Add(new KeyValuePair<string, string>(description, selected_file.Description));
					doc_props.Add(new KeyValuePair<string, string>(owner_name, selected_file.OwnedBy.Name));
					// The enterprise owner row is added only when the owner belongs to an
					// enterprise.
					if (selected_file.OwnedBy.Enterprise != null) doc_props.Add(new KeyValuePair<string, string>(owner_enterprise, selected_file.OwnedBy.Enterprise.Name));
					doc_props.Add(new KeyValuePair<string, string>(uploader, selected_file.UploaderDisplayName));
					doc_props.Add(new KeyValuePair<string, string>(modifiedby_name, selected_file.ModifiedBy.Name));
					// Value throws if Box left size or a date empty; the catch then returns the
					// rows added so far.
					doc_props.Add(new KeyValuePair<string, string>(size, DMSItem.GetFormattedSize(selected_file.Size.Value)));
					doc_props.Add(new KeyValuePair<string, string>(created_at, DMSItem.GetFormattedDateTime(selected_file.ContentCreatedAt.Value)));
					doc_props.Add(new KeyValuePair<string, string>(modified_at, DMSItem.GetFormattedDateTime(selected_file.ContentModifiedAt.Value)));
				}
			}
			catch { }
			return doc_props;
		}

		/// <summary>
		/// Loads a single document's current data as a DMSItem, always marked as a file, or returns
		/// null on any failure.
		/// </summary>
		public DMSItem GetDocItemData(string docId)
		{
			DMSItem dms_item = null;
			try
			{
				BoxFile selected_file;
				// No field list is given here, so Box returns its default set of file fields.
				selected_file = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId)).Result;
				if (selected_file != null)
				{
					string file_version_id = "";
					if (selected_file.FileVersion != null)
					{
						file_version_id = selected_file.FileVersion.Id;
					}
					string parent_folder_id = "";
					if ((selected_file.Parent != null) && (selected_file.Parent.Id != null)) { parent_folder_id = selected_file.Parent.Id; }
					DMSUser[] owner_list = new DMSUser[] { new DMSUser(selected_file.OwnedBy.Id, selected_file.OwnedBy.Name) };
					dms_item = new DMSItem(selected_file.Id, selected_file.Name, file_version_id, parent_folder_id, true, false, 
						selected_file.Size.GetValueOrDefault(0), selected_file.ModifiedAt.GetValueOrDefault(DateTime.Now), selected_file.ModifiedBy.Name, owner_list);
				}
			}
			catch { }
			return dms_item;
		}

		/// <summary>
		/// Deletes a document and returns the SDK's result, or false if the call throws.
		/// </summary>
		public bool DeleteDoc(string docId)
		{
			bool res = false;
			try
			{
				res = Task.Run(() => _Client.FilesManager.DeleteAsync(docId)).Result;
			}
			catch { }
			return res;
		}

		/// <summary>
		/// Deletes one older version of a document and returns the SDK's result, or false if the
		/// call throws.
		/// </summary>
		public bool DeleteDocVersion(string docId, string versionId)
		{
			bool res = false;
			try
			{
				res = Task.Run(() => _Client.FilesManager.DeleteOldVersionAsync(docId, versionId)).Result;
			}
			catch { }
			return res;
		}

		/// <summary>
		/// Reports whether a document has any lock; userLockingDoc is filled only when someone
		/// other than this connection's user created the lock, so a lock held by the current user
		/// returns true with a null name.
		/// </summary>
		public bool IsDocumentLocked(string docId, out string userLockingDoc)
		{
			userLockingDoc = null;
			try
			{
				string[] fields = new string[] { "lock" };
				BoxFile doc = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;

				if (doc != null)
				{
					if (doc.Lock != null)
					{
						// The lock creator's id is compared with UserId, so GetUserInfo or the
						// restoring constructor must have set UserId for this to tell the user's
						// own locks apart.
						if (doc.Lock.CreatedBy.Id.CompareTo(UserId) != 0)
						{
							if (doc.Lock.CreatedBy != null)
								userLockingDoc = doc.Lock.CreatedBy.Name;
							else
								userLockingDoc = "???";
						}
					}
					// Unlike most methods here, failures are not turned into false; they are
					// rethrown to the caller.
					return (doc.Lock != null);
				}
				else
					throw new WebException(string.Format("GetInformationAsync returned null for document {0}", docId));
			}
			catch
			{
				// Every failure, including the null-result WebException thrown above, is replaced
				// by this WebException naming the document.
				throw new WebException(string.Format("GetInformationAsync failed for document {0}", docId));
			}
		}

		public bool LockDocument(string docId)
		{
			try
			{
				// Places a lock on the document that still allows downloads, and returns true when
				// Box returns the lock object.
				BoxFileLock boxLock = Task.Run(() => _Client.FilesManager.LockAsync(new BoxFileLockRequest { Lock = new BoxFileLock { IsDownloadPrevented = false } }, docId)).Result;

				return boxLock != null;
			}
			catch { }
			return false;
		}

		public bool UnlockDocument(string docId)
		{
			try
			{
				// Returns the SDK's unlock result, or false when the call throws.
				bool result = Task.Run(() => _Client.FilesManager.UnLock(docId)).Result;

				return result;
			}
			catch { }
			return false;
		}
		#endregion
		#region High level Office/Box communication methods

		/// <summary>
		/// Checks whether a document has been modified on DMS.
		/// </summary>
		/// <param name="docId">Document ID of the document to be loaded</param>
		/// <param name="modifiedAt">The point in time, when the document internaly was last modified.</param>
		/// <returns>True, if the document has been modified on DMS otherwise false.</returns>
		/// <see cref="GetDocContent">GetDocContent</see>
		public bool HasDocumentChanged(string docId, DateTime? modifiedAt)
		{
			bool has_changed = false;
			try
			{
				// A missing modifiedAt is logged as "???" and, below, counts as a change.
				Connector.Log.TraceData(TraceEventType.Verbose, LogID, "HasDocumentChanged(" + docId + ", " + ((modifiedAt == null) ? "???" : modifiedAt.Value.ToLongTimeString()) + ")");
				string[] fields = new string[] { "modified_at" };
				BoxFile doc = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;
				if ((doc != null) && (doc.ModifiedAt != null) && (doc.ModifiedAt != null))
				{
					DateTime mod_date = doc.ModifiedAt.Value;
					// The comparison is exact DateTime equality: any difference, even in a
					// fraction of a second, counts as a change.
					bool date_changed = (modifiedAt != null) ? !(mod_date == modifiedAt.Value) : true;
					has_changed = date_changed;
					if (date_changed)
					{
						Connector.Log.TraceData(TraceEventType.Verbose, LogID, string.Format("The document has been changed at {0}.", doc.ModifiedAt.Value.ToLongTimeString()));
					}
					else
					{
						Connector.Log.TraceData(TraceEventType.Verbose, LogID, "The document has not changed.");
					}
				}
				else
				{
					Connector.Log.TraceEvent(TraceEventType.Error, LogID, "GetInformationAsync() returned null.");
					// This exception is caught just below, so a missing response or date ends with
					// a logged error and false rather than a thrown exception.
					throw new WebException(string.Format("GetInformationAsync returned null for document {0}", docId));
				}
			}
			catch (Exception ex)
			{
				// Frame 1 of a new stack trace is the method that called HasDocumentChanged, so
				// the log names the caller rather than this method.
				string method_name = new StackTrace().GetFrame(1).GetMethod().ToString();
				Connector.Log.TraceEvent(TraceEventType.Error, LogID, method_name + " -> exception: " + ex.Message);
			}
			return has_changed;
		}

		/// <summary>
		/// Checks whether a document has been renamed, moved to another folder or deleted on DMS.
		/// </summary>
		/// <param name="docId">Document ID of the document to be loaded</param>
		/// <param name="docPath">Path the documents was loaded from.</param>
		/// <param name="docName">Filename the document has been loaded with.</param>
		/// <returns>True, if the document has been renamed, moved or deleted on DMS otherwise false.</returns>
		public bool WasDocumentMovedOrRenamed(string docId, PathItemCollection docPath, string docName, out PathItemCollection currentPath, out string currentName)
		{
			currentName = null;
			// GetDocPath gives null when the document cannot be read, which is how a deleted
			// document is detected here.
			currentPath = GetDocPath(docId, out currentName);  // Checks whether the document is still available on the DMS server
			if ((currentPath != null) && (currentName != null))
			{
				// Name and path are compared separately so that each change gets its own log
				// entry; either one alone makes the result true.
				bool name_changes = !(currentName.Equals(docName));
				if (name_changes) Connector.Log.TraceEvent(TraceEventType.Error, LogID, string.Format("Document with ID {0} was renamed from '{1}' to '{2}' in DMS.", docId, docName, currentName));
                bool path_changes = !(currentPath.Equals(docPath));
				if (path_changes) Connector.Log.TraceEvent(TraceEventType.Error, LogID, string.Format("Document with ID {0} was moved from '{1}' to '{2}' in DMS.", docId, docPath.FullPathString, currentPath.FullPathString));
				return (path_changes || name_changes);
			}
			else
			{
				// Both a missing path and a missing name are logged as a deletion and reported as
				// a change.
				Connector.Log.TraceEvent(TraceEventType.Error, LogID, string.Format("Document with ID {0} was deleted in DMS.", docId));
				return true;
			}
		}

		/// <summary>
		/// Checks whether a document is permitted to be downloaded
		/// </summary>
		/// <param name="docId">Document ID of the document to be loaded</param>
		/// <see cref="GetDocContent">GetDocContent</see>
		public bool CanDownloadDocument(string docId)
		{
			BoxFile info = null;
			try
			{
				string[] fields = new string[] { "permissions" };
				// Only the permissions field is requested; a failed request or an empty response
				// gives false.
				info = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;
				if (info != null) 
					return info.Permissions.CanDownload;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Checks whether a document is permitted to have an update.
		/// </summary>
		/// <param name="docId">Document ID of the document to be loaded</param>
		/// <see cref="UnlockDocument">UnlockDoc</see>
		/// <see cref="LockDocument">LockDoc</see>
		public bool CanUploadToDocument(string docId)
		{
			BoxFile info = null;
			try
			{
				string[] fields = new string[] { "permissions" };
				info = Task.Run(() => _Client.FilesManager.GetInformationAsync(docId, fields)).Result;
				// Reads the document's upload permission in the same way; any failure gives false.
				if (info != null) return info.Permissions.CanUpload;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Checks whether a new document is permitted to be herein.
		/// </summary>
		public bool CanUploadToFolder(string folderId, out string folderName)
		{
			// Reads a folder's name and upload permission; folderName stays empty when the folder
			// cannot be read.
			folderName = string.Empty;
			BoxFolder info = null;
			try
			{
				string[] fields = new string[] { "id", "name", "permissions" };
				info = Task.Run(() => _Client.FoldersManager.GetInformationAsync(folderId, fields)).Result;
				if (info != null)
				{
					folderName = info.Name;
					return info.Permissions.CanUpload;
				}
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Checks whether a document may be locked at a given point in time.
		/// </summary>
		/// <param name="docId">Document ID of the document to be loaded</param>
		/// <returns>True, if the document may be locked otherwise false.</returns>
		/// <see cref="UnlockDocument">UnlockDoc</see>
		/// <see cref="LockDocument">LockDoc</see>
		public bool CanLockDocument(string docId, DMSUser[] owners)
		{
			// Decides whether the current user may lock a document: owners pass at once without a
			// request, then accepted collaborations for this user with an owner, co-owner, editor
			// or viewer uploader role pass; other roles fail.
			bool res;
			foreach (DMSUser owner in owners)
			{
				// An owner whose id matches UserId returns true without contacting Box.
				if (this.UserId.CompareTo(owner.UserId) == 0) return true;
			}

			res = false;
			try
			{
				// Example: an accepted collaboration for this user with role editor gives true;
				// one with role viewer gives false. A response with no collaboration entries at
				// all gives true, and an exception gives false.
				BoxCollectionMarkerBasedV2<BoxCollaboration> collab_collection = Task.Run(() => _Client.FilesManager.GetCollaborationsCollectionAsync(docId)).Result;
				if ((collab_collection != null) && (collab_collection.Entries != null) && (collab_collection.Entries.Count > 0))
				{
					foreach (BoxCollaboration collab in collab_collection.Entries)
					{
						// Collaborations that are still pending or that belong to other users are
						// skipped.
						if ((collab.Status.CompareTo("accepted") == 0) && (collab.AccessibleBy.Id.CompareTo(this.UserId) == 0))
						{
							if (collab.Role.CompareTo("owner") == 0 ||
								collab.Role.CompareTo("editor") == 0 ||
								collab.Role.CompareTo("co-owner") == 0 ||
								collab.Role.CompareTo("viewer uploader") == 0)
							{
								res = true;
								break;
							}
						}
					}
				}
				else
					res = true;
			}
			catch { }
			return res;
		}
		#endregion
	}
}
