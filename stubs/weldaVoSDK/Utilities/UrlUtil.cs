// Stand-in (weldaVo Work SDK, utilities library): URL and JSON helpers that 011 calls.
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace weldaVo.Utilities
{
    public static class UrlUtil
    {
        /// <summary>scheme://host[:port] of the url; null for an empty or relative url.</summary>
        public static string GetHostUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
            return uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>The url without its scheme; only host[:port] when hostOnly.</summary>
        public static string GetRelativeUrl(string url, bool hostOnly)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
            return hostOnly ? uri.Authority : uri.Authority + uri.PathAndQuery.TrimEnd('/');
        }
    }

    public static class WJsonConvert
    {
        public static string ToJsonString<T>(T value) where T : class
        {
            if (value == null) return null;
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(ms, value);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>Null for empty or unreadable JSON.</summary>
        public static T FromJsonString<T>(string json) where T : class
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    return new DataContractJsonSerializer(typeof(T)).ReadObject(ms) as T;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
