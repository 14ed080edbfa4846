using System;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// Checks that today (UTC) lies in the licence's effective period: from the start date, up to
    /// but not including the end date. Before the start gives 9202, on or after the end 9203.
    /// </summary>
    public class LicenseEffectiveDateValidation : SystemValidation
    {
        private License license;

        public LicenseEffectiveDateValidation(License license)
        {
            this.license = license;
        }

        public override bool Validate()
        {
            DateTime today = DateTime.UtcNow.Date;

            if (today < this.license.EffectiveStartDate.Date)
            {
                this.LicenseError = new LicenseError(9202);
                return false;
            }

            if (today >= this.license.EffectiveEndDate.Date)
            {
                this.LicenseError = new LicenseError(9203);
                return false;
            }

            this.LicenseError = new LicenseError(0);
            return true;
        }
    }
}
