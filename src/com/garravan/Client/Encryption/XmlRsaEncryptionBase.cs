/*
 * Holds the shared state for XML encrypt-and-sign operations: the key, the input and output
 * documents, the encryption and signature options and the last error. A subclass implements
 * Process, which reads InputDocument and the options and writes OutputDocument and LastError.
 * Input can be a document, a string or a node. Strings and nodes are parsed into a new document,
 * and a parse failure is recorded in LastError instead of being thrown.
 */
using System;
using System.Xml;

using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace com.garravan.Client.Encryption
{
    public abstract class XmlRsaEncryptionBase
    {

        private AuthorEncryptionKey m_encryptionKey;
        private XmlDocument m_inputDocument = null;
        private XmlDocument m_outputDocument = null;
        private XmlRsaEncryptionOptions m_xmlEncryptionOptions = XmlRsaEncryptionOptions.Default;
        /// <summary>
        /// Before any constructor or setter runs, encryption starts as Default and signing as the
        /// client key.
        /// </summary>
        private XmlRsaSignatureOptions m_xmlSignatureOptions = XmlRsaSignatureOptions.UseClientKey;
        private EnvelopeUpgradeBehaviorOptions m_envelopeUpgradeBehavior = EnvelopeUpgradeBehaviorOptions.AllowOlder;
        /// <summary>
        /// Nothing here resets LastError, so a recorded error stays until Process or a caller
        /// assigns another.
        /// </summary>
        private LicenseError m_LastError = new LicenseError(0);

        public abstract bool Process();
        public XmlRsaEncryptionBase()
        {
        }

        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, XmlDocument input)
        {
            m_encryptionKey = encryptionKey;
            // The caller's document is kept by reference; Process in the subclass works on its own
            // copy.
            m_inputDocument = input;
        }

        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, string input)
        {
            m_encryptionKey = encryptionKey;
            this.InputDocumentString = input;
        }

        public XmlRsaEncryptionBase(AuthorEncryptionKey encryptionKey, XmlNode input)
        {
            m_encryptionKey = encryptionKey;
            // The node is serialized with OuterXml and reparsed, so the node becomes the new root
            // and the stored document is separate from the node's owner document.
            this.InputDocumentString = input.OuterXml;
        }

        public AuthorEncryptionKey EncryptionKey
        {
            get
            {
                return m_encryptionKey;
            }
            set
            {
                m_encryptionKey = value;
            }
        }

        public XmlRsaEncryptionOptions EncryptionOptions
        {
            get
            {
                return m_xmlEncryptionOptions;
            }
            set
            {
                m_xmlEncryptionOptions = value;
            }
        }
        public XmlRsaSignatureOptions SignatureOptions
        {
            get
            {
                return m_xmlSignatureOptions;
            }
            set
            {
                m_xmlSignatureOptions = value;
            }
        }

        public XmlDocument InputDocument
        {
            get
            {
                return m_inputDocument;
            }
            set
            {
                m_inputDocument = value;
            }
        }

        internal XmlRsaEncryptionFormatVersionOptions InputDocumentFormatVersion
        {
            get
            {
                int formatVersion = 0;
                // A FormatVersion of 2 under the root means version 2.0; any other value,
                // including the initial 0, means version 1.0.
                XmlHelper.GetNodeValue(this.InputDocument.DocumentElement, "FormatVersion", ref formatVersion);
                if (formatVersion == 2)
                    return XmlRsaEncryptionFormatVersionOptions.Version_2_0;
                else
                    return XmlRsaEncryptionFormatVersionOptions.Version_1_0;
            }
        }

        public string InputDocumentString
        {
            get
            {
                if (m_inputDocument == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_inputDocument.InnerXml;
                }
            }
            set
            {
                try
                {
                    // The old document is replaced before parsing, so a parse error leaves
                    // InputDocument null and LastError set to 9001; a null XmlResolver keeps
                    // loading from resolving external resources.
                    m_inputDocument = new XmlDocument();
                    m_inputDocument.XmlResolver = null;
                    m_inputDocument.LoadXml(value);
                }
                catch (Exception ex)
                {
                    m_LastError = new LicenseError(9001, ex);
                    m_inputDocument = null;
                }
            }
        }
        public XmlDocument OutputDocument
        {
            get
            {
                return m_outputDocument;
            }
            set
            {
                m_outputDocument = value;
            }
        }
        public LicenseError LastError
        {
            get
            {
                return m_LastError;
            }
            set
            {
                m_LastError = value;
            }
        }
        public EnvelopeUpgradeBehaviorOptions EnvelopeUpgradeBehavior
        {
            get
            {
                return m_envelopeUpgradeBehavior;
            }
            set
            {
                m_envelopeUpgradeBehavior = value;
            }
        }

        public string OutputDocumentString
        {
            get
            {
                if (m_outputDocument == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Only this exact declaration text is stripped; a declaration with other
                    // quoting, spacing or encoding name stays in the output.
                    return m_outputDocument.InnerXml.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                }
            }
        }

        public virtual bool UseEncryption
        {
            get
            {

                // Encryption counts as on when either the client-key bit or the server-key bit is
                // set, whatever other bits the value carries.
                if ((this.EncryptionOptions & XmlRsaEncryptionOptions.UseClientKey) != 0)
                {
                    return true;
                }
                else
                {
                    return ((this.EncryptionOptions & XmlRsaEncryptionOptions.UseServerKey) != 0);
                }
            }
        }

        public virtual bool UseSignatures
        {
            get
            {
                // Any non-zero SignatureOptions counts as signing.
                return (this.SignatureOptions != 0);
            }
        }
    }
}
