using System.Collections.Generic;

/// <summary>
/// The licence the licensing service activated for this session.
/// </summary>
internal sealed class ActivatedLicense
{
    internal ActivatedLicensedItem LicensedItem { get; set; }
}

/// <summary>
/// The licensed item of an activated licence: the licence and profile names it was granted under.
/// </summary>
internal sealed class ActivatedLicensedItem
{
    internal IList<string> LicenseNames { get; set; }

    internal IList<string> ProfileNames { get; set; }
}
