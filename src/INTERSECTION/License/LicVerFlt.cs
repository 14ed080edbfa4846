/*
 * Reads every stored copy of an offline license from encrypted current-user registry values, keeps
 * the newest one, and checks its timestamps, expiry, version, identity and computer before copying
 * its fields into this object and marking it validated. Every time value in the license and in
 * tokens is a number of seconds added to lastRequestTime, so that field must be set before either
 * parsing method runs. UpdateRefreshSchedule turns a token's "exp" and "rfr" values into the
 * counters that pace refreshes and checks. GetLicensekeysFromResponse gathers keys from a license
 * and from the request's last authorization decision into a single set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using Tenduke.Client.DefaultBrowser.Config;
using Tenduke.Client.EntApi.Authz;
using Tenduke.Client.WinBase;


/// <summary>
/// License validation component for floating licensing source: Entitlement Bundler.
/// </summary>
internal abstract partial class aj : IDisposable
{
    /// <summary>
    /// Indicates whether the license has been validated.
    /// </summary>
    internal bool IsLicenseValidated
    {
        get => pendingFlag;
        set => pendingFlag = value;
    }

    /// <summary>
    /// Parses the license read from the registry and validates it against this product and computer.
    /// </summary>
    internal void ParseLicense()
    {
        ResetLicense();
        List<JObject> storedLicenses = new List<JObject>();
        // The choice of registry key list depends on LicenseType; the same list is used for the
        // count check and for deletion later.
        List<Tuple<string, string>> registryKeys = LicenseType != 0 ? s.a() : s.b();

        foreach (Tuple<string, string> registryEntry in registryKeys)
        {
            // Any failure to open, read, decrypt or parse one copy is swallowed, so that copy just
            // goes missing from storedLicenses.
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(registryEntry.Item1);
                if (registryKey != null)
                {
                    byte[] buffer = registryKey.GetValue(registryEntry.Item2) as byte[];
                    if (buffer != null && buffer.Length != 0)
                    {
                        JObject jobject = JObject.Parse(DecryptStringStandardHidden(buffer));
                        storedLicenses.Add(jobject);
                    }
                }
            }
            catch
            {
            }
        }

        // With no readable copy there is no offline license, so the method returns without setting
        // IsLicenseValidated.
        if (storedLicenses.Count == 0)
            return;

        // When only some copies could be read, for example two of three, the stored data is
        // treated as damaged and an exception is thrown.
        if (storedLicenses.Count != registryKeys.Count)
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingReadingOfflineLicDataFailed"));

        // Use the most recently saved copy of the license
        JObject license = storedLicenses[0];
        try
        {
            // A copy whose LastSavedTime cannot be cast to long makes the cast throw, which is
            // reported as a comparison failure.
            for (int index = 1; index < storedLicenses.Count; index++)
            {
                if ((long)storedLicenses[index]["LastSavedTime"] > (long)license["LastSavedTime"])
                    license = storedLicenses[index];
            }
        }
        catch
        {
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicTimestampComparisonFailed"));
        }

        // A license saved more than 10 minutes in the future is not accepted
        try
        {
            // Both a cast failure and the future-time rejection below end in the same catch, which
            // rethrows them with one resource message.
            DateTime lastSavedTime = lastRequestTime.AddSeconds((long)license["LastSavedTime"]);
            if (lastSavedTime >= DateTime.UtcNow.AddSeconds(600d))
                throw new Exception();
        }
        catch
        {
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicTimestampCheckFailed"));
        }

        try
        {
            b(lastRequestTime.AddSeconds((long)license["Exp"]));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingFloatingReadingOfflineLicExpirationTimeFailedStrFormat"), ex.Message));
        }

        // A license that expired more than a day ago is removed from every registry key and
        // ignored; one that expired twelve hours ago is still parsed.
        if (af() < DateTime.UtcNow.AddDays(-1d))
        {
            DeleteLicense(registryKeys);
            return;
        }
        c(af());

        string licenseVersion = (string)license["Version"];
        // The version must match ServiceUrl1 exactly, with case-sensitive comparison.
        if (licenseVersion != ServiceUrl1)
            throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIncorrectProductVersionStrFormat"), licenseVersion));

        string ownerName = ((string)license["OwnerName"])?.Trim();
        string ownerType = ((string)license["OwnerType"])?.Trim();

        string authorizedItem = (string)license["AuthorizedItem"];
        string expectedItem = itemCodes[0];
        string expectedOwnerName = textValue1?.Trim();
        string expectedOwnerType = textValue2?.Trim();
        // Older licenses without OwnerName fall back to CompanyName; "personal" in any letter case
        // is normalised to "Personal".
        if (string.IsNullOrWhiteSpace(ownerName))
        {
            ownerName = ((string)license["CompanyName"])?.Trim();
            if (string.Equals(ownerName, "PERSONAL", StringComparison.OrdinalIgnoreCase))
                ownerName = "Personal";
        }
        // With no OwnerType, one is inferred: a "Personal" owner becomes "User" and any other name
        // becomes "Organization".
        if (string.IsNullOrWhiteSpace(ownerType) && !string.IsNullOrWhiteSpace(ownerName))
        {
            ownerType = string.Equals(ownerName, "Personal", StringComparison.OrdinalIgnoreCase) ? "User" : "Organization";
        }

        // The item must always match, ignoring case; owner name and type are checked only when an
        // expected value is set, so blank expectations accept any owner.
        bool identityMatches = string.Equals(authorizedItem, expectedItem, StringComparison.OrdinalIgnoreCase)
            && (string.IsNullOrWhiteSpace(expectedOwnerName) || string.Equals(ownerName, expectedOwnerName, StringComparison.OrdinalIgnoreCase))
            && (string.IsNullOrWhiteSpace(expectedOwnerType) || string.Equals(ownerType, expectedOwnerType, StringComparison.OrdinalIgnoreCase));
        if (!identityMatches)
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIdentityMismatch"));

        // The hardware value is compared case-sensitively with the client's ComputerId, so a
        // license copied to another machine is rejected.
        var client = (BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>)LicenseState;
        if (client.ComputerId != (string)license["HW"])
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIncorrectComputerID"));

        // A license inside the one-day grace period still gets this far, but with false passed
        // here.
        b(af() > DateTime.UtcNow);

        // When ai() is true, a non-empty ProcessID replaces instanceGuid; a missing or unreadable
        // one leaves it unchanged.
        if (ai())
        {
            try
            {
                string processId = (string)license["ProcessID"];
                if (!string.IsNullOrEmpty(processId))
                    instanceGuid = processId;
            }
            catch
            {
            }
        }

        LicenseOptions = global::ac.c;
        h((string)license["ProductName"]);

        // A missing or non-numeric field makes TryParse fail, leaving the matching property as it
        // was; parsed numbers are cast to the enums without a range check.
        if (int.TryParse((string)license["AuthorID"], out int authorId))
            c(authorId);

        if (int.TryParse((string)license["SILicType"], out int siLicenseType))
            RequestedLicenseType = (enumSILicenseType)siLicenseType;

        if (int.TryParse((string)license["LicExpiryType"], out int expiryType))
            LicenseContext = (ab)expiryType;

        if (int.TryParse((string)license["LicWatermarkOption"], out int watermarkOption))
            WatermarkOption = (enumSSLicenseWatermarkOption)watermarkOption;

        if (int.TryParse((string)license["LicCategory"], out int category))
            LicenseCategory = (enumSSLicenseCategory)category;

        // Values above 50 are capped, so 80 becomes 50; zero and negative values are ignored.
        if (int.TryParse((string)license["MaxNetworkSites"], out int maxNetworkSites) && maxNetworkSites > 0)
            b(Math.Min(maxNetworkSites, 50));

        k((string)license["LicenseID"]);
        j((string)license["CustomerID"]);
        i((string)license["CompanyName"]);
        // Set last, so it is true only after every check above has passed.
        IsLicenseValidated = true;
    }

    /// <summary>
    /// Sets the expiry and refresh times received from the Platform and derives the cache refresh intervals from them.
    /// </summary>
    private void UpdateRefreshSchedule(JObject token)
    {
        // These flags record which token times were read, so the interval calculation below uses
        // the span between them only when both exist.
        bool expiryReceived = false;
        bool refreshReceived = false;

        try
        {
            b(lastRequestTime.AddSeconds((long)token["exp"]));
            expiryReceived = true;
        }
        catch
        {
            b(default(DateTime));
        }

        try
        {
            a(lastRequestTime.AddSeconds((long)token["rfr"]));
            refreshReceived = true;
            // Ticks until the refresh time, plus a 2000 ms margin. With a refresh 60 s away and
            // ConnectionParameter1 of 1000, this gives (60000 + 2000) / 1000 = 62, never less than ConnectionParameter2.
            counter1 = (int)Math.Floor(((ae() - DateTime.UtcNow).TotalMilliseconds + 2000d) / ConnectionParameter1);
            // A refresh time already in the past yields a negative count, which this clamp
            // replaces with ConnectionParameter2.
            if (counter1 < ConnectionParameter2)
                counter1 = ConnectionParameter2;
        }
        catch
        {
            a(default(DateTime));
            // Without a refresh time, a fixed interval is used; with ConnectionParameter1 of 1000
            // this gives 3240.
            counter1 = (int)(3.24e+06 / ConnectionParameter1);
        }

        try
        {
            if (expiryReceived && refreshReceived)
            {
                // Splits the span from refresh to expiry into ConnectionParameter5 + 1 parts, clamped to ConnectionParameter3..ConnectionParameter4.
                // A one-hour span with ConnectionParameter5 of 3 gives 900000 ms.
                counter2 = (int)Math.Floor((af() - ae()).TotalMilliseconds / (ConnectionParameter5 + 1));
                if (counter2 < ConnectionParameter3)
                    counter2 = ConnectionParameter3;
                else if (counter2 > ConnectionParameter4)
                    counter2 = ConnectionParameter4;
            }
            else
            {
                // Without both times there is no span to divide, so the shortest interval is used.
                counter2 = ConnectionParameter3;
            }

            // Converted to ticks, at least 1, so a value below ConnectionParameter1 still schedules a check.
            counter3 = counter2 / ConnectionParameter1;
            if (counter3 < 1)
                counter3 = 1;
        }
        catch
        {
            // If any step above throws, the shortest interval and a single tick are used.
            counter2 = ConnectionParameter3;
            counter3 = 1;
        }
    }

    /// <summary>
    /// Collects the license keys from the license and from the last authorization decision of the request.
    /// </summary>
    private HashSet<string> GetLicensekeysFromResponse(ax requestCtx, JObject license)
    {
        // Keys that differ only in letter case collapse into one entry.
        HashSet<string> source = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        try
        {
            a((JToken)license, source);
            AuthorizationDecision decision = requestCtx?.a();
            JToken token = decision?.ResponseObject as JToken;
            if (token != null)
                a(token, source);
        }
        catch
        {
        }

        // Kept in a separate try so a failure reading the license or decision object still lets
        // the decision's text be scanned; the set is returned even if both steps fail.
        try
        {
            string decisionText = requestCtx?.a()?.ToString();
            a(decisionText, source);
        }
        catch
        {
        }

        return source;
    }
}
