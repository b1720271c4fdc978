using System;

namespace tordeVan
{
    /// <summary>
    /// The profile of a local file that weldaVo Work downloaded, as PRF_handler reads it from the
    /// file's profile stream or its .prf sidecar: the server it came from, the document and its
    /// version.
    /// </summary>
    public class prf_content
    {
        public Uri url_;
        public string userID_ = string.Empty;
        public string docID_ = string.Empty;
        public string libraryID_ = string.Empty;
        public int version_;
        public DateTime editdate_ = DateTime.MinValue;
        public string name_ = string.Empty;
        public bool is_pdf_;
    }
}
