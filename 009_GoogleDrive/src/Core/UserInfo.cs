using System;

using Google.Apis.Drive.v3;

namespace GoogleDrive.Core
{
    /// <summary>
    /// UserInfo class
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Owner Name
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// EMail
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// LocalUserID
        /// </summary>
        public string LocalUserId { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserInfo()
        {
            // The ID is generated locally and is new for each instance: a GUID as 32 hex digits
            // with no dashes. It cannot be changed after construction.
            LocalUserId = Guid.NewGuid().ToString().Replace("-", "");
        }
    }
}
