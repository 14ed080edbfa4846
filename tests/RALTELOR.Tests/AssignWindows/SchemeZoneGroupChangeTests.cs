using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.AssignWindows;
using Xunit;

namespace RALTELOR.Tests.DataModel
{
    /// <summary>
    /// The assignment scheme dialog changes the zone group of a scheme through the change-bin
    /// dialog's model (AssignModifyNetworkChangeBinModel).
    /// </summary>
    public partial class NetworkTests
    {
        [Fact]
        public void ChangingTheZoneGroupOfASchemeOffersOnlyTheGroupsOfTheNetworksDriveSideAndUnits()
        {
            Network network = BuildCorridor();
            AssignVolumeBin current = ZoneGroup(_db.CurrentProject);
            AssignVolumeBin other = ZoneGroup(_db.CurrentProject);
            AssignVolumeBin otherSide = ZoneGroup(_db.CurrentProject);
            foreach (AssignVolumeBin bin in new[] { current, other, otherSide })
                (bin.DriveOnLeft, bin.Units) = (network.DriveOnLeft, network.Units);
            otherSide.DriveOnLeft = !network.DriveOnLeft;
            AssignScheme scheme = new AssignScheme("Scheme 1", "1", "New Scheme") { VolumeBin = current };
            scheme.SchemeFolder = network.AddNewAssignSchemeFolder();

            var model = new AssignModifyNetworkChangeBinModel(scheme, current);

            Assert.Equal(new[] { true, true, false }, new[] { current, other, otherSide }.Select(b => model.VolumeBins.Single(i => i.VolumeBin == b).IsEnabled));
            Assert.Same(current, model.SelectedVolumeBinDataItem.VolumeBin);
            Assert.False(model.HasChanged);
            model.SelectedVolumeBinDataItem = model.VolumeBins.Single(i => i.VolumeBin == other);
            Assert.True(model.HasChanged);
        }
    }
}
