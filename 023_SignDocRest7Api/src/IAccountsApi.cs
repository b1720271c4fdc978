/*
 * Declares the account contract: creating, reading, updating and deleting accounts, counting and
 * listing them, importing licenses, removing a public key or signing certificate, reading
 * notification type descriptions, and reading or updating personalization and logos. Each of the
 * fourteen operations comes in four forms with identical parameters and defaults: a blocking call,
 * a blocking WithHttpInfo call returning ApiResponse of the same result, and a Task-returning
 * counterpart of each. Operations with no model result return void or a plain Task, and their
 * WithHttpInfo forms use ApiResponse<Object>. The interface itself places no order on calls.
 */
using System;
using System.Collections.Generic;
using SignDocRest7.Client;
using SignDocRest7.Model;

namespace SignDocRest7.Api
{
    /// <summary>
    /// Extends IApiAccessor, so an implementer must supply those members as well as every signature
    /// below.
    /// </summary>
    public interface IAccountsApi : IApiAccessor
    {
        /// <summary>
        /// The body defaults to null, so a caller can omit it, and a RestID comes back as the
        /// result.
        /// </summary>
        RestID CreateAccountUsingPOST1(RestAccountInput body = null);
        /// <summary>
        /// Each WithHttpInfo form takes the same arguments as its plain twin but wraps the result
        /// in ApiResponse, for callers who need more than the model.
        /// </summary>
        ApiResponse<RestID> CreateAccountUsingPOST1WithHttpInfo(RestAccountInput body = null);
        /// <summary>
        /// Unlike the two deletes below, accountid has no default here, so every call must name the
        /// account.
        /// </summary>
        void DeleteAccountUsingDELETE1(string accountid);
        ApiResponse<Object> DeleteAccountUsingDELETE1WithHttpInfo(string accountid);
        /// <summary>
        /// Here accountid is optional, so a call may pass no account at all; the interface does not
        /// say which account that means.
        /// </summary>
        void DeletePublicKeyUsingDELETE1(string accountid = null);
        ApiResponse<Object> DeletePublicKeyUsingDELETE1WithHttpInfo(string accountid = null);
        void DeleteSigningCertificateUsingDELETE1(string accountid = null);
        ApiResponse<Object> DeleteSigningCertificateUsingDELETE1WithHttpInfo(string accountid = null);
        /// <summary>
        /// logoType and imageFormat are required and come before the optional arguments, so they
        /// must be passed first. The plain form returns nothing; the WithHttpInfo form yields
        /// ApiResponse&lt;Object&gt;.
        /// </summary>
        void GetAccountLogoUsingGET1(string logoType, string imageFormat, string accountid = null, bool? usedefaultaccount = null, bool? defaultimage = null);
        ApiResponse<Object> GetAccountLogoUsingGET1WithHttpInfo(string logoType, string imageFormat, string accountid = null, bool? usedefaultaccount = null, bool? defaultimage = null);
        /// <summary>
        /// The flags are nullable bools, so null (left unset) is a third value distinct from false.
        /// </summary>
        RestPersonalization GetAccountPersonalizationUsingGET1(string accountid = null, bool? defaultvalues = null, bool? usedefaultaccount = null);
        ApiResponse<RestPersonalization> GetAccountPersonalizationUsingGET1WithHttpInfo(string accountid = null, bool? defaultvalues = null, bool? usedefaultaccount = null);
        /// <summary>
        /// accountFilter is a list of strings rather than a single value; useIntId is another
        /// nullable flag.
        /// </summary>
        RestAccountOutput GetAccountUsingGET1(string accountid = null, List<string> accountFilter = null, bool? useIntId = null);
        ApiResponse<RestAccountOutput> GetAccountUsingGET1WithHttpInfo(string accountid = null, List<string> accountFilter = null, bool? useIntId = null);
        /// <summary>
        /// Takes no arguments and returns a single RestAccountListEntry, not a collection.
        /// </summary>
        RestAccountListEntry GetAllAccountsUsingGET1();
        ApiResponse<RestAccountListEntry> GetAllAccountsUsingGET1WithHttpInfo();
        RestNotificationTypeDescription GetNotificationTypeDescriptionsUsingGET1(string accountid = null, string languagetag = null);
        ApiResponse<RestNotificationTypeDescription> GetNotificationTypeDescriptionsUsingGET1WithHttpInfo(string accountid = null, string languagetag = null);
        /// <summary>
        /// Returns the tally as a RestCount model, not as a plain integer.
        /// </summary>
        RestCount GetNumberOfAccountsUsingGET1();
        ApiResponse<RestCount> GetNumberOfAccountsUsingGET1WithHttpInfo();
        /// <summary>
        /// The POST3 and POST4 imports have identical parameter and result types, so callers tell
        /// them apart by name alone.
        /// </summary>
        RestAccountLicenseOutput ImportLicenseUsingPOST3(RestAccountLicenseInput body = null);
        ApiResponse<RestAccountLicenseOutput> ImportLicenseUsingPOST3WithHttpInfo(RestAccountLicenseInput body = null);
        RestAccountLicenseOutput ImportLicenseUsingPOST4(RestAccountLicenseInput body = null);
        ApiResponse<RestAccountLicenseOutput> ImportLicenseUsingPOST4WithHttpInfo(RestAccountLicenseInput body = null);
        /// <summary>
        /// Logos travel as byte arrays and the colour settings as strings; every argument is
        /// optional, so a call can name just the values it sets.
        /// </summary>
        void UpdateAccountPersonalizationUsingPOST1(string accountid = null, byte[] headerLogo = null, byte[] loginLogo = null, string headingsTitleForeground = null, string headerBackground = null, string headerForeground = null, string footerBackground = null, string footerForeground = null, List<string> footerLinks = null);
        ApiResponse<Object> UpdateAccountPersonalizationUsingPOST1WithHttpInfo(string accountid = null, byte[] headerLogo = null, byte[] loginLogo = null, string headingsTitleForeground = null, string headerBackground = null, string headerForeground = null, string footerBackground = null, string footerForeground = null, List<string> footerLinks = null);
        /// <summary>
        /// Both body and accountid default to null; the body comes first, so naming only the
        /// account requires a named argument.
        /// </summary>
        RestID UpdateAccountUsingPUT1(RestAccountInput body = null, string accountid = null);
        ApiResponse<RestID> UpdateAccountUsingPUT1WithHttpInfo(RestAccountInput body = null, string accountid = null);
        /// <summary>
        /// From here on every operation is repeated in Task form with the same parameters and
        /// defaults as its blocking counterpart above.
        /// </summary>
        System.Threading.Tasks.Task<RestID> CreateAccountUsingPOST1Async(RestAccountInput body = null);
        System.Threading.Tasks.Task<ApiResponse<RestID>> CreateAccountUsingPOST1AsyncWithHttpInfo(RestAccountInput body = null);
        /// <summary>
        /// Void operations become a plain Task, which carries completion or failure but no value.
        /// </summary>
        System.Threading.Tasks.Task DeleteAccountUsingDELETE1Async(string accountid);
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteAccountUsingDELETE1AsyncWithHttpInfo(string accountid);
        System.Threading.Tasks.Task DeletePublicKeyUsingDELETE1Async(string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> DeletePublicKeyUsingDELETE1AsyncWithHttpInfo(string accountid = null);
        System.Threading.Tasks.Task DeleteSigningCertificateUsingDELETE1Async(string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteSigningCertificateUsingDELETE1AsyncWithHttpInfo(string accountid = null);
        System.Threading.Tasks.Task GetAccountLogoUsingGET1Async(string logoType, string imageFormat, string accountid = null, bool? usedefaultaccount = null, bool? defaultimage = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> GetAccountLogoUsingGET1AsyncWithHttpInfo(string logoType, string imageFormat, string accountid = null, bool? usedefaultaccount = null, bool? defaultimage = null);
        System.Threading.Tasks.Task<RestPersonalization> GetAccountPersonalizationUsingGET1Async(string accountid = null, bool? defaultvalues = null, bool? usedefaultaccount = null);
        System.Threading.Tasks.Task<ApiResponse<RestPersonalization>> GetAccountPersonalizationUsingGET1AsyncWithHttpInfo(string accountid = null, bool? defaultvalues = null, bool? usedefaultaccount = null);
        System.Threading.Tasks.Task<RestAccountOutput> GetAccountUsingGET1Async(string accountid = null, List<string> accountFilter = null, bool? useIntId = null);
        System.Threading.Tasks.Task<ApiResponse<RestAccountOutput>> GetAccountUsingGET1AsyncWithHttpInfo(string accountid = null, List<string> accountFilter = null, bool? useIntId = null);
        System.Threading.Tasks.Task<RestAccountListEntry> GetAllAccountsUsingGET1Async();
        System.Threading.Tasks.Task<ApiResponse<RestAccountListEntry>> GetAllAccountsUsingGET1AsyncWithHttpInfo();
        System.Threading.Tasks.Task<RestNotificationTypeDescription> GetNotificationTypeDescriptionsUsingGET1Async(string accountid = null, string languagetag = null);
        System.Threading.Tasks.Task<ApiResponse<RestNotificationTypeDescription>> GetNotificationTypeDescriptionsUsingGET1AsyncWithHttpInfo(string accountid = null, string languagetag = null);
        System.Threading.Tasks.Task<RestCount> GetNumberOfAccountsUsingGET1Async();
        System.Threading.Tasks.Task<ApiResponse<RestCount>> GetNumberOfAccountsUsingGET1AsyncWithHttpInfo();
        System.Threading.Tasks.Task<RestAccountLicenseOutput> ImportLicenseUsingPOST3Async(RestAccountLicenseInput body = null);
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> ImportLicenseUsingPOST3AsyncWithHttpInfo(RestAccountLicenseInput body = null);
        System.Threading.Tasks.Task<RestAccountLicenseOutput> ImportLicenseUsingPOST4Async(RestAccountLicenseInput body = null);
        System.Threading.Tasks.Task<ApiResponse<RestAccountLicenseOutput>> ImportLicenseUsingPOST4AsyncWithHttpInfo(RestAccountLicenseInput body = null);
        System.Threading.Tasks.Task UpdateAccountPersonalizationUsingPOST1Async(string accountid = null, byte[] headerLogo = null, byte[] loginLogo = null, string headingsTitleForeground = null, string headerBackground = null, string headerForeground = null, string footerBackground = null, string footerForeground = null, List<string> footerLinks = null);
        System.Threading.Tasks.Task<ApiResponse<Object>> UpdateAccountPersonalizationUsingPOST1AsyncWithHttpInfo(string accountid = null, byte[] headerLogo = null, byte[] loginLogo = null, string headingsTitleForeground = null, string headerBackground = null, string headerForeground = null, string footerBackground = null, string footerForeground = null, List<string> footerLinks = null);
        System.Threading.Tasks.Task<RestID> UpdateAccountUsingPUT1Async(RestAccountInput body = null, string accountid = null);
        System.Threading.Tasks.Task<ApiResponse<RestID>> UpdateAccountUsingPUT1AsyncWithHttpInfo(RestAccountInput body = null, string accountid = null);
    }
}
