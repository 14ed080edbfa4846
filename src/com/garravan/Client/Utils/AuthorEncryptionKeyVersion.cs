namespace com.garravan.Client.Utils
{
    /// <summary>
    /// The version of the key envelope an <see cref="AuthorEncryptionKey"/> was loaded from. A
    /// version 2 envelope carries the second (4096-bit) key pair; Base64License marks keys whose
    /// web service responses carry the licence Base64-encoded.
    /// </summary>
    public enum AuthorEncryptionKeyVersion
    {
        Version1 = 1,
        Version2 = 2,
        Base64License = 3
    }
}
