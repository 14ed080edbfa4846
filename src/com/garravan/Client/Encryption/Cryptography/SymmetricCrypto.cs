using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using com.garravan.Client.Encryption.Cryptography.Xml;

namespace com.garravan.Client.Encryption.Cryptography {
    /// <summary>
    /// A parent class to define common methods between encryption strategies.
    /// </summary>
    internal abstract class SymmetricCrypto : IDisposable {
        #region Private attributes

        /// <summary>
        /// The cryptographic provider.
        /// </summary>
        private SymmetricAlgorithm _cryptoSP = null;

        #endregion

        #region Private attributes

        /// <summary>
        /// A boolean that indicates whether this object has been disposed.
        /// </summary>
        private bool _disposed = false;

        #endregion

        #region Properties

        /// <summary>
        /// The cryptographic provider.
        /// </summary>
        internal SymmetricAlgorithm CryptoSP {
            get {
                return _cryptoSP;
            }
            set {
                _cryptoSP = value;
            }
        }

        /// <summary>
        /// Gets or sets the initialization vector.
        /// </summary>
        internal string IV {
            get {
                // Throws if the provider has been released, since _cryptoSP is then null.
                return Convert.ToBase64String(_cryptoSP.IV);
            }
            set {
                // Invalid Base64 throws FormatException; a decoded length the algorithm does not
                // accept throws from the IV setter.
                _cryptoSP.IV = Convert.FromBase64String(value);
            }
        }

