namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// One check of a licence or of the system it runs on. Validate returns whether the check
    /// passed; when it fails, LastError tells why.
    /// </summary>
    public abstract class SystemValidation
    {
        protected LicenseError lastError = new LicenseError(0);

        /// <summary>
        /// The result of the last Validate, as the check sets it.
        /// </summary>
        public LicenseError LicenseError
        {
            get { return this.lastError; }
            set { this.lastError = value; }
        }

        /// <summary>
        /// The error of the last failed check.
        /// </summary>
        public LicenseError LastError
        {
            get { return this.lastError; }
        }

        public abstract bool Validate();
    }
}
