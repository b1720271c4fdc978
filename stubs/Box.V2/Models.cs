// Stand-in for the Box SDK (Box.V2): the models and request types that the Box connector reads.
using System;
using System.Collections.Generic;
using System.Net;

namespace Box.V2.Models
{
    public class BoxEntity
    {
        public string Id { get; set; }
        public string Type { get; set; }
    }

    public class BoxUser : BoxEntity
    {
        public string Name { get; set; }
        public string Login { get; set; }
        public BoxEnterprise Enterprise { get; set; }
    }

    public class BoxEnterprise : BoxEntity
    {
        public string Name { get; set; }
    }

    public class BoxItem : BoxEntity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ItemStatus { get; set; }
        public BoxFolder Parent { get; set; }
        public long? Size { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public BoxUser ModifiedBy { get; set; }
        public BoxUser OwnedBy { get; set; }
        public BoxCollection<BoxFolder> PathCollection { get; set; }
    }

    public class BoxFolder : BoxItem
    {
        public BoxFolderPermission Permissions { get; set; }
    }

    public class BoxFile : BoxItem
    {
        public BoxFileVersion FileVersion { get; set; }
        public BoxFileLock Lock { get; set; }
        public string UploaderDisplayName { get; set; }
        public DateTime? ContentCreatedAt { get; set; }
        public DateTime? ContentModifiedAt { get; set; }
        public string VersionNumber { get; set; }
        public BoxFilePermission Permissions { get; set; }
    }

    public class BoxFileVersion : BoxEntity
    {
    }

    public class BoxFileLock : BoxEntity
    {
        public BoxUser CreatedBy { get; set; }
        public bool IsDownloadPrevented { get; set; }
    }

    public class BoxFolderPermission
    {
        public bool CanUpload { get; set; }
    }

    public class BoxFilePermission
    {
        public bool CanDownload { get; set; }
        public bool CanUpload { get; set; }
    }

    public class BoxCollection<T>
    {
        public List<T> Entries { get; set; }
        public int TotalCount { get; set; }
    }

    public class BoxCollectionMarkerBasedV2<T>
    {
        public List<T> Entries { get; set; }
    }

    public class BoxCollaboration : BoxEntity
    {
        public string Status { get; set; }
        public string Role { get; set; }
        public BoxUser AccessibleBy { get; set; }
    }

    public class BoxPreflightCheck
    {
        public bool Success { get; set; }
    }

    public class BoxProgress
    {
        public int progress;
    }

    public class BoxRequestEntity
    {
        public string Id { get; set; }
    }

    public class BoxPreflightCheckRequest
    {
        public string Name { get; set; }
        public BoxRequestEntity Parent { get; set; }
        public long Size { get; set; }
    }

    public class BoxFileRequest
    {
        public string Name { get; set; }
        public BoxRequestEntity Parent { get; set; }
    }

    public class BoxFileLockRequest
    {
        public BoxFileLock Lock { get; set; }
    }
}

namespace Box.V2.Exceptions
{
    public class BoxException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public BoxException(string message, HttpStatusCode statusCode) : base(message)
        {
            StatusCode = statusCode;
        }
    }

    public class BoxPreflightCheckConflictException<T> : BoxException
    {
        public T ConflictingItem { get; private set; }

        public BoxPreflightCheckConflictException(string message, T conflictingItem) : base(message, HttpStatusCode.Conflict)
        {
            ConflictingItem = conflictingItem;
        }
    }
}

namespace Box.V2.Config
{
    public class BoxConfig
    {
        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }
        public Uri RedirectUri { get; private set; }

        public BoxConfig(string clientId, string clientSecret, Uri redirectUri)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUri = redirectUri;
        }

        /// <summary>
        /// The sign-in page; its state is the code that the page hands back on the redirect.
        /// </summary>
        public Uri AuthCodeUri
        {
            get
            {
                // Unlike the Box SDK, whose authorize address carries only response_type,
                // client_id and redirect_uri, this stub also appends a state parameter from
                // BoxStore.IssueState on every read, so two reads can give two different
                // addresses.
                return new Uri("https://account.box.com/api/oauth2/authorize?response_type=code&client_id=" + Uri.EscapeDataString(ClientId ?? "")
                    + "&redirect_uri=" + Uri.EscapeDataString(RedirectUri.ToString()) + "&state=" + Utility.BoxStore.IssueState());
            }
        }
    }
}
