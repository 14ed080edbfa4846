/// <summary>
/// The user's preferences for update checks.
/// </summary>
internal static class AppPreferences
{
    /// <summary>
    /// Which updates to look for: the name of an update scope. Nothing in this source sets one.
    /// </summary>
    internal static string UpdateCheckScope { get; set; } = string.Empty;
}
