using System.Security.Cryptography;

namespace com.garravan.Client.Encryption.Cryptography {
    /// <summary>
    /// This class is used to encrypt/decrypt the product key bytes and XML documents (using advanced AES encryption and cipher block chaining).
    /// </summary>
    internal partial class AesWithCbc : SymmetricCrypto {
        #region Constructors

        /// <summary>
        /// Creates the cipher with the given IV (16 bytes) and key (32 bytes).
        /// </summary>
        internal AesWithCbc(byte[] iv, byte[] key)
            : base(CreateCryptoProvider(iv, key)) {
        }

        /// <summary>
        /// Creates the cipher with a new random 256-bit key and IV, as used for a session key.
        /// </summary>
        internal AesWithCbc()
            : base(Aes.Create()) {
            CryptoSP.KeySize = 256;
            CryptoSP.GenerateKey();
            CryptoSP.GenerateIV();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The first part of the session key: the key itself, in Base64.
        /// </summary>
        internal string GetKeyPart1() {
            return Key;
        }

        /// <summary>
        /// The second part of the session key: the IV, in Base64.
        /// </summary>
        internal string GetKeyPart2() {
            return IV;
        }

        /// <summary>
        /// Replaces the first element of that name with its encrypted form.
        /// </summary>
        internal void TransformElement(ref System.Xml.XmlDocument document, string elementName) {
            EncryptXml(ref document, elementName);
        }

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
