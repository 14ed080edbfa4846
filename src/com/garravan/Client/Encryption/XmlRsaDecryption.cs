/*
 * Turns an encrypted, signed license XML document into a decrypted copy in OutputDocument. Process
 * works on a copy of InputDocument and takes one of two paths. For a version 2 key envelope, it
 * first RSA-decrypts a PrivateSection1 element and uses that element's value as AES key material
 * to decrypt a PrivateData element, then checks the signature with the V2 keys. Otherwise, or when
 * that path fails and older envelopes are allowed, it RSA-decrypts and verifies with the
 * first-generation keys. Each step reports failure by setting LastError and returning false, and
 * OutputDocument is set here only when every step succeeds.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using com.garravan.Client.Licensing;
using com.garravan.Client.Encryption.Cryptography;
using com.garravan.Client.Utils;
using RALTELOR.Licensing;

namespace com.garravan.Client.Encryption
{
    public class XmlRsaDecryption : XmlRsaEncryptionBase
    {
        /// <summary>
        /// Controls whether encrypted elements are sought anywhere in the document or only among
        /// the root element's direct children; every constructor sets it to true.
        /// </summary>
        private bool _recursive;
        /// <summary>
        /// When true, signature checks try the client key and fall back to the server key, instead
        /// of using the single key chosen by SignatureOptions.
        /// </summary>
        private bool _verify_with_both_keys;

        // Constructors
        public XmlRsaDecryption()
        {
            // Unlike the other three constructors, this one does not set SignatureOptions, so it
            // keeps whatever value the base class gives it.
            _recursive = true;
        }

        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, XmlDocument input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.UseServerKey;
        }

        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, string input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.UseServerKey;
        }

        public XmlRsaDecryption(AuthorEncryptionKey encryptionKey, XmlNode input)
            : base(encryptionKey, input)
        {
            _recursive = true;
            SignatureOptions = XmlRsaSignatureOptions.UseServerKey;
        }

        //
        // Properties
        //
        public bool Recursive
        {
            get
            {
                return _recursive;
            }
            set
            {
                _recursive = value;
            }
        }

        public bool VerifyWithBothKeys
        {
            get
            {
                return _verify_with_both_keys;
            }
            set
            {
                _verify_with_both_keys = value;
            }
        }

        //
        // Functions
        //
        public override bool Process()
        {
            XmlDocument output = new XmlDocument();
            output.XmlResolver = null;
            // Decryption and verification run on a copy parsed from InputDocument's text, so
            // InputDocument itself is not changed. The null XmlResolver keeps LoadXml from
            // fetching external resources such as DTDs.
            output.LoadXml(InputDocument.OuterXml);

            // The newer path runs only for a version 2 key envelope and only when the raw XML contains
            // the exact text Id="PrivateSection1". The match is on literal text, so single quotes
            // or extra spaces around the attribute send the document down the older path.
            if (EncryptionKey.Envelope.GetKeyVersion() == AuthorEncryptionKeyVersion.Version2 && InputDocument.OuterXml.Contains("Id=\"PrivateSection1\""))
            {
                if (SplitPrivateAndDecrypt(ref output))
                {
                    if (!VerifyDataIntegrityV2(ref output))
                        return false;

                    OutputDocument = output;
                    return true;
                }

                // When the V2 path fails, processing goes on only under AllowOlder. The V2 error
                // is then cleared with a fresh LicenseError, and the older path runs on the same
                // output document.
                if (EnvelopeUpgradeBehavior != EnvelopeUpgradeBehaviorOptions.AllowOlder)
                    return false;

                LastError = new LicenseError();
            }

            if (!DecryptData(ref output))
                return false;

            if (!VerifyDataIntegrity(ref output))
                return false;

            // Success
            OutputDocument = output;
            return true;
        }

        private bool DecryptData(ref System.Xml.XmlDocument outputDocument)
        {
            // With Custom, no decryption is done here and the step counts as success.
            if (EncryptionOptions == XmlRsaEncryptionOptions.Custom)
                return true;

            RsaHelper Key;
            // Default and UseClientKey select the client key; every other non-Custom value selects
            // the server key.
            if (EncryptionOptions == XmlRsaEncryptionOptions.Default || EncryptionOptions == XmlRsaEncryptionOptions.UseClientKey)
                Key = EncryptionKey.ClientKey;
            else
                Key = EncryptionKey.ServerKey;

            try
            {
                Key.DecryptXml(ref outputDocument, Recursive);
            }
            catch (Exception ex)
            {
                // Any exception from the RSA decryption is caught and reported as error 9006 with
                // the exception attached.
                LastError = new LicenseError(9006, ex);
                return false;
            }

            return true;
        }

        private void SplitPrivateDataDecrypt(ref XmlDocument document, string encryptionKey, string targetElementName, string PrivateElemName)
        {
            // Each pass replaces at most one matching element with its decrypted content and then
            // rescans, because the replacement changes the node lists being scanned. The loop ends
            // once no element matches.
            while (true)
            {
                List<XmlNode> privateDataBin = new List<XmlNode>();
                // Recursive searches the whole tree for elements with this tag name. The matches
                // are copied into a list because GetElementsByTagName returns a live list.
                if (Recursive)
                {
                    XmlNodeList encryptedNodes = document.GetElementsByTagName(targetElementName);
                    int n = 0;
                    while (n < encryptedNodes.Count)
                    {
                        privateDataBin.Add(encryptedNodes[n]);
                        n++;
                    }
                }
                else
                {
                    int i = 0;
                    // save privateData nodes
                    while (i < document.DocumentElement.ChildNodes.Count)
                    {
                        if (targetElementName == document.DocumentElement.ChildNodes[i].Name)
                        {
                            privateDataBin.Add(document.DocumentElement.ChildNodes[i]);
                        }
                        i++;
                    }
                }

                if (privateDataBin.Count < 1)
                    return;

                XmlNode privItem = null;
                // With no Id to look for, the first match is taken. Otherwise every candidate is
                // checked and the last one whose Id equals PrivateElemName wins; a candidate
                // without an Id attribute throws here.
                if (string.IsNullOrEmpty(PrivateElemName))
                {
                    privItem = privateDataBin[0];
                }
                else
                {
                    int privateSectionCount = 0;
                    while (privateSectionCount < privateDataBin.Count)
                    {
                        if (privateDataBin[privateSectionCount].Attributes["Id"].Value == PrivateElemName)
                            privItem = privateDataBin[privateSectionCount];
                        privateSectionCount++;
                    }
                }

                if (privItem == null)
                    return;

                // The decrypted content is wrapped in a new element named after the Id, so
                // Id="PrivateData" yields a PrivateData element. The ciphertext is read as Base64
                // from the first child of the encrypted element's first child.
                string elementName = privItem.Attributes["Id"].Value;
                XmlNode elementValue = privItem.ChildNodes[0].ChildNodes[0];
                XmlNode targetElement = document.CreateElement(elementName);
                byte[] s1iv = new byte[16];
                byte[] s1key = new byte[32];
                // The decoded key string must hold at least 48 bytes: bytes 0–31 become the AES
                // key and bytes 32–47 the IV. A shorter buffer makes Array.Copy throw, which the
                // caller reports as error 9006.
                byte[] buffer2 = Convert.FromBase64String(encryptionKey);
                Array.Copy(buffer2, 32, s1iv, 0, 16);
                Array.Copy(buffer2, s1key, 32);

                using (AesWithCbc tripleDesHmac4Envelope = new AesWithCbc(s1iv, s1key))
                {
                    byte[] buffer3 = Convert.FromBase64String(elementValue.InnerXml);
                    byte[] bytes = tripleDesHmac4Envelope.Decrypt(buffer3);
                    targetElement.InnerXml = Encoding.UTF8.GetString(bytes);
                }

                // The key material is then overwritten with zeros. This loop clears buffer bytes
                // 0–15 and the whole IV; the next clears buffer bytes 16–47 and the whole key, so
                // all 48 bytes used are wiped.
                for (int i = 0; i < 16; i++)
                {
                    buffer2[i] = 0;
                    s1iv[i] = 0;
                }

                for (int i = 0; i < 32; i++)
                {
                    buffer2[i + 16] = 0;
                    s1key[i] = 0;
                }

                // Replacing the element in place keeps the decrypted content at the same position
                // under the same parent.
                privItem.ParentNode.ReplaceChild(targetElement, privItem);
            }
        }

        /// <summary>
        /// Two stages: the V2 RSA key decrypts only the EncryptedData element identified as
        /// PrivateSection1, and that section's text then serves as the Base64 AES key and IV for
        /// the PrivateData element.
        /// </summary>
        private bool SplitPrivateAndDecrypt(ref XmlDocument outputDocument)
        {
            if (EncryptionOptions == XmlRsaEncryptionOptions.Custom)
                return true;

            RsaHelper PrivateKey;
            if (EncryptionOptions == XmlRsaEncryptionOptions.Default || EncryptionOptions == XmlRsaEncryptionOptions.UseClientKey)
                PrivateKey = EncryptionKey.ClientKeyV2;
            else
                PrivateKey = EncryptionKey.ServerKeyV2;

            try
            {
                PrivateKey.DecryptXml(ref outputDocument, Recursive, "EncryptedData", "PrivateSection1");
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(9006, ex);
                return false;
            }

            string privateData = string.Empty;
            // The key material is only parsed if a PrivateData element is found, because
            // SplitPrivateDataDecrypt returns before touching it otherwise.
            XmlHelper.GetNodeValue(outputDocument.DocumentElement, "PrivateSection1", ref privateData);

            try
            {
                SplitPrivateDataDecrypt(ref outputDocument, privateData, "EncryptedData", "PrivateData");
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(9006, ex);
                return false;
            }
            return true;
        }

        private bool VerifyDataIntegrity(ref XmlDocument outputDocument)
        {
            // The key choice here differs from DecryptData: only UseClientKey selects the client
            // key, and every other non-Custom value, including Default, selects the server key.
            if (SignatureOptions == XmlRsaSignatureOptions.Custom)
                return true;

            RsaHelper Key;
            if (SignatureOptions == XmlRsaSignatureOptions.UseClientKey)
                Key = EncryptionKey.ClientKey;
            else
                Key = EncryptionKey.ServerKey;

            try
            {
                // A copy is parsed before the client-key check. If that check fails, the
                // server-key check runs on the copy, so anything the first call did to the
                // document cannot affect the second; a client-key success keeps the document that
                // was checked.
                if (VerifyWithBothKeys)
                {
                    XmlDocument input = new XmlDocument();
                    input.XmlResolver = null;
                    input.LoadXml(outputDocument.OuterXml);

                    if (!EncryptionKey.ClientKey.VerifyXml(outputDocument))
                    {
                        outputDocument = input;
                        if (!EncryptionKey.ServerKey.VerifyXml(outputDocument))
                        {
                            LastError = new LicenseError(9005);
                            return false;
                        }
                    }
                }
                else if (!Key.VerifyXml(outputDocument))
                {
                    LastError = new LicenseError(9005);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions during verification become error 9005 instead of propagating to the
                // caller.
                LastError = new LicenseError(9005, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same key-selection and both-keys rules as VerifyDataIntegrity, but with the
        /// V2 keys.
        /// </summary>
        private bool VerifyDataIntegrityV2(ref XmlDocument outputDocument)
        {
            if (SignatureOptions == XmlRsaSignatureOptions.Custom)
                return true;

            RsaHelper Key;
            if (SignatureOptions == XmlRsaSignatureOptions.UseClientKey)
                Key = EncryptionKey.ClientKeyV2;
            else
                Key = EncryptionKey.ServerKeyV2;

            try
            {
                if (VerifyWithBothKeys)
                {
                    XmlDocument input = new XmlDocument();
                    input.XmlResolver = null;
                    input.LoadXml(outputDocument.OuterXml);

                    if (!EncryptionKey.ClientKeyV2.VerifyXml(outputDocument))
                    {
                        outputDocument = input;
                        if (!EncryptionKey.ServerKeyV2.VerifyXml(outputDocument))
                        {
                            LastError = new LicenseError(9005);
                            return false;
                        }
                    }
                }
                else if (!Key.VerifyXml(outputDocument))
                {
                    LastError = new LicenseError(9005);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastError = new LicenseError(9005, ex);
                return false;
            }

            // PrivateSection1 holds the AES key material, so it is removed from the root only
            // after a successful signature check and before the document becomes the output. This
            // removal sits outside the try block.
            outputDocument.DocumentElement.RemoveChild(outputDocument.DocumentElement.SelectSingleNode("PrivateSection1"));
            return true;
        }
    }

}
