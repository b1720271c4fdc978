using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;
using System;

namespace SignDocRest8.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// addReminderToSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>RestID</returns>
        RestID AddReminderToSigningPackageUsingPOST2 (string packageid, RestReminderInput body = null);

        /// <summary>
        /// addReminderToSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> AddReminderToSigningPackageUsingPOST2WithHttpInfo (string packageid, RestReminderInput body = null);
        /// <summary>
        /// deleteReminderFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <returns></returns>
        void DeleteReminderFromSigningPackageUsingDELETE2 (string packageid, string reminderid);

        /// <summary>
        /// deleteReminderFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteReminderFromSigningPackageUsingDELETE2WithHttpInfo (string packageid, string reminderid);
        /// <summary>
        /// updateReminderInSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns></returns>
        void UpdateReminderInSigningPackageUsingPUT2 (string packageid, string reminderid, RestReminderInput body = null);

        /// <summary>
        /// updateReminderInSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> UpdateReminderInSigningPackageUsingPUT2WithHttpInfo (string packageid, string reminderid, RestReminderInput body = null);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// addReminderToSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> AddReminderToSigningPackageUsingPOST2Async (string packageid, RestReminderInput body = null);

        /// <summary>
        /// addReminderToSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> AddReminderToSigningPackageUsingPOST2AsyncWithHttpInfo (string packageid, RestReminderInput body = null);
        /// <summary>
        /// deleteReminderFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteReminderFromSigningPackageUsingDELETE2Async (string packageid, string reminderid);

        /// <summary>
        /// deleteReminderFromSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteReminderFromSigningPackageUsingDELETE2AsyncWithHttpInfo (string packageid, string reminderid);
        /// <summary>
        /// updateReminderInSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task UpdateReminderInSigningPackageUsingPUT2Async (string packageid, string reminderid, RestReminderInput body = null);

        /// <summary>
        /// updateReminderInSigningPackage
        /// </summary>
        /// <param name="packageid">Package ID</param>
        /// <param name="reminderid">Reminder ID</param>
        /// <param name="body">reminder (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> UpdateReminderInSigningPackageUsingPUT2AsyncWithHttpInfo (string packageid, string reminderid, RestReminderInput body = null);
        #endregion Asynchronous Operations
    }
}
