namespace GoogleDrive.Core
{
    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using System.Net;
    using Newtonsoft.Json;

    /// <summary>
    /// Class to use Google API(REST). There's no .Net library to get display name and account. So, I use REST API.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "The google API supports many objects and results, this is the expected behaviour")]
    internal static class GoogleRestApiWrapper
    {
         /// <summary>
        /// To obtain account information from Access Token.
        /// </summary>
        /// <param name="access_token">Access Token.</param>
        /// <returns>If you can get the account information, return the account information. If you can not get an empty dictionary. </returns>
        public static async Task<Dictionary<string, string>> UserInfo(string access_token)
        {
            // Returns an empty dictionary on any failure. A non-success HTTP status makes
            // GetResponseAsync throw, and the catch below swallows that, so the text stays empty.
            string url = Properties.Settings.Default.GoogleUserInfoUrl;

            string userinfoResponseText = string.Empty;
            var userinfoDictionary = new Dictionary<string, string>();

            try
            {
                // request
                HttpWebRequest userinfoRequest = WebRequest.Create(url) as HttpWebRequest;
                userinfoRequest.Method = "GET";
                // The header carries the access token in the standard OAuth 2.0 Bearer form.
                userinfoRequest.Headers.Add(string.Format("Authorization: Bearer {0}", access_token));
                userinfoRequest.ContentType = "application/x-www-form-urlencoded";
                userinfoRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

                // get response
                WebResponse userinfoResponse = await userinfoRequest.GetResponseAsync();
                using (StreamReader userinfoResponseReader = new StreamReader(userinfoResponse.GetResponseStream()))
                {
                    userinfoResponseText = await userinfoResponseReader.ReadToEndAsync();
                }
            }
            catch (Exception)
            {
                // I did not know the case that this request is failed intentionally
            }

            // データが取れた場合は辞書化する
            if (userinfoResponseText != "")
            {
                // The JSON is read as string-to-string pairs, so each field value comes back as
                // text.
                userinfoDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(userinfoResponseText);
            }

            return userinfoDictionary;
        }


        /// <summary>
        /// Exchange "Authorization code" to "tokens"
        /// </summary>
        /// <returns>If you can get the account information, return the account information. If you can not get an empty dictionary. </returns>
        public static async Task<Dictionary<string, string>> ExchangeAuthCodeToToken(string authCode, string code_verifier, string redirectURI)
        {
            var result = new Dictionary<string, string>();

            try
            {
                string url = Properties.Settings.Default.GoogleTokenUrl;

                //see the steps at https://developers.google.com/identity/protocols/OAuth2InstalledApp#exchange-authorization-code
                StringBuilder tokenParam = new StringBuilder();
                tokenParam.Append("code=" + authCode + "&");
                tokenParam.Append("redirect_uri=" + Uri.EscapeDataString(redirectURI) + "&");     //Refer "Sending the authorization URL to Google" page
                tokenParam.Append("client_id=" + GoogleClient.ClientId + "&");
                // code_verifier is sent only when the caller supplies one. An empty verifier
                // leaves the parameter out of the request.
                if (!string.IsNullOrEmpty(code_verifier))
                {
                    tokenParam.Append("code_verifier=" + code_verifier + "&");
                }
                tokenParam.Append("client_secret=" + GoogleClient.ClientTest + "&");
                tokenParam.Append("grant_type=authorization_code");

                // request
                HttpWebRequest tokenRequest = WebRequest.Create(url) as HttpWebRequest;
                tokenRequest.Method = "POST";
                tokenRequest.ContentType = "application/x-www-form-urlencoded";
                tokenRequest.Accept = "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                // The body is encoded as ASCII. ContentLength must be set before GetRequestStream
                // is called.
                byte[] requestBytes = System.Text.Encoding.ASCII.GetBytes(tokenParam.ToString());
                tokenRequest.ContentLength = requestBytes.Length;
                Stream requestStream = tokenRequest.GetRequestStream();
                await requestStream.WriteAsync(requestBytes, 0, requestBytes.Length);
                requestStream.Close();

                // get response
                try
                {
                    WebResponse tokenResponse = await tokenRequest.GetResponseAsync();
                    using (StreamReader reader = new StreamReader(tokenResponse.GetResponseStream()))
                    {
                        var tokenResponseDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(await reader.ReadToEndAsync());
                        // Keys are copied one at a time. If a field is missing, the indexer throws
                        // KeyNotFoundException, the outer catch absorbs it, and the caller gets
                        // only the keys already added. For example, without refresh_token the
                        // result holds AccessToken, TokenType and ExpiresInSeconds.
                        result.Add("AccessToken", tokenResponseDic["access_token"]);
                        result.Add("TokenType", tokenResponseDic["token_type"]);
                        result.Add("ExpiresInSeconds", tokenResponseDic["expires_in"]);
                        result.Add("RefreshToken", tokenResponseDic["refresh_token"]);
                        result.Add("Scope", tokenResponseDic["scope"]);
                        result.Add("IdToken", tokenResponseDic["id_token"]);
                    }
                }
                catch (WebException exp)
                {
                    // On an HTTP error the response body is read but not returned. The caller
                    // still receives an empty dictionary.
                    if (exp.Status == WebExceptionStatus.ProtocolError)
                    {
                        // Log the exception and break
                        var response = exp.Response as HttpWebResponse;
                        if (response != null)
                        {
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                var error = await reader.ReadToEndAsync();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // I did not know the case that this request is failed intentionally
            }

            // Callers must check for the keys they need, because every failure path returns a
            // dictionary that is empty or only partly filled.
            return result;
        }
    }
}
