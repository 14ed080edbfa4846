using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using RALTELOR.Licensing;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    [Collection("Licensing")]
    public class LicenceFileTests
    {
        private const int ProductId = 6016;

        private static readonly string[] Nic = { "NicIdentifier", "00-11-22-33-44-55" };
        private static readonly string[] Disk = { "HardDiskVolumeSerialIdentifier", "C0FFEE" };
        private static readonly string[] Bios = { "BiosUuidIdentifier", "4C4C4544-0031" };

        private readonly LicensingFixture fixture;

        public LicenceFileTests(LicensingFixture fixture)
        {
            this.fixture = fixture;
        }

        private a0 OpenLicence(AuthorEncryptionKey key, string path, params string[][] machine)
        {
            List<SystemIdentifierAlgorithm> algorithms = new List<SystemIdentifierAlgorithm> { new FixedIdentifiers(machine) };
            return new a0(key, ProductId, path, algorithms, false, null, true);
        }

        private string WriteLicence(AuthorEncryptionKey key, int days, params string[][] machine)
        {
            string path = Path.Combine(fixture.Folder, Path.GetRandomFileName() + ".lic");
            a0 writer = OpenLicence(key, path, machine);
            Assert.True(writer.WriteNewLicense(days, false, false), writer.LastError.ErrorString);
            return path;
        }

        /// <summary>
        /// Decrypts the licence file with the client key, lets the change run on the plain
        /// document and encrypts it again: the result decrypts, so only the signature can catch it.
        /// </summary>
        private static void Rewrite(string path, RsaHelper client, System.Action<XmlDocument> change)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(File.ReadAllText(path));
            client.DecryptXml(ref doc);
            change(doc);
            client.EncryptXmlElement(ref doc, "PrivateData");
            File.WriteAllText(path, doc.OuterXml);
        }

        [Theory]
        [InlineData("signed", 0)]
        [InlineData("unsigned", 9005)]
        [InlineData("tampered", 9005)]
        [InlineData("expired", 9203)]
        public void OnlyASignedUnchangedLicenceInItsPeriodIsAccepted(string kind, int error)
        {
            AuthorEncryptionKey key = LicensingFixture.CreateKey(out RsaHelper client);
            string path = WriteLicence(key, kind == "expired" ? -1 : 30, Nic);

            if (kind == "unsigned")
                Rewrite(path, client, doc => doc.DocumentElement.RemoveChild(doc.DocumentElement["Signature"]));
            if (kind == "tampered")
                Rewrite(path, client, doc => doc.SelectSingleNode("//License/EffectiveEndDate").InnerText = "2999-01-01T00:00:00");

            a0 licence = OpenLicence(key, path, Nic);
            bool valid = licence.LastError.ErrorNumber == 0 && licence.ValidateLicense();

            Assert.Equal(error == 0, valid);
            Assert.Equal(error, licence.LastError.ErrorNumber);
        }

        [Theory]
        [InlineData(3, true)]
        [InlineData(2, true)]
        [InlineData(1, false)]
        public void ALicenceBoundToThreeKindsOfIdentifierAllowsOneToDiffer(int matching, bool valid)
        {
            AuthorEncryptionKey key = LicensingFixture.CreateKey(out _);
            string path = WriteLicence(key, 30, Nic, Disk, Bios);
            string[][] machine =
            {
                Nic,
                matching >= 2 ? Disk : new[] { Disk[0], "other disk" },
                matching >= 3 ? Bios : new[] { Bios[0], "other bios" },
            };

            a0 licence = OpenLicence(key, path, machine);

            Assert.Equal(valid, licence.ValidateLicense());
            Assert.Equal(valid ? 0 : 9400, licence.LastError.ErrorNumber);
        }

        [Fact]
        public void AnActivationTheServerRefusesFailsWithTheCallError()
        {
            AuthorEncryptionKey key = LicensingFixture.CreateKey(out _);
            string path = Path.Combine(fixture.Folder, Path.GetRandomFileName() + ".lic");
            a0 licence = OpenLicence(key, path, Nic);
            int refused = fixture.Server.Refused;

            Assert.False(licence.ActivateOnline(1234, "secret"));
            Assert.Equal(9101, licence.LastError.ErrorNumber);
            Assert.True(fixture.Server.Refused > refused);
            Assert.False(File.Exists(path));
        }
    }
}
