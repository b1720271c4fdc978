using System.Threading.Tasks;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Each team operation comes as a plain call, a WithHttpInfo call returning ApiResponse, and
    /// matching Async and AsyncWithHttpInfo forms returning Task. A change to one signature has to
    /// be repeated in the other three. Parameter text lives only on the plain member, and the other
    /// forms point to it by name with see cref.
    /// </summary>
    public interface ITeamsApi : IApiAccessor
    {
        /// <summary>
        /// Adds a new team to account
        /// </summary>        
        /// <param name="body">RestTeamInput</param>
        /// Thrown when fails to make API call
        /// <returns>RestID</returns>
        RestID AddTeamToAccountUsingPOST1(RestTeamInput body);
            

        /// <summary>
        /// Adds a new team to account
        /// <see cref="AddTeamToAccountUsingPOST1"/>
        /// </summary>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse< RestID > AddTeamToAccountUsingPOST1WithHttpInfo(RestTeamInput body);
        /// <summary>
        /// Adds a user to the team
        /// </summary>        
        /// <param name="teamid">team ID</param>
        /// <param name="userid">user ID</param>
        /// <param name="asTeamManager">set user as team manager (optional, default to false)</param>
        /// Thrown when fails to make API call
        void AddUserToTeamUsingPOST1(string teamid, string userid, bool? asTeamManager = null);
            

        /// <summary>
        /// Adds a user to the team
        /// <see cref="AddUserToTeamUsingPOST1"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> AddUserToTeamUsingPOST1WithHttpInfo(string teamid, string userid, bool? asTeamManager = null);
        /// <summary>
        /// Removes a team
        /// </summary>        
        /// <param name="teamid">team ID</param>
        /// Thrown when fails to make API call
        void DeleteTeamFromAccountUsingDELETE1(string teamid);
            

        /// <summary>
        /// Removes a team
        /// <see cref="DeleteTeamFromAccountUsingDELETE1"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> DeleteTeamFromAccountUsingDELETE1WithHttpInfo(string teamid);
        /// <summary>
        /// Retrieve team information
        /// </summary>        
        /// <param name="teamid">team ID</param>
        /// Thrown when fails to make API call
        /// <returns>RestTeamOutput</returns>
        RestTeamOutput GetTeamFromAccountUsingGET1(string teamid);
            

        /// <summary>
        /// Retrieve team information
        /// <see cref="GetTeamFromAccountUsingGET1"/>
        /// </summary>
        /// <returns>ApiResponse of RestTeamOutput</returns>
        ApiResponse< RestTeamOutput > GetTeamFromAccountUsingGET1WithHttpInfo(string teamid);
        /// <summary>
        /// Removes a user from the team
        /// </summary>        
        /// <param name="teamid">team ID</param>
        /// <param name="userid">user ID</param>
        /// <param name="manager">remove user as team manager (optional, default to false)</param>
        /// Thrown when fails to make API call
        void RemoveUserFromTeamUsingDELETE1(string teamid, string userid, bool? manager = null);
            

        /// <summary>
        /// Removes a user from the team
        /// <see cref="RemoveUserFromTeamUsingDELETE1"/>
        /// </summary>
        /// <returns>ApiResponse of object</returns>
        ApiResponse<object> RemoveUserFromTeamUsingDELETE1WithHttpInfo(string teamid, string userid, bool? manager = null);
        /// <summary>
        /// Updates an existing team
        /// </summary>        
        /// <param name="body">RestTeamInput</param>
        /// <param name="teamid">team ID</param>
        /// Thrown when fails to make API call
        /// <returns>RestID</returns>
        RestID UpdateTeamInAccountUsingPUT1(RestTeamInput body, string teamid);
            

        /// <summary>
        /// Updates an existing team
        /// <see cref="UpdateTeamInAccountUsingPUT1"/>
        /// </summary>
        /// <returns>ApiResponse of RestID</returns>
        ApiResponse< RestID > UpdateTeamInAccountUsingPUT1WithHttpInfo(RestTeamInput body, string teamid);
        /// <summary>
        /// Adds a new team to account
        /// <see cref="AddTeamToAccountUsingPOST1"/>
        /// </summary>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> AddTeamToAccountUsingPOST1Async(RestTeamInput body);

        /// <summary>
        /// Adds a new team to account
        /// <see cref="AddTeamToAccountUsingPOST1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> AddTeamToAccountUsingPOST1AsyncWithHttpInfo(RestTeamInput body);
        /// <summary>
        /// Adds a user to the team
        /// <see cref="AddUserToTeamUsingPOST1"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AddUserToTeamUsingPOST1Async(string teamid, string userid, bool? asTeamManager = null);

        /// <summary>
        /// Adds a user to the team
        /// <see cref="AddUserToTeamUsingPOST1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> AddUserToTeamUsingPOST1AsyncWithHttpInfo(string teamid, string userid, bool? asTeamManager = null);
        /// <summary>
        /// Removes a team
        /// <see cref="DeleteTeamFromAccountUsingDELETE1"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteTeamFromAccountUsingDELETE1Async(string teamid);

        /// <summary>
        /// Removes a team
        /// <see cref="DeleteTeamFromAccountUsingDELETE1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> DeleteTeamFromAccountUsingDELETE1AsyncWithHttpInfo(string teamid);
        /// <summary>
        /// Retrieve team information
        /// <see cref="GetTeamFromAccountUsingGET1"/>
        /// </summary>
        /// <returns>Task of RestTeamOutput</returns>
        System.Threading.Tasks.Task<RestTeamOutput> GetTeamFromAccountUsingGET1Async(string teamid);

        /// <summary>
        /// Retrieve team information
        /// <see cref="GetTeamFromAccountUsingGET1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestTeamOutput)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestTeamOutput>> GetTeamFromAccountUsingGET1AsyncWithHttpInfo(string teamid);
        /// <summary>
        /// Removes a user from the team
        /// <see cref="RemoveUserFromTeamUsingDELETE1"/>
        /// </summary>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task RemoveUserFromTeamUsingDELETE1Async(string teamid, string userid, bool? manager = null);

        /// <summary>
        /// Removes a user from the team
        /// <see cref="RemoveUserFromTeamUsingDELETE1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> RemoveUserFromTeamUsingDELETE1AsyncWithHttpInfo(string teamid, string userid, bool? manager = null);
        /// <summary>
        /// Updates an existing team
        /// <see cref="UpdateTeamInAccountUsingPUT1"/>
        /// </summary>
        /// <returns>Task of RestID</returns>
        System.Threading.Tasks.Task<RestID> UpdateTeamInAccountUsingPUT1Async(RestTeamInput body, string teamid);

        /// <summary>
        /// Updates an existing team
        /// <see cref="UpdateTeamInAccountUsingPUT1WithHttpInfo"/>
        /// </summary>
        /// <returns>Task of ApiResponse (RestID)</returns>
        System.Threading.Tasks.Task<ApiResponse<RestID>> UpdateTeamInAccountUsingPUT1AsyncWithHttpInfo(RestTeamInput body, string teamid);
    }
}
