using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.SIDNET;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// Cancel of the zone group dialog (AssignBinDataDialog) and of the O-D volumes dialog
    /// (AssignODVolumeBinTripMatrixDialog2): their DoRejectChanges steps, then the edit session's
    /// cancel when the dialog was edited.
    /// </summary>
    public partial class NetworkTests
    {
        /// <summary>
        /// The zone groups (ID, description, classes included, zones, volume sets, trips) and the
        /// networks' schemes (zones with their connections, demand, and the flow of a processing)
        /// of the project.
        /// </summary>
        private static string AssignState(Project project)
        {
            IEnumerable<string> bins = project.AssignVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).Select(b => b.ID + " '" + b.Description + "' "
                + string.Join(",", b.SortedVolumeMCs.Where(m => m.IsIncluded).Select(m => m.MCClass)) + " " + string.Join(" ",
                b.SortedZones.Select(z => z.ID + "@" + z.Position).Concat(b.SortedVolumeSets.Select(v => v.ID + "@" + v.Position + "="
                    + string.Join(",", v.TripMatrix.SortedZoneODs.Select(od => od.CurrentVersionMatrixZoneODMCs.Sum(m => m.Volume)))))
                .Append("O-D pairs " + b.ODSelections.Sum(s => s.AssignZoneODSelectionItems.Count))));
            IEnumerable<string> schemes = project.AllNetworks.OrderBy(n => n.NetworkID).Select(n =>
            {
                new NetworkEngine().Process(n);
                return string.Join(" ", n.AssignScheme.SortedSchemeZones.Select(z => z.Zone.ID + ":" + z.ZoneConnections.Count))
                    + " demand " + n.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet?.VolumeSet?.ID
                    + " flow " + n.AssignScheme.OutputAssignScheme.OutputAssignODs.Sum(od => od.OutputAssignODPerformance.Flow_total);
            });
            return string.Join(" | ", bins.Concat(schemes));
        }

        /// <summary>
        /// A zone group with 450 trips from zone 1 to zone 2 in its set, linked to the scheme of
        /// the corridor as an assignment network; the network is then cloned with its scheme.
        /// </summary>
        private AssignVolumeBin LinkedCorridorAndItsClone(out Network network)
        {
            network = BuildCorridor();
            network.NetworkType = enumSINetworkTypes.Assign;
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignVolumeSet first = bin.SortedVolumeSets.Single();
            Cell(first.TripMatrix, bin.SortedZones.ElementAt(0), bin.SortedZones.ElementAt(1)).Volume = 450;
            LinkScheme(network, bin, first);
            _db.CurrentProject.CloneNetworks(new List<Network> { network }, null, 1, 1, 1, enumSIIDSeparatorOptions.None, true);
            return bin;
        }

        [Fact]
        public void CancelledZoneGroupAndODVolumesDialogsLeaveTheGroupsAndTheirSchemesAsTheyOpened()
        {
            // A zone group of three zones with 450 trips from zone 1 to zone 2, with a
            // description, linked to the schemes of a network and of its clone; a second group no
            // scheme is linked to.
            Project project = _db.CurrentProject;
            AssignVolumeBin bin = LinkedCorridorAndItsClone(out Network network);
            bin.Description = "Morning peak";
            AssignVolumeBin unlinked = ZoneGroup(project);
            Cell(unlinked.SortedVolumeSets.Single().TripMatrix, unlinked.SortedZones.First(), unlinked.SortedZones.Last()).Volume = 120;
            unlinked.CreateDefaultAllODsSelection();
            // The processings are saved, as the program saves what it processes.
            string opened = AssignState(project);
            Assert.Contains("flow 450", opened);
            _db.SaveChanges();

            // Each dialog takes its lists as the zone group is set and begins the edit session as
            // it is first activated; an edit marks the dialog edited.
            void Cancel(AssignVolumeBin group, bool zoneGroupDialog, Action edit)
            {
                List<AssignZone> initialZones = group.Zones.ToList();
                List<AssignVolumeSet> initialSets = group.VolumeSets.ToList();
                _db.BeginEdit();
                edit?.Invoke();
                group.DeleteVolumeSets(group.VolumeSets.Except(initialSets).ToList());
                foreach (AssignVolumeSet set in group.VolumeSets)
                    set.VolumeBin = null;
                group.VolumeSets.Clear();
                group.AddVolumeSets(initialSets);
                if (zoneGroupDialog)
                {
                    group.DeleteZones(group.Zones.Except(initialZones).ToList());
                    group.AddZones(initialZones.Except(group.Zones).ToList());
                }
                if (edit != null)
                    _db.CancelEdit();
                Assert.Equal(opened, AssignState(project));
                _db.SaveChanges();
            }

            // The zone group dialog with no edit, with its class, a zone ID, its ID and description
            // changed, with a zone added, and with a zone deleted (from the group no scheme is
            // linked to: with schemes linked, it deletes only zones it added).
            Cancel(bin, true, null);
            Cancel(bin, true, () => { bin.SortedVolumeMCs.Single().IsIncluded = false; bin.SortedZones.First().ID = "Z"; bin.ID = "Z9"; bin.Description = "Evening peak"; });
            Cancel(bin, true, () => bin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.ParentheticalIncrement));
            Cancel(unlinked, true, () => unlinked.DeleteZones(new List<AssignZone> { unlinked.SortedZones.First() }));
            // The O-D volumes dialog with the volume set of the schemes' demand deleted.
            Cancel(bin, false, () => bin.DeleteVolumeSetTemp(bin.SortedVolumeSets.Single()));

            string file = Path.Combine(_folder, "project.sip");
            _db.Save(file);
            using (SIProjectDB reopened = SIProjectDB.OpenSIProjectDB(file))
                Assert.Equal(opened, AssignState(reopened.CurrentProject));
        }
    }
}
