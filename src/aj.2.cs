/*
 * Evaluates JSON records that carry an active flag, a check result, a validUntil date and arrays
 * of credit entries. e is the fullest test: it chains the record-level flag, result and expiry
 * checks, then d's version test over credit allowedVersions, then h, which applies i to each
 * credit entry. f runs the same chain without the expiry and h steps, and g reports the earliest
 * validUntil on the record or any credit. Dates go through j, and version strings go to t.a with
 * ServiceUrl1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

internal abstract partial class aj : IDisposable
{
    protected abstract void d();

    /// <summary>
    /// Decides whether one credit entry counts. A missing or null active field means active, and an
    /// expiry at or before the current UTC time fails. An empty allowedVersions string accepts
    /// without calling t.a.
    /// </summary>
    private bool i(JToken token)
    {
        if (token == null)
        {
            return false;
        }

        bool active = token["active"] == null || token["active"].Type == JTokenType.Null || (bool)token["active"];
        if (!active)
        {
            return false;
        }

        DateTime? validUntil = j(token["validUntil"]);
        if (validUntil.HasValue && validUntil.Value <= DateTime.UtcNow)
        {
            return false;
        }

        string allowedVersions = (string)token["allowedVersions"];
        if (string.IsNullOrWhiteSpace(allowedVersions))
        {
            return true;
        }

        return t.a(ServiceUrl1, allowedVersions);
    }

    /// <summary>
    /// Returns true as soon as one non-empty credit array holds an entry that passes i. Absent or
    /// empty arrays are ignored, so a record with no credits at all passes, while one whose credits
    /// all fail does not.
    /// </summary>
    private bool h(JToken token)
    {
        if (token == null)
        {
            return false;
        }

        string[] creditKeys = new string[] { "seatCountCredits", "seatReservationCredits", "useTimeCredits", "useCountCredits" };
        bool hasCredits = false;
        foreach (string key in creditKeys)
        {
            JArray credits = token[key] as JArray;
            if (credits == null || credits.Count == 0)
            {
                continue;
            }

            hasCredits = true;
            if (credits.Any(i))
            {
                return true;
            }
        }

        return !hasCredits;
    }

    /// <summary>
    /// Gathers the record's own validUntil and every credit's validUntil across all four arrays,
    /// then returns the earliest; for example, June on the record and March on a credit gives
    /// March. A null credit entry hands null to j, only dates that j yields are kept, and null
    /// comes back when none are found.
    /// </summary>
    private DateTime? g(JToken token)
    {
        if (token == null)
        {
            return null;
        }

        List<DateTime> expiryDates = new List<DateTime>();
        DateTime? validUntil = j(token["validUntil"]);
        if (validUntil.HasValue)
        {
            expiryDates.Add(validUntil.Value);
        }

        string[] creditKeys = new string[] { "seatCountCredits", "seatReservationCredits", "useTimeCredits", "useCountCredits" };
        foreach (string key in creditKeys)
        {
            JArray credits = token[key] as JArray;
            if (credits == null)
            {
                continue;
            }

            foreach (JToken credit in credits)
            {
                DateTime? creditValidUntil = j(credit != null ? credit["validUntil"] : null);
                if (creditValidUntil.HasValue)
                {
                    expiryDates.Add(creditValidUntil.Value);
                }
            }
        }

        if (expiryDates.Count == 0)
        {
            return null;
        }

        return expiryDates.Min();
    }

    /// <summary>
    /// Same as e but without the expiry check and the h step.
    /// </summary>
    private bool f(JToken token)
    {
        if (token == null)
        {
            return false;
        }

        bool active = token["active"] == null || token["active"].Type == JTokenType.Null || (bool)token["active"];
        if (!active)
        {
            return false;
        }

        string checkResult = (string)token["licenseCheckResult"];
        // An empty check result is accepted; any other value must equal Success ignoring case, so
        // "success" passes and "Failed" fails.
        if (!string.IsNullOrWhiteSpace(checkResult) && !string.Equals(checkResult, "Success", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        return d(token);
    }

    private bool e(JToken token)
    {
        if (token == null)
        {
            return false;
        }

        bool active = token["active"] == null || token["active"].Type == JTokenType.Null || (bool)token["active"];
        if (!active)
        {
            return false;
        }

        string checkResult = (string)token["licenseCheckResult"];
        if (!string.IsNullOrWhiteSpace(checkResult) && !string.Equals(checkResult, "Success", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        DateTime? validUntil = j(token["validUntil"]);
        if (validUntil.HasValue && validUntil.Value <= DateTime.UtcNow)
        {
            return false;
        }

        if (!d(token))
        {
            return false;
        }

        // Runs last, only after the record-level checks and d have passed.
        return h(token);
    }

    private bool d(JToken token)
    {
        if (token == null)
        {
            return false;
        }

        // seatReservationCredits is left out here, unlike in h and g, so its allowedVersions never
        // affect this result.
        string[] creditKeys = new string[] { "seatCountCredits", "useTimeCredits", "useCountCredits" };
        bool hasVersionRestrictions = false;
        foreach (string key in creditKeys)
        {
            JArray credits = token[key] as JArray;
            if (credits == null || credits.Count == 0)
            {
                continue;
            }

            foreach (JToken credit in credits)
            {
                string allowedVersions = (string)(credit != null ? credit["allowedVersions"] : null);
                if (string.IsNullOrWhiteSpace(allowedVersions))
                {
                    continue;
                }

                hasVersionRestrictions = true;
                if (t.a(ServiceUrl1, allowedVersions))
                {
                    return true;
                }
            }
        }

        // True when no credit carried a non-blank allowedVersions; false when some did and none
        // passed t.a.
        return !hasVersionRestrictions;
    }
}
