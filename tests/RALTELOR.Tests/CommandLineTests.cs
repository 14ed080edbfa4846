using System;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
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

        [Fact]
        public void TheBatchProcessesTheNetworkOfSitesNewNetworkMakes()
        {
            string folder = Path.Combine(Path.GetTempPath(), "raltelor-cmd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // A project of two sites and a network of both, made as New Site and New Network make them.
                string file = Path.Combine(folder, "project.sipx");
                using (SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(Path.Combine(folder, "working.sip")))
                {
                    db.CreateSIProject("Batch");
                    Project project = db.CurrentProject;
                    project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, null, null);
                    project.AddNewSite(enumSIIntersectionTypes.Signalised, null, null, null, null);
                    project.AddNewNetwork(null, null);
                    foreach (Site site in project.AllSites)
                        project.AllNetworks.Single().AddNetworkSite(new NetworkSite(site, null));
                    db.Save(file);
                }

                // Opened as the batch opens it, the network passes the batch's network test
                // (CheckCanProcessNetworks): it has sites and is of the TRANSYT type.
                using (SIProjectDB batch = SIProjectDB.OpenSIProjectDB(file, false))
                {
                    Network network = batch.CurrentProject.AllNetworks.Single();
                    Assert.Equal(2, network.NetworkSites.Count);
                    Assert.Equal(enumSINetworkTypes.TRANSYT, network.NetworkType);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
