namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Settings of the licensing library that shape what it writes.
    /// </summary>
    internal static class LicensingSettings
    {
        /// <summary>
        /// Encrypted output carries no key information: the reader holds its keys, so a KeyInfo
        /// element would only tell which key was used.
        /// </summary>
        internal static bool ShouldRemoveKeyInfo()
        {
            return true;
        }
    }
}
