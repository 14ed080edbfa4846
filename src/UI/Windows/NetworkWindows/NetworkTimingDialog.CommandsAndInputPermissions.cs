/*
 * Sets up the dialog's route-reordering commands and decides which networks may supply input data
 * to each timing table. The static constructor creates the MoveRouteUp and MoveRouteDown routed
 * commands once for the type, before any dialog instance exists. The ten predicates all apply the
 * same test to a candidate network n: it must not be the dialog's own Network, and it must report
 * IsInputDataCompatible.
 */
using System.Security.Policy;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

using CommunityToolkit.Mvvm;
using GongSolutions.Wpf.DragDrop;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkTimingDialog.xaml
    /// </summary>

    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Runs once per type, so every dialog instance shares the same two command objects.
        /// </summary>
        static NetworkTimingDialog()
        {
            // Registers the command under this dialog type so that command bindings can route it
            // here.
            MoveRouteUp = new RoutedCommand("MoveRouteUp", typeof(NetworkTimingDialog));
            MoveRouteDown = new RoutedCommand("MoveRouteDown", typeof(NetworkTimingDialog));
        }

        // Permissions for input data tables
        private bool AllowNwCycleTimeCouplingInput(Network n) => n != Network && n.IsInputDataCompatible;
        /// <summary>
        /// The dialog's own Network is rejected even when it is compatible, so a table never offers
        /// itself as its own input source.
        /// </summary>
        private bool AllowSignalOffsetCouplingInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwCycleTimePracticalInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwCycleTimeOptimumInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwPhaseSlackInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwTimingDataMessageInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwConfigInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwCoordInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowNwOffsetsInput(Network n) => n != Network && n.IsInputDataCompatible;
        private bool AllowSignalOffsetsMessageInput(Network n) => n != Network && n.IsInputDataCompatible;

    }
}
