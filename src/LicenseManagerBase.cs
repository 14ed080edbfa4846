using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using Tenduke.Client.Authorization;
using Tenduke.Client.UserInfo;
using AuthorizationCodeGrant = Tenduke.Client.DefaultBrowser.Authorization.AuthorizationCodeGrant;

internal abstract partial class aj : IDisposable
{
    /// <summary>
    /// Generates the user name from the identity token and stores it with the user's email.
    /// </summary>
    private void GenerateUsername()
    {
        // Variables
        AccessTokenResponse accessToken;
        AuthorizationInfo authorization;
        string name;
        string givenName;
        string familyName;
        StringBuilder username_full;

        // Get access token
        authorization = LicenseState.Authorization;
        if (authorization != null)
        {
            accessToken = authorization.AccessTokenResponse;
        }
        else
        {
            accessToken = null;
        }

        // With no authorization or no ID token, the stored name and email are left unchanged.
        if (accessToken == null || accessToken.IDTokenObject == null)
        {
            return;
        }

        // Use subject and name fields
        ExtraText = accessToken.IDTokenObject.Subject;
        name = accessToken.IDTokenObject.Name;

        // Build the name from its parts if no full name is given
        if (string.IsNullOrEmpty(name))
        {
            givenName = accessToken.IDTokenObject.GivenName;
            familyName = accessToken.IDTokenObject.FamilyName;
            username_full = new StringBuilder();
            if (!string.IsNullOrEmpty(givenName))
            {
                username_full.Append(givenName);
            }
            if (!string.IsNullOrEmpty(familyName))
            {
                // The space is added only between two present parts, so a lone family name has no
                // leading space.
                if (username_full.Length > 0)
                {
                    username_full.Append(' ');
                }
                username_full.Append(familyName);
            }
            // Given "Ann" and no family name this yields "Ann"; with neither part the name becomes
            // null.
            name = username_full.Length != 0 ? username_full.ToString() : null;
        }

        // Set name details
        StatusText = name;
        DetailText = accessToken.IDTokenObject.Email;
    }

    /// <summary>
    /// Checks the license, refreshing the authorization if the token is no longer valid.
    /// </summary>
    /// <returns>True if the license is OK.</returns>
    private bool CheckLicense()
    {
        // Variable
        bool success = false;   // Flag for successful operation: initialised to failure

        try
        {
            if (!IsAccessTokenExpired())
            {
                success = GetUserInfo();
            }

            // Runs after an expired token or after a failed user info fetch with a valid token;
            // RefreshToken and the second fetch run only when the grant is an
            // AuthorizationCodeGrant.
            if (!success && RefreshAccessToken())
            {
                RefreshToken();
                success = GetUserInfo();
            }
        }
        catch { }

        return success;
    }

    /// <summary>
    /// Checks whether the ID token is missing or has expired.
    /// </summary>
    /// <returns>True if there is no valid token.</returns>
    private bool IsAccessTokenExpired()
    {
        // Variables
        bool expired = true;   // Flag for an expired token: initialised to expired

        try
        {
            // Variables
            AccessTokenResponse accessToken;
            AuthorizationInfo authorization;

            // Get access token
            authorization = LicenseState.Authorization;
            if (authorization != null)
            {
                accessToken = authorization.AccessTokenResponse;
            }
            else
            {
                accessToken = null;
            }

            // Check ID token expiry
            if (accessToken != null && accessToken.IDTokenObject != null)
            {
                // Expiry is a count of seconds after lastRequestTime; the token counts as valid only while
                // that moment is still later than the current UTC time.
                if (lastRequestTime.AddSeconds(accessToken.IDTokenObject.Expiry) > DateTime.UtcNow)
                {
                    expired = false;
                }
            }
        }
        catch { }

        return expired;
    }

