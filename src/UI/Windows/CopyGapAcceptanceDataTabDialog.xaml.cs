/*
 * Copies gap-acceptance settings from a site picked in a combo box into the dialog's own Site,
 * matching vehicle movements by origin and destination. The OK command runs the copy and then
 * closes with a true result.
 */
namespace AlroVex.SI.UI.Windows {
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;

    public partial class CopyGapAcceptanceDataTabDialog : BaseImportSiteDataDialog {
        public CopyGapAcceptanceDataTabDialog() {
            InitializeComponent();
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e) {
            Site tempSite = comboboxSites.SelectedItem as Site;
            // With no site selected nothing is copied, yet the dialog still reports true.
            if (tempSite != null) {
                CopyGapAcceptanceData(tempSite);
            }
            DialogResult = true;
            Close();
        }

        private void CopyGapAcceptanceData(Site sourceSite) {
            foreach (Movement_vehicle_od movOD in Site.SortedExistingMovVehODs) {
                // A movement with no source movement of the same origin and destination keeps its
                // values; if several match, the first in the source's sorted order is used.
                Movement_vehicle_od sourceOD = sourceSite.SortedExistingMovVehODs.FirstOrDefault(od => (od.Origin == movOD.Origin) && (od.Destination == movOD.Destination));
                if (sourceOD == null) continue;

                // Only these eight fields are copied; all other movement data stays as it was.
                movOD.Critical_gap = sourceOD.Critical_gap;
                movOD.Followup_headway = sourceOD.Followup_headway;
                movOD.End_departures = sourceOD.End_departures;
                movOD.Exit_flow_effect = sourceOD.Exit_flow_effect;
                movOD.Percent_opposed_by_nearest = sourceOD.Percent_opposed_by_nearest;
                movOD.Opposing_ped_effect_option_signals = sourceOD.Opposing_ped_effect_option_signals;
                movOD.Opposing_ped_effect_start_loss = sourceOD.Opposing_ped_effect_start_loss;
                movOD.Opposing_ped_effect_option = sourceOD.Opposing_ped_effect_option;
            }
        }
    }
}
