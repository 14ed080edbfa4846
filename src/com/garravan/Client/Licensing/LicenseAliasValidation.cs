namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Checks a licence against its aliases, the signed copies kept in other places: every alias
    /// must read and verify, and none may be newer than the licence itself, which would mean the
    /// licence file was put back to an older copy (9204).
    /// </summary>
    public class LicenseAliasValidation : SystemValidation
    {
        private WritableLicense license;

        public LicenseAliasValidation(WritableLicense license)
        {
            this.license = license;
        }

        public override bool Validate()
        {
            if (!this.license.CheckAliases(out int numToValidate, out int numValid))
            {
                this.LicenseError = this.license.LastError;
                return false;
            }

            foreach (LicenseAlias alias in this.license.Aliases)
            {
                if (alias.LastUpdated > this.license.LastUpdated)
                {
                    this.LicenseError = new LicenseError(9204);
                    return false;
                }
            }

            this.LicenseError = new LicenseError(0);
            return true;
        }
    }
}