        /// <summary>
        /// Gets or sets the encryption key.
        /// </summary>
        internal string Key {
            get {
                return Convert.ToBase64String(_cryptoSP.Key);
            }
            set {
                _cryptoSP.Key = Convert.FromBase64String(value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Caller constructor for creating new instances of this class.
        /// </summary>
        /// <param name="cryptoSP">A SymmetricAlgorithm object to be used.</param>
        internal SymmetricCrypto(SymmetricAlgorithm cryptoSP) {
            Init(cryptoSP);
        }

        /// <summary>
        /// Caller constructor for creating new instances of this class.
        /// </summary>
        /// <param name="cryptoSP">A SymmetricAlgorithm object to be used.</param>
        /// <param name="iv">Base64-encoded initialization vector to use.</param>
        /// <param name="key">Base64-encoded encryption key to use.</param>
        internal SymmetricCrypto(SymmetricAlgorithm cryptoSP, string iv, string key) {
            Init(cryptoSP, iv, key);
        }

        #endregion

        /// <summary>
        /// Instantiates the object.
        /// </summary>
        /// <param name="cryptoSP">A SymmetricAlgorithm object to use.</param>
        private void Init(SymmetricAlgorithm cryptoSP) {
            _cryptoSP = cryptoSP;
        }

        /// <summary>
        /// Instatiates the object using the given cryptographic parameters.
        /// </summary>
        /// <param name="cryptoSP">A SymmetricAlgorithm object to use.</param>
        /// <param name="iv">Base64-encoded initialization vector to use.</param>
        /// <param name="key">Base64-encoded encryption key to use.</param>
        private void Init(SymmetricAlgorithm cryptoSP, string iv, string key) {
            // The provider must be set before the IV and Key setters run, because they write
            // straight into it.
            _cryptoSP = cryptoSP;

            IV = iv;
            Key = key;
        }

        /// <summary>
        /// Encrypts the given data with the supplied binary key.
        /// </summary>
        /// <param name="plainData">The unencrypted data that you want to convert.</param>
        /// <returns>The encrypted data produced by the encryption algorithm.</returns>
        internal virtual byte[] Encrypt(byte[] plainData) {
            byte[] cipherText = null;

            using(ICryptoTransform encryptor = CryptoSP.CreateEncryptor()) {
                using(MemoryStream memoryStream = new MemoryStream()) {
                    using(CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                        cryptoStream.Write(plainData, 0, plainData.Length);
                        // FlushFinalBlock adds the padding block; the buffer must be read only
                        // after it, or the last block is missing. With PKCS7 padding, 16 plain
                        // bytes give 32 cipher bytes.
                        cryptoStream.FlushFinalBlock();
                        cipherText = memoryStream.ToArray();
                    }
                }
            }

            return cipherText;
        }

        /// <summary>
        /// Decrypts the given data with the supplied privatekey.
        /// </summary>
        /// <param name="cipherText">The data you want to decrypt.</param>
        /// <returns>The unecrypted data produced by the encryption algorithm.</returns>
        internal virtual byte[] Decrypt(byte[] cipherText) {
            // This array is always replaced by the stream output below; the decrypted length is
            // shorter than the ciphertext by the padding.
            byte[] plainData = new byte[cipherText.Length];

            using(ICryptoTransform decryptor = CryptoSP.CreateDecryptor()) {
                using(MemoryStream inputStream = new MemoryStream(cipherText)) {
                    using(MemoryStream outputStream = new MemoryStream()) {
                        using(CryptoStream cryptoStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read)) {
                            byte[] buffer = new byte[1024];
                            // Reading in 1024-byte chunks until Read returns 0 collects all
                            // output, because a single Read may return fewer bytes than are
                            // available.
                            int bytesRead = cryptoStream.Read(buffer, 0, buffer.Length);

                            while(bytesRead > 0) {
                                outputStream.Write(buffer, 0, bytesRead);
                                bytesRead = cryptoStream.Read(buffer, 0, buffer.Length);
                            }

                            cryptoStream.Flush();
                            plainData = outputStream.ToArray();
                        }
                    }
                }
            }

            return plainData;
        }

        /// <summary>
        /// Encrypts the given XML element as a standard Xml XmlElement.
        /// </summary>
        /// <param name="memberDoc">An XmlDocument to encrypt.</param>
        /// <param name="targetElement">The element name to encrypt.</param>
        internal virtual void EncryptXml(ref XmlDocument memberDoc, string targetElement) {
            // Only the first element with this tag name is encrypted; if none exists,
            // elementToEncrypt is null and the next line throws.
            XmlElement elementToEncrypt = memberDoc.GetElementsByTagName(targetElement)[0] as XmlElement;
            // Only the inner XML is encrypted, so the element's own tag and attributes are not
            // part of the ciphertext.
            byte[] encryptedElement = Encrypt(Encoding.UTF8.GetBytes(elementToEncrypt.InnerXml.ToCharArray()));

            EncryptedData encryptedDocument = new EncryptedData();
            // Marks the payload as a whole element in the XML Encryption element type, with the
            // tag name reused as the Id.
            encryptedDocument.Type = "http://www.w3.org/2001/04/xmlenc#Element";
            encryptedDocument.Id = targetElement;
            encryptedDocument.CipherData.CipherValue = encryptedElement;

            // The false argument replaces the whole element rather than only its content, so the
            // encrypted data takes the place of the element itself.
            EncryptedXml.ReplaceElement(elementToEncrypt, encryptedDocument, false);
        }

        /// <summary>
        /// Clears and releases the cryptographic provider.
        /// </summary>
        internal virtual void ReleaseProvider() {
            if(_cryptoSP != null) {
                // Clear releases the provider and wipes its key material; after this the IV, Key,
                // Encrypt and Decrypt members throw on a null provider.
                _cryptoSP.Clear();
                _cryptoSP = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose of the object.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Run Dispose when disposing this object.
        /// </summary>
        /// <param name="disposing">Whether or not to run the context-specific cleanup method.</param>
        private void Dispose(bool disposing) {
            if(!_disposed) {
                if(disposing) {
                    ReleaseProvider();
                }
            }

            // Set on every call, so a later Dispose does nothing even when the first ran without
            // disposing.
            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Creates a new instance of the algorithm type in use.
        /// </summary>
        /// <returns>The new algorithm instance.</returns>
        internal virtual SymmetricAlgorithm CreateAlgorithmInstance() {
            // Creates a fresh object of the same concrete type by reflection, so generated keys
            // and IVs never change the live provider's settings. The type needs a public
            // parameterless constructor.
            return (SymmetricAlgorithm)Assembly.GetAssembly(CryptoSP.GetType()).CreateInstance(CryptoSP.GetType().FullName);
        }

        /// <summary>
        /// Creates a key of the given length.
        /// </summary>
        /// <param name="bits">The number of bits the generated key should have.</param>
        /// <returns>The generated key.</returns>
        internal virtual string CreateKey(int bits) {
            string returnKey;

            returnKey = "";

            using(SymmetricAlgorithm cryptoSP = CreateAlgorithmInstance()) {
                // The size must be one the algorithm permits, such as 128, 192 or 256 for AES, or
                // the setter throws.
                cryptoSP.KeySize = bits;
                cryptoSP.GenerateKey();
                returnKey = Convert.ToBase64String(cryptoSP.Key);
            }

            return returnKey;
        }

        /// <summary>
        /// Generates an encryption key.
        /// </summary>
        /// <returns>The new encryption key.</returns>
        internal virtual string GetKey() {
            // A new random key with the same bit size as the current provider; the current key is
            // left unchanged.
            return CreateKey(_cryptoSP.KeySize);
        }

        /// <summary>
        /// Generates an initialization vector.
        /// </summary>
        /// <returns>The new initialization vector.</returns>
        internal virtual string GetInitVector() {
            string returnInitVector;

            returnInitVector = "";

            using(SymmetricAlgorithm cryptoSP = CreateAlgorithmInstance()) {
                // The IV length follows the new instance's block size, 16 bytes for AES.
                cryptoSP.GenerateIV();
                returnInitVector = Convert.ToBase64String(cryptoSP.IV);
            }

            return returnInitVector;
        }
    }
}
