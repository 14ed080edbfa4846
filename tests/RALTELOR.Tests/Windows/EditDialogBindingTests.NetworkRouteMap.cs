using Xunit;

namespace RALTELOR.Tests.Windows
{
    public partial class EditDialogBindingTests
    {
        [Fact]
        public void UseMultipleSequencesRouteDataAndSetCoordinatesEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml",
                "SelectedControlGroup.Is_multi_sequence_enabled"));
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/RouteDataWindow.xaml",
                "RouteID", "DesiredSpeedMethod", "DesiredSpeed", "LowerLimitOfSpeedEfficiency"));
            Assert.Empty(SilentBindings("UI/Windows/SetCoordinatesDialog.xaml",
                "Site.MapCoordinate.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_end_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_end_point.CoordinateInputData"));
        }
    }
}
