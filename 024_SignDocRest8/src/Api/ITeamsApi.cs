using RestSharp;
using SignDocRest8.Client;
using SignDocRest8.Model;
using System;

namespace SignDocRest8.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITeamsApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// addTeamToAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <returns>RestID</returns>
        RestID AddTeamToAccountUsingPOST2 (RestTeamInput body);

        /// <summary>
        /// addTeamToAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> AddTeamToAccountUsingPOST2WithHttpInfo (RestTeamInput body);
        /// <summary>
        /// addUserToTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="asTeamManager">Team Manager Option (optional, default to false)</param>
        /// <returns></returns>
        void AddUserToTeamUsingPOST2 (string teamid, string userid, bool? asTeamManager = null);

        /// <summary>
        /// addUserToTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="asTeamManager">Team Manager Option (optional, default to false)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> AddUserToTeamUsingPOST2WithHttpInfo (string teamid, string userid, bool? asTeamManager = null);
        /// <summary>
        /// deleteTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns></returns>
        void DeleteTeamFromAccountUsingDELETE2 (string teamid);

        /// <summary>
        /// deleteTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DeleteTeamFromAccountUsingDELETE2WithHttpInfo (string teamid);
        /// <summary>
        /// getTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>RestTeamOutput</returns>
        RestTeamOutput GetTeamFromAccountUsingGET2 (string teamid);

        /// <summary>
        /// getTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>ApiResponse of RestTeamOutput</returns>
        ApiResponse<RestTeamOutput> GetTeamFromAccountUsingGET2WithHttpInfo (string teamid);
        /// <summary>
        /// removeUserFromTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="manager">Team Manager Option (optional, default to false)</param>
        /// <returns></returns>
        void RemoveUserFromTeamUsingDELETE2 (string teamid, string userid, bool? manager = null);

        /// <summary>
        /// removeUserFromTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="manager">Team Manager Option (optional, default to false)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> RemoveUserFromTeamUsingDELETE2WithHttpInfo (string teamid, string userid, bool? manager = null);
        /// <summary>
        /// updateTeamInAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <param name="teamid">Team ID</param>
        /// <returns>RestID</returns>
        RestID UpdateTeamInAccountUsingPUT2 (RestTeamInput body, string teamid);

        /// <summary>
        /// updateTeamInAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <param name="teamid">Team ID</param>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse<RestID> UpdateTeamInAccountUsingPUT2WithHttpInfo (RestTeamInput body, string teamid);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// addTeamToAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> AddTeamToAccountUsingPOST2Async (RestTeamInput body);

        /// <summary>
        /// addTeamToAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> AddTeamToAccountUsingPOST2AsyncWithHttpInfo (RestTeamInput body);
        /// <summary>
        /// addUserToTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="asTeamManager">Team Manager Option (optional, default to false)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AddUserToTeamUsingPOST2Async (string teamid, string userid, bool? asTeamManager = null);

        /// <summary>
        /// addUserToTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="asTeamManager">Team Manager Option (optional, default to false)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> AddUserToTeamUsingPOST2AsyncWithHttpInfo (string teamid, string userid, bool? asTeamManager = null);
        /// <summary>
        /// deleteTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteTeamFromAccountUsingDELETE2Async (string teamid);

        /// <summary>
        /// deleteTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteTeamFromAccountUsingDELETE2AsyncWithHttpInfo (string teamid);
        /// <summary>
        /// getTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of RestTeamOutput</returns>
        System.Threading.Tasks.Task<RestTeamOutput> GetTeamFromAccountUsingGET2Async (string teamid);

        /// <summary>
        /// getTeamFromAccount
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of ApiResponse (RestTeamOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestTeamOutput>> GetTeamFromAccountUsingGET2AsyncWithHttpInfo (string teamid);
        /// <summary>
        /// removeUserFromTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="manager">Team Manager Option (optional, default to false)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task RemoveUserFromTeamUsingDELETE2Async (string teamid, string userid, bool? manager = null);

        /// <summary>
        /// removeUserFromTeam
        /// </summary>
        /// <param name="teamid">Team ID</param>
        /// <param name="userid">User ID</param>
        /// <param name="manager">Team Manager Option (optional, default to false)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> RemoveUserFromTeamUsingDELETE2AsyncWithHttpInfo (string teamid, string userid, bool? manager = null);
        /// <summary>
        /// updateTeamInAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> UpdateTeamInAccountUsingPUT2Async (RestTeamInput body, string teamid);

        /// <summary>
        /// updateTeamInAccount
        /// </summary>
        /// <param name="body">Team</param>
        /// <param name="teamid">Team ID</param>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> UpdateTeamInAccountUsingPUT2AsyncWithHttpInfo (RestTeamInput body, string teamid);
        #endregion Asynchronous Operations
    }
}
