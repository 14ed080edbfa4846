using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using Xunit;

namespace RALTELOR.Tests.Database
{
    public class UserSettingsTests
    {
        [Fact]
        public void TheUserOptionsStartFromTheShippedDefaultsFile()
        {
            Option defaults = UserSettingsManager.ImportOptionDefaultsFromCsvFile();

            // The defaults name no model: the first start picks the standard model.
            Assert.Null(defaults.Model_signature);
        }
    }
}
