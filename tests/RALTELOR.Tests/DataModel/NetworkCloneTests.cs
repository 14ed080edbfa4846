using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The assign wizard's copy of a network when the wizard is cancelled, a folder of assignment
    /// networks cloned as the network tab's Clone and Clone With Sites clone it, with the zone
    /// group of their schemes, and a zone group made as the volume store's New makes it; a network
    /// made with New Network on a user model, copies of a network with a coordination group and a
    /// site folder cloned after its source; the sequences a grouped network's sites run through its
    /// copies, their deletes, Define CCGs and a sub-network that cuts the group, and a network folder
    /// cloned after its source; each saved as the main window saves on the project's events, then
    /// reopened.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ClonesOfAssignmentNetworksKeepTheirSchemeAndACancelledWizardLeavesNoCopy()
        {
            Project project = _db.CurrentProject;
            // The main window saves the project on the events; nothing else saves here.
            project.ProjectEvent += (s, e) => _db.SaveChanges();
            Network network = BuildCorridor();
            AssignVolumeBin bin = ZoneGroup(project);
            AssignZone[] zones = bin.SortedZones.ToArray();
            Cell(bin.SortedVolumeSets.Single().TripMatrix, zones[0], zones[1]).Volume = 300;

            // The wizard copies the network it is given; its page 3 links a scheme on the copy to a
            // zone group it makes or to one there is (page 4 changes nothing more). Its Cancel there
            // unlinks the scheme as the wizard closes, then the close's check of the project detects
            // changes and the Assign tab deletes the zone groups the wizard made.
            foreach (bool newZoneGroup in new[] { true, false })
            {
                Network wizardCopy = network.Clone();
                AssignVolumeBin wizardBin = newZoneGroup ? bin.VolumeBinFolder.AddNewVolumeBin(null) : bin;
                if (newZoneGroup)
                    wizardBin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.Enabled);
                AssignScheme wizardScheme = new AssignScheme("Scheme 1", "1", "New Scheme") { VolumeBin = wizardBin };
                wizardScheme.PopulateSchemeZones();
                wizardScheme.SchemeFolder = wizardCopy.AddNewAssignSchemeFolder();
                Assert.Equal(new[] { network }, project.AllNetworks);
                wizardScheme.VolumeBin = null;
                _db.CheckNewMCAndPedData(true, false, new StringBuilder());
                if (newZoneGroup)
                    wizardBin.VolumeBinFolder.DeleteVolumeBins(new List<AssignVolumeBin> { wizardBin });
            }

            // The network becomes an assignment network; cloned once, its folder holds two.
            network.NetworkType = enumSINetworkTypes.Assign;
            LinkScheme(network, bin, bin.SortedVolumeSets.Single());
            project.CloneNetworks(new List<Network> { network }, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            NetworkFolder folder = network.NetworkFolder;
            project.CloneNetworkFolders(new List<NetworkFolder> { folder }, 1, 1, false, 1, enumSIIDSeparatorOptions.None, true);
            project.CloneNetworkFolders(new List<NetworkFolder> { folder }, 1, 1, true, 1, enumSIIDSeparatorOptions.None, true);
            // The zone group lists the copies' schemes, and a zone deleted from it leaves each.
            Assert.All(project.AllNetworks, n => Assert.Contains(n.AssignScheme, bin.LinkedAssignSchemes));
            bin.DeleteZones(new List<AssignZone> { zones[2] });
            Assert.All(project.AllNetworks, n => Assert.Equal(2, n.AssignScheme.SchemeZones.Count));

            // The volume store's New: the zone group, then its zones and volume set, then the event
            // the window saves them on; a later dialog's Cancel undoes only what is not saved.
            AssignVolumeBin newBin = bin.VolumeBinFolder.AddNewVolumeBin(null);
            for (int i = 0; i < 2; i++)
                newBin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.IDNumeric);
            newBin.UpdateTripMatrixZones();
            newBin.AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions.Increment);
            project.RaiseProjectEvent(enumSIProjectEventType.VolumeBinDataChange, newBin.Name, newBin.Position, newBin);
            _db.BeginEdit();
            _db.CancelEdit();

            string file = Path.Combine(_folder, "reopened.sip");
            Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
            {
                Project reopenedProject = reopened.CurrentProject;
                Assert.Equal(new[] { 2, 2, 2 }, reopenedProject.SortedNetworkFolders.Select(f => f.Networks.Count));
                foreach (Network copy in reopenedProject.AllNetworks)
                {
                    Assert.Equal(2, copy.AssignScheme.SchemeZones.Count);
                    Assert.Equal(2, copy.AssignScheme.SchemeZones.Sum(z => z.ZoneConnections.Count));
                    new NetworkEngine().Process(copy);
                    Assert.Equal(300f, copy.AssignScheme.OutputAssignScheme.OutputAssignODs.Single().OutputAssignODPerformance.Flow_total);
                }
                AssignVolumeBin[] bins = reopenedProject.AssignVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).ToArray();
                Assert.Equal(new[] { bin.Name, newBin.Name }, bins.Select(b => b.Name));
                Assert.All(reopenedProject.AllNetworks, n => Assert.Contains(n.AssignScheme, bins[0].LinkedAssignSchemes));
                Assert.Equal(2, bins[1].Zones.Count);
                Assert.Single(bins[1].VolumeSets);
            }
        }

        [Fact]
        public void ANewNetworkKeepsItsUserModelCopiesKeepTheirGroupSequencesAndAFolderCloneShowsAfterItsSource()
        {
            Project project = _db.CurrentProject;
            // The main window saves the project on the events; nothing else saves here.
            project.ProjectEvent += (s, e) => _db.SaveChanges();
            Model user = SIResourceManager.Models.First(m => m.Usermodel && m.Base_model_id == SIResourceManager.StandardRightModel.Model_id);
            Model original = SIResourceManager.CloneModel(user, false);
            try
            {
                // New Network on the user model, then Model Defaults' OK, which gives it a new signature.
                project.AddNewNetwork(SIResourceManager.GetModel(user.Signature), null);
                Network made = project.AllNetworks.Single();
                user.ModelSite.Costunit = "EUR";
                user.RenewSignature();
                user.UpdateModifiedInfo();
                SIResourceManager.Context.SaveChanges();
                Assert.Same(user, made.Model);

                // The corridor's coordination group with two sequences at each site, then Clone,
                // Clone With Sites, Sub-Network (of both sites) and Merged Network (its placed copy's
                // group, sites and route moved into Main, the copy deleted).
                Network corridor = BuildCorridor();
                NetworkCCG ccg = corridor.AddNetworkCCG();
                foreach (NetworkSite networkSite in corridor.NetworkSites)
                    networkSite.NetworkCCG = ccg;
                ccg.AddDefaultSequence();
                ccg.AddDefaultSequence();
                _db.SaveChanges();
                project.CloneNetworks(new List<Network> { corridor }, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
                project.CloneNetworkWithSites(corridor, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
                project.NotifySubNetworkAdded(project.CreateNewNetworkFromSelectedSites(corridor, null, 2, 1, 1));
                Network main = new Network { Name = "Main", NetworkID = "Main" };
                project.NetworkFolders.First().AddNetwork(main);
                Network merge = project.MergeClonedSubnetworkIntoOriginalNetwork(corridor);
                foreach (NetworkCCG networkCCG in merge.NetworkCCGs.ToList())
                    networkCCG.Network = main;
                foreach (NetworkSite networkSite in merge.NetworkSites.ToList())
                    networkSite.Network = main;
                foreach (Route route in merge.Routes.ToList())
                    route.Network = main;
                _db.SaveChanges();
                project.DeleteNetwork(merge, enumSIProjectEventType.NetworkDeleted);
                Assert.All(project.AllNetworks.Where(n => n != made), n => Assert.Equal(4, n.SortedNetworkCCGs.Single().Sequences.Count()));

                // Clone of a site folder of three sites placed after its source, as the shipped
                // option places it: the pane reads the folders on their notice.
                SiteFolder folder = project.SortedSiteFolders.First();
                project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardRightModel, null, folder, 4);
                List<SiteFolder> shown = null;
                project.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Project.SortedSiteFolders)) shown = project.SortedSiteFolders.ToList(); };
                project.CloneSiteFolders(new List<SiteFolder> { folder }, 1, 0, 1, enumSIIDSeparatorOptions.None);
                Assert.Equal(new[] { folder.Name, "Site Folder1", "Corridor" }, shown.Select(f => f.Name));
                Assert.Equal(new[] { 3, 3, 2 }, shown.Select(f => f.Sites.Count));

                string file = Path.Combine(_folder, "reopened.sip");
                Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
                using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
                {
                    Project reopenedProject = reopened.CurrentProject;
                    Assert.Equal(user.Name, reopenedProject.AllNetworks.Single(n => n.Name == made.Name).Model.Name);
                    Network[] grouped = reopenedProject.AllNetworks.Where(n => n.Name != made.Name).ToArray();
                    Assert.Equal(5, grouped.Length);
                    foreach (Network copy in grouped)
                    {
                        NetworkCCG group = copy.SortedNetworkCCGs.Single();
                        Assert.Equal(4, group.Sequences.Count());
                        Assert.All(copy.NetworkSites, ns => Assert.Equal(new[] { "Sequence 1", "Sequence 2" }, GroupNames(group, ns.Site)));
                        new NetworkEngine().Process(copy);
                        Assert.All(copy.NetworkSites, ns => Assert.Single(ns.SiteOutputset.Output_sequences));
                    }
                    Assert.Equal(shown.Select(f => f.Name), reopenedProject.SortedSiteFolders.Select(f => f.Name));
                    Assert.Equal(3, reopenedProject.SortedSiteFolders.ElementAt(1).Sites.Count);
                }
            }
            finally
            {
                SIResourceManager.ReplaceModel(user, original);
            }
        }

        [Fact]
        public void ANetworkSiteRunsItsGroupsSequencesAndCopiesLeaveTheSitesOwnOnesAsTheyWere()
        {
            Project project = _db.CurrentProject;
            // The main window saves the project on the events; nothing else saves here.
            project.ProjectEvent += (s, e) => _db.SaveChanges();
            Network corridor = BuildCorridor();
            Site first = SiteNamed("First St");
            Site second = SiteNamed("Second St");
            NetworkCCG ccg = GroupTheCorridor(corridor);
            _db.SaveChanges();
            new NetworkEngine().Process(corridor);
            Func<Site, string> own = site => string.Join(",", site.SiteSequences.Select(s => s.Name + (s.Is_selected ? "*" : "")));
            string[] owned = { "Sequence 1*", "" };
            Assert.Equal(owned, new[] { first, second }.Select(own));

            // Clone, Clone With Sites, the assign wizard's copies (made before its edit session
            // begins, deleted as another network is picked and as the wizard is cancelled) and
            // Sub-Network with sites' intermediate copy.
            project.CloneNetworks(new List<Network> { corridor }, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            Network clone = project.AllNetworks.Single(n => n != corridor);
            Network withSites = project.CloneNetworkWithSites(corridor, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            List<Site> before = project.AllSites.ToList();
            project.CloneSites(new List<Site> { first }, null, 1, 1, 1, enumSIIDSeparatorOptions.None);
            Site firstCopy = project.AllSites.Except(before).Single();
            for (int i = 0; i < 2; i++)
            {
                Network wizardCopy = corridor.Clone();
                _db.BeginEdit();
                project.DeleteNetwork(wizardCopy, enumSIProjectEventType.NetworkDeleted);
            }
            Network sub = project.CreateNewNetworkFromSelectedSites(corridor, null, 2, 1, 1);
            Network subWithSites = project.CloneNetworkWithSites(sub, null, 1, 0, 1, default(enumSIIDSeparatorOptions), false);
            project.NotifySubNetworkAdded(subWithSites);
            project.DeleteNetwork(sub, enumSIProjectEventType.NetworkDeleted);

            // Each group's phasing dialog lists its two sequences once; in the clone's, All is
            // unticked and Sequence 1 ticked; the corridor's outputs still name its selected one.
            foreach (Network network in new[] { corridor, clone, withSites, subWithSites })
                Assert.All(network.NetworkSites, ns => Assert.Equal(new[] { "Sequence 1", "Sequence 2" }, ns.SortedSequences.Select(s => s.Name)));
            foreach (NetworkSite networkSite in clone.NetworkSites)
            {
                foreach (Sequence sequence in networkSite.SortedSequences)
                    sequence.Is_selected = sequence == networkSite.SortedSequences.First();
            }
            Assert.All(corridor.NetworkSites, ns => Assert.Same(ns.SortedSequences.Last(), ns.SiteOutputset.CurrentOutputSequence.Sequence));
            Assert.Equal(owned, new[] { first, second }.Select(own));
            Assert.Equal(owned, withSites.SortedNetworkSites.Select(ns => own(ns.Site)));
            Assert.Equal(owned[0], own(firstCopy));
            project.DeleteNetwork(clone, enumSIProjectEventType.NetworkRemoved);
            Assert.Equal(owned, new[] { first, second }.Select(own));

            // Define CCGs on the corridor: Delete CCG, then Cancel (the dialog's reject steps and
            // the edit session's cancel) puts back the group with its sequences.
            _db.BeginEdit();
            Dictionary<NetworkSite, List<Sequence>> kept = corridor.NetworkSites.ToDictionary(ns => ns, ns => ns.Sequences.ToList());
            corridor.DeleteNetworkCCG(ccg);
            corridor.AddNetworkCCG(ccg);
            foreach (KeyValuePair<NetworkSite, List<Sequence>> pair in kept)
            {
                ccg.AddNetworkSite(pair.Key);
                foreach (Sequence sequence in pair.Value)
                {
                    sequence.NetworkCCG = ccg;
                    sequence.Site = pair.Key.Site;
                }
            }
            _db.CancelEdit();
            Assert.Equal(owned, new[] { first, second }.Select(own));

            // A sub-network of the second site cuts the group: the layout's save deletes the group
            // and the route, drops the connection and takes the first site off. The second site,
            // with no sequence of its own, keeps the group's.
            Network cut = project.CreateNewNetworkFromSelectedSites(corridor, null, 2, 1, 1);
            NetworkSite cutOff = cut.NetworkSites.Single(ns => ns.Site == first);
            cut.DeleteRoutes(cutOff.RouteNwSites.Select(rs => rs.Route).Distinct().ToList(), true, true);
            cut.DeleteNetworkCCG(cutOff.NetworkCCG);
            NetworkLegConnection connection = cut.NetworkSites.SelectMany(ns => ns.NetworkLegs).SelectMany(l => l.NetworkLegConnection1s).Single();
            connection.NetworkLeg1 = null;
            connection.NetworkLeg2 = null;
            cutOff.Network = null;
            project.NotifySubNetworkAdded(cut);
            Assert.Equal(new[] { "Sequence 1*", "Sequence 1,Sequence 2*" }, new[] { first, second }.Select(own));
            new NetworkEngine().Process(corridor);
            new NetworkEngine().Process(cut);

            // The networks' folder cloned after its source, as the shipped option places it.
            NetworkFolder folder = corridor.NetworkFolder;
            project.AddNewNetworkFolder("Second");
            project.CloneNetworkFolders(new List<NetworkFolder> { folder }, 1, 0, false, 1, enumSIIDSeparatorOptions.None, true);
            string[] folders = project.SortedNetworkFolders.Select(f => f.Name).ToArray();
            Assert.Equal(new[] { folder.Name, folder.Name + "1", "Second" }, folders);

            string file = Path.Combine(_folder, "reopened.sip");
            Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
            {
                Project reopenedProject = reopened.CurrentProject;
                Assert.Equal(new[] { "Sequence 1*", "Sequence 1,Sequence 2*" }, new[] { "First St", "Second St" }.Select(n => own(reopenedProject.AllSites.Single(s => s.Name == n))));
                Network reopenedCorridor = reopenedProject.AllNetworks.Single(n => n.Name == corridor.Name);
                Network reopenedCut = reopenedProject.AllNetworks.Single(n => n.Name == cut.Name);
                foreach (NetworkSite networkSite in reopenedCorridor.NetworkSites.Concat(reopenedCut.NetworkSites))
                {
                    Output_sequence output = networkSite.SiteOutputset.CurrentOutputSequence;
                    Assert.Same(networkSite.SortedSequences.Last(), output.Sequence);
                    Assert.Equal("Sequence 2", output.Sequence.Name);
                    Assert.Equal(75, output.Cycle_time);
                }
                Assert.Equal(owned, reopenedProject.AllNetworks.Single(n => n.Name == withSites.Name).SortedNetworkSites.Select(ns => own(ns.Site)));
                Assert.Equal(folders, reopenedProject.SortedNetworkFolders.Select(f => f.Name));
            }
        }

        /// <summary>
        /// Gives the first site of the corridor its own selected sequence, as New gives it (the
        /// second has none), and puts both in a group with two sequences at each site, the second
        /// selected at 75 s.
        /// </summary>
        private NetworkCCG GroupTheCorridor(Network corridor)
        {
            SiteNamed("First St").AddNewSequence(true).Is_selected = true;
            NetworkCCG ccg = corridor.AddNetworkCCG();
            foreach (NetworkSite networkSite in corridor.NetworkSites)
                networkSite.NetworkCCG = ccg;
            ccg.AddDefaultSequence();
            foreach (Sequence sequence in ccg.AddDefaultSequence().Values)
            {
                sequence.Is_selected = true;
                sequence.Cycle_time_option = 2;
                sequence.Usergiven_cycle_time = 75;
            }
            return ccg;
        }

        [Fact]
        public void ASitePutInAGroupRunsTheGroupsSequencesAndItsOwnViewsListOnlyItsOwn()
        {
            Project project = _db.CurrentProject;
            Network corridor = BuildCorridor();
            Site first = SiteNamed("First St");
            NetworkCCG ccg = GroupTheCorridor(corridor);

            // A new site, with its own selected sequence, put in the corridor and in its group by
            // Define CCGs' OK; the group's phasing dialog checks the group as it opens.
            List<Site> sites = project.AllSites.ToList();
            project.AddNewSite(enumSIIntersectionTypes.Signalised, SIResourceManager.StandardRightModel, null, null, 4);
            Site third = project.AllSites.Except(sites).Single();
            Sequence thirdOwn = third.SortedSequences.Single(s => s.Is_selected);
            NetworkSite added = new NetworkSite(third, null);
            corridor.AddNetworkSite(added);
            added.NetworkCCG = ccg;
            ccg.AddSequencesToNetworkSite(added);
            ccg.CheckAllSiteSequenceAndPhase(false);

            // The dialog pairs the sites' sequences and phases by position and reads each as one.
            NetworkSite[] group = ccg.SortedNetworkSites.ToArray();
            Func<Sequence, string> shown = s => $"{s.Name} {s.Is_selected} {s.Cycle_time_option} {s.Usergiven_cycle_time} {s.PhaseNamesString}";
            Assert.Equal(new[] { "Sequence 1", "Sequence 2" }, added.SortedSequences.Select(s => s.Name));
            Assert.All(group, ns => Assert.Equal(group[0].SortedSequences.Select(shown), ns.SortedSequences.Select(shown)));
            Assert.Equal(new[] { thirdOwn }, third.SortedSequences);

            // The first site's own dialog, report and comparisons list its own sequence alone;
            // Select All unticks it, and the group runs on.
            Assert.Equal(new[] { "Sequence 1" }, first.SortedSequences.Select(s => s.Name));
            foreach (Sequence sequence in first.SortedSequences)
                sequence.Is_selected = false;
            new NetworkEngine().Process(corridor);
            third.Process();
            Assert.Same(thirdOwn, third.Outputset_Mostrecent.CurrentOutputSequence.Sequence);

            _db.SaveChanges();
            string file = Path.Combine(_folder, "grouped.sip");
            Assert.True(SIProjectDB.BackupSIProjectDB(file, _db));
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
            {
                Network reopenedCorridor = reopened.CurrentProject.AllNetworks.Single(n => n.Name == corridor.Name);
                foreach (Network network in new[] { corridor, reopenedCorridor })
                {
                    Assert.Equal(3, network.NetworkSites.Count());
                    foreach (NetworkSite networkSite in network.NetworkSites)
                    {
                        Output_sequence output = networkSite.SiteOutputset.CurrentOutputSequence;
                        Assert.Same(networkSite.SortedSequences.Last(), output.Sequence);
                        Assert.Equal("Sequence 2", output.Sequence.Name);
                        Assert.Equal(75, output.Cycle_time);
                    }
                }
            }

            // Its combo set to no group, then Define CCGs' OK: the site keeps its own sequence
            // alone, and the group its other sites.
            added.NetworkCCG = null;
            ccg.DeleteSequences(third.Sequences.Where(s => s.NetworkCCG == ccg));
            Assert.Equal(new[] { thirdOwn }, third.Sequences);
            Assert.Equal(2, ccg.SortedNetworkSites.Count());
            new NetworkEngine().Process(corridor);
            Assert.Same(thirdOwn, added.SiteOutputset.CurrentOutputSequence.Sequence);
        }
    }
}
