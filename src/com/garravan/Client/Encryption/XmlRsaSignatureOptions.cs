namespace com.garravan.Client.Encryption
{
    public enum XmlRsaSignatureOptions
    {
        OmitSignature = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        /// <summary>
        /// The caller handles the signature itself: the built-in verification step is skipped.
        /// </summary>
        Custom = 3,
        /// <summary>
        /// These aliases share values with UseClientKey and UseServerKey and compare equal to them.
        /// </summary>
        EncryptionDefault = UseClientKey,
        DecryptionDefault = UseServerKey
    }
}
