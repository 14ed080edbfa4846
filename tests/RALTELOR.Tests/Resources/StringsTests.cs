using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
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

        [Theory]
        [InlineData(enumSILegOrientations.South, enumSILegOrientations.East, "Right")]
        [InlineData(enumSILegOrientations.South, enumSILegOrientations.West, "Left")]
        [InlineData(enumSILegOrientations.South, enumSILegOrientations.North, "Through")]
        [InlineData(enumSILegOrientations.East, enumSILegOrientations.East, "U-turn")]
        public void RouteTurnNamesComeFromTheLocalTurnKeys(enumSILegOrientations origin, enumSILegOrientations destination, string name)
        {
            // The route dialog's list names a turn through SIResourceManager.GetStringResource.
            var item = new RouteConfigurationListItem(null, (int)origin, (int)destination, 0);
            Assert.Equal(name, item.TurnName);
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
