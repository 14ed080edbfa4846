namespace AlroVex
{
    /// <summary>
    /// The library initializer a tab item constructor calls before it loads its XAML (the
    /// obfuscator's start-up call of the library). Nothing reads a result and it does nothing here.
    /// </summary>
    internal class _0_Library_Initializer
    {
        internal void Initialize()
        {
        }
    }
}
