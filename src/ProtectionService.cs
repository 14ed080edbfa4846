namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// The protection runtime call the assignment analysis windows make before they load their
    /// XAML (the obfuscator's start-up call). Nothing reads a result and it does nothing here.
    /// </summary>
    internal static class ProtectionService
    {
        internal static void EnforceCompilationConstraints()
        {
        }
    }
}
