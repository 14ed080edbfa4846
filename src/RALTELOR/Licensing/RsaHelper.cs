/*
 * Wraps one RSA key to encrypt, decrypt, sign and verify strings and XML licence documents,
 * turning text into bytes with a settable encoding (UTF-8 unless changed). Data longer than one
 * RSA block is split by EncryptDecrypt, and each block is processed on its own; Encrypt, Decrypt
 * and EncryptXmlElement all go through it. XML signing canonicalizes the document before a
 * Signature element is added, and VerifyXml removes that element before canonicalizing again, so
 * both hash the same bytes. The key comes from a constructor or from FromXmlString, and every
 * operation needs it until Dispose or Clear drops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Encryption.Cryptography.Xml;
using com.garravan.Client.Utils;

namespace RALTELOR.Licensing {

    /// <summary>
    /// Holds one disposable RSA instance plus padding and encoding settings; an instance is not
    /// meant to be used after Dispose, since the provider field is then null.
    /// </summary>
    internal class RsaHelper : IDisposable {
        /// <summary>
        /// Key used by every operation; FromXmlString replaces it, and Dispose and Clear set it to
        /// null.
        /// </summary>
        private System.Security.Cryptography.RSA provider;
        /// <summary>
        /// Defaults to true and decides which padding overhead EncryptDecrypt subtracts when sizing
        /// plaintext blocks.
        /// </summary>
        private Boolean useOaepPadding;
        /// <summary>
        /// Set by the constructors but never read by the shown methods.
        /// </summary>
        private KeyStore keyStore;
        /// <summary>
        /// Converts between strings and bytes in Encrypt, Decrypt, Sign, Verify, Canonicalize and
        /// XML encryption; both sides must use the same encoding.
        /// </summary>
        private Encoding encoding;
        /// <summary>
        /// PKCS#1 v1.5 encryption padding takes 11 bytes of each block.
        /// </summary>
        internal const int Pkcs1PaddingLength = 11;
        private Boolean disposed;

        /// <summary>
        /// Builds a helper with a new 1024-bit key.
        /// </summary>
        internal RsaHelper() {
           this.useOaepPadding = true;
            this.keyStore = KeyStore.User;
            this.encoding = Encoding.UTF8;
            this.provider = GetNewProvider(1024);
        }
        
        /// <summary>
        /// Builds a helper with a new key of keyLength bits.
        /// </summary>
        internal RsaHelper(int keyLength) {
           this.useOaepPadding = true;
            this.keyStore = KeyStore.User;
            this.encoding = Encoding.UTF8;
            this.provider = GetNewProvider(keyLength);
        }
        
        [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the parameterless RsaHelper constructor instead.")]
        internal RsaHelper(KeyStore keyStore) {
           this.useOaepPadding = true;
            this.keyStore = KeyStore.User;
            this.encoding = Encoding.UTF8;

            // Overwrites the default set above; the key itself is still created the same way.
            this.keyStore = keyStore;
            this.provider = GetNewProvider(1024);
        }
        
        /// <summary>
        /// Creates the platform RSA implementation and sets its key size; the caller owns and must
        /// dispose the result.
        /// </summary>
        internal static System.Security.Cryptography.RSA GetNewProvider(int keyLength) {
            
            System.Security.Cryptography.RSA rsa = RSA.Create();

            rsa.KeySize = keyLength;
            return rsa;
        }
        
        [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the override GetNewProvider(int keyLength) method instead.")]
        internal static System.Security.Cryptography.RSA GetNewProvider(int keyLength, KeyStore keyStore) {
            
            System.Security.Cryptography.RSA rsa = RSA.Create();

            rsa.KeySize = keyLength;
            return rsa;
        }
        
        [Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.")]
        internal void Clear() {

            if (this.provider != null) {
                this.provider.Clear();
                this.provider = null;
            }
        }
        
        internal Boolean GetUseOaepPadding() {
            
            return this.useOaepPadding;
        }
        
        internal void SetUseOaepPadding(Boolean value) {
            this.useOaepPadding = value;
        }
        
        internal System.Text.Encoding GetEncoding() {
            
            return this.encoding;
        }
        
        internal void SetEncoding(System.Text.Encoding value) {
            this.encoding = value;
        }
        
        /// <summary>
        /// Delegates the export to RSAExtensions; private parameters are included only when asked.
        /// </summary>
        internal String ToXmlString(Boolean includePrivateParameters) {
            
            return RSAExtensions.ToXmlString(this.provider, includePrivateParameters);
        }
        
        internal void FromXmlString(String xml) {

            // Disposes the old key first so replacing it does not leak the previous instance.
            this.provider.Dispose();
            this.provider = GetNewProvider(1024);
            // The imported parameters replace the 1024-bit key generated just above.
            RSAExtensions.FromXmlString(this.provider, xml);
        } 
        
        /// <summary>
        /// Creates a throwaway key and returns it as XML including private parameters.
        /// </summary>
        internal static String CreateKeyXml(int keyLength) {
            
            return CreateKeyXml(keyLength, true);
        }
        
        internal static String CreateKeyXml(int keyLength, Boolean includePrivateParameters) {
            
            string xml;
            // The key is disposed once exported, so only the XML string survives.
            using (System.Security.Cryptography.RSA rsa = GetNewProvider(keyLength))
            {

                xml = RSAExtensions.ToXmlString(rsa, includePrivateParameters);
            }
            return xml;
        }
        
        [Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the override GetNewProvider(int keyLength) method instead.")]
        internal static String CreateKeyXml(int keyLength, Boolean includePrivateParameters, KeyStore keyStore) {
            
            string xml;
            using (System.Security.Cryptography.RSA rsa = GetNewProvider(keyLength, keyStore))
            {

                xml = RSAExtensions.ToXmlString(rsa, includePrivateParameters);
            }
            return xml;
        }
        
        /// <summary>
        /// Returns base64 of the concatenated encrypted blocks; a null text throws on ToCharArray.
        /// </summary>
        internal String Encrypt(String text) {
            
            byte[] data = this.GetEncoding().GetBytes(text.ToCharArray());

            return Convert.ToBase64String(this.EncryptDecrypt(this.provider, data, CryptoOperation.Encrypt));
        }
        
        /// <summary>
        /// Expects base64 produced by Encrypt with the matching private key and the same encoding.
        /// </summary>
        internal String Decrypt(String text) {
            
            byte[] data = Convert.FromBase64String(text);
            byte[] decrypted = this.EncryptDecrypt(this.provider, data, CryptoOperation.Decrypt);

            return this.GetEncoding().GetString(decrypted);
        }
        
        /// <summary>
        /// Signs the SHA-1 hash of the encoded text with PKCS#1 v1.5 padding and returns it as
        /// base64.
        /// </summary>
        internal String Sign(String text) {
            
            String signature;
            byte[] data = this.GetEncoding().GetBytes(text.ToCharArray());
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {

                signature = Convert.ToBase64String(this.provider.SignHash(sha1.ComputeHash(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            }
            return signature;
        }
        
        /// <summary>
        /// Recomputes the SHA-1 hash of the encoded text and checks it against the base64
        /// signature; a signature that is not valid base64 makes FromBase64String throw instead of
        /// returning false.
        /// </summary>
        internal Boolean Verify(String text, String signature) {
            
            Boolean valid;
            byte[] data = this.GetEncoding().GetBytes(text.ToCharArray());
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {

                valid = this.provider.VerifyHash(sha1.ComputeHash(data), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
            return valid;
        }

        /// <summary>
        /// Splits data into blocks, processes each with the RSA key and concatenates the outputs.
        /// Example with a 1024-bit key: the modulus is 128 bytes, so encryption uses 64-byte
        /// blocks, and a 100-byte input becomes blocks of 64 and 36 bytes, each encrypted to 128
        /// bytes, 256 in total. Decryption then reads 128-byte blocks, giving two blocks again.
        /// Empty input gives zero blocks and an empty array.
        /// </summary>
        internal byte[] EncryptDecrypt(System.Security.Cryptography.RSA rsa, byte[] data, CryptoOperation operation) {
            
            // The modulus length in bytes is the size of every ciphertext block, so decryption
            // uses it unchanged.
            int blockSize = rsa.ExportParameters(false).Modulus.Length;
            int dataLength = data.Length;
            int blockCount = 0;
            int totalLength = 0;

            using (MemoryStream output = new MemoryStream())
            {

                if (operation == CryptoOperation.Encrypt)
                {
                    // Plaintext blocks start at half the modulus, which stays under both padding
                    // limits for usual key sizes.
                    blockSize /= 2;

                    // OAEP with SHA-1 costs 42 bytes per block (two 20-byte hashes plus 2); the
                    // cut applies only if half the modulus would exceed that limit, which for 1024
                    // bits (64 > 86) it does not.
                    if (this.useOaepPadding && blockSize > rsa.ExportParameters(false).Modulus.Length - 42)
                    {
                        blockSize -= 42;
                    }
                    else if (blockSize > rsa.ExportParameters(false).Modulus.Length - Pkcs1PaddingLength)
                    {
                        blockSize -= Pkcs1PaddingLength;
                    }
                }

                // Ceiling division: a partial final block still counts.
                blockCount = dataLength / blockSize;

                if (dataLength % blockSize != 0)
                {
                    blockCount++;
                }

                for (int blockIndex = 0; blockIndex < blockCount; blockIndex++)
                {
                    int length = blockSize;

                    // The final block takes whatever bytes remain, which may be fewer than
                    // blockSize.
                    if (blockIndex == blockCount - 1)
                    {
                        length = dataLength - blockIndex * blockSize;
                    }

                    byte[] block = new byte[length];
                    Array.Copy(data, blockIndex * blockSize, block, 0, length);

                    byte[] processed;

                    if (operation == CryptoOperation.Encrypt)
                    {
                        processed = rsa.Encrypt(block, RSAEncryptionPadding.OaepSHA1);
                    }
                    else if (operation == CryptoOperation.Decrypt)
                    {
                        processed = rsa.Decrypt(block, RSAEncryptionPadding.OaepSHA1);
                    }
                    else
                    {
                        // Reached only for a CryptoOperation value outside the two defined
                        // members; the caller then gets null rather than an array.
                        return null;
                    }

                    output.Write(processed, 0, processed.Length);
                    totalLength += processed.Length;
                }

                byte[] result = new byte[totalLength];
                // Rewinds the stream so the read returns all the bytes written by the loop.
                output.Seek(0L, SeekOrigin.Begin);
                output.Read(result, 0, totalLength);

                return result;
            }
        }
        
        /// <summary>
        /// Produces the C14N form of the whole document without comments, decoded with the helper's
        /// encoding; SignXml and VerifyXml both hash this string, so it must stay deterministic.
        /// </summary>
        internal String Canonicalize(XmlDocument document) {
            
            string canonicalXml;

            XmlUrlResolver resolver = new XmlUrlResolver();
            // Any external resources the transform resolves are fetched with the process's default
            // credentials.
            resolver.Credentials = System.Net.CredentialCache.DefaultCredentials;

            XmlDsigC14NTransform transform = new XmlDsigC14NTransform(false)
            {
                Resolver = resolver
            };

            transform.LoadInput(document);
            using (MemoryStream stream = (MemoryStream)transform.GetOutput())
            {

                canonicalXml = this.GetEncoding().GetString(stream.ToArray());
            }
            return canonicalXml;
        }
        
        /// <summary>
        /// Hashes the canonical form first and then appends the Signature element, so the signature
        /// covers the document as it was before signing.
        /// </summary>
        internal void SignXml(ref XmlDocument document) {
            
            string canonicalXml = this.Canonicalize(document);

            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {

                XmlAttribute namespaceAttribute = document.CreateAttribute("xmlns");
                namespaceAttribute.Value = "http://www.w3.org/2000/09/xmldsig#";
                // VerifyXml looks for this element as a direct child of the root and reads its
                // first child as the value.
                XmlElement signatureElement = XmlHelper.AddNewElement(ref document, "Signature", "");
                
                signatureElement.Attributes.Append(namespaceAttribute);
                XmlHelper.AddNewElement(ref document, ref signatureElement, "SignatureValue", Convert.ToBase64String(this.provider.SignHash(sha1.ComputeHash(this.GetEncoding().GetBytes(canonicalXml.ToCharArray())), System.Security.Cryptography.HashAlgorithmName.SHA1, System.Security.Cryptography.RSASignaturePadding.Pkcs1)));
            }

        }
        
        /// <summary>
        /// Encrypts the inner XML of the first element with this tag name and swaps the whole
        /// element for an EncryptedData element whose Id holds the tag name, which DecryptXml later
        /// uses to rebuild it. The element must exist, or the null result throws on InnerXml.
        /// </summary>
        internal void EncryptXmlElement(ref XmlDocument document, String elementName) {
            
            XmlElement element = document.GetElementsByTagName(elementName)[0] as XmlElement;
            byte[] cipherValue = this.EncryptDecrypt(this.provider, this.GetEncoding().GetBytes(element.InnerXml.ToCharArray()), CryptoOperation.Encrypt);
            EncryptedData encryptedData = new EncryptedData();
            
            encryptedData.Type = "http://www.w3.org/2001/04/xmlenc#Element";
            encryptedData.Id = elementName;
            encryptedData.CipherData.CipherValue = cipherValue;

            // Passing false replaces the whole element rather than only its content.
            EncryptedXml.ReplaceElement(element, encryptedData, false);
        }
        
        /// <summary>
        /// Decrypts every EncryptedData element anywhere in the document.
        /// </summary>
        internal void DecryptXml(ref XmlDocument document) {
            
            this.DecryptXml(ref document, true);
        }
        
        /// <summary>
        /// Each pass re-queries the tree, because replacing a node changes it, and decrypts only
        /// the first EncryptedData found; the loop ends when none are left. With
        /// searchAllDescendants false only direct children of the root are considered.
        /// </summary>
        internal void DecryptXml(ref XmlDocument document, Boolean searchAllDescendants) {
            
            while (true)
            {
                List<XmlNode> nodes = new List<XmlNode>();

                if (searchAllDescendants)
                {
                    XmlNodeList encryptedNodes = document.GetElementsByTagName("EncryptedData");

                    for (int index = 0; index < encryptedNodes.Count; index++)
                    {
                        nodes.Add(encryptedNodes[index]);
                    }
                }
                else
                {
                    for (int index = 0; index < document.DocumentElement.ChildNodes.Count; index++)
                    {

                        if ("EncryptedData" == document.DocumentElement.ChildNodes[index].Name)
                        {
                            nodes.Add(document.DocumentElement.ChildNodes[index]);
                        }
                    }
                }

                if (nodes.Count < 1)
                {
                    return;
                }

                XmlNode encryptedNode = nodes[0];

                // The Id attribute supplies the element name that EncryptXmlElement stored; a node
                // without it throws here.
                string elementName = encryptedNode.Attributes["Id"].Value;
                // Relies on the first child's first child holding the base64 cipher text, the
                // layout that EncryptXmlElement produces.
                XmlNode cipherValueNode = encryptedNode.ChildNodes[0].ChildNodes[0];
                XmlElement decryptedElement = document.CreateElement(elementName);

                // Only the inner XML was encrypted, so the rebuilt element carries the decrypted
                // children and text under the recovered name.
                decryptedElement.InnerXml = this.Decrypt(cipherValueNode.InnerXml);
                encryptedNode.ParentNode.ReplaceChild(decryptedElement, encryptedNode);
            }
        }
        
        /// <summary>
        /// Like DecryptXml(document, searchAllDescendants), but it matches tagName instead of
        /// EncryptedData and, when id is non-empty, decrypts only nodes whose Id equals it.
        /// </summary>
        internal void DecryptXml(ref XmlDocument document, Boolean searchAllDescendants, String tagName, String id) {
            
            while (true)
            {
                List<XmlNode> nodes = new List<XmlNode>();

                if (searchAllDescendants)
                {
                    XmlNodeList matchingNodes = document.GetElementsByTagName(tagName);

                    for (int index = 0; index < matchingNodes.Count; index++)
                    {
                        nodes.Add(matchingNodes[index]);
                    }
                }
                else
                {
                    for (int index = 0; index < document.DocumentElement.ChildNodes.Count; index++)
                    {

                        if (tagName == document.DocumentElement.ChildNodes[index].Name)
                        {
                            nodes.Add(document.DocumentElement.ChildNodes[index]);
                        }
                    }
                }

                if (nodes.Count < 1)
                {
                    return;
                }

                XmlNode encryptedNode = null;

                if (string.IsNullOrEmpty(id))
                {
                    encryptedNode = nodes[0];
                }
                else
                {
                    // There is no break, so if several nodes share the id the last one is chosen.
                    for (int index = 0; index < nodes.Count; index++)
                    {

                        if (nodes[index].Attributes["Id"].Value == id)
                        {
                            encryptedNode = nodes[index];
                        }
                    }
                }

                // The requested id is absent or already decrypted, so the loop ends.
                if (encryptedNode == null)
                {
                    return;
                }

                string elementName = encryptedNode.Attributes["Id"].Value;
                XmlNode cipherValueNode = encryptedNode.ChildNodes[0].ChildNodes[0];
                XmlElement decryptedElement = document.CreateElement(elementName);

                decryptedElement.InnerXml = this.Decrypt(cipherValueNode.InnerXml);
                encryptedNode.ParentNode.ReplaceChild(decryptedElement, encryptedNode);
            }
        }
        
        /// <summary>
        /// Finds the first Signature child of the root, removes it and checks its first child's
        /// text against the canonical form of what remains. The caller's document is left without
        /// the signature element, even when verification fails.
        /// </summary>
        internal Boolean VerifyXml(XmlDocument document) {

            XmlNode signatureNode = null;

            for (int index = 0; index < document.DocumentElement.ChildNodes.Count; index++)
            {

                if ("Signature" == document.DocumentElement.ChildNodes[index].Name)
                {
                    signatureNode = document.DocumentElement.ChildNodes[index];
                    break;
                }
            }

            if (signatureNode == null)
            {
                return false;
            }

            // ChildNodes[0] is null for an empty element, which is treated as unsigned.
            XmlNode signatureValueNode = signatureNode.ChildNodes[0];

            if (signatureValueNode == null)
            {
                return false;
            }

            // Removing the node before canonicalizing recreates the exact form hashed in SignXml.
            document.DocumentElement.RemoveChild(signatureNode);

            return this.Verify(this.Canonicalize(document), signatureValueNode.InnerText);
        }
        
        /// <summary>
        /// Same as VerifyXml(document), but it looks for the named element; a null or empty name
        /// falls back to Signature.
        /// </summary>
        internal Boolean VerifyXml(String signatureElementName, XmlDocument document) {
            
            string elementName = !string.IsNullOrEmpty(signatureElementName) ? signatureElementName : "Signature";
            XmlNode signatureNode = null;

            for (int index = 0; index < document.DocumentElement.ChildNodes.Count; index++)
            {

                if (elementName == document.DocumentElement.ChildNodes[index].Name)
                {
                    signatureNode = document.DocumentElement.ChildNodes[index];
                    break;
                }
            }

            if (signatureNode == null)
            {
                return false;
            }

            XmlNode signatureValueNode = signatureNode.ChildNodes[0];

            if (signatureValueNode == null)
            {
                return false;
            }

            document.DocumentElement.RemoveChild(signatureNode);

            return this.Verify(this.Canonicalize(document), signatureValueNode.InnerText);
        }
        
        /// <summary>
        /// Disposes the key only when called from Dispose; the flag makes repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(Boolean disposing) {
            
            if (this.disposed)
            {
                return;
            }

            if (disposing && this.provider != null)
            {
                this.provider.Dispose();
                this.provider = null;
            }

            this.disposed = true;
        }
        
        public void Dispose() {
            
            this.Dispose(true);
        }

        /// <summary>
        /// Selects the direction in EncryptDecrypt.
        /// </summary>
        internal enum CryptoOperation : int
        {
            Encrypt = 0,
            Decrypt = 1,
        }

        /// <summary>
        /// Accepted only by obsolete members and has no effect on key creation.
        /// </summary>
        internal enum KeyStore : int
        {
            User = 1,
            Machine = 2,
        }
    }
}
