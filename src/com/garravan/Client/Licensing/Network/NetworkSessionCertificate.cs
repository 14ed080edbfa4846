/*
 * Reads a network session certificate, an XML document that may be encrypted and signed, and
 * exposes its session, seat, polling and product values as read-only properties. Both constructors
 * pass an XmlDocument to Load. Load keeps an unprocessed copy for Save, runs the document through
 * XmlRsaDecryption, and then copies PrivateData values and SystemIdentifier elements into fields.
 * Construction reports decryption failures and nonzero server result codes through LastError
 * rather than by throwing, so callers should check LastError after creating an instance. Save
 * writes the stored copy back to a file.
 */
namespace com.garravan.Client.Licensing.Network
{
    public class NetworkSessionCertificate
    {
        /// <summary>
        /// Holds the document as received, before decryption, so Save writes the same encrypted or
        /// signed form that was loaded.
        /// </summary>
        private System.Xml.XmlDocument certificateXml = new System.Xml.XmlDocument();

        /// <summary>
        /// Set from the certificate's own NetworkSession/CertificatePath element during Load, not
        /// from the path given to the file constructor.
        /// </summary>
        private string certificatePath = "";

        private string sessionId = "";

        private string computerName = "";

        /// <summary>
        /// These date fields keep DateTime.MinValue when Load stops early because decryption
        /// failed.
        /// </summary>
        private System.DateTime lastPollDate = System.DateTime.MinValue;

        private System.DateTime allocatedDate = System.DateTime.MinValue;

        private System.DateTime allocatedUntilDate = System.DateTime.MinValue;

        private int totalSeats;

        private int seatsAvailable;

        private bool checkedOut;

        private int pollFrequency;

        private int pollRetryCount;

        private int pollRetryFrequency;

        private int customerId;

        private int licenseId;

        private int productId;

        private int productOptionId;

        private decimal checkoutDurationMinimum;

        private decimal checkoutDurationMaximum;

        /// <summary>
        /// Rebuilt by Load from SystemIdentifier elements; the property returns this same list
        /// object, so changes made through it show up here.
        /// </summary>
        private System.Collections.Generic.List<SystemIdentifier> authorizedIdentifiers = new System.Collections.Generic.List<SystemIdentifier>();

        /// <summary>
        /// Replaced when decryption fails, when the server result code is nonzero, or when Save
        /// fails; otherwise it keeps this initial value.
        /// </summary>
        private LicenseError lastError = new LicenseError(0);

        public NetworkSessionCertificate(com.garravan.Client.Utils.AuthorEncryptionKey encryptionKey, System.Xml.XmlDocument certificate, bool useEncryption, bool useSignatures)
        {
            this.Load(encryptionKey, certificate, useEncryption, useSignatures);
        }

        /// <summary>
        /// XmlDocument.Load throws on a missing or malformed file, unlike decryption failures,
        /// which Load records in LastError.
        /// </summary>
        public NetworkSessionCertificate(com.garravan.Client.Utils.AuthorEncryptionKey encryptionKey, string certificatePath, bool useEncryption, bool useSignatures)
        {
            System.Xml.XmlDocument certificate = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it is parsed.
            certificate.XmlResolver = null;
            certificate.Load(certificatePath);
            this.Load(encryptionKey, certificate, useEncryption, useSignatures);
        }

        public string SessionID
        {
            get
            {
                return this.sessionId;
            }
        }

        public string ComputerName
        {
            get
            {
                return this.computerName;
            }
        }

        public System.DateTime LastPollDate
        {
            get
            {
                return this.lastPollDate;
            }
        }

        public System.DateTime AllocatedDate
        {
            get
            {
                return this.allocatedDate;
            }
        }

        public System.DateTime AllocatedUntilDate
        {
            get
            {
                return this.allocatedUntilDate;
            }
        }

        public int TotalSeats
        {
            get
            {
                return this.totalSeats;
            }
        }

        public int SeatsAvailable
        {
            get
            {
                return this.seatsAvailable;
            }
        }

        public bool CheckedOut
        {
            get
            {
                return this.checkedOut;
            }
        }

        public int PollFrequency
        {
            get
            {
                return this.pollFrequency;
            }
        }

        public int PollRetryCount
        {
            get
            {
                return this.pollRetryCount;
            }
        }

        public int PollRetryFrequency
        {
            get
            {
                return this.pollRetryFrequency;
            }
        }

        public int CustomerID
        {
            get
            {
                return this.customerId;
            }
        }

        public int LicenseID
        {
            get
            {
                return this.licenseId;
            }
        }

        public int ProductID
        {
            get
            {
                return this.productId;
            }
        }

        public int ProductOptionID
        {
            get
            {
                return this.productOptionId;
            }
        }

        public decimal CheckoutDurationMinimum
        {
            get
            {
                return this.checkoutDurationMinimum;
            }
        }

        public decimal CheckoutDurationMaximum
        {
            get
            {
                return this.checkoutDurationMaximum;
            }
        }

        public LicenseError LastError
        {
            get
            {
                return this.lastError;
            }
        }

