/*
 * Sets up the network timing dialog. Whenever the bound network changes, it runs the network and
 * route consistency checks and records whether any of them changed data. It then refreshes the
 * timing-data and offset messages, shows or hides the route offset table notes according to each
 * route's offset calculation code, and rebuilds the route selection. Finally, if any neighbouring
 * entries in the sorted offset routes share a priority, it resets the route priorities.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Static routed commands, so every instance of this dialog shares the same two command
        /// objects.
        /// </summary>
        public static RoutedCommand MoveRouteUp = new();
        public static RoutedCommand MoveRouteDown = new();

        public NetworkTimingDialog()
        {
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // When the network is cleared, this returns early and leaves every message and grid as
            // it was.
            if (Network is null)
            {
                return;
            }

            // Each check takes this flag by reference and can set it. The dialog is marked edited
            // only when a check did so, and it is never cleared here.
            bool edited = false;

            Network.InitiateCoordinatedOption(ref edited);
            Network.CheckReferenceSiteOrCCG(ref edited);

            foreach (Route r in Network.Routes)
            {
                r.CheckSignalOffsetCalMCClass(ref edited);
            }

            if (edited)
            {
                DialogEdited = true;
            }

            // These refreshes run before the Count and Any tests below, so those tests read the
            // routes after they have been rechecked.
            RefreshTheNetworkTimingDataDialogMessage();
            RefreshNetworkTimingSpecificationSummary();
            RefreshInteractiveOffsetsMessage();

            // The first-route note appears only when more than one route is Valid. For example,
            // two valid routes make it visible, while one or zero valid routes collapse it.
            if (Network.Routes.Count(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.Valid ) > 1)
            {
                textBlockRouteOffsetCalTable_FirstRouteReference_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_FirstRouteReference_Message.Visibility = Visibility.Collapsed;
            }

            // This block and the four after it each show their note when at least one route has
            // the matching code and collapse it otherwise. With no routes, all five notes are
            // collapsed.
            if (Network.Routes.Any(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.NA ))
            {
                textBlockRouteOffsetCalTable_NA_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_NA_Message.Visibility = Visibility.Collapsed;
            }

            if (Network.Routes.Any(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.AllInCCG ))
            {
                textBlockRouteOffsetCalTable_AllInCCG_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_AllInCCG_Message.Visibility = Visibility.Collapsed;
            }

            if (Network.Routes.Any(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.InvalidFirstLast ))
            {
                textBlockRouteOffsetCalTable_InvalidFirstLast_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_InvalidFirstLast_Message.Visibility = Visibility.Collapsed;
            }

            if (Network.Routes.Any(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.Uncoord ))
            {
                textBlockRouteOffsetCalTable_Uncoord_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_Uncoord_Message.Visibility = Visibility.Collapsed;
            }

            if (Network.Routes.Any(r => r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.Interrupted ))
            {
                textBlockRouteOffsetCalTable_Interrupted_Message.Visibility = Visibility.Visible;
            }
            else
            {
                textBlockRouteOffsetCalTable_Interrupted_Message.Visibility = Visibility.Collapsed;
            }

            // Update the table with route selection for signal offsets
            RefreshRouteSelection();

            var sortedSignalOffsetRoutes = Network.SortedSignalOffsetRoutes.ToList();

            // Only adjacent entries are compared. For priorities 1, 2, 2, the test first matches
            // at i = 2, calls the reset with true once, and stops. A list with fewer than two
            // routes never enters the loop.
            for (int i = 1; i < sortedSignalOffsetRoutes.Count; i++)
            {
                if (sortedSignalOffsetRoutes[i].SignalOffsetPriority == sortedSignalOffsetRoutes[i - 1].SignalOffsetPriority)
                {
                    Network.ResetRouteSignalOffsetPriority(true);
                    break;
                }
            }
        }

        private void RefreshTheNetworkTimingDataDialogMessage()
        {
            // Both panels are first set back to their default state, grids shown and messages
            // hidden. This lets a later refresh restore the grids after the network gains a
            // coordinated site or CCG.
            TimingDataMessage.Visibility = Visibility.Collapsed;
            gridTimingData.Visibility = Visibility.Visible;
            SignalOffsetsMessage.Visibility = Visibility.Collapsed;
            gridSignalOffsets.Visibility = Visibility.Visible;

            if (Network.HasNoCoordinatedSiteorCCG)
            {
                SignalOffsetsMessage.Visibility = Visibility.Visible;
                gridSignalOffsets.Visibility = Visibility.Collapsed;

                TimingDataMessage.Visibility = Visibility.Visible;
                TimingDataMessage.Text = TryFindResource("dialogtextNetworkTimingTimingDataMessage") as string;

                gridTimingData.Visibility = Visibility.Collapsed;
            }

            if (Network is null)
            {
                return;
            }

            // The routes are rechecked before the three notify calls and before
            // HasValidSignalOffsetRoutes is read, so the fallback below is decided after the
            // checks have run.
            foreach (Route r in Network.SortedRoutes)
            {
                r.CheckIsValidForSignalOffsetCalc();
            }

            Network.NotifySortedSignalOffsetRoutesChanged();
            Network.NotifyHasValidSignalOffsetRoutesChanged();
            Network.NotifyHasSignalOffsetRoutesChanged();

            // When no route is valid for offset calculation, the offset option is forced to the
            // network specification choice.
            if (!Network.HasValidSignalOffsetRoutes)
            {
                Network.SignalOffsetOption = (int)enumSignalOffsetOption.NetworkSpecification;
            }
        }
    }
}
