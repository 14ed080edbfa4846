using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.AssignWindows;
using Xunit;

namespace RALTELOR.Tests.AssignWindows
{
    /// <summary>
    /// The edit O-D volume set dialog of the O-D volumes window changes the ID, name and unit time
    /// of a volume set through its view model (EditAssignVolumeSetViewModel).
    /// </summary>
    public class EditVolumeSetTests
    {
        private static (AssignVolumeBin bin, AssignVolumeSet set) Bin()
        {
            var bin = new AssignVolumeBin();
            var set = new AssignVolumeSet { ID = "AM", Name = "Morning", UnitTimeForVolumes = 60 };
            set.VolumeBin = bin;
            new AssignVolumeSet { ID = "PM", Name = "Evening", UnitTimeForVolumes = 60 }.VolumeBin = bin;
            return (bin, set);
        }

        [Fact]
        public void SavingTheDialogGivesTheVolumeSetItsNewIDNameAndUnitTime()
        {
            var (bin, set) = Bin();
            var viewModel = new EditAssignVolumeSetViewModel(set, bin) { VolumeSetID = "AM2", VolumeSetName = "Early", UnitTimeForVolumes = 15 };

            Assert.True(viewModel.Save());
            Assert.Equal(("AM2", "Early", 15), (set.ID, set.Name, set.UnitTimeForVolumes));
            Assert.True(viewModel.UnitTimeForVolumesChanged);
        }

        [Fact]
        public void AnIDOfAnotherSetInAnyCaseOrAUnitTimeOutsideFiveTo1080MinutesIsRefusedUntilPutRight()
        {
            var (bin, set) = Bin();
            var viewModel = new EditAssignVolumeSetViewModel(set, bin) { VolumeSetID = "pm" };

            Assert.Contains("New ID is a duplicate of existing ID", viewModel.ValidationErrors);
            viewModel.VolumeSetID = "AM";
            viewModel.UnitTimeForVolumes = 1081;
            Assert.Equal(new[] { "Unit Time is invalid" }, viewModel.ValidationErrors);
            Assert.False(viewModel.Save());
            Assert.Equal(60, set.UnitTimeForVolumes);

            viewModel.UnitTimeForVolumes = 5;
            Assert.True(viewModel.CanSave);
            Assert.True(viewModel.Save());
        }
    }
}
