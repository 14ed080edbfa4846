namespace com.garravan.Client.Encryption
{
    public enum XmlRsaSignatureOptions
    {
        OmitSignature = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        /// <summary>
        /// These aliases share values with UseClientKey and UseServerKey and compare equal to them.
        /// </summary>
        EncryptionDefault = UseClientKey,
        DecryptionDefault = UseServerKey
    }
}
