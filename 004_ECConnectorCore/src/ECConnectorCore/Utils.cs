using System;
using System.IO;
using System.Windows.Forms;


namespace ECConnectorCore
{
    public static class Utils
    {
		#region helpers
	    /// <summary>
	    /// forcedExtension must include its dot. The comparison is case-sensitive, and an existing
	    /// extension is kept, not replaced. Examples with ".pdf": "report." becomes "report.pdf",
	    /// "report.txt" becomes "report.txt.pdf", and "a.PDF" becomes "a.PDF.pdf". Null or empty
	    /// input gives "".
	    /// </summary>
	    public static string ForceExtension(this string fileName, string forcedExtension)
		{
			if (String.IsNullOrEmpty(fileName))
				return "";

			string ext = Path.HasExtension(fileName) ? Path.GetExtension(fileName) : "";
			if (ext != forcedExtension)
			{
				// remove trailing dots
				return fileName.TrimEnd(new char[] { '.' }) + forcedExtension;   // append new extension
			}
			else
				return fileName;
		}

		/// <summary>
		/// returns path to currently loaded Assembly
		/// </summary>
		/// <returns></returns>
		public static string GetInstallPath()
		{
			// Goes three folders above the assembly's folder. Example: X\a\b\c\Lib.dll gives X.
			return Path.GetFullPath(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\..\..\..");
		}
		#endregion

		#region filter generation
		// assignment file types to names
		public static string SaveFilterByExtension(string extension)
		{
			// withou leading dot and in lower case
			string ext = extension.TrimStart(new char[] { '.' }).ToLower();
			string s = ext.ToUpper();	// name is uppercase extension by default

			switch (ext)
			{
				case "docx":
				case "doc": s = Properties.Resources.WordDocument; break;
				case "xlsx":
				case "xls": s = Properties.Resources.ExcelDocument; break;
				case "pptx":
				case "ppt": s = Properties.Resources.PowerpointDocument; break;
				case "rtf": s = Properties.Resources.RtfDocument; break;
				case "wpd": s = Properties.Resources.WordperfectDocument; break;
				case "pdf": s = Properties.Resources.PdfDocument; break;
				case "xps": s = Properties.Resources.XpsDocument; break;
				case "html":
				case "htm": s = Properties.Resources.HtmlDocument; break;
				case "mp3": s = Properties.Resources.Mp3Document; break;
				case "wav": s = Properties.Resources.WaveDocument; break;
				case "*": s = Properties.Resources.AllFiles; break;
				default: s += Properties.Resources.Document; break;
			}
			// Result is "name (*.ext)||.ext". Example: ".PDF" gives the PdfDocument text + "
			// (*.pdf)||.pdf". An unlisted "abc" gives "ABC" followed by the Document text.
			s += " (*." + ext + ")" + "||" + "." + ext;
			return s;
		}

		public static string[] OpenFilterAllFiles()
		{
			return new string[]
			{
				Properties.Resources.AllFiles + "(*.*)"
			};
		}
		#endregion

	}

	/// <summary>
	/// Wrapes WinForm handle into a Window object for dialog parenting
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		public WindowWrapper(IntPtr ip)
		{
			Handle = ip;
		}

		// implements IWin32Window
		public IntPtr Handle { get; private set; }
	}
}
