using DmsNetCommon.Security;
using Google.Apis.Auth.OAuth2.Responses;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace GoogleDrive.Serializer
{
    class TokenSerializer
    {
        /// <summary>
        /// Path of the XML file with serialized token.
        /// </summary>
        public string XmlFile { get; private set; }

        public TokenSerializer(string dataStoreFolder, string tokenfile)
        {
            // A blank name falls back to the text of a default Guid, so every caller without a
            // name shares one file.
            if (string.IsNullOrWhiteSpace(tokenfile))
            {
                Guid empty = new Guid();
                tokenfile = empty.ToString();
            }

            // A rooted dataStoreFolder makes Path.Combine ignore the ApplicationData part.
            string dataStorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), dataStoreFolder);

            // If the data store (folder with XML files) doesn't exist, create it.
            if (!Directory.Exists(dataStorePath))
            {
                Directory.CreateDirectory(dataStorePath);
            }

            XmlFile = Path.Combine(dataStorePath, tokenfile);
        }

        /// <summary>
        /// Serialize a token refresh response to an XML file.
        /// </summary>
        /// <param name="tokenResponse">Token refresh response.</param>
        public void Serialize(TokenResponse tokenResponse)
        {
            XmlSerializer serializer = new XmlSerializer(tokenResponse.GetType());
            // Serialized to memory first so the file only ever receives the protected text, never
            // plain XML.
            MemoryStream memoryStream = new MemoryStream();
            serializer.Serialize(memoryStream, tokenResponse);

            memoryStream.Position = 0;
            string content = new System.IO.StreamReader(memoryStream).ReadToEnd();
            content = DataProtection.Protect(content);

            // Replaces any token previously stored in this file.
            File.WriteAllText(this.XmlFile, content);
        }

        /// <summary>
        /// Get a serialized token from the XML file.
        /// </summary>
        /// <returns>Token refresh response.</returns>
        public TokenResponse Deserialize()
        {
            var tokenResponse = new TokenResponse();
            XmlSerializer serializer = new XmlSerializer(tokenResponse.GetType());

            // Throws FileNotFoundException when no token has been saved yet under this name.
            string file = File.ReadAllText(this.XmlFile);
            file = DataProtection.Unprotect(file);

            MemoryStream memoryStream = new MemoryStream();
            StreamWriter writer = new StreamWriter(memoryStream);
            writer.Write(file);
            // Flush before rewinding, or the text stays in the writer's buffer and the XML reader
            // sees an empty stream.
            writer.Flush();

            memoryStream.Position = 0;

            // DTD processing is prohibited so the decrypted text cannot declare entities or pull
            // in an external DTD while it is parsed.
            XmlTextReader reader = new XmlTextReader(memoryStream)
            {
                DtdProcessing = DtdProcessing.Prohibit
            };

            return (TokenResponse)serializer.Deserialize(reader);
        }
    }
}
