/*
 * Checks and commits the edits made in the network timing dialog. DoValidateChanges runs a fixed
 * sequence of checks against Network, shows a message box and returns false at the first one that
 * fails. Along the way it also changes state: it zeroes the reference offset and disables some
 * coordination combo boxes in the offset list. DoAcceptChanges, only when the dialog was edited,
 * refreshes the site offset order and the route validity flags, raises change notifications, and
 * then defers to the base class.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Controls = System.Windows.Controls;
using System.Windows.Documents.DocumentStructures;
using AlroVex.SI.UI.Controls;
using Microsoft.Win32;
using AlroVex.SI.Data;
using System.Diagnostics.Tracing;

namespace AlroVex.SI.UI.Windows.NetworkWindows {
    /// <summary>
    /// Interaction logic for NetworkTimingDialog.xaml
    /// </summary>
    public partial class NetworkTimingDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Per-route validity is checked after the offset order is updated and before the
        /// notifications are raised, so the notifications report the rechecked state. If no valid
        /// signal offset route remains, SignalOffsetOption is forced to 1. The base call runs
        /// whether or not Network was touched.
        /// </summary>
        protected override void DoAcceptChanges() {
            if (Network != null && DialogEdited) {

                Network.UpdateNetworkSiteOffsetOrder();

                foreach (var route in Network.SortedRoutes) {
                    route.CheckIsValidForSignalOffsetCalc();
                }

                Network.NotifySortedSignalOffsetRoutesChanged();
                Network.NotifyHasValidSignalOffsetRoutesChanged();
                Network.NotifyHasSignalOffsetRoutesChanged();
                if (!Network.HasValidSignalOffsetRoutes) {
                    Network.SignalOffsetOption = 1;
                }

            }
            base.DoAcceptChanges();
        }

        /// <summary>
        /// Adds nothing; rejection is handled entirely by the base class.
        /// </summary>
        protected override void DoRejectChanges() {
            base.DoRejectChanges();
        }

        /// <summary>
        /// The checks run in the order below, and only the first failure is reported. The reference
        /// offset is zeroed and the combo boxes are adjusted before the coordination and route
        /// checks, so those changes remain even when a later check returns false.
        /// </summary>
        protected override bool DoValidateChanges() {
            if (HasInputError(this)) {
                return false;
            }

            // Reference sites are exempt. For any other site the offset's magnitude may equal the
            // cycle time but not exceed it; with a cycle of 90, an offset of -90 passes and -91
            // fails.
            foreach (var s in Network.SortedNetworkSites.Where(s => !s.IsReference_active)) {
                if (Math.Abs(s.Offset) > Network.NetworkCycleTime) {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextNetworkTiming_ErrorMessageOffset") as string, s.Name));
                    return false;
                }
            }

            // Applies only when option 0 is selected and the user has set the minimum. The minimum
            // must be strictly below the maximum, so a 60/60 pair is rejected with the "equal"
            // message.
            if (Network.Cycle_time_option == 0 && Network.Practical_min_cycle_time_user) {
                if (Network.Practical_min_cycle_time > Network.Practical_max_cycle_time) {
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                    return false;
                }
                if (Network.Practical_min_cycle_time == Network.Practical_max_cycle_time)
                {
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                    return false;
                }
            }

            // Applies the same strictly-lower rule to the lower and upper optimum cycle bounds
            // under option 1.
            if (Network.Cycle_time_option == 1 && Network.Optimum_cycle_time_lower_user) {
                if (Network.Optimum_cycle_time_lower > Network.Optimum_cycle_time_upper) {
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                    return false;
                }
                if (Network.Optimum_cycle_time_lower == Network.Optimum_cycle_time_upper)
                {
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                    return false;
                }
            }

            // Under option 4 the green percentage bounds are always checked, with no user flag
            // involved, and the cycle-time messages are reused.
            if (Network.Cycle_time_option == 4) {
                if (Network.Optimum_max_green_percent_lower > Network.Optimum_max_green_percent_upper) { 
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                    return false;
                }

                if (Network.Optimum_max_green_percent_lower == Network.Optimum_max_green_percent_upper)
                {
                    showErrorMessage(TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                    return false;
                }
            }

            // A reference CCG takes precedence: its offset is zeroed and site offsets are left as
            // they are. Otherwise the first active reference site is zeroed; if neither exists,
            // nothing changes.
            NetworkCCG refCCG = Network.SortedNetworkCCGs.FirstOrDefault(c => c.IsReference);
            if (refCCG != null) { refCCG.Offset = 0;}
            else {
                NetworkSite refSite = Network.SortedNetworkSites.FirstOrDefault(s => s.IsReference_active);
                if (refSite != null) { refSite.Offset = 0; }
            }

            checkandSetCoordComboBoxes();

            // A site coordinated as MSignal must have a network leg connection.
            foreach (var s in Network.SortedNetworkSites)
            {
                if (s.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                {
                    if (!s.HasNwLegConnection) {
                        showErrorMessage(Application.Current.TryFindResource("stringUnconnectedSiteCoordinatedError") as string);
                        return false;
                    }
                }
            }

            // When option 0 is selected and at least one route exists, at least one route must be
            // included. An empty route list passes this check.
            if (Network.SignalOffsetOption == 0
                && !Network.SortedSignalOffsetRoutes.Any(r => r.IsIncludedInSignalOffsetCal)
                && Network.SortedSignalOffsetRoutes.Count() > 0) {
                showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextNetworkTiming_WarningMessageNoRoutesSelected") as string, Network.Name));
                return false;
            }

            // The message names the first included route.
            if (!Network.ValidateSignalOffsetPrimaryRouteRefSite())//if ref route  are not valid
            {
                var refRoute = (Network.SortedSignalOffsetRoutes.FirstOrDefault(r => r.IsIncludedInSignalOffsetCal));//get the ref route

                showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextNetworkTiming_ErrorMessageNoReferenceSite") as string, refRoute.Name));
                return false;
            }

            //check for inverted order inside  Route Over riding
            if (Network.ValidateSignalOffsetRoutePriorityOrder() == false) {

                showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextNetworkTiming_ErrorMessagePriorityError") as string));
                return false;
            }

            return true;
				
        }

        /// <summary>
        /// Walks the generated row containers of OffsetData, searching at most three levels deep,
        /// and pairs each row's leg-connection text block with its "Coordinated" combo box. Rows
        /// without the text block are skipped. A combo box is only ever disabled here, never
        /// re-enabled.
        /// </summary>
        private void checkandSetCoordComboBoxes() {

            List<TextBlock> TextBlocksConnected = new List<TextBlock>();
            List<ComboBox> CoordComBoxes = new List<ComboBox>();
            for (var i = 0; i < OffsetData.Items.Count; i++) {
                DependencyObject myListBoxItem = OffsetData.ItemContainerGenerator.ContainerFromIndex(i);
                var textblockNetworkConnected = myListBoxItem.FindChildren<TextBlock>(maxDepth: 3).Where(t => t.Name == "TextBlockNetworkLegConnection").ToList();
                var comboBoxCoordOption = myListBoxItem.FindChildren<ComboBox>(maxDepth: 3).Where(c => c.Name == "Coordinated").ToList();
                if (textblockNetworkConnected.Count() == 0) {
                    continue;
                }

                TextBlocksConnected.Add(textblockNetworkConnected[0]);
                CoordComBoxes.Add(comboBoxCoordOption[0]);
            }

            // The two lists are filled together, so index j refers to the same row in both.
            int loopcount = TextBlocksConnected.Count();
            for (int j =0; j < loopcount; j++) {
                var TextBlockConnected = TextBlocksConnected[j];
                var CoordCombobox = CoordComBoxes[j];

                if (TextBlockConnected.Text == "No") {
                    if (CoordCombobox.Text == "No") {
                        CoordCombobox.IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Shows a single OK button with a warning icon, using the error caption resource.
        /// </summary>
        private void showErrorMessage(string msg) {
            MessageBox.Show(msg,
                TryFindResource("msgboxtextNetworkTimingErrorCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        /// <summary>
        /// Identical to showErrorMessage except that it takes its caption from the warning caption
        /// resource.
        /// </summary>
        private void showWarningMessage(string msg){
            MessageBox.Show(msg,
                TryFindResource("msgboxtextNetworkTimingWarningCaption") as string,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

    }
}
