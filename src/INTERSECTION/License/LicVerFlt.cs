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

namespace INTERSECTION.License;

/// <summary>
/// License validation component for floating licensing source: Entitlement Bundler.
/// </summary>
internal abstract partial class LicVerFlt : IDisposable
{
    protected abstract void StartLicenseValidation();

    /// <summary>
    /// Indicates whether the license has been validated.
    /// </summary>
    internal bool IsLicenseValidated
    {
        get => bg;
        set => bg = value;
    }

    /// <summary>
    /// Parses the license read from the registry and validates it against this product and computer.
    /// </summary>
    internal void ParseLicense()
    {
        m();
        List<JObject> storedLicenses = new List<JObject>();
        List<Tuple<string, string>> registryKeys = au() != 0 ? s.a() : s.b();

        foreach (Tuple<string, string> registryEntry in registryKeys)
        {
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(registryEntry.Item1);
                if (registryKey != null)
                {
                    byte[] buffer = registryKey.GetValue(registryEntry.Item2) as byte[];
                    if (buffer != null && buffer.Length != 0)
                    {
                        JObject jobject = JObject.Parse(a(buffer));
                        storedLicenses.Add(jobject);
                    }
                }
            }
            catch
            {
            }
        }

        if (storedLicenses.Count == 0)
            return;

        // Every configured registry location must yield a parsed copy; if only some do, the read
        // fails, while all empty returns without marking the licence validated.
        if (storedLicenses.Count != registryKeys.Count)
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingReadingOfflineLicDataFailed"));

