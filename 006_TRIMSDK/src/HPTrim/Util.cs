/*
 * Converts strings to Base64 DES ciphertext and back, with one 8-byte key field serving as both
 * key and IV. Encrypt writes text through a StreamWriter into a CryptoStream over a MemoryStream,
 * and Decrypt reads the same chain in reverse. Both return null or empty input unchanged and yield
 * null on a CryptographicException.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

   

namespace HPTrim
{
   public static class Util
   {
   	#region Private encryption key

   	/// <summary>
   	/// Encrypt and Decrypt both read this field, so changing it leaves strings encrypted earlier
   	/// unreadable.
   	/// </summary>
   	private static readonly byte[] fKey = Encoding.ASCII.GetBytes( "PLACEHLD" );

   	#endregion

   	/// <summary>
   	/// Encrypts a supplied string. Reverse with Decrypt().
   	/// </summary>
   	public static string Encrypt( string originalString )
   	{
   		string strResult = null;

   		if( String.IsNullOrEmpty( originalString ) )
   		{
   			strResult = originalString;
   		}
   		else
   		{
   			try
   			{
   				DESCryptoServiceProvider clDES = new DESCryptoServiceProvider();
   				MemoryStream clWriteStream = new MemoryStream();

   				CryptoStream crypStream = new CryptoStream( clWriteStream, clDES.CreateEncryptor( fKey, fKey ), CryptoStreamMode.Write );

   				using( StreamWriter writer = new StreamWriter( crypStream ) )
   				{
   					writer.Write( originalString );
   					writer.Flush();
   					// Writes the padded final block, so 5 characters of ASCII text become 8 bytes,
   					// which is 12 Base64 characters.
   					crypStream.FlushFinalBlock();
   					writer.Flush();

   					// This is read inside the using because disposing the writer closes the
   					// MemoryStream; Length bounds it because GetBuffer may be longer than the
   					// written data.
   					strResult = Convert.ToBase64String( clWriteStream.GetBuffer(), 0, (int)clWriteStream.Length );
   				}
   			}
   			catch( CryptographicException )
   			{
				// Fail silent.
   			}
		}

		return strResult;
		}

		/// <summary>
		/// Decrypts a supplied string. Reverse with Encrypt().
		/// </summary>
		public static string Decrypt( string cryptedString )
		{
   		string strResult = null;

   		if( String.IsNullOrEmpty( cryptedString ) )
   		{
   			strResult = cryptedString;
   		}
   		else
   		{
   			try
   			{
   				DESCryptoServiceProvider clDES = new DESCryptoServiceProvider();

   				using( StreamReader reader =
   					new StreamReader( new CryptoStream( new MemoryStream( Convert.FromBase64String( cryptedString ) ), clDES.CreateDecryptor( fKey, fKey ), CryptoStreamMode.Read ) ) )
   				{
   					strResult = reader.ReadToEnd();
   				}
   			}
   			catch( CryptographicException )
   			{
   				// Fail silent.
   			}
   		}

   		return strResult;
		}
   }
}
