using System;
using System.IO;

namespace HPTrimConnectorCore
{
	public static class Utils
	{
		/// <summary>
		/// forcedExtension must include its dot. An extension other than forcedExtension is kept and
		/// forcedExtension appended: with ".pdf", "report." gives "report.pdf" and "report.txt" gives
		/// "report.txt.pdf". Null or empty input gives "".
		/// </summary>
		public static string ForceExtension(this string fileName, string forcedExtension)
		{
			if (String.IsNullOrEmpty(fileName))
				return "";

			string ext = Path.HasExtension(fileName) ? Path.GetExtension(fileName) : "";
			if (ext != forcedExtension)
				return fileName.TrimEnd(new char[] { '.' }) + forcedExtension;
			else
				return fileName;
		}

		/// <summary>
		/// Returns the install folder: three folders above this assembly's folder.
		/// </summary>
		public static string GetInstallPath()
		{
			return Path.GetFullPath(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\..\..\..");
		}
	}
}
