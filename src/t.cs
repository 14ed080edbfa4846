using System;

/// <summary>
/// Matches a product version against a licence credit's allowed versions.
/// </summary>
internal static class t
{
    /// <summary>
    /// The allowed versions are a list separated by commas, semicolons or spaces; an entry
    /// matches the version itself or, ending in "*", every version that starts with the part
    /// before it. For example "10.*, 11.0" allows "11.0" and "10.2" but not "12.0".
    /// </summary>
    internal static bool a(string version, string allowedVersions)
    {
        foreach (string entry in allowedVersions.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (entry.EndsWith("*", StringComparison.Ordinal)
                ? version.StartsWith(entry.Substring(0, entry.Length - 1), StringComparison.OrdinalIgnoreCase)
                : string.Equals(entry, version, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
}
