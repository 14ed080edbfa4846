namespace com.garravan.Client.Encryption
{
    /// <summary>
    /// The format of an encrypted document, as its FormatVersion element gives it.
    /// </summary>
    internal enum XmlRsaEncryptionFormatVersionOptions
    {
        Version_1_0,
        Version_2_0
    }
}
