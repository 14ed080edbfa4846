/*
 * Produces a signed and encrypted copy of an XML document with the RSA keys held by an
 * AuthorEncryptionKey, choosing the layout by the key's version. Process copies the input and
 * passes the copy to one version path. It publishes the copy as OutputDocument only when every
 * step succeeds; on failure it stores a LicenseError in LastError and returns false. Version 1
 * signs the copy, then RSA-encrypts PrivateData. Version 2 stores an AES session key in
 * PrivateSection1, signs, RSA-encrypts that element and then transforms PrivateData with the
 * session key.
 */
using System;
using System.Xml;

using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography;
using com.garravan.Client.Utils;
using RALTELOR.Licensing;


namespace com.garravan.Client.Encryption
{
    public class XmlRsaEncryption : XmlRsaEncryptionBase
    {
        public XmlRsaEncryption() 
        {
        }

        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, XmlDocument input)
            :base (encryptionKey, input)
        {
            this.SignatureOptions = XmlRsaSignatureOptions.UseClientKey;
        }

        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, string input)
            : base(encryptionKey, input)
        {
            this.SignatureOptions = XmlRsaSignatureOptions.UseClientKey;
        }

        public XmlRsaEncryption(AuthorEncryptionKey encryptionKey, XmlNode input)
            : base(encryptionKey, input)
        {
            this.SignatureOptions = XmlRsaSignatureOptions.UseClientKey;
        }

        //				-------------------------------  Public Methods  -------------------------------

        public override bool Process()
        {
            XmlDocument tempDoc;

            // Working on a fresh copy leaves InputDocument untouched when a step fails partway;
            // with XmlResolver set to null, loading resolves no external resources.
            tempDoc = new XmlDocument();
            tempDoc.XmlResolver = null;
            tempDoc.LoadXml(this.InputDocument.InnerXml);

            // Version2 keys take the session-key path, which does its own signing; every other key
            // version signs first and then encrypts.
            if (this.EncryptionKey.Version == AuthorEncryptionKeyVersion.Version2)
            {
                if (!this.Process_Version2_0(ref tempDoc))
                {
                    return false;
                }
                this.OutputDocument = tempDoc;
                return true;
            }

            if (!this.ProcessSignature_Version1_0(ref tempDoc))
            {
                return false;
            }
            if (!this.Process_Version1_0(ref tempDoc))
            {
                return false;
            }
            this.OutputDocument = tempDoc;
            return true;
        }

        private bool Process_Version1_0(ref XmlDocument workingDocument)
        {

            // An EncryptionOptions of 0 means no encryption: the document stays as the signing
            // step left it, and no KeyInfo is removed.
            if (this.EncryptionOptions == 0)
            {
                return true;
            }

            RsaHelper rsaProviderKey;

            // Default and UseServerKey select the server key; any other non-zero value, such as
            // UseClientKey or a combination of flags equal to neither, selects the client key.
            if (this.EncryptionOptions == XmlRsaEncryptionOptions.Default || this.EncryptionOptions == XmlRsaEncryptionOptions.UseServerKey)
            {
                rsaProviderKey = this.EncryptionKey.ServerKey;
            }
            else
            {
                rsaProviderKey = this.EncryptionKey.ClientKey;
            }

            try
            {
                rsaProviderKey.EncryptXmlElement(ref workingDocument, "PrivateData");
            }
            catch (Exception ex)
            {
                this.LastError = new LicenseError(9006, ex);
                return false;
            }

            // When settings ask for it, only the first KeyInfo element anywhere under the root is
            // removed; later ones stay, and finding none is not an error.
            if (!LicensingSettings.ShouldRemoveKeyInfo())
            {
                return true;
            }

            XmlNodeList keyInfoNodes = workingDocument.DocumentElement.GetElementsByTagName("KeyInfo");
            if (keyInfoNodes.Count <= 0)
            {
                return true;
            }

            XmlNode keyInfoNode = keyInfoNodes[0];
            if (keyInfoNode == null || keyInfoNode.ParentNode == null)
            {
                return true;
            }

            keyInfoNode.ParentNode.RemoveChild(keyInfoNode);
            return true;

        }

        private bool Process_Version2_0(ref XmlDocument workingDocument)
        {

            // Unlike version 1, a zero EncryptionOptions returns before any signing, so the output
            // is an unsigned copy even when SignatureOptions is set.
            if (this.EncryptionOptions == 0)
            {
                return true;
            }

            RsaHelper rsaProviderKey;

            if (this.EncryptionOptions == XmlRsaEncryptionOptions.Default || this.EncryptionOptions == XmlRsaEncryptionOptions.UseServerKey)
            {
                rsaProviderKey = this.EncryptionKey.ServerKeyV2;
            }
            else
            {
                rsaProviderKey = this.EncryptionKey.ClientKeyV2;
            }

            try
            {
                // Disposing the session key at the end of this block is safe because the
                // PrivateData transform is the last step that uses it.
                using (AesWithCbc sessionKey = new AesWithCbc())
                {
                    // The stored value is part 1's bytes followed by part 2's bytes, re-encoded as
                    // one base64 string; parts of 3 and 2 bytes give 5 bytes, with part 1 at
                    // offsets 0 to 2 and part 2 at 3 to 4.
                    byte[] passKey1 = Convert.FromBase64String(sessionKey.GetKeyPart2());
                    byte[] passKey2 = Convert.FromBase64String(sessionKey.GetKeyPart1());
                    byte[] key = new byte[passKey2.Length + passKey1.Length];
                    Array.Copy(passKey2, key, passKey2.Length);
                    Array.Copy(passKey1, 0, key, passKey2.Length, passKey1.Length);
                    XmlHelper.AddNewElement(ref workingDocument, "PrivateSection1", Convert.ToBase64String(key));

                    // Signing comes after PrivateSection1 is added and before it is encrypted, so
                    // the signature is computed while that element and PrivateData are still
                    // unencrypted.
                    if (this.SignatureOptions != 0)
                    {
                        try
                        {
                            if (this.SignatureOptions == XmlRsaSignatureOptions.UseServerKey)
                            {
                                this.EncryptionKey.ServerKeyV2.SignXml(ref workingDocument);
                            }
                            else
                            {
                                this.EncryptionKey.ClientKeyV2.SignXml(ref workingDocument);
                            }
                        }
                        catch (Exception sex)
                        {
                            this.LastError = new LicenseError(9007, sex);
                            return false;
                        }
                    }

                    // This call has no inner try, so its exceptions reach the outer catch and are
                    // reported with 9006, the same code as a transform failure.
                    rsaProviderKey.EncryptXmlElement(ref workingDocument, "PrivateSection1");

                    try
                    {
                        // PrivateData is transformed with the same session key whose bytes were
                        // just stored in PrivateSection1.
                        sessionKey.TransformElement(ref workingDocument, "PrivateData");
                    }
                    catch (Exception wex)
                    {
                        this.LastError = new LicenseError(9006, wex);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                this.LastError = new LicenseError(9006, ex);
                return false;
            }

            if (!LicensingSettings.ShouldRemoveKeyInfo())
            {
                return true;
            }

            XmlNodeList keyInfoNodes = workingDocument.DocumentElement.GetElementsByTagName("KeyInfo");
            if (keyInfoNodes.Count <= 0)
            {
                return true;
            }

            XmlNode keyInfoNode = keyInfoNodes[0];
            if (keyInfoNode == null || keyInfoNode.ParentNode == null)
            {
                return true;
            }

            keyInfoNode.ParentNode.RemoveChild(keyInfoNode);
            return true;

        }

        private bool ProcessSignature_Version1_0(ref XmlDocument workingDocument)
        {

            // Zero means no signature; UseServerKey signs with the server key and any other value
            // with the client key.
            if (this.SignatureOptions == 0)
            {
                return true;
            }

            try
            {
                if (this.SignatureOptions == XmlRsaSignatureOptions.UseServerKey)
                {
                    this.EncryptionKey.ServerKey.SignXml(ref workingDocument);
                }
                else
                {
                    this.EncryptionKey.ClientKey.SignXml(ref workingDocument);
                }
            }
            catch (Exception ex)
            {
                this.LastError = new LicenseError(9007, ex);
                return false;
            }

            return true;

        }

    }
    
}
