using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The O-D selection presets dialog (AssignODVolumeBinODSelectionDialog) lists the zone
    /// group's presets after its all O-D pairs preset (AssignVolumeBin.SortedODSelectionsWithAllZones):
    /// its Move Up and Move Down are open by position, its Delete from the second row on.
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ThePresetsListShowsEachPresetAddedMovedOrDeletedAfterTheAllODPairsPreset()
        {
            AssignVolumeBin bin = ZoneGroup(_db.CurrentProject);
            AssignZoneODSelection all = bin.CreateDefaultAllODsSelection();
            var told = new List<string>();
            bin.PropertyChanged += (sender, e) => told.Add(e.PropertyName);

            var a = new AssignZoneODSelection { Name = "A" };
            var b = new AssignZoneODSelection { Name = "B" };
            bin.AddODSelection(new[] { a, b });
            bin.MoveODSelectionUp(b);
            Assert.Equal(new[] { all, b, a }, bin.SortedODSelectionsWithAllZones);
            Assert.Equal(new[] { 0, 1, 2 }, bin.SortedODSelectionsWithAllZones.Select(s => s.Position));
            bin.MoveODSelectionDown(b);
            bin.DeleteODSelections(new[] { a });
            Assert.Equal(new[] { all, b }, bin.SortedODSelectionsWithAllZones);
            Assert.Equal(1, b.Position);
            Assert.Equal(4, told.Count(name => name == nameof(AssignVolumeBin.SortedODSelectionsWithAllZones)));
        }
    }
}
