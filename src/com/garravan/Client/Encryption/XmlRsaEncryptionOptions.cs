namespace com.garravan.Client.Encryption
{
    public enum XmlRsaEncryptionOptions
    {
        /// <summary>
        /// Values are explicit, so they stay fixed if members are reordered.
        /// </summary>
        OmitEncryption = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        Default = 3,
        /// <summary>
        /// The caller handles encryption itself: the built-in decryption step is skipped.
        /// </summary>
        Custom = 4
    }
}
