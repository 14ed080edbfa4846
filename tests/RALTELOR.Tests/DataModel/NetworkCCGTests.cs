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
            return site.Sequences.Where(s => s.NetworkCCG == ccg).OrderBy(s => s.Position).Select(s => s.Name).ToList();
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
            Assert.Equal(new[] { 0, 1 }, second.Sequences.Where(s => s.NetworkCCG == ccg).Select(s => s.Position).OrderBy(p => p));
        }

        [Fact]
        public void TheGroupMovementSummaryGivesEachMovementItsClassLOSMeasureAndDownstreamSpareSpace()
        {
            Network network = BuildCorridor();
            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);
            NetworkSite first = network.NetworkSites.Single(ns => ns.Site.Name == "First St");
            NetworkSite second = network.NetworkSites.Single(ns => ns.Site.Name == "Second St");
            Output_leg secondWest = second.SiteOutputset.Output_legs.Single(l => l.Orientation == AlroVex.SI.Resources.enumSILegOrientations.West);
            foreach (Output_lane lane in secondWest.Output_lanes.ToList())
                lane.Output_leg = null;
            new Output_lane { Laneno = 0, Queue_space = 120f, Queue_dist_maxback_percentile = 45f }.Output_leg = secondWest;
            new Output_lane { Laneno = 1, Queue_space = 80f, Queue_dist_maxback_percentile = 90f }.Output_leg = secondWest;

            Output_movement_vehicle_od through = first.SiteOutputset.Output_movement_vehicle_ods.Single();
            Assert.Equal(1, through.Movement_class.MC_class);
            Assert.StartsWith(through.Delay_control_average.ToString("F1"), through.LOS_Area_with_unit_str);
            // The movement leaves by the east leg into the second site's west approach: 75 m
            // spare on one lane, 10 m over on the other.
            Assert.Equal(65f, through.SortedMovementVehicleLinks.Sum(l => l.GetLinkVeh(through.MovVehOD).Spare_space_remaining), 3);
            Assert.Empty(second.SiteOutputset.Output_movement_vehicle_ods.Single().SortedMovementVehicleLinks);
        }

        /// <summary>
        /// The group's and the network's headers print the network output's cycle: the one the
        /// coordinated group ran, its sequences' 75 s under the network's program cycle (0), and
        /// the network's own 80 s under a user-given network cycle (2), which the group runs at.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 75)]
        [InlineData(2, 80, 80)]
        public void TheNetworkAndItsGroupWriteTheCycleTheirCoordinatedSitesRan(int networkOption, int networkCycle, int ran)
        {
            Network network = BuildCorridor();
            NetworkCCG ccg = GroupTheCorridor(network);
            ccg.CoordinatedOption = 1;
            (network.Cycle_time_option, network.NetworkCycleTime) = (networkOption, networkCycle);

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.All(ccg.SortedNetworkSites, ns => Assert.Equal(ran, ns.SiteOutputset.CurrentOutputSequence.Cycle_time));
            Assert.Equal(ran, network.NetworkOutput.NetworkCycleTime);
        }

        /// <summary>
        /// Under the network's practical (0), optimum (1) and optimum maximum green (4) options,
        /// with the sequences' limits of 40-70 s and two phases of 6 s intergreen, First St's
        /// 600 veh/h need a longer cycle than Second St's 400: the coordinated sites run at the
        /// longest, which the network output writes, and so do the sites of a group set to No (the
        /// network then has no coordinated cycle); a site set to No runs its own.
        /// </summary>
        [Theory]
        [InlineData(0, false, false, 62, 62, 62)]
        [InlineData(1, false, false, 70, 70, 70)]
        [InlineData(4, false, false, 70, 70, 70)]
        [InlineData(0, true, false, 62, 40, 62)]
        [InlineData(0, false, true, 62, 62, 0)]
        public void CoordinatedSitesAndTheSitesOfAGroupRunOneCycle(int option, bool secondNo, bool grouped, int firstRan, int secondRan, int networkRan)
        {
            Network network = BuildCorridor();
            network.Cycle_time_option = option;
            NetworkCCG ccg = grouped ? network.AddNetworkCCG() : null;
            foreach (NetworkSite networkSite in network.NetworkSites)
                (networkSite.NetworkCCG, networkSite.CoordinatedOption) = (ccg, 1);
            if (grouped)
                ccg.CoordinatedOption = 2;
            else if (secondNo)
                network.NetworkSites.Single(ns => ns.Site.Name == "Second St").CoordinatedOption = 2;
            foreach (Sequence sequence in grouped ? ccg.AddDefaultSequence().Values : network.NetworkSites.Select(ns => ns.Site.AddNewSequence(true)).ToList())
            {
                (sequence.Is_selected, sequence.Cycle_time_option) = (true, option);
                (sequence.Practical_min_cycle_time_user, sequence.Practical_min_cycle_time, sequence.Practical_max_cycle_time) = (true, 40, 70);
                (sequence.Optimum_cycle_time_lower_user, sequence.Optimum_cycle_time_lower, sequence.Optimum_cycle_time_upper) = (true, 40, 70);
                foreach (Phase phase in sequence.SortedPhases)
                    (phase.Yellow_time, phase.All_red_time) = (4, 2);
            }

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.Equal(new[] { firstRan, secondRan }, network.SortedNetworkSites.Select(ns => ns.SiteOutputset.CurrentOutputSequence.Cycle_time));
            Assert.Equal(networkRan, network.NetworkOutput.NetworkCycleTime);
        }

        /// <summary>
        /// Gives each site of the corridor, or of the group, a selected sequence of the option with
        /// the limits 40-70 s, a maximum green range of 30-80 % and two phases of 6 s intergreen.
        /// </summary>
        private static void TimeTheCorridor(Network network, NetworkCCG ccg, int option)
        {
            foreach (Sequence sequence in ccg != null ? ccg.AddDefaultSequence().Values : network.NetworkSites.Select(ns => ns.Site.AddNewSequence(true)).ToList())
            {
                (sequence.Is_selected, sequence.Cycle_time_option) = (true, option);
                (sequence.Practical_min_cycle_time_user, sequence.Practical_min_cycle_time, sequence.Practical_max_cycle_time) = (true, 40, 70);
                (sequence.Optimum_cycle_time_lower_user, sequence.Optimum_cycle_time_lower, sequence.Optimum_cycle_time_upper) = (true, 40, 70);
                (sequence.Optimum_max_green_percent_lower, sequence.Optimum_max_green_percent_upper) = (30, 80);
                foreach (Phase phase in sequence.SortedPhases)
                    (phase.Yellow_time, phase.All_red_time) = (4, 2);
            }
        }

        /// <summary>
        /// Under the optimum maximum green option, the sites of a group coordinated under the
        /// network's option 4 or set to No run the common 70 s and write the maximum green percent
        /// each needs alone: First St's 600 veh/h its upper 80 %, Second St's 400 veh/h 71 % (at
        /// its own 53 s).
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void SitesRunAtAGivenCycleWriteTheMaximumGreenTheyNeedAlone(int coordinated)
        {
            Network network = BuildCorridor();
            network.Cycle_time_option = 4;
            NetworkCCG ccg = network.AddNetworkCCG();
            foreach (NetworkSite networkSite in network.NetworkSites)
                networkSite.NetworkCCG = ccg;
            ccg.CoordinatedOption = coordinated;
            TimeTheCorridor(network, ccg, 4);

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.All(network.NetworkSites, ns => Assert.Equal(70, ns.SiteOutputset.CurrentOutputSequence.Cycle_time));
            Assert.Equal(new[] { 80f, 71f }, network.SortedNetworkSites.Select(ns => ns.SiteOutputset.CurrentOutputSequence.Max_green_percent));
        }

        /// <summary>
        /// The coordinated sites, which need 62 s (practical) or 70 s (optimum) alone, run and the
        /// network output writes a cycle within the network's own limits: its practical upper
        /// limit, rounding and user-given optimum lower limit, and under the optimum maximum green
        /// option the optimum upper limit, First St's 80 % then kept within the network's 30-75 %.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 60, 0, 60)]
        [InlineData(0, 0, 90, 10, 70)]
        [InlineData(1, 75, 90, 0, 75)]
        [InlineData(4, 0, 65, 0, 65)]
        public void CoordinatedSitesRunACycleWithinTheNetworksOwnLimits(int option, int lower, int upper, int step, int ran)
        {
            Network network = BuildCorridor();
            network.Cycle_time_option = option;
            (network.Practical_min_cycle_time_user, network.Practical_min_cycle_time, network.Practical_max_cycle_time, network.Practical_cycle_rounding) = (lower > 0, lower, upper, step);
            (network.Optimum_cycle_time_lower_user, network.Optimum_cycle_time_lower, network.Optimum_cycle_time_upper, network.Optimum_cycle_time_increment) = (lower > 0, lower, upper, step);
            (network.Optimum_max_green_percent_lower, network.Optimum_max_green_percent_upper) = (30, 75);
            foreach (NetworkSite networkSite in network.NetworkSites)
                networkSite.CoordinatedOption = 1;
            TimeTheCorridor(network, null, option);

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.All(network.NetworkSites, ns => Assert.Equal(ran, ns.SiteOutputset.CurrentOutputSequence.Cycle_time));
            Assert.Equal(ran, network.NetworkOutput.NetworkCycleTime);
            Assert.Equal(option == 4 ? new[] { 75f, 71f } : new[] { 0f, 0f }, network.SortedNetworkSites.Select(ns => ns.SiteOutputset.CurrentOutputSequence.Max_green_percent));
        }

        /// <summary>
        /// The practical header names the coordinated site whose own need gives the network's
        /// cycle: First St at 600 veh/h against Second St's 400, Second St once it has 800.
        /// </summary>
        [Theory]
        [InlineData(400, "First St")]
        [InlineData(800, "Second St")]
        public void ThePracticalHeaderNamesTheSiteThatSetTheNetworkCycle(double secondVolume, string critical)
        {
            Network network = BuildCorridor();
            foreach (NetworkSite networkSite in network.NetworkSites)
                networkSite.CoordinatedOption = 1;
            TimeTheCorridor(network, null, 0);
            SiteNamed("Second St").SortedExistingMovVehODs.Single().ExistingMovVehODMCs.Single().Volume = secondVolume;

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.Equal(critical, network.SortedSignalNetworkSites.Where(s => s.SiteOutputset.CurrentOutputSequence.Critical_in_network == 1).FirstOrDefault()?.Site.Name);
            Assert.Equal(1, network.NetworkSites.Sum(ns => ns.SiteOutputset.CurrentOutputSequence.Critical_in_network));
        }

        /// <summary>
        /// The sites of a group whose sequences give phase times of 30 and 40 s run the group's
        /// 70 s in those times, the group coordinated under the network's practical option or set
        /// to No.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void TheSitesOfAGroupRunItsCycleInTheirGivenPhaseTimes(int coordinated)
        {
            Network network = BuildCorridor();
            NetworkCCG ccg = network.AddNetworkCCG();
            foreach (NetworkSite networkSite in network.NetworkSites)
                networkSite.NetworkCCG = ccg;
            ccg.CoordinatedOption = coordinated;
            foreach (Sequence sequence in ccg.AddDefaultSequence().Values)
            {
                (sequence.Is_selected, sequence.Cycle_time_option) = (true, 3);
                (sequence.SortedPhases.First().Phase_time, sequence.SortedPhases.Last().Phase_time) = (30, 40);
            }

            new AlroVex.SI.SIDNET.NetworkEngine().Process(network);

            Assert.All(network.NetworkSites, ns => Assert.Equal(new[] { 30, 40 }, ns.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Select(p => p.Phase_time)));
        }
    }
}
