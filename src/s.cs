using System.Collections.Generic;
using com.garravan.Client.Licensing;

/// <summary>
/// The licence copies (aliases) the program keeps beside its licence file.
/// </summary>
internal static partial class s
{
    private static readonly List<LicenseAlias> aliases = new List<LicenseAlias>();

    /// <summary>
    /// The aliases to add to a product licence; none are kept unless added here.
    /// </summary>
    internal static List<LicenseAlias> f()
    {
        return aliases;
    }
}
