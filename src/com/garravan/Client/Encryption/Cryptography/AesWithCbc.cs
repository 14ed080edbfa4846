using System.Security.Cryptography;

namespace com.garravan.Client.Encryption.Cryptography {
    /// <summary>
    /// This class is used to encrypt/decrypt the product key bytes and XML documents (using advanced AES encryption and cipher block chaining).
    /// </summary>
    internal partial class AesWithCbc : SymmetricCrypto {
        #region Methods

        /// <summary>
        /// Creates and returns a new cryptographic service provider using the supplied IV and key.
        /// </summary>
        /// <param name="iv">The IV to use.</param>
        /// <param name="key">The key to use.</param>
        /// <returns>A cryptographic service provider.</returns>
        private static AesCryptoServiceProvider CreateCryptoProvider(byte[] iv, byte[] key) {
            // IV is assigned before Key; both must have sizes AES accepts (16-byte IV; 16, 24 or
            // 32-byte key) or the setter throws.
            return new AesCryptoServiceProvider() { IV = iv, Key = key };
        }

        #endregion
    }
}
