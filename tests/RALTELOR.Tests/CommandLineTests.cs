using AlroVex.SI.UI.Classes;
using Xunit;

namespace RALTELOR.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void ProjectListCollectsUntilAModeSwitch()
        {
            CommandLineParser parser = new CommandLineParser();
            parser.ParseOptions(new[] { "-p", "a.sip", "-a", "b.sip", "-s", "c.sip", "d.sip" });

            Assert.Equal(new[] { "a.sip", "b.sip" }, parser.ParserResults.ProjectList);
            Assert.True(parser.ParserResults.ProcessSites);
            Assert.True(parser.ParserResults.ProcessNetworks);
            Assert.False(parser.ParserResults.ProcessASSIGNs);
            // Outside the list mode the last plain argument is the project to open.
            Assert.Equal("d.sip", parser.ParserResults.ProjectToOpen);
        }
    }
}
