using System;
using System.Collections.Generic;

/// <summary>
/// The edition an entitlement grants; Standard when it names none.
/// </summary>
internal enum siEdition
{
    Standard,
    Professional,
    Educational
}

/// <summary>
/// The programme a licence belongs to; Commercial when no programme marker is present.
/// </summary>
internal enum siProgram
{
    None,
    Commercial,
    Trial,
    Beta,
    Preview
}

/// <summary>
/// The features an entitlement grants.
/// </summary>
[Flags]
internal enum siCapabilities
{
    None = 0,
    Core = 1,
    Assign = 2
}

/// <summary>
/// Whether outputs carry the watermark.
/// </summary>
[Flags]
internal enum siWatermarkPolicy
{
    None = 0,
    Watermark = 1
}

/// <summary>
/// The largest number of sites a network may have; no value when the entitlement sets none.
/// </summary>
internal sealed class siNetworkSiteLimit
{
    internal static readonly siNetworkSiteLimit None = new siNetworkSiteLimit(null);

    internal siNetworkSiteLimit(int? maxNetworkSites)
    {
        MaxNetworkSites = maxNetworkSites;
    }

    internal int? MaxNetworkSites { get; }
}

/// <summary>
/// Where the codes of an evaluation came from, the codes themselves and the notes made while
/// applying the rules, for tracing.
/// </summary>
internal sealed class siEntitlementEvaluation
{
    internal siEntitlementEvaluation(string source, IEnumerable<string> codes, IEnumerable<string> notes)
    {
        Source = source;
        Codes = new List<string>(codes);
        Notes = new List<string>(notes);
    }

    internal string Source { get; }

    internal IReadOnlyList<string> Codes { get; }

    internal IReadOnlyList<string> Notes { get; }
}

/// <summary>
/// The outcome of evaluating entitlement codes. Empty is the result of no codes at all.
/// </summary>
internal sealed class siResult
{
    internal static readonly siResult Empty = new siResult(false, siEdition.Standard, siProgram.None, siCapabilities.None, siWatermarkPolicy.None, siNetworkSiteLimit.None, new siEntitlementEvaluation(string.Empty, Array.Empty<string>(), Array.Empty<string>()));

    internal siResult(bool isEntitled, siEdition edition, siProgram program, siCapabilities capabilities, siWatermarkPolicy watermarkPolicy, siNetworkSiteLimit networkSiteLimit, siEntitlementEvaluation evaluation)
    {
        IsEntitled = isEntitled;
        Edition = edition;
        Program = program;
        Capabilities = capabilities;
        WatermarkPolicy = watermarkPolicy;
        NetworkSiteLimit = networkSiteLimit;
        Evaluation = evaluation;
    }

    internal bool IsEntitled { get; }

    internal siEdition Edition { get; }

    internal siProgram Program { get; }

    internal siCapabilities Capabilities { get; }

    internal siWatermarkPolicy WatermarkPolicy { get; }

    internal siNetworkSiteLimit NetworkSiteLimit { get; }

    internal siEntitlementEvaluation Evaluation { get; }
}
