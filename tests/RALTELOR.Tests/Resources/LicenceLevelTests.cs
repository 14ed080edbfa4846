using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class LicenceLevelTests
    {
        /// <summary>
        /// The licence clients hand on their release type and expiration mode (ac, ab) to the
        /// licence properties, which the program reads back as enumLicenseLevel, enumSiLicenseLevel
        /// and enumLicenseExpiryType: each level must keep its number on the way.
        /// </summary>
        [Fact]
        public void LicenceLevelsKeepTheNumbersTheLicenceClientsGive()
        {
            Assert.Equal((int)ac.a, (int)enumLicenseLevel.Free);
            Assert.Equal((int)ac.b, (int)enumLicenseLevel.OnePC);
            Assert.Equal((int)ac.c, (int)enumLicenseLevel.Floating);
            Assert.Equal((int)ac.d, (int)enumLicenseLevel.Enterprise);
            Assert.Equal((int)ac.e, (int)enumLicenseLevel.OnePC_NoBinding);
            Assert.Equal((int)enumLicenseLevel.Free, (int)enumSiLicenseLevel.Free);
            Assert.Equal((int)enumLicenseLevel.Enterprise, (int)enumSiLicenseLevel.Enterprise);
            Assert.Equal((int)enumLicenseLevel.Special, (int)enumSiLicenseLevel.Special);
            Assert.Equal((int)ab.a, (int)enumLicenseExpiryType.TimeLimited);
            Assert.Equal((int)ab.b, (int)enumLicenseExpiryType.NotTimeLimited);
        }
    }
}
