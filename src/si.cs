/*
 * Turns a collection of entitlement code strings into one evaluated license result. Evaluate
 * normalizes the codes into a case-insensitive set and checks that at least one of them belongs to
 * the entitlement family. It then derives capabilities, watermark policy, edition and program from
 * exact code matches, and the network site limit from a prefixed numeric entry parsed by
 * ReadMaxNetworkSites. Conflicting edition or program markers are resolved by fixed priority and
 * recorded as notes in the evaluation alongside the normalized codes and source label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlroVex.SI.Licensing;
using AlroVex.Licensing;

/// <summary>License policy helpers.</summary>
internal static class siEntitlementPolicy {

    /// <summary>
    /// Evaluates entitlement codes into edition, program, capabilities, watermark policy and network
    /// site limit. Codes are trimmed, blank entries dropped and duplicates removed case-insensitively.
    /// Edition priority is Educational > Professional; Program priority is Trial > Beta > Preview.
    /// </summary>
    internal static siResult Evaluate(IEnumerable<string> values, string entitlementSource = "FloatingAggregateItems") {
        // Normalize: trim whitespace, drop blank entries, dedupe.
        HashSet<string> normalized = new HashSet<string>(
            (values ?? Enumerable.Empty<string>())
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .Select(v => v.Trim()),
            StringComparer.OrdinalIgnoreCase);

        // A null or all-blank input reaches this point with an empty set and returns the shared
        // Empty result.
        if (normalized.Count == 0) return siResult.Empty;

        // Any entry with the prefix qualifies, even an unrecognized one such as "INT:Unknown",
        // which then yields a true result with Standard edition and Commercial program.
        bool hasEntitlements = normalized.Contains(csCoreCode)
            || normalized.Any(v => v.StartsWith(csEntitlementPrefix, StringComparison.OrdinalIgnoreCase));
        // Without entitlement codes the result is false, but it still carries the normalized codes
        // and the source label.
        if (!hasEntitlements) {
            return new siResult(false, siEdition.Standard, siProgram.None, siCapabilities.None, siWatermarkPolicy.None, siNetworkSiteLimit.None, new siEntitlementEvaluation(entitlementSource, normalized, Array.Empty<string>()));
        }

        // Apply rules and collect trace messages.
        List<string> notes = new List<string>();
        siCapabilities capabilities = siCapabilities.None;
        siWatermarkPolicy watermarkPolicy = siWatermarkPolicy.None;
        // Capabilities accumulate as flags, so Core and Assign can both be set; neither one
        // depends on the other.
        if (normalized.Contains(csCoreCode)) capabilities |= siCapabilities.Core;
        if (normalized.Contains(csAssignFeatureCode)) capabilities |= siCapabilities.Assign;
        if (normalized.Contains(csWatermarkCode)) watermarkPolicy |= siWatermarkPolicy.Watermark;

        // ReadMaxNetworkSites returns null when no valid limit entry exists, and that null is
        // passed straight into the limit.
        siNetworkSiteLimit networkSiteLimit = new siNetworkSiteLimit(ReadMaxNetworkSites(normalized));

        List<siEdition> editions = new List<siEdition>();
        if (normalized.Contains(csEducationalEditionCode)) editions.Add(siEdition.Educational);
        if (normalized.Contains(csProfessionalEditionCode)) editions.Add(siEdition.Professional);
        // List order encodes the priority: with both edition codes present, Educational is added
        // first and is the one picked.
        siEdition edition = editions.FirstOrDefault();
        if (editions.Count > 1) notes.Add("Edition conflict: multiple edition markers found. Applied priority Educational > Professional.");
        // An empty list gives the default enum value, which is replaced by Standard here.
        if (edition == default(siEdition)) edition = siEdition.Standard;

        List<siProgram> programs = new List<siProgram>();
        if (normalized.Contains(csTraviProgramCode)) programs.Add(siProgram.Trial);
        if (normalized.Contains(csPilotProgramCode)) programs.Add(siProgram.Beta);
        if (normalized.Contains(csCoreRadarCode)) programs.Add(siProgram.Preview);
        // Commercial stands when no program code is present; for example, with Beta and Preview
        // both present, Beta wins and a conflict note is added.
        siProgram program = siProgram.Commercial;
        if (programs.Contains(siProgram.Trial)) program = siProgram.Trial;
        else if (programs.Contains(siProgram.Beta)) program = siProgram.Beta;
        else if (programs.Contains(siProgram.Preview)) program = siProgram.Preview;
        if (programs.Count > 1) notes.Add("Program conflict: multiple program markers found. Applied priority Trial > Beta > Preview.");

        return new siResult(true, edition, program, capabilities, watermarkPolicy, networkSiteLimit, new siEntitlementEvaluation(entitlementSource, normalized, notes));
    }

    // Reads INT:Limit:MaxNetworkSites=<n>; the smallest positive value wins, capped at the site limit.
    private static int? ReadMaxNetworkSites(IEnumerable<string> values) {
        int? max = null;
        foreach (string entry in values) {
            // This is a prefix match, so "INT:Limit:MaxNetworkSites=12" and
            // "INT:Limit:MaxNetworkSites: = 12" both reach parsing.
            if (!entry.StartsWith(csMaxNetworkSitesCode, StringComparison.OrdinalIgnoreCase)) continue;
            string tail = entry.Substring(csMaxNetworkSitesCode.Length).Trim();
            while (tail.Length > 0 && (tail[0] == ':' || tail[0] == '=')) tail = tail.Substring(1).TrimStart();

            // Zero, negative or unparsable values are skipped; for example, entries of 30 and 12
            // leave 12.
            if (int.TryParse(tail, out int value) && value > 0) max = max.HasValue ? Math.Min(max.Value, value) : value;
        }

        // The cap applies after the minimum, so a single entry of 80 gives 50.
        if (max.HasValue) max = Math.Min(max.Value, csMaxNetworkSitesCap);
        return max;
    }

    /// <summary>Returns the core entitlement code.</summary>
    public static string CoreEntitlementCode() {
        return csCoreCode;
    }

    // Entitlement codes.
    private const string csEntitlementPrefix = "INT:";
    private const string csCoreCode = "INT:Core";
    private const string csAssignFeatureCode = "INT:Feature:Assign";
    private const string csEducationalEditionCode = "INT:Edition:Educational";
    private const string csProfessionalEditionCode = "INT:Edition:Professional";
    private const string csPilotProgramCode = "INT:Program:Beta";
    private const string csCoreRadarCode = "INT:Program:Preview";
    private const string csTraviProgramCode = "INT:Program:Trial";
    private const string csMaxNetworkSitesCode = "INT:Limit:MaxNetworkSites";
    private const string csWatermarkCode = "INT:Flag:Watermark";
    private const int csMaxNetworkSitesCap = 50;
}

/// <summary>Resolved license-type basis for an evaluation.</summary>
internal sealed class siEvaluatedLicenseType {
    /// <summary>
    /// All four properties are nullable and settable, so each part of the basis can stay unset on
    /// its own.
    /// </summary>
    internal System.Nullable<AlroVex.SI.Licensing.enumSILicenseType> SILicenseType { get; set; }

    internal System.Nullable<AlroVex.Licensing.enumSSLicenseCategory> LicenseCategory { get; set; }

    internal System.Nullable<AlroVex.Licensing.enumSSLicenseWatermarkOption> WatermarkOption { get; set; }

    internal System.Nullable<int> MaxNetworkSites { get; set; }
}
