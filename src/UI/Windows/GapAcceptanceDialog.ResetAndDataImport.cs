/*
 * Handles the load, reset-to-defaults and import actions of the gap-acceptance dialog for the
 * current Site. On load, the phase-sequence menu items are hidden for non-signal sites. The reset
 * handler shows a confirmation dialog whose checkboxes choose which groups of parameters to
 * restore. Each chosen group is then overwritten from Site.Model's matching default records. The
 * two import handlers open copy dialogs that work on Site directly, and on confirmation they
 * notify every leg's movements and flag this dialog as edited.
 */
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class GapAcceptanceDialog : MasterSiteBasedDialog
    {

        /// <summary>
        /// Focus is reset last, after the menu visibility has been adjusted.
        /// </summary>
        void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Site.IsSignals)
            {
                MenuItemPhaseSequence.Visibility = Visibility.Collapsed;
                MenuItemPhaseSequence1.Visibility = Visibility.Collapsed;
                MenuItemPhaseSequence2.Visibility = Visibility.Collapsed;
            }
            ResetFocusAfterUsingF2();
        }

        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {

            var resetDefaultsDlg = new ResetToDefaultsGapAcceptanceDialog {Message = "Reset Gap Acceptance parameters to defaults"};
            resetDefaultsDlg.Owner = this;

            // The two-way sign control option applies only to this control type. Unchecking the
            // box as well as collapsing it makes the check further down read false for every other
            // site.
            if (Site.Sitecontroltype != enumSISiteControlTypes.TWSC_with_TWSC_MergeAnalyis)
            {
                resetDefaultsDlg.checkboxReset2WaySignControl.IsChecked = false;
                resetDefaultsDlg.checkboxReset2WaySignControl.Visibility = Visibility.Collapsed;
            }

            resetDefaultsDlg.ShowDialog();

            // Cancelling or closing the confirmation leaves DialogResult false or null, so nothing
            // is reset.
            if (resetDefaultsDlg.DialogResult != true)
                return;

            // IsChecked is a nullable bool, and an indeterminate (null) box counts as unchecked.
            if (resetDefaultsDlg.checkboxResetGapAccepData.IsChecked ?? false)
            {
                // Gap acceptance data is reset on each existing movement, then zebra-crossing data
                // is reset on each leg's pedestrian-crossing movements.
                foreach (var siteData in Site.SortedExistingMovVehODs)
                    siteData.ResetGapAcceptanceData();
                foreach (var siteData in Site.SortedLegs)
                {
                    foreach (var subSiteData in siteData.ExistingMovementVehODs_ForPedZebraCrossing)
                    {

                        subSiteData.ResetGapAcceptanceZebraData();

                    }
                }
            }
            if (resetDefaultsDlg.checkboxReset2WaySignControl.IsChecked ?? false)
            {
                // Site-level settings are copied straight from the model's default settings.
                Site.ModelSetting.Reduct_opposing_flow_rate_level = Site.Model.ModelSiteModelSetting.Reduct_opposing_flow_rate_level;
                Site.ModelSetting.Major_road_turn_flow_factor = Site.Model.ModelSiteModelSetting.Major_road_turn_flow_factor;
                foreach (var siteData in Site.Twoway_signcontrol_adj_major_num_lanes)
                {
                    // Each site row is matched to its default row on both lane count and movement
                    // type. For example, a row with Major_num_lane 2 takes its adjustments only
                    // from the model row that has lane count 2 and the same movement type.
                    var model = Site.Model.Model_twoway_signcontrol_adj_major_num_lanes.FirstOrDefault(data => data.Major_num_lane == siteData.Major_num_lane && data.Movement_type == siteData.Movement_type);
                    siteData.Critical_gap_adj = model.Critical_gap_adj;
                    siteData.Followup_headway_adj = model.Followup_headway_adj;
                }
                foreach (var siteData in Site.Twoway_signcontrol_adj_geometry_controls)
                {
                    // Geometry and control rows are matched on Type alone.
                    var model = Site.Model.Model_twoway_signcontrol_adj_geometry_controls.FirstOrDefault(data =>
                        data.Type == siteData.Type);
                    siteData.Critical_gap_adj = model.Critical_gap_adj;
                    siteData.Followup_headway_adj = model.Followup_headway_adj;
                }
            }
            if (resetDefaultsDlg.checkboxResetGapAccepSettings.IsChecked ?? false)
            {
                Site.ModelSetting.Gap_acceptance_capacity = Site.Model.ModelSiteModelSetting.Gap_acceptance_capacity;
                // Parameters for specific applications are restored only on signalised sites. The
                // movement-class reset below runs for every site and is passed the control type.
                if (Site.IsSignals)
                {
                    foreach (var siteData in Site.SortedGapacceptance_specific_apps)
                    {
                        var model = Site.Model.Model_gapacceptance_specific_apps.FirstOrDefault(data => data.Type == siteData.Type);
                        siteData.Critical_gap = model.Critical_gap;
                        siteData.Followup_headway = model.Followup_headway;
                        siteData.Minimum_departures = model.Minimum_departures;
                        siteData.End_departures = model.End_departures;
                        siteData.Exit_flow_effect = model.Exit_flow_effect;
                        siteData.Percent_opposed_by_nearest = model.Percent_opposed_by_nearest;
                    }
                }
                foreach (var siteData in Site.IncludedMovementClasses)
                    siteData.resetDefaultsForMergeAnalysisZebraCrossingParameters(Site.Sitecontroltype);
            }
        }

        private void buttonImportGapAccData_Click(object sender, RoutedEventArgs e)
        {
            CopyGapAcceptanceDataTabDialog dlg = new CopyGapAcceptanceDataTabDialog { Owner = this, Site = this.Site };
            dlg.ShowDialog();

            if (dlg.DialogResult == true)
            {
                // The copy dialog has already written into Site, so each movement on each leg is
                // notified that its data changed.
                foreach (var siteData in Site.SortedLegs)
                    foreach (var subSiteData in siteData.SortedExistingMovVehODs)
                        subSiteData.NotifyVolumeDialogDataChanged();
                // The dialog is marked as edited only when an import is confirmed.
                SetValue(DialogEditedProperty, true);
            }
        }

        private void buttonImportGapAccTWSC_Click(object sender, RoutedEventArgs e)
        {
            CopyGapAcceptanceTWSCTabDialog dlg = new CopyGapAcceptanceTWSCTabDialog { Owner = this, Site = this.Site };
            dlg.ShowDialog();

            if (dlg.DialogResult == true)
            {
                // Same per-movement notification as the data import above.
                foreach (var siteData in Site.SortedLegs)
                    foreach (var subSiteData in siteData.SortedExistingMovVehODs)
                        subSiteData.NotifyVolumeDialogDataChanged();
                SetValue(DialogEditedProperty, true);
            }
        }
    }


}
