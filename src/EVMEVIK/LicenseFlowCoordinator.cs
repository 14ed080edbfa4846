using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlroVex.Licensing;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using Tenduke.Client.DefaultBrowser.Config;


internal abstract partial class aj : IDisposable
{
    /// <summary>
    /// Returns false straight away when LicenseState reports no authorization; otherwise it
    /// refreshes the access token first and then returns whatever Activate returns.
    /// </summary>
    internal bool CheckAuthentication()
    {
        bool num = false;
        a();
        if (!LicenseState.IsAuthorized())
        {
            return num;
        }

        RefreshAccessToken();
        num = Activate();
        return num;
    }

    internal bool Activate()
    {
        // Activation is skipped and reports false unless isValidated is set.
        if (!isValidated)
        {
            return false;
        }

        byte[] accessToken = c();
        // A null or empty token returns false before LoadAuthorization is reached.
        if ((accessToken == null) || (accessToken.Length == 0))
        {
            return false;
        }

        // Any exception from LoadAuthorization or GenerateUsername is swallowed and reported as
        // false; an authorization loaded just before GenerateUsername throws is not rolled back
        // here.
        try
        {
            LicenseState.LoadAuthorization(accessToken);
            GenerateUsername();
            return true;
        }
        catch
        {
        }

        return false;
    }

    private void ActivateOrDeactivate()
    {
        // Because of short-circuiting, CheckLicense runs only after Activate succeeds, and a() is
        // called when either step returns false.
        if (!Activate() || !CheckLicense())
        {
            a();
        }
    }

    /// <summary>
    /// Builds a case-insensitive set of licensed item names, trimming each one before it is added.
    /// For example, aggregated names "Pro" and "pro " give a single entry, because "pro " trims to
    /// "pro", which matches "Pro".
    /// </summary>
    private HashSet<string> ParseLicensedItemNamesFromResponse(JToken response)
    {
        HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (response == null)
        {
            return names;
        }

        var licenseItemNames = response["licensedItem"]?["aggregatedItems"] as JArray;
        if (licenseItemNames != null)
        {
            foreach (var item in licenseItemNames)
            {
                // The "name" field is preferred and "displayName" is the fallback; null entries
                // and blank names are skipped.
                string? aggregatedName = (string?)item?["name"] ?? (string?)item?["displayName"];
                if (!string.IsNullOrWhiteSpace(aggregatedName))
                {
                    names.Add(aggregatedName.Trim());
                }
            }
        }

        // This fallback runs only when the aggregated items gave no names. The licensed item's own
        // name is kept only if it starts with "INT:" in any letter case, so a top-level name like
        // "Basic" leaves the set empty.
        if (names.Count == 0)
        {
            string? licensedItemName = (string?)response["licensedItem"]?["name"] ?? (string?)response["licensedItem"]?["displayName"];
            if (!string.IsNullOrWhiteSpace(licensedItemName) && licensedItemName.StartsWith("INT:", StringComparison.OrdinalIgnoreCase))
            {
                names.Add(licensedItemName.Trim());
            }
        }

        return names;
    }

    /// <summary>
    /// Writes each entitlement value that is present to debug output, one line per value. Any
    /// exception is swallowed, so this logging cannot change the caller's flow.
    /// </summary>
    private void LogLicenseEntitlementsForTroubleshooting(ActivatedLicense? activatedLicense, siEvaluatedLicenseType? licensedFeatures)
    {
        try
        {
            if (activatedLicense == null)
            {
                return;
            }

            if (activatedLicense.LicensedItem?.LicenseNames != null)
            {
                string tokenLicenseNames = string.Join(",", activatedLicense.LicensedItem.LicenseNames);
                Debug.WriteLine(tokenLicenseNames);
            }

            if (activatedLicense.LicensedItem?.ProfileNames != null)
            {
                string profileLicenseNames = string.Join(" | ", activatedLicense.LicensedItem.ProfileNames);
                Debug.WriteLine(profileLicenseNames);
            }

            if (licensedFeatures?.SILicenseType != null)
            {
                string licenseType = licensedFeatures.SILicenseType.Value.ToString();
                Debug.WriteLine(licenseType);
            }

            if (licensedFeatures?.LicenseCategory != null)
            {
                string licenseCategory = licensedFeatures.LicenseCategory.Value.ToString();
                Debug.WriteLine(licenseCategory);
            }

            if (licensedFeatures?.WatermarkOption != null)
            {
                string watermarkOption = licensedFeatures.WatermarkOption.Value.ToString();
                Debug.WriteLine(watermarkOption);
            }

            if (licensedFeatures?.MaxNetworkSites != null)
            {
                string seatCount = licensedFeatures.MaxNetworkSites.Value.ToString();
                Debug.WriteLine(seatCount);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Tries shapes in a fixed order and returns the first match. The order is: the token itself as
    /// an array, then "availableLicenses", then "items", then "objects" → "Items", then the first
    /// property whose array holds at least one object. For example, {"count":[1],"data":[{}]}
    /// returns the "data" array.
    /// </summary>
    private JArray? FindLicenseArray(JToken? response)
    {
        if (response == null)
        {
            return null;
        }

        if (response is JArray array)
        {
            return array;
        }

        if (response["availableLicenses"] is JArray availableLicenses)
        {
            return availableLicenses;
        }

        if (response["items"] is JArray items)
        {
            return items;
        }

        if (response["objects"]?["Items"] is JArray objectItems)
        {
            return objectItems;
        }

        // The scan over properties applies only to JSON objects; any other kind of token yields
        // null.
        if (response is not JObject responseObject)
        {
            return null;
        }

        foreach (JProperty property in responseObject.Properties())
        {
            if (property.Value is JArray candidate && candidate.Any(token => token is JObject))
            {
                return candidate;
            }
        }

        return null;
    }
}