    /// <summary>
    /// Refreshes the stored token, if using the authorization code grant.
    /// </summary>
    /// <returns>True if a refresh was requested.</returns>
    private bool RefreshAccessToken()
    {
        object authorization = LicenseState.Authorization;
        if (authorization is AuthorizationCodeGrant acg)
        {
            acg.RefreshAuthorization();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets information about the user
    /// </summary>
    /// <returns>True if the user information was retrieved in time</returns>
    private bool GetUserInfo()
    {
        // Variables
        bool success = false;   // Flags for login success

        try
        {
            // Variable
            Task<UserInfoData> taskInfo;

            // The fetch runs on the thread pool so the wait below can give up after RequestTimeoutMilliseconds; on
            // timeout the task keeps running and its result is ignored.
            taskInfo = Task.Run(new Func<Task<UserInfoData>>(new oy { fdl = LicenseState.UserInfoApi }.b));

            // Get user info
            if (taskInfo.Wait(RequestTimeoutMilliseconds) && taskInfo.Result != null)
            {
                success = true;
            }
        }
        catch { }

        return success;
    }

    /// <summary>
    /// Updates the license when the update flag is set.
    /// </summary>
    /// <returns>True if the license has been updated.</returns>
    protected bool RefreshToken()
    {
        // d() is called only when isValidated is set; otherwise nothing is updated.
        if (isValidated)
        {
            d();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the background login session.
    /// </summary>
    internal void StartLogIn()
    {
        oz loginTask = new oz();
        loginTask.fdo = this;

        // Sign-in is skipped only when LicenseRecord returns ad.b and ai() is false.
        if (LicenseRecord == enumFloatingConsumptionMethod.Offline && !ai())
        {
            return;
        }

        // Task to log user in
        loginTask.b = cancellationSource.Token;
        // The token cancellationSource.Token stops the task only before it starts; the continuation runs whether
        // the task finished, faulted or was cancelled.
        Task.Run(new Func<Task>(loginTask.c), loginTask.b).ContinueWith(new Action<Task>(loginTask.c));
    }

    /// <summary>
    /// Reset all module level variables to the initial state.
    /// </summary>
    private void ResetLicense()
    {
        b(false);
        IsLicenseValidated = false;
        LicenseOptions = global::ac.a;
        LicenseContext = global::ab.a;
        WatermarkOption = enumSSLicenseWatermarkOption.Showing;
        LicenseCategory = enumSSLicenseCategory.Trial;
        RequestedLicenseType = enumSILicenseType.NETWORK;
        c(default(DateTime));
        k(string.Empty);
        j(string.Empty);
        i(string.Empty);
        c(0);
        h(string.Empty);
        b(0);
        a(siResult.Empty);
        return;
    }

    /// <summary>
    /// Create a license record in the registry
    /// </summary>
    internal void CreateLicense()
    {
        // Variables
        string computerID;
        List<Tuple<string, string>> registryPaths;

        // Nothing is written when ai() is false.
        if (!ai())
        {
            return;
        }
        computerID = LicenseState.ComputerId;

        // License properties
        int featureCode = ak();
        string encodedString = fcq();
        string applicationName = ServiceUrl1;
        enumSILicenseType siLicenseType = RequestedLicenseType;
        int siLicenseSubType = 0;
        enumSSLicenseWatermarkOption watermarkOption = WatermarkOption;
        enumSSLicenseCategory licenseCategory = LicenseCategory;
        int maximumSites = ah();
        string collectionType = an();
        string username = am();
        string email = al();
        string issuer = InstanceGuid;
        // Seconds since lastRequestTime, truncated toward zero by the cast; e.g. 90.7 seconds after lastRequestTime gives
        // 90.
        long StartingDate = (long)(af() - lastRequestTime).TotalSeconds;
        string licenseRegistry = itemCodes[0];
        string userID = textValue1 ?? string.Empty;
        string licenseFilePath = textValue2 ?? string.Empty;
        // ExpiryDate is taken as the current UTC time, in whole seconds since lastRequestTime, not as a future
        // date.
        long ExpiryDate = (long)(DateTime.UtcNow - lastRequestTime).TotalSeconds;

        // Create license data and write it to the registry
        var licenseData = new
            {
                AuthorID = featureCode,
                ProductName = encodedString,
                Version = applicationName,
                SILicType = (int)siLicenseType,
                LicExpiryType = siLicenseSubType,
                LicWatermarkOption = (int)watermarkOption,
                LicCategory = (int)licenseCategory,
                MaxNetworkSites = maximumSites,
                LicenseID = collectionType,
                CustomerID = username,
                CompanyName = email,
                HW = computerID,
                ProcessID = issuer,
                Exp = StartingDate,
                AuthorizedItem = licenseRegistry,
                OwnerName = userID,
                OwnerType = licenseFilePath,
                LastSavedTime = ExpiryDate
            };

        Exception? exKeep = null;
        var randomNumberGenerator = new Random();

        // A license type other than the zero value selects the path list from s.a(); the zero
        // value selects s.b().
        registryPaths = RequestedLicenseType != 0 ? global::s.a() : global::s.b();

        // Write license to the registry
        foreach (var registryEntry in registryPaths)
        {
            try
            {
                using RegistryKey? registryKey = Registry.CurrentUser.CreateSubKey(registryEntry.Item1, true);
                // The same serialized record is written to every path; each write passes the one
                // Random instance to a(), so the encoded bytes may differ per path.
                registryKey!.SetValue(registryEntry.Item2, EncryptStringStandardHidden(JsonConvert.SerializeObject(licenseData), randomNumberGenerator));
            }
            catch (Exception ex)
            {
                // Only the first failure is kept, so later paths are still attempted before the
                // exception is rethrown.
                if (exKeep == null)
                    exKeep = ex;
            }
        }

        if (exKeep != null)
        {
            throw exKeep;
        }
    }

    /// <summary>
    /// Deletes the license.
    /// </summary>
    /// <param name="registryPaths">The registry keys and value names holding the license.</param>
    private void DeleteLicense(List<Tuple<string, string>> registryPaths)
    {
        // Search registry
        foreach ((string rootKey, string entryKey) in registryPaths)
        {
            try
            {
                using RegistryKey? endRegistryKey = Registry.CurrentUser.CreateSubKey(rootKey, true);
                // Passing false makes a missing value no error; failures to open the key are also
                // swallowed so every path is tried.
                endRegistryKey!.DeleteValue(entryKey, false);
            }
            catch (Exception)
            {
                // Registry key not found or could not be accessed
            }
        }
    }
}
