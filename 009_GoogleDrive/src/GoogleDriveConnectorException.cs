/*
 * Carries a Types flags value with the error, and its message always starts with the type, for
 * example "GoogleDriveCoreException type: KeepSilent. text". Callers can test the KeepSilent flag
 * to decide whether to report the error.
 */
using System;

namespace GoogleDrive
{
	public sealed class GoogleDriveConnectorException : Exception {
		[Flags]
		public enum Types {
			None = 0,
			KeepSilent = 1
		}

		public Types Type { get; set; }

		public GoogleDriveConnectorException() {
		}

		public GoogleDriveConnectorException(Types type) : base(GetMessage(type, "")) {
			Type = type;
		}

		public GoogleDriveConnectorException(Types type, string message) : base(GetMessage(type, message)) {
			Type = type;
		}

		public GoogleDriveConnectorException(Types type, string message, Exception innerException) : base(GetMessage(type, message), innerException) {
			Type = type;
		}

		private static string GetMessage(Types type, string message) {
			string msg = "GoogleDriveCoreException type: " + type + ".";
			if (message != "") {
				return msg + " " + message;
			}

			return msg;
		}
	}
}
