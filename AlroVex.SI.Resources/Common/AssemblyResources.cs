namespace Common.Resources
{
    /// <summary>
    /// Names shared by the assemblies' resource settings.
    /// </summary>
    public static class AssemblyResources
    {
        /// <summary>
        /// The culture of the texts written in the XAML, the code and the strings dictionary.
        /// </summary>
        public const string Locale_English = "en";
    }
}
