using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The O-D volumes window's (AssignODVolumeBinTripMatrixDialog2) New, Clone and Delete volume
    /// set commands, its Delete's CanExecute, and its Cancel and OK.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void TheODVolumesWindowsNewCloneAndDeleteAreUndoneByCancelAndKeptByOK()
        {
            // A zone group of two sets, 450 trips from zone 1 to zone 2 in the first, linked to the
            // scheme of a network; the network's clone is linked, as the scheme dialog's OK links
            // it, to a group whose only set was deleted.
            Project project = _db.CurrentProject;
            AssignVolumeBin bin = LinkedCorridorAndItsClone(out Network network);
            AssignVolumeSet first = bin.SortedVolumeSets.Single();
            AssignVolumeSet second = bin.AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions.Increment);
            AssignVolumeBin empty = ZoneGroup(project);
            empty.DeleteVolumeSetTemp(empty.SortedVolumeSets.Single());
            AssignScheme linked = project.AllNetworks.Single(n => n != network).AssignScheme;
            linked.DeleteSchemeVolumeData();
            linked.VolumeBin = empty;
            linked.PopulateSchemeZones();
            linked.AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes.ODVolumes, enumSIIDSuffixOptions._1, empty.SortedVolumeSets.FirstOrDefault()).Analyse = true;
            string opened = AssignState(project);
            Assert.Contains("flow 450", opened);
            _db.SaveChanges();

            // Delete's CanExecute: the set is the first set of a demand of some scheme of the project.
            bool FirstOfADemand(AssignVolumeSet set) => project.AllNetworks.SelectMany(n => n.AssignSchemeFolders).SelectMany(f => f.AssignSchemes)
                .SelectMany(a => a.SchemeDemandScenarios).Any(a => a.FirstSchemeVolumeSet.VolumeSet == set);

            // New, Delete of the second set, Clone of the first and New (each new set after every
            // other one), as the handlers call them, then Cancel (the window's reject steps and the
            // edit session's cancel); then again with OK.
            foreach (bool ok in new[] { false, true })
            {
                List<AssignVolumeSet> initialSets = bin.VolumeSets.ToList();
                _db.BeginEdit();
                bin.AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions.Increment);
                Assert.True(FirstOfADemand(first));
                Assert.False(FirstOfADemand(second));
                bin.DeleteVolumeSetTemp(second);
                bin.CloneVolumeSet(first, enumSINamingSuffixOptions.Copy_of_, enumSIIDSuffixOptions.From_Name_Copy_of__2, enumSINewItemPlacementOptions.At_end_of_list, enumSIIDSeparatorOptions.Dot_);
                bin.AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions.Increment);
                if (ok)
                {
                    _db.SaveChanges();
                    _db.EndEdit();
                    break;
                }
                bin.DeleteVolumeSets(bin.VolumeSets.Except(initialSets).ToList());
                foreach (AssignVolumeSet set in bin.VolumeSets)
                    set.VolumeBin = null;
                bin.VolumeSets.Clear();
                bin.AddVolumeSets(initialSets);
                _db.CancelEdit();
                Assert.Equal(opened, AssignState(project));
            }

            string kept = AssignState(project);
            Assert.Contains(" 1@0=0,450,0,0,0,0,0,0,0 3@2=0,0,0,0,0,0,0,0,0 2@3=0,450,0,0,0,0,0,0,0 4@4=0,0,0,0,0,0,0,0,0 O-D", kept);
            Assert.Contains("flow 450", kept);
            string file = Path.Combine(_folder, "project.sip");
            _db.Save(file);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
                Assert.Equal(kept, AssignState(reopened.CurrentProject));
        }
    }
}
