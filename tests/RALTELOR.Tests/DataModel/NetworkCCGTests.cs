using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The sequences of a common control group: one per site of the group, kept at the same
    /// position and under the same name, as the phasing dialog makes, copies and removes them.
    /// </summary>
    public partial class NetworkTests
    {
        private static List<string> GroupNames(NetworkCCG ccg, Site site)
        {
            return site.SortedSequences.Where(s => s.NetworkCCG == ccg).OrderBy(s => s.Position).Select(s => s.Name).ToList();
        }

        [Fact]
        public void GroupSequencesAreMadeCopiedAndTakenOutForEverySiteOfTheGroup()
        {
            Network network = BuildCorridor();
            NetworkCCG ccg = network.AddNetworkCCG();
            foreach (NetworkSite networkSite in network.SortedNetworkSites)
                networkSite.NetworkCCG = ccg;
            Site first = SiteNamed("First St");
            Site second = SiteNamed("Second St");

            IDictionary<Site, Sequence> made = ccg.AddDefaultSequence();
            ccg.AddDefaultSequence();
            Assert.Equal(new[] { first, second }.OrderBy(s => s.Name), made.Keys.OrderBy(s => s.Name));
            Assert.All(made.Values, s => Assert.Equal(0, s.Position));
            Assert.Equal(new[] { "Sequence 1", "Sequence 2" }, GroupNames(ccg, first));
            Assert.Equal(GroupNames(ccg, first), GroupNames(ccg, second));

            IDictionary<Site, Sequence> copies = ccg.CloneSequence(0, 1, 0);
            Assert.Equal(2, copies.Count);
            Assert.All(copies.Values, s => Assert.Equal(1, s.Position));
            Assert.Equal(3, GroupNames(ccg, first).Count);
            Assert.Equal("Sequence 2", GroupNames(ccg, first).Last());
            Assert.Equal(GroupNames(ccg, first), GroupNames(ccg, second));

            IDictionary<Site, Sequence> removed = ccg.DeleteSequence(1);
            Assert.Same(copies[first], removed[first]);
            Assert.Same(copies[second], removed[second]);
            Assert.Equal(new[] { "Sequence 1", "Sequence 2" }, GroupNames(ccg, first));
            Assert.Equal(new[] { 0, 1 }, second.SortedSequences.Where(s => s.NetworkCCG == ccg).Select(s => s.Position).OrderBy(p => p));
        }
    }
}
