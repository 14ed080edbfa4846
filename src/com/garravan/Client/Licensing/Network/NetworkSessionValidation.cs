/*
 * Checks whether a NetworkSession is still usable on this machine: its system identifiers match
 * the certificate, the clock is not too far behind the allocation date, the allocation has not
 * expired, and a checked-out certificate sits at its recorded path. The constructors connect a
 * SystemIdentifierValidation to the certificate's authorized identifiers and the session's current
 * identifiers. Validate runs the checks in that order, stops at the first failure and stores it in
 * the lastError field inherited from SystemValidation.
 */
namespace com.garravan.Client.Licensing.Network
{
    public class NetworkSessionValidation : SystemValidation
    {
        private bool useCertificatePathValidation = true;

        private NetworkSession session;

        private SystemIdentifierValidation systemIdentifierValidator = new SystemIdentifierValidation();

        private double systemDateTimeThresholdMinutes = 10d;

        /// <summary>
        /// Reads Session.Certificate, so the session and its certificate must not be null here.
        /// </summary>
        public NetworkSessionValidation(NetworkSession session)
        {
            Session = session;
            SystemIdentifierValidator.RequiredMatches = -1;
            SystemIdentifierValidator.AuthorizedIdentifiers = Session.Certificate.AuthorizedIdentifiers;
            SystemIdentifierValidator.CurrentIdentifiers = Session.CurrentIdentifiers;
        }

        /// <summary>
        /// Uses the given validator without assigning identifier lists or RequiredMatches; a null
        /// validator makes Validate skip the identifier check.
        /// </summary>
        public NetworkSessionValidation(NetworkSession session, SystemIdentifierValidation identifierValidator)
        {
            this.session = session;
            this.systemIdentifierValidator = identifierValidator;
        }

        public NetworkSessionValidation(NetworkSession session, bool useSystemIdentifierValidation, int matchingIdentifiersRequired, bool useCertificatePathValidation)
        {
            Session = session;
            this.useCertificatePathValidation = useCertificatePathValidation;
            if (useSystemIdentifierValidation)
            {
                SystemIdentifierValidator.RequiredMatches = -1;
                SystemIdentifierValidator.AuthorizedIdentifiers = Session.Certificate.AuthorizedIdentifiers;
                SystemIdentifierValidator.CurrentIdentifiers = Session.CurrentIdentifiers;
                return;
            }

            // With identifier checks turned off, the validator is kept but given zero required
            // matches and empty lists instead of being removed.
            SystemIdentifierValidator.RequiredMatches = 0;
            SystemIdentifierValidator.AuthorizedIdentifiers = new System.Collections.Generic.List<SystemIdentifier>();
            SystemIdentifierValidator.CurrentIdentifiers = new System.Collections.Generic.List<SystemIdentifier>();
        }

        public override bool Validate()
        {
            if (SystemIdentifierValidator != null && !SystemIdentifierValidator.Validate())
            {
                this.lastError = SystemIdentifierValidator.LastError;
                return false;
            }

            System.TimeSpan elapsed = System.DateTime.UtcNow.Subtract(Session.Certificate.AllocatedDate);
            // Truncates to whole minutes; with the default of 10, an AllocatedDate 12 minutes
            // ahead of UTC now gives -12 and fails, while 10.9 minutes ahead gives -10 and passes.
            if ((int)elapsed.TotalMinutes < -1d * this.systemDateTimeThresholdMinutes)
            {
                this.lastError = new LicenseError(9202);
                return false;
            }

            System.TimeSpan remaining = Session.Certificate.AllocatedUntilDate.Subtract(System.DateTime.UtcNow);
            // Truncation toward zero means that 30 seconds past AllocatedUntilDate gives 0 and
            // still passes, and failure starts one full minute after it; a certificate whose load
            // failed keeps DateTime.MinValue and fails here.
            if ((int)remaining.TotalMinutes < 0)
            {
                this.lastError = new LicenseError(9203);
                return false;
            }

            // Applies only to checked-out certificates and compares the session's current path
            // with the path stored in the certificate by case-sensitive string equality.
            if (this.useCertificatePathValidation && Session.Certificate.CheckedOut && Session.CertificatePath != Session.Certificate.CertificatePath)
            {
                this.lastError = new LicenseError(9207);
                return false;
            }

            return true;
        }

        public bool UseCertificatePathValidation
        {
            get
            {
                return this.useCertificatePathValidation;
            }

            set
            {
                this.useCertificatePathValidation = value;
            }
        }

        public NetworkSession Session
        {
            get
            {
                return this.session;
            }

            set
            {
                this.session = value;
            }
        }

        public SystemIdentifierValidation SystemIdentifierValidator
        {
            get
            {
                return this.systemIdentifierValidator;
            }

            set
            {
                this.systemIdentifierValidator = value;
            }
        }

        public double SystemDateTimeThresholdMinutes
        {
            get
            {
                return this.systemDateTimeThresholdMinutes;
            }

            set
            {
                this.systemDateTimeThresholdMinutes = value;
            }
        }

        public enum NetworkSessionTimeValidationType : int
        {
            None = 0,

            WhenAvailable = 1,

            AlwaysRequired = 2
        }
    }
}
