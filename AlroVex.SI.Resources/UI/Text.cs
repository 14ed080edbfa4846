namespace AlroVex.SI.UI.Resources
{
    /// <summary>
    /// Dialog texts that the XAML reads with x:Static; they are entries of the strings dictionary.
    /// </summary>
    public static class Text
    {
        public static string dialogUserReportTitle => SI.Resources.Strings.GetString(nameof(dialogUserReportTitle));
    }
}
