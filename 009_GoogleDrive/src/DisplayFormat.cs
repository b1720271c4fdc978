/*
 * Turns raw values into display text: byte counts into decimal units with thousands grouping, MIME
 * types into short labels, string lists into HTML lines or separator-joined text, and Drive users
 * and content restrictions into comma-separated names. Size keeps one byte count and derives each
 * larger unit from the rounded value of the next smaller one. The list formatters catch any
 * exception and return what was built so far, so a null list gives the empty string.
 */
using Google.Apis.Drive.v3.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace GoogleDrive
{
	public class DisplayFormat
	{
		public class Size {
			private const ulong multiplier = 1000;
			private const string separator = ",";

			private ulong SizeInBytes { get; set; }

			/// <summary>
			/// Each unit divides the next smaller unit's already rounded value by 1000 using
			/// Math.Round's default round-half-to-even. Rounding therefore compounds: 2,500 bytes
			/// gives round(2.5) = 2 KB, and 1,499,500 bytes gives 1,500 KB and then round(1.5) = 2
			/// MB.
			/// </summary>
			private ulong SizeInTBytes {
				get { return Convert.ToUInt64(Math.Round(((double)SizeInGBytes / multiplier), 0)); }
			}

			private ulong SizeInKBytes {
				get { return Convert.ToUInt64(Math.Round(((double)SizeInBytes / multiplier), 0)); }
			}

			private ulong SizeInMBytes {
				get { return Convert.ToUInt64(Math.Round(((double)SizeInKBytes / multiplier), 0)); }
			}

			private ulong SizeInGBytes {
				get { return Convert.ToUInt64(Math.Round(((double)SizeInMBytes / multiplier), 0)); }
			}

			public Size(ulong sizeInBytes) {
				SizeInBytes = sizeInBytes;
			}

			public string FormatInBytes {
				get { return FormatIn(Convert.ToString(SizeInBytes), "bytes"); }
			}

			public string FormatInKiloBytes {
				get { return FormatIn(Convert.ToString(SizeInKBytes), "KB"); }
			}

			public string FormatInMegaBytes {
				get { return FormatIn(Convert.ToString(SizeInMBytes), "MB"); }
			}

			public string FormatInGigaBytes {
				get { return FormatIn(Convert.ToString(SizeInGBytes), "GB"); }
			}

			public string FormatInTerraBytes {
				get { return FormatIn(Convert.ToString(SizeInTBytes), "TB"); }
			}

			/// <summary>
			/// Picks the smallest unit whose rounded value lies in 1..999, and TB takes any nonzero
			/// value. Below 500 bytes every unit rounds to 0, so it falls back to bytes. Example:
			/// 999,600 bytes gives 1,000 KB, which fails the KB test, and then 1 MB.
			/// </summary>
			public string AutoFormat {
				get {
					if (SizeInKBytes > 0 && SizeInKBytes < multiplier) return FormatInKiloBytes;
					else if (SizeInMBytes > 0 && SizeInMBytes < multiplier) return FormatInMegaBytes;
					else if (SizeInGBytes > 0 && SizeInGBytes < multiplier) return FormatInGigaBytes;
					else if (SizeInTBytes > 0) return FormatInTerraBytes;
					else return FormatInBytes;

				}
			}

			/// <summary>
			/// The two strings match only when AutoFormat fell back to bytes; otherwise both are
			/// shown, as in "2 KB (1,500 bytes)".
			/// </summary>
			public string ComplexFormat {
				get {
					if (FormatInBytes == AutoFormat)
						return FormatInBytes;
					else
						return AutoFormat + " (" + FormatInBytes + ")";
				}
			}

			private string FormatIn(string size, string metric) {
				StringBuilder sb = new StringBuilder(Format(size));
				sb.Append(" " + metric);
				return sb.ToString();
			}

			/// <summary>
			/// Walks the digits from the right, prepending each one and adding the separator after
			/// every third. The i &gt; 0 check prevents a leading comma, so "123456" becomes
			/// "123,456".
			/// </summary>
			private string Format(string unformatedSize) {
				StringBuilder sb = new StringBuilder();
				int x = 0;
				for (int i = unformatedSize.Length - 1; i >= 0; i--) {
					sb.Insert(0, unformatedSize[i]);
					x++;
					if ((x % 3) == 0 && i > 0) sb.Insert(0, separator);
				}
				return sb.ToString();
			}
		}

		[ExcludeFromCodeCoverage]
		public class MimeType
		{
			private string _mimetype { get; set; }

			/// <summary>
			/// Prefix checks run in order and the first hit wins. Application subtypes are tested
			/// only inside the application/ branch, and any other type ends as "Unknown File".
			/// </summary>
			public string DisplayText
			{
				get
				{
					if (_mimetype.StartsWith("image/")) {
						return "Image File";
					}

					if (_mimetype.StartsWith("video/")) {
						return "Video File";
					}

					if (_mimetype.StartsWith("audio/")) {
						return "Audio File";
					}

					if (_mimetype.StartsWith("text/")) {
						return "Text File";
					}

					if (_mimetype.StartsWith("application/")) {
						if (_mimetype.StartsWith("application/vnd.ms-excel")) {
							return "Excel File";
						}

						if (_mimetype.StartsWith("application/vnd.ms-word")) {
							return "Word File";
						}

						if (_mimetype.StartsWith("application/vnd.ms-powerpoint")) {
							return "PowerPoint File";
						}

						if (_mimetype.StartsWith("application/pdf")) {
							return "PDF File";
						}

						if (_mimetype.StartsWith("application/ppdf")) {
							return "PDF File";
						}

						if (_mimetype.StartsWith("application/rtf")) {
							return "RTF File";
						}

						if (_mimetype.StartsWith("application/json")) {
							return "JSON File";
						}

						if (_mimetype.StartsWith("application/xml")) {
							return "XML File";
						}

						if (_mimetype.StartsWith("application/vnd.google-apps.shortcut")) {
							return "Shortcut";
						}

						if (_mimetype.StartsWith("application/vnd.google-apps.folder")) {
							return "Folder";
						}
					}

					return "Unknown File";
				}
			}

			public MimeType(string mimetype) {
				_mimetype = mimetype;
			}
		}

		public class HtmlLists
		{
			public const string HtmlFolderChar = "&#x1F4C1;";
			public const string HtmlBulletChar = "&#8226;";
			public const string HtmlNewLine = "<br/>";
			public const string HtmlSpace = "&nbsp;";

			public static string FormatLocations(List<string> list) {
				return FormatList(list, HtmlFolderChar);
			}

			public static string FormatSimpleList(List<string> list) {
				return FormatList(list, HtmlBulletChar);
			}

			/// <summary>
			/// Items are joined with &lt;br/&gt;. When a bullet is given, each item is preceded by
			/// the bullet and a non-breaking space.
			/// </summary>
			public static string FormatList(List<string> list, string bullet = "") {
				StringBuilder sb = new StringBuilder();

				if (!string.IsNullOrEmpty(bullet))
					bullet += HtmlSpace;

				try {
					foreach (string item in list) {
						if (sb.Length > 0)
							sb.Append(HtmlNewLine);

						sb.Append(bullet);
						sb.Append(item);
					}
				} catch { }

				return sb.ToString();
			}
		}

		public class GoogleFileInfo 
		{
			public const string ListSeparator = ", ";

			/// <summary>
			/// Skips users whose DisplayName is null. A null list or any failure returns the empty
			/// string.
			/// </summary>
			public static string Users(IList<User> users) {
				string s = string.Empty;

				try {
					if (users != null) {
						StringBuilder sb = new StringBuilder();
						foreach (User user in users) {
							if (user.DisplayName != null) {
								if (sb.Length > 0) sb.Append(ListSeparator);
								sb.Append(user.DisplayName);
							}
						}

						s = sb.ToString();
					}
				} catch { }

				return s;
			}

			/// <summary>
			/// Restrictions without a named restricting user are skipped. A reason, when present,
			/// is appended in parentheses after the localized reason label.
			/// </summary>
			public static string ContentRestrictions(IList<ContentRestriction> contentRestrictions) {
				string s = string.Empty;

				try {
					StringBuilder sb = new StringBuilder();
					foreach (ContentRestriction cr in contentRestrictions) {
						if (cr.RestrictingUser != null && cr.RestrictingUser.DisplayName != null) {
							if (sb.Length > 0) sb.Append(ListSeparator);
							sb.Append(cr.RestrictingUser.DisplayName ?? "");

							if (!string.IsNullOrEmpty(cr.Reason)) {
								sb.Append(" (" + GoogleDrive.Properties.Resources.Notification_NoRight_FieldReason + " " + cr.Reason + ")");
							}
						}
					}

					s = sb.ToString();
				} catch { }

				return s;
			}
		}

		public class PropertyLists
		{
			private const string DefaultSeparator = ", ";

			/// <summary>
			/// The separator passed in is replaced by the default whenever it is null or empty. No
			/// separator follows the last item.
			/// </summary>
			public static string FormatList(List<string> list, string separator, bool bAddNewLine) {
				StringBuilder sb = new StringBuilder();

				if (string.IsNullOrEmpty(separator)) {
					separator = DefaultSeparator;
				}

				try {
					// i counts items from 1, so the separator, and the newline after it, go only
					// between items: ["a","b"] with ", " and true gives "a, \nb".
					int i = 1;
					foreach (string item in list) {
						sb.Append(item);
						if (i < list.Count) {
							sb.Append(separator);

							if (bAddNewLine) {
								sb.Append("\n");
							}
						}

						i++;
					}
				} catch { }

				return sb.ToString();
			}
		}
	}
}
