using System;

namespace GoogleDrive.Core
{
	/// <summary>
	/// Exception raised by the Google API wrapper; Type tells which step failed, and the message
	/// always starts with the type name.
	/// </summary>
	public sealed class GoogleDriveCoreException : Exception {
		public enum Types {
			Authentication,
			NoGrantedAccess,
			NoService,
			Download,
			Upload,
			NotSupportedFileType,
			Copy,
			MetaData
		}

		public Types Type { get; set; }

		public GoogleDriveCoreException() {
		}

		public GoogleDriveCoreException(Types type) : base(GetMessage(type, "")) {
			Type = type;
		}

		public GoogleDriveCoreException(Types type, string message) : base(GetMessage(type, message)) {
			Type = type;
		}

		public GoogleDriveCoreException(Types type, string message, Exception innerException) : base(GetMessage(type, message), innerException) {
			Type = type;
		}

		private static string GetMessage(Types type, string message) {
			string msg = "GoogleDriveCoreException type: " + type + ".";
			if (!string.IsNullOrEmpty(message)) {
				return msg + " " + message;
			}

			return msg;
		}
	}
}
