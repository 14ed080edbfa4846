using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class StringsTests
    {
        [Theory]
        [InlineData("buttonOkText", "OK")]
        [InlineData("unitstring_Km_H", "km/h")]
        [InlineData("boolTextYesNo_false", "No")]
        public void KnownKeysGiveTheirText(string key, string text)
        {
            Assert.Equal(text, Strings.GetString(key));
        }

        [Fact]
        public void UnknownKeyGivesNullSoCallersCanFallBack()
        {
            // Network.GetUnitsText reads "name + suffix" and falls back to "name_units" on null.
            Assert.Null(Strings.GetString("no_such_key"));
            Assert.Null(Strings.GetString(null));
        }

        [Fact]
        public void NamedTextsReadTheDictionary()
        {
            Assert.Equal(Strings.GetString("WarningPickSite"), StringResources.WarningPickSite);
            Assert.False(string.IsNullOrEmpty(StringResources.WarningPickSite));
            Assert.Equal("Edit configuration", Strings.Edit_Configuration);
        }
    }
}
