namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Names of string resources that code spells through nameof, so a renamed key fails to
    /// compile instead of showing nothing.
    /// </summary>
    public static class ResourceKeys
    {
        public const string msgboxtextWarningCaption = nameof(msgboxtextWarningCaption);

        public const string msgboxtextErrorCaption = nameof(msgboxtextErrorCaption);

        public const string dialogtextNetworkConfiguration = nameof(dialogtextNetworkConfiguration);
    }
}
