namespace com.garravan.Client.Encryption.Cryptography {
    /// <summary>
    /// The kind of encryption an AES key blob describes, stored in one byte of the blob. No value
    /// is named by the code that reads and writes blobs.
    /// </summary>
    internal enum EncryptionType : byte {
    }
}
