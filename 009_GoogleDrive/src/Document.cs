/*
 * Tracks one Drive file in the client: its name, id and path, an optional shortcut target, a local
 * working copy, and open/modified/closed flags. Open places the local copy in a new GUID-named
 * folder under the system temp path. Close deletes that copy and its folder and resets the open
 * mode. GetTemporaryLocalFile reuses the local file's name in another unique folder, so Open
 * should have set LocalFileName first. SaveAsInfo holds the destination of a save-as, with the
 * same shortcut rules.
 */
using System;
using System.IO;

using DmsNetCommon.GenericTypes;

using static GoogleDrive.Core.GoogleApiWrapper;

namespace GoogleDrive
{
	public class Document {
		public string FileName { get; }

		public string LocalFileName { get; set; }

		public string Title { get; }

		public DMSConnector.OpenMode OpenMode { get; set; }

		public string UserAccount { get; set; }

		public string FileId { get; }

		public ShortcutTarget ShortcutTargetInfo { get; }

		/// <summary>
		/// The parameterless-target constructor sets a target with an empty id, so a plain document
		/// never counts as a shortcut. The Operative properties then return the document's own name
		/// and id.
		/// </summary>
		public bool IsShortcut {
			get { return ShortcutTargetInfo != null && !string.IsNullOrEmpty(ShortcutTargetInfo.FileId); }
		}

		public string OperativeFileName {
			get {
				if (!IsShortcut) return FileName;
				else return ShortcutTargetInfo.FileName;
			}
		}

		public string OperativeFileId {
			get {
				if (!IsShortcut) return FileId;
				else return ShortcutTargetInfo.FileId;
			}
		}

		public PathItemCollection FilePathCollection { get; }

		public DateTime ModifiedTime { get; set; }

		public long Size { get; set; }

		public bool Modified { get; set; }

		public bool Closed { get; set; }

		public bool FromDms { get; set; }

		public bool Opened { get; set; }

		public SaveAsInfo SaveAsData { get; set; }

		public Document(string file, string fileid, PathItemCollection filePathCollection, string userAccount, DateTime modifiedTime, long? fileSize) {
			Modified = false;
			Closed = false;
			FromDms = false;
			Opened = false;

			OpenMode = DMSConnector.OpenMode.OPEN_NONE;
			FileName = file;
			Title = GetTitle(file);
			FileId = fileid;
			FilePathCollection = filePathCollection;
			UserAccount = userAccount;
			ModifiedTime = modifiedTime;
			SaveAsData = new SaveAsInfo();
			ShortcutTargetInfo = new ShortcutTarget("", "");
		}

		public Document(string file, string fileid, PathItemCollection filePathCollection, string userAccount, DateTime modifiedTime, long? fileSize, ShortcutTarget shortcutTargetInfo) : this (file, fileid, filePathCollection, userAccount, modifiedTime, fileSize) {
			ShortcutTargetInfo = shortcutTargetInfo;
		}

		/// <summary>
		/// The GUID folder keeps files with the same name from different opens apart. Invalid
		/// characters in the Drive name are replaced by GetSafeFilename.
		/// </summary>
		public void Open(DMSConnector.OpenMode mode) {
			string tempdir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string safefile = GetSafeFilename(FileName);

			if (Directory.CreateDirectory(tempdir) != null) LocalFileName = Path.Combine(tempdir, safefile);
			else LocalFileName = Path.Combine(Path.GetTempPath(), safefile);

			OpenMode = mode;
			Opened = true;
		}

		public void Close() {
			// Attributes are reset first because File.Delete fails on a read-only file.
			// Directory.Delete succeeds only on an empty folder, and its errors are ignored. The
			// reset below runs even when no local file exists.
			if (!string.IsNullOrEmpty(LocalFileName) && File.Exists(LocalFileName)) {
				File.SetAttributes(LocalFileName, FileAttributes.Normal);
				File.Delete(LocalFileName);

				try { Directory.Delete(Path.GetDirectoryName(LocalFileName)); } catch { }
			}

			LocalFileName = string.Empty;
			Closed = true;
			OpenMode = DMSConnector.OpenMode.OPEN_NONE;
		}

		private string GetSafeFilename(string filename) {
			// Each invalid file-name character becomes "_"; on Windows, "a:b.txt" becomes
			// "a_b.txt".
			return string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
		}

		/// <summary>
		/// Strips the extension only when it is 1 to 5 characters including the dot. "report.docx"
		/// gives "report", but "data.backup" and "README" are returned whole.
		/// </summary>
		public static string GetTitle(string filename) {
			string s = Path.GetExtension(filename);
			if (s.Length <= 5 && s.Length > 0) {
				return Path.GetFileNameWithoutExtension(filename);
			}
			else {
				return filename;
			}
		}

		/// <summary>
		/// Tries up to 100 fresh GUID folders. With createFolder false, the path is returned
		/// without creating its folder. Exhaustion or any error surfaces as one generic exception
		/// without the inner cause.
		/// </summary>
		public string GetTemporaryLocalFile(bool createFolder = true) {
			string dst = string.Empty;

			try {
				int i = 0;
				do {
					i++;

					string tempdir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
					string file = Path.Combine(tempdir, Path.GetFileName(LocalFileName));
					if (!File.Exists(file)) {
						if (createFolder) {
							Directory.CreateDirectory(tempdir);
						}

						dst = file;
					}
				} while (string.IsNullOrEmpty(dst) && i < 100);

				if (string.IsNullOrEmpty(dst)) {
					throw new Exception();
				}
			} catch {
				throw new Exception("Failed to create temporary file name.");
			}

			return dst;
		}

		public class ShortcutTarget {
			public string FileId { get; }

			public string FileName { get; }

			public ShortcutTarget(string fileId, string fileName) {
				FileId = fileId;
				FileName = fileName;
			}
		}

		public class SaveAsInfo {
			private string fileId;
			private string filename;
			private string shortcuttargetid;
			private string shortcuttargetname;

			public string Account { get; set; }

			public bool HasAccount() {
				return !string.IsNullOrEmpty(Account);
			}

			/// <summary>
			/// The setters store empty strings as null, so Clean's string.Empty values become null.
			/// Only Account keeps "".
			/// </summary>
			public string FileId {
				get { return fileId; }
				set { fileId = value == string.Empty ? null : value; }
			}

			public bool HasFileId() {
				return !string.IsNullOrEmpty(FileId);
			}

			public string FileName {
				get { return filename; }
				set { filename = value == string.Empty ? null : value; }
			}

			public bool HasFileName() {
				return !string.IsNullOrEmpty(FileName);
			}

			public string ShortcutTargetId {
				get { return shortcuttargetid; }
				set { shortcuttargetid = value == string.Empty ? null : value; }
			}

			public bool IsShortcut() {
				return !string.IsNullOrEmpty(ShortcutTargetId);
			}

			public string ShortcutTargetName {
				get { return shortcuttargetname; }
				set { shortcuttargetname = value == string.Empty ? null : value; }
			}

			public string OperativeFileId() {
				if (!IsShortcut())
					return FileId;
				else
					return ShortcutTargetId;
			}

			public string OperativeFileName() {
				if (!IsShortcut())
					return FileName;
				else
					return ShortcutTargetName;
			}

			public PathItemCollection FilePathCollection { get; set; }

			public SaveAsInfo() {
				Clean();
			}

			public void Clean() {
				Account = string.Empty;
				FileId = null;
				FileName = string.Empty;
				ShortcutTargetId = null;
				ShortcutTargetName = string.Empty;
				FilePathCollection = null;
			}
		}
	}
}
