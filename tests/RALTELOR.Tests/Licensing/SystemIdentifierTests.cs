using System.Collections.Generic;
using com.garravan.Client.Licensing;
using Xunit;

namespace RALTELOR.Tests.Licensing
{
    public class SystemIdentifierTests
    {
        [Fact]
        public void AnIdentifierReadBackFromALicenceEqualsTheMachinesOwn()
        {
            ComputerNameIdentifier machine = new ComputerNameIdentifier("ComputerNameIdentifier1", "WORKSTATION-7");

            Assert.True(SystemIdentifier.TryParse(machine.ToActivationDataString(), out SystemIdentifier fromLicence));
            Assert.IsType<ComputerNameIdentifier>(fromLicence);
            Assert.True(fromLicence == machine);
            Assert.False(fromLicence == new ComputerNameIdentifier("ComputerNameIdentifier1", "WORKSTATION-8"));
            // The same value under another type is another identifier.
            Assert.False(fromLicence == new DomainNameIdentifier("DomainNameIdentifier1", "WORKSTATION-7"));
        }

        [Theory]
        [InlineData(SystemIdentifierValidation.REQUIRE_EXACT_MATCH, 2, true)]
        [InlineData(SystemIdentifierValidation.REQUIRE_EXACT_MATCH, 1, false)]
        [InlineData(SystemIdentifierValidation.REQUIRE_AT_LEAST_ONE_MATCH, 1, true)]
        [InlineData(SystemIdentifierValidation.REQUIRE_AT_LEAST_ONE_MATCH, 0, false)]
        public void ValidationCountsTheAuthorizedIdentifiersFoundOnThisMachine(int required, int present, bool valid)
        {
            List<SystemIdentifier> authorized = new List<SystemIdentifier>
            {
                new ComputerNameIdentifier("ComputerNameIdentifier1", "WORKSTATION-7"),
                new DomainNameIdentifier("DomainNameIdentifier1", "office.local"),
            };
            List<SystemIdentifier> current = new List<SystemIdentifier> { new ComputerNameIdentifier("ComputerNameIdentifier1", "OTHER") };
            current.AddRange(authorized.GetRange(0, present));

            SystemIdentifierValidation validation = new SystemIdentifierValidation(authorized, current, required);

            Assert.Equal(valid, validation.Validate());
            Assert.Equal(valid ? 0 : 9400, validation.LastError.ErrorNumber);
        }
    }
}
