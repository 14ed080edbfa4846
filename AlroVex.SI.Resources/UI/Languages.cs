namespace AlroVex.SI.UI.Resources.Languages
{
    /// <summary>
    /// Texts of the user report dialogs that the XAML reads with x:Static; they are entries of
    /// the strings dictionary.
    /// </summary>
    public static class Languages
    {
        public static string Text_UserReport_Templates => SI.Resources.Strings.GetString(nameof(Text_UserReport_Templates));

        public static string Text_UserReport_SelectAll => SI.Resources.Strings.GetString(nameof(Text_UserReport_SelectAll));

        public static string DCOkTextBlock => SI.Resources.Strings.GetString(nameof(DCOkTextBlock));
    }
}