        // Use the most recently saved copy of the license
        JObject license = storedLicenses[0];
        try
        {
            for (int index = 1; index < storedLicenses.Count; index++)
            {
                // The cast throws if any copy lacks LastSavedTime. On equal timestamps the earlier
                // copy in registry order is kept.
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
            DateTime lastSavedTime = fbl.AddSeconds((long)license["LastSavedTime"]);
            // Allows 600 seconds of clock difference. The exception thrown here is caught below
            // and replaced by the localized timestamp message.
            if (lastSavedTime >= DateTime.UtcNow.AddSeconds(600d))
                throw new Exception();
        }
        catch
        {
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicTimestampCheckFailed"));
        }

        try
        {
            b(fbl.AddSeconds((long)license["Exp"]));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingFloatingReadingOfflineLicExpirationTimeFailedStrFormat"), ex.Message));
        }

        // A licence expired for more than a day is passed to a() with the registry keys and
        // parsing stops, leaving IsLicenseValidated unchanged. One expired for less than a day
        // carries on.
        if (af() < DateTime.UtcNow.AddDays(-1d))
        {
            a(registryKeys);
            return;
        }
        c(af());

        string licenseVersion = (string)license["Version"];
        if (licenseVersion != faw)
            throw new Exception(string.Format(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIncorrectProductVersionStrFormat"), licenseVersion));

        string ownerName = ((string)license["OwnerName"])?.Trim();
        string ownerType = ((string)license["OwnerType"])?.Trim();

        string authorizedItem = (string)license["AuthorizedItem"];
        string expectedItem = fbw[0];
        string expectedOwnerName = fbx?.Trim();
        string expectedOwnerType = fby?.Trim();
        // Without OwnerName, CompanyName is used instead, and any casing of "PERSONAL" becomes
        // "Personal".
        if (string.IsNullOrWhiteSpace(ownerName))
        {
            ownerName = ((string)license["CompanyName"])?.Trim();
            if (string.Equals(ownerName, "PERSONAL", StringComparison.OrdinalIgnoreCase))
                ownerName = "Personal";
        }
        // The owner type is inferred only when a name exists: "Personal" gives "User", anything
        // else "Organization".
        if (string.IsNullOrWhiteSpace(ownerType) && !string.IsNullOrWhiteSpace(ownerName))
        {
            ownerType = string.Equals(ownerName, "Personal", StringComparison.OrdinalIgnoreCase) ? "User" : "Organization";
        }

        // An empty expected owner name or type skips that part of the check. The authorized item
        // is always compared.
        bool identityMatches = string.Equals(authorizedItem, expectedItem, StringComparison.OrdinalIgnoreCase)
            && (string.IsNullOrWhiteSpace(expectedOwnerName) || string.Equals(ownerName, expectedOwnerName, StringComparison.OrdinalIgnoreCase))
            && (string.IsNullOrWhiteSpace(expectedOwnerType) || string.Equals(ownerType, expectedOwnerType, StringComparison.OrdinalIgnoreCase));
        if (!identityMatches)
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIdentityMismatch"));

        var client = (BaseWinClient<IDefaultBrowserAuthorizationCodeGrantConfig>)a1();
        // Ordinal, case-sensitive comparison, so the computer ID must match exactly.
        if (client.ComputerId != (string)license["HW"])
            throw new Exception(SIResourceManager.GetStringResource("stringLicensingFloatingOfflineLicIncorrectComputerID"));

        // Within that one-day grace the licence is still applied, but this flag is false once the
        // expiry time has passed.
        b(af() > DateTime.UtcNow);

        if (ai())
        {
            try
            {
                string processId = (string)license["ProcessID"];
                if (!string.IsNullOrEmpty(processId))
                    fbn = processId;
            }
            catch
            {
            }
        }

        a(ac.c);
        h((string)license["ProductName"]);

        // Fields that are missing or not numeric leave the earlier setting unchanged.
        if (int.TryParse((string)license["AuthorID"], out int authorId))
            c(authorId);

        if (int.TryParse((string)license["SILicType"], out int siLicenseType))
            a((enumSILicenseType)siLicenseType);

        if (int.TryParse((string)license["LicExpiryType"], out int expiryType))
            a((ab)expiryType);

        if (int.TryParse((string)license["LicWatermarkOption"], out int watermarkOption))
            a((enumSSLicenseWatermarkOption)watermarkOption);

        if (int.TryParse((string)license["LicCategory"], out int category))
            a((enumSSLicenseCategory)category);

        // Zero or negative values are ignored, and larger ones are capped at 50.
        if (int.TryParse((string)license["MaxNetworkSites"], out int maxNetworkSites) && maxNetworkSites > 0)
            b(Math.Min(maxNetworkSites, 50));

        k((string)license["LicenseID"]);
        j((string)license["CustomerID"]);
        i((string)license["CompanyName"]);
        IsLicenseValidated = true;
    }

    /// <summary>
    /// Sets the expiry and refresh times received from the Platform and derives the cache refresh intervals from them.
    /// </summary>
    private void UpdateRefreshSchedule(JObject token)
    {
        bool expiryReceived = false;
        bool refreshReceived = false;

        try
        {
            b(fbl.AddSeconds((long)token["exp"]));
            expiryReceived = true;
        }
        catch
        {
            b(default(DateTime));
        }

        try
        {
            a(fbl.AddSeconds((long)token["rfr"]));
            refreshReceived = true;
            // Ticks until the refresh time, plus a 2000 ms margin. With a refresh 60 s away and
            // fap of 1000, this gives (60000 + 2000) / 1000 = 62, never less than faq.
            fcb = (int)Math.Floor(((ae() - DateTime.UtcNow).TotalMilliseconds + 2000d) / fap);
            if (fcb < faq)
                fcb = faq;
        }
        catch
        {
            a(default(DateTime));
            // Without a refresh time, 3,240,000 ms (54 minutes) is used.
            fcb = (int)(3.24e+06 / fap);
        }

        try
        {
            if (expiryReceived && refreshReceived)
            {
                // Splits the span from refresh to expiry into fat + 1 parts, clamped to far..fas.
                // A one-hour span with fat of 3 gives 900000 ms.
                fcc = (int)Math.Floor((af() - ae()).TotalMilliseconds / (fat + 1));
                if (fcc < far)
                    fcc = far;
                else if (fcc > fas)
                    fcc = fas;
            }
            else
            {
                fcc = far;
            }

            // Converted to ticks, at least 1, so a value below fap still schedules a check.
            fcd = fcc / fap;
            if (fcd < 1)
                fcd = 1;
        }
        catch
        {
            fcc = far;
            fcd = 1;
        }
    }

    /// <summary>
    /// Collects the license keys from the license and from the last authorization decision of the request.
    /// </summary>
    private HashSet<string> GetLicensekeysFromResponse(ax requestCtx, JObject license)
    {
        // Keys are compared ignoring case, so keys that differ only in casing are kept once.
        HashSet<string> source = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Failures are swallowed so that keys collected before an error are still returned.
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

        // Also scans the decision's text form, which may yield keys the JSON pass missed.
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
