namespace Galtarix.Licensing
{
	/// <summary>
	/// Decodes obfuscated strings.
	/// </summary>
	internal static class StringDecoder
	{
		/// <summary>
		/// Decodes an obfuscated string into its plain-text version
		/// </summary>
		/// <param name="sInput">String in an obfuscated variant</param>
		/// <returns>Plain-text version of the string</returns>
		static internal string Decode(string sInput)
		{
			var oInput = sInput.ToCharArray();
			// Each character is shifted down by 5225; an empty input yields an empty string.
			for (var j = oInput.Length; j > 0; j--) {
				var n = j - 1;
				oInput[n] = (char)(oInput[n] - 5225);
			}

			// Interning returns one shared instance for equal decoded strings.
			return string.Intern(new string(oInput));
		}
	}
}
