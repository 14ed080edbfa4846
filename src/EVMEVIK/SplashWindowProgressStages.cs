namespace EVMEVIK
{
    /// <summary>
    /// These are state indicators for the initial Loading- and Splash Window.
    /// </summary>
    public enum SplashWindowProgressStages
    {
        /// <summary>
        /// Indicates the splash screen has been shown.
        /// </summary>
        SplashShown,
        /// <summary>
        /// Indicates the ResourceDictionaries are loaded. MainWindow can be created.
        /// </summary>
        ResourcesLoaded,
        /// <summary>
        /// Indicates MainWindow has been created. Window can be shown.
        /// </summary>
        MainWindowCreated,
        /// <summary>
        /// Indicates that MainWindow has been shown. Splash screen can be disappeared.
        /// </summary>
        MainWindowShown
    }
}
