using System;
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

    /// <summary>
    /// Where copies of the offline floating licence of a PLUS licence are kept (registry key,
    /// value name). The shipped program hides these locations; they are not in this source and
    /// none is put in their place, so no offline licence is kept.
    /// </summary>
    internal static List<Tuple<string, string>> a()
    {
        return new List<Tuple<string, string>>();
    }

    /// <summary>
    /// Where copies of the offline floating licence of a NETWORK licence are kept; likewise not in
    /// this source.
    /// </summary>
    internal static List<Tuple<string, string>> b()
    {
        return new List<Tuple<string, string>>();
    }
}
