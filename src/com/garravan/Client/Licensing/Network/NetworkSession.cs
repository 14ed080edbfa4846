namespace com.garravan.Client.Licensing.Network
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Utils;
    using com.garravan.Client.WebService.XmlNetworkFloatingService;

    /// <summary>
    ///     Represents a network session, which holds the session certificate obtained from the licensing web service.
    /// </summary>
    public class NetworkSession
    {
        private NetworkSessionCertificate certificate;
        private AuthorEncryptionKey encryptionKey;
        private bool useEncryption;
        private bool useSignatures;
        private string certificatePath;
        private LicenseError lastError;
        private List<SystemIdentifierAlgorithm> identifierAlgorithms;
        private List<SystemIdentifier> currentIdentifiers;
        private FileLock certificateLock;
        private bool alwaysSaveCertificate;

        /// <summary>
        ///     Creates a new NetworkSession instance.
        /// </summary>
        public NetworkSession(AuthorEncryptionKey encryptionKey, bool useEncryption, bool useSignatures, List<SystemIdentifierAlgorithm> identifierAlgorithms, string certificatePath, bool loadCertificateFromFile)
        {
            // These defaults are overwritten by the parameters a few lines below, so the values
            // given to the constructor are the ones that take effect.
            this.useEncryption = true;
            this.useSignatures = true;
            this.certificatePath = string.Empty;
            this.lastError = new LicenseError(0);
            this.identifierAlgorithms = new List<SystemIdentifierAlgorithm>();
            this.currentIdentifiers = new List<SystemIdentifier>();
            this.useEncryption = useEncryption;
            this.useSignatures = useSignatures;
            // The caller's list is kept itself, not copied, so later changes to it affect the next
            // InitializeCurrentIdentifiers.
            this.identifierAlgorithms = identifierAlgorithms;
            this.certificatePath = certificatePath;
            // The lock is made for the constructor path even when it is empty; LockCertificate
            // only acts when a file exists there.
            this.certificateLock = new FileLock(certificatePath);
            // Identifiers are gathered once, here; a change to IdentifierAlgorithms or to the
            // machine is not seen until InitializeCurrentIdentifiers is called again.
            this.InitializeCurrentIdentifiers();
            this.encryptionKey = encryptionKey;
            if (loadCertificateFromFile)
            {
                this.certificate = new NetworkSessionCertificate(this.encryptionKey, certificatePath, useEncryption, useSignatures);
                // A certificate that fails to load is still kept; only its error is copied into
                // LastError, so callers should check LastError after construction.
                if (this.certificate.LastError.ErrorNumber != 0)
                {
                    this.lastError = this.certificate.LastError;
                }
            }
        }

        /// <summary>
        ///     Calls the web service's OpenSession method using the default client.
        /// </summary>
        public bool OpenSession(int licenseId, string password)
        {
            return this.OpenSession(licenseId, password, new XmlNetworkFloatingService());
        }

        /// <summary>
        ///     Calls the web service's OpenSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool OpenSession(int licenseId, string password, XmlNetworkFloatingService client)
        {
            return this.OpenSession(licenseId, password, string.Empty, client);
        }

        /// <summary>
        ///     Calls the web service's OpenSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool OpenSession(int licenseId, string password, string computerName, XmlNetworkFloatingService client)
        {
            // Sent without any certificate, so this is the only call that works before a session
            // exists; a successful call replaces Certificate through CallWebService.
            OpenSession s = new OpenSession(client, this.encryptionKey);
            s.LicenseID = licenseId;
            s.Password = password;
            s.ComputerName = computerName;
            // Activation data is sent only when at least one identifier was gathered; with an
            // empty list the property is left unset.
            if (this.CurrentIdentifiers.Count > 0)
            {
                s.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);
            }
            if (!this.CallWebService(s))
            {
                return false;
            }
            // The saved file goes to the path given to the constructor; an empty path skips the
            // save and still reports success.
            if (this.alwaysSaveCertificate && !string.IsNullOrEmpty(this.certificatePath) && !Certificate.Save(this.certificatePath))
            {
                this.lastError = Certificate.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Calls the web service's PollSession method using the default client.
        /// </summary>
        public bool PollSession()
        {
            return this.PollSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        ///     Calls the web service's PollSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool PollSession(XmlNetworkFloatingService client)
        {
            if (this.Certificate == null)
            {
                // A session needs a certificate, from OpenSession or from the file, before it can
                // be polled, checked out, checked in or closed.
                this.lastError = new LicenseError(9208);
                return false;
            }
            PollSession s = new PollSession(client, this.encryptionKey);
            s.SessionID = this.Certificate.SessionID;
            s.CertificatePath = this.CertificatePath;
            // With AlwaysSaveCertificate set, the path goes into the call even when the session is
            // not checked out.
            s.AlwaysIncludeCertificatePath = this.alwaysSaveCertificate;
            if (this.CurrentIdentifiers.Count > 0)
            {
                s.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);
            }
            if (!this.CallWebService(s))
            {
                return false;
            }
            // The later calls save to the certificate's own CertificatePath, which may differ from
            // the path given to the constructor.
            if (this.alwaysSaveCertificate && !string.IsNullOrEmpty(this.Certificate.CertificatePath) && !this.Certificate.Save(this.Certificate.CertificatePath))
            {
                this.lastError = this.Certificate.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Calls the web service's CloseSession method using the default client.
        /// </summary>
        public bool CloseSession()
        {
            return this.CloseSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        ///     Calls the web service's CloseSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool CloseSession(XmlNetworkFloatingService client)
        {
            if (this.Certificate == null)
            {
                this.lastError = new LicenseError(9208);
                return false;
            }
            CloseSession s = new CloseSession(client, this.encryptionKey);
            s.SessionID = this.Certificate.SessionID;
            // CloseSession sets these flags itself because it reads LastError and clears the
            // session on its own, without passing through CallWebService.
            s.UseEncryption = this.useEncryption;
            s.UseDigitalSignature = this.useSignatures;
            if (!s.CallWebService())
            {
                this.lastError = s.LastError;
                return false;
            }
            // Runs only after the service accepts the close; on failure the certificate and file
            // stay, so a later close can be tried again.
            this.ClearSession();
            return true;
        }

        /// <summary>
        ///     Calls the web service's CheckoutSession method using the default client.
        /// </summary>
        public bool CheckoutSession(decimal requestedCheckoutDuration)
        {
            return this.CheckoutSession(requestedCheckoutDuration, new XmlNetworkFloatingService());
        }

        /// <summary>
        ///     Calls the web service's CheckoutSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool CheckoutSession(decimal requestedCheckoutDuration, XmlNetworkFloatingService client)
        {
            if (this.Certificate == null)
            {
                this.lastError = new LicenseError(9208);
                return false;
            }
            CheckoutSession s = new CheckoutSession(client, this.encryptionKey);
            s.SessionID = this.Certificate.SessionID;
            s.CertificatePath = this.CertificatePath;
            s.RequestedCheckoutDuration = requestedCheckoutDuration;
            if (this.CurrentIdentifiers.Count > 0)
            {
                s.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);
            }
            if (!this.CallWebService(s))
            {
                return false;
            }
            // Unlike the other calls, a checkout always saves, whatever AlwaysSaveCertificate
            // says, since the file must be there for offline use; the lock is taken only after the
            // save succeeds.
            if (!this.Certificate.Save(this.Certificate.CertificatePath))
            {
                this.lastError = this.Certificate.LastError;
                return false;
            }
            // The lock is taken only when the file exists, so a failed or skipped save leaves the
            // file unlocked.
            this.LockCertificate();
            return true;
        }

        /// <summary>
        ///     Calls the web service's CheckinSession method using the default client.
        /// </summary>
        public bool CheckinSession()
        {
            return this.CheckinSession(new XmlNetworkFloatingService());
        }

        /// <summary>
        ///     Calls the web service's CheckinSession method.
        /// </summary>
        /// <param name="client">
        ///     Web service proxy object.
        /// </param>
        public bool CheckinSession(XmlNetworkFloatingService client)
        {
            if (this.Certificate == null)
            {
                this.lastError = new LicenseError(9208);
                return false;
            }
            // A session that is not checked out has nothing to return, so this counts as success
            // without calling the service or touching the file.
            if (!this.Certificate.CheckedOut)
            {
                return true;
            }
            CheckinSession s = new CheckinSession(client, this.encryptionKey);
            s.SessionID = this.Certificate.SessionID;
            s.CertificatePath = this.Certificate.CertificatePath;
            s.AlwaysIncludeCertificatePath = this.alwaysSaveCertificate;
            if (this.CurrentIdentifiers.Count > 0)
            {
                s.ActivationData = SystemIdentifier.GenerateActivationDataXml(this.CurrentIdentifiers);
            }
            if (!this.CallWebService(s))
            {
                return false;
            }
            // The local file is removed first because the session is no longer checked out; with
            // AlwaysSaveCertificate set it is written again below from the returned certificate.
            this.DeleteCertificate();
            if (this.alwaysSaveCertificate && !string.IsNullOrEmpty(this.Certificate.CertificatePath) && !this.Certificate.Save(this.Certificate.CertificatePath))
            {
                this.lastError = this.Certificate.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        ///     The list of algorithms this class will use to gather the current computer's identifiers.
        /// </summary>
        public List<SystemIdentifierAlgorithm> IdentifierAlgorithms
        {
            get
            {
                return this.identifierAlgorithms;
            }
        }

        /// <summary>
        ///     The system's current identifiers.
        /// </summary>
        public List<SystemIdentifier> CurrentIdentifiers
        {
            get
            {
                return this.currentIdentifiers;
            }
        }

        /// <summary>
        ///     Calculates the computer's identifiers using the algorithms in <see cref="P:com.garravan.Client.Licensing.Network.NetworkSession.IdentifierAlgorithms" />.
        /// </summary>
        public void InitializeCurrentIdentifiers()
        {
            // The list is cleared first so a repeat call does not add the identifiers twice; one
            // algorithm can add several identifiers.
            this.currentIdentifiers.Clear();
            foreach (SystemIdentifierAlgorithm algorithm in this.identifierAlgorithms)
            {
                foreach (SystemIdentifier identifier in algorithm.GetIdentifiers())
                {
                    this.currentIdentifiers.Add(identifier);
                }
            }
        }

        /// <summary>
        ///     Clears the certificate.
        /// </summary>
        public void ClearSession()
        {
            this.DeleteCertificate();
            // With the certificate null, PollSession, CheckoutSession, CheckinSession and
            // CloseSession all fail with error 9208 until OpenSession succeeds again.
            this.certificate = null;
        }

        /// <summary>
        ///     Locks the certificate file, if it exists, which gives the session object exclusive access to the file.
        /// </summary>
        public void LockCertificate()
        {
            if (File.Exists(this.CertificatePath))
            {
                this.CertificateLock.Lock();
            }
        }

        /// <summary>
        ///     Unlocks the certificate file.
        /// </summary>
        public void UnlockCertificate()
        {
            this.CertificateLock.Unlock();
        }

        /// <summary>
        ///     Deletes the certificate file.
        /// </summary>
        public void DeleteCertificate()
        {
            // The unlock comes before the delete because a file locked by this session could not
            // be deleted; any delete error is ignored, so the file can still be there afterwards.
            this.UnlockCertificate();
            try
            {
                if (File.Exists(this.CertificatePath))
                {
                    File.Delete(this.CertificatePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///     When set to true, the certificate is saved to its path after successful web service calls, and the certificate path is always included in the calls.
        /// </summary>
        public bool AlwaysSaveCertificate
        {
            get
            {
                return this.alwaysSaveCertificate;
            }
            set
            {
                this.alwaysSaveCertificate = value;
            }
        }

        /// <summary>
        ///     Gets the <see cref="T:com.garravan.Client.Licensing.Network.NetworkSessionCertificate" /> object.
        /// </summary>
        public NetworkSessionCertificate Certificate
        {
            get
            {
                return this.certificate;
            }
        }

        /// <summary>
        ///     The path the certificate was loaded from, and where it should be saved to.
        /// </summary>
        public string CertificatePath
        {
            get
            {
                return this.certificatePath;
            }
        }

        /// <summary>
        ///     Provides access to the certificate file that allows for synchronization when loading, modifying, and saving the certificate.
        /// </summary>
        public FileLock CertificateLock
        {
            get
            {
                return this.certificateLock;
            }
        }

        /// <summary>
        ///     The LicenseError object for the last error that occurred.
        /// </summary>
        public LicenseError LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// Applies this session's encryption and signature settings, records the call's error on
        /// failure, and on success replaces the held certificate with the one returned.
        /// </summary>
        private bool CallWebService(NetworkFloatingServiceCall call)
        {
            call.UseEncryption = this.useEncryption;
            call.UseDigitalSignature = this.useSignatures;
            if (!call.CallWebService())
            {
                this.lastError = call.LastError;
                return false;
            }
            // The returned certificate replaces the held one on every successful call, so
            // Certificate always reflects the latest service response rather than the file on
            // disk.
            this.certificate = call.Certificate;
            return true;
        }
    }
}
