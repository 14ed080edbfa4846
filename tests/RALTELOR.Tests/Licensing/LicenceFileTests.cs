using System.Collections.Generic;
using System.IO;
using com.garravan.Client.Licensing;
using com.garravan.Client.WebService.XmlLicenseService;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    /// <summary>
    /// The licence as the program reads it, with the product key it has: the publisher's key
    /// envelope is not in the source, so no licence can verify. Refusals that come only after a
    /// valid signature (expiry, binding to this computer) are not reachable here.
    /// </summary>
    [Collection("Licensing")]
    public class LicenceFileTests
    {
        private const int ProductId = 6016;

        private const string Licence =
            "<GarraVan><PrivateData><License><LicenseID>1234</LicenseID><ProductID>6016</ProductID>"
            + "<EffectiveStartDate>2000-01-01T00:00:00</EffectiveStartDate><EffectiveEndDate>2999-01-01T00:00:00</EffectiveEndDate>"
            + "</License></PrivateData>";

        private readonly LicensingFixture fixture;

        public LicenceFileTests(LicensingFixture fixture)
        {
            this.fixture = fixture;
        }

        private a0 OpenLicence(string path)
        {
            List<SystemIdentifierAlgorithm> algorithms = new List<SystemIdentifierAlgorithm> { new FixedIdentifiers(new[] { "NicIdentifier", "00-11-22-33-44-55" }) };
            return new a0(LicensingFixture.ProductKey(), ProductId, path, algorithms, false, null, true);
        }

        [Theory]
        [InlineData(Licence + "</GarraVan>")]
        [InlineData(Licence + "<Signature><SignatureValue>c2lnbmVkIGVsc2V3aGVyZQ==</SignatureValue></Signature></GarraVan>")]
        public void ALicenceFileUnsignedOrWithASignatureThatDoesNotMatchIsRefused(string content)
        {
            string path = Path.Combine(fixture.Folder, Path.GetRandomFileName() + ".lic");
            File.WriteAllText(path, content);

            a0 licence = OpenLicence(path);

            // Without the client key the file cannot even be decrypted.
            Assert.Equal(9006, licence.LastError.ErrorNumber);
            Assert.False(licence.ValidateLicense());
        }

        [Fact]
        public void AnActivationWithoutTheProductKeySendsNothingAndWritesNoLicence()
        {
            string path = Path.Combine(fixture.Folder, Path.GetRandomFileName() + ".lic");
            a0 licence = OpenLicence(path);
            int refused = fixture.Server.Refused;

            Assert.False(licence.ActivateOnline(1234, "secret"));
            Assert.Equal(9001, licence.LastError.ErrorNumber);
            Assert.Equal(refused, fixture.Server.Refused);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void ALicenceCheckTheServerRefusesFailsWithTheCallError()
        {
            InfoCheck check = new InfoCheck(new XmlLicenseService { Url = LicenseServerSettings.LicenseServiceUrl });
            check.LicenseID = 1234;
            check.Password = "secret";
            check.ProductID = ProductId;
            int refused = fixture.Server.Refused;

            Assert.False(check.CallWebService());
            Assert.Equal(9101, check.LastError.ErrorNumber);
            Assert.True(fixture.Server.Refused > refused);
        }
    }
}