        public string CertificatePath
        {
            get
            {
                return this.certificatePath;
            }
        }

        public System.Xml.XmlDocument CertificateXml
        {
            get
            {
                return this.certificateXml;
            }
        }

        public System.Collections.Generic.List<SystemIdentifier> AuthorizedIdentifiers
        {
            get
            {
                return this.authorizedIdentifiers;
            }
        }

        /// <summary>
        /// Stores the raw copy first, then decrypts or verifies, and fills fields only on success;
        /// the certificate parameter is then reassigned to the decrypted output, so every later
        /// read works on the processed document.
        /// </summary>
        private void Load(com.garravan.Client.Utils.AuthorEncryptionKey encryptionKey, System.Xml.XmlDocument certificate, bool useEncryption, bool useSignatures)
        {
            // Set before LoadXml so the copy is also parsed without resolving external resources.
            this.certificateXml.XmlResolver = (System.Xml.XmlResolver)null;
            // Reparsing from OuterXml gives this instance its own document, separate from the
            // caller's object.
            this.certificateXml.LoadXml(certificate.OuterXml);

            com.garravan.Client.Encryption.XmlRsaDecryption decryption = new com.garravan.Client.Encryption.XmlRsaDecryption(encryptionKey, certificate);

            // Turning off either option lets unencrypted or unsigned certificates be read through
            // this same path.
            if (!useEncryption)
            {
                decryption.EncryptionOptions = com.garravan.Client.Encryption.XmlRsaEncryptionOptions.OmitEncryption;
            }

            if (!useSignatures)
            {
                decryption.SignatureOptions = com.garravan.Client.Encryption.XmlRsaSignatureOptions.OmitSignature;
            }

            // On failure the raw copy is already stored but no field is filled, so all properties
            // keep their initial values.
            if (!decryption.Process())
            {
                this.lastError = decryption.LastError;
                return;
            }

            certificate = decryption.OutputDocument;
            int resultCode = 0;
            string errorMessage = "";
            // ResultCode is read first but acted on only after every field is filled, so a server
            // error still leaves the session values readable.
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/ResultCode", ref resultCode);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/Error", ref errorMessage);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/SessionID", ref this.sessionId);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/ComputerName", ref this.computerName);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/LastPollDate", ref this.lastPollDate);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/AllocatedDate", ref this.allocatedDate);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/AllocatedUntilDate", ref this.allocatedUntilDate);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/TotalSeats", ref this.totalSeats);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/SeatsAvailable", ref this.seatsAvailable);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/CheckedOut", ref this.checkedOut);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/PollFrequency", ref this.pollFrequency);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/PollRetryCount", ref this.pollRetryCount);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/PollRetryFrequency", ref this.pollRetryFrequency);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/CustomerID", ref this.customerId);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/LicenseID", ref this.licenseId);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/ProductID", ref this.productId);
            // The element is named ProdOptionID, not ProductOptionID, so renaming the property
            // must leave this path as it is.
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/ProdOptionID", ref this.productOptionId);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/CheckoutDurationMinimum", ref this.checkoutDurationMinimum);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/CheckoutDurationMaximum", ref this.checkoutDurationMaximum);
            com.garravan.Client.Utils.XmlHelper.GetNodeValue((System.Xml.XmlNode)certificate.DocumentElement, "PrivateData/NetworkSession/CertificatePath", ref this.certificatePath);
            this.authorizedIdentifiers.Clear();

            // GetElementsByTagName matches SystemIdentifier elements at any depth in the decrypted
            // document, not only under PrivateData.
            System.Collections.IEnumerator identifierNodes = certificate.GetElementsByTagName("SystemIdentifier").GetEnumerator();
            try
            {
                while (identifierNodes.MoveNext())
                {
                    SystemIdentifier identifier;
                    // Elements that fail to parse are skipped silently, so the list can be shorter
                    // than the number of matching elements.
                    if (SystemIdentifier.TryParse(((System.Xml.XmlNode)identifierNodes.Current).OuterXml, out identifier))
                    {
                        this.authorizedIdentifiers.Add(identifier);
                    }
                }
            }
            finally
            {
                // Disposes the enumerator when it supports IDisposable, as a foreach loop would.
                System.IDisposable disposable = identifierNodes as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // For example, a result code of 5 gives error 9102 with the result code attached and
            // an exception message of " (5) " followed by the web service text for code 5.
            if (resultCode != 0)
            {
                this.lastError = new LicenseError(9102, resultCode, new System.Exception(" (" + resultCode.ToString() + ") " + LicenseError.GetWebServiceErrorMessage(resultCode)));
            }
        }

        /// <summary>
        /// Writes the stored copy from before decryption, not the parsed values; any exception,
        /// such as an unwritable path, records error 9206 and returns false.
        /// </summary>
        public bool Save(string certificatePath)
        {
            try
            {
                this.certificateXml.Save(certificatePath);
            }
            catch (System.Exception e)
            {
                this.lastError = new LicenseError(9206, e);
                return false;
            }

            return true;
        }
    }
}
