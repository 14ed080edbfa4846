/*
 * Copies vehicle-movement signal settings from a site picked in the combo box onto the dialog's
 * current Site. When a source project is set, the first site in the list is preselected. On OK,
 * each existing origin-destination movement of the current site is matched to the source site's
 * movement with the same Origin and Destination, and its fields are overwritten. Each per-class
 * entry under a matched movement is then matched by MC_class and overwritten the same way.
 * Movements or classes with no match keep their values, and the dialog closes with a true result
 * even when no site was chosen.
 */
namespace AlroVex.SI.UI.Windows
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Data;

    public partial class CopyVehicleMovementDataSignalsTabDialog : BaseImportSiteDataDialog
    {
        public CopyVehicleMovementDataSignalsTabDialog()
        {
            InitializeComponent();
        }

        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            // With no project, the base handler has still run but the site selection is left
            // unchanged.
            if (SourceProject == null)
            {
                return;
            }

            // Preselecting the first entry gives OK a source site without the user having to pick
            // one.
            comboboxSites.SelectedIndex = 0;
        }

        /// <summary>
        /// Edits the target in place, walking the target's movements, so source movements with no
        /// target counterpart are ignored.
        /// </summary>
        private void CopySignalsData(Site sourceSite)
        {
            foreach (var movOD in Site.SortedExistingMovVehODs)
            {
                // If several source movements share an origin-destination pair, the first in
                // sorted order wins.
                var sourceMovOD = sourceSite.SortedExistingMovVehODs.FirstOrDefault(od => od.Origin == movOD.Origin && od.Destination == movOD.Destination);

                if (sourceMovOD == null)
                {
                    continue;
                }

                movOD.Coordination_type = sourceMovOD.Coordination_type;
                movOD.Arrival_type = sourceMovOD.Arrival_type;
                movOD.Arrival_percentage = sourceMovOD.Arrival_percentage;
                // Both the _user field and its plain counterpart are copied, so each pair arrives
                // together.
                movOD.Stopline_travel_time_user = sourceMovOD.Stopline_travel_time_user;
                movOD.Stopline_travel_time = sourceMovOD.Stopline_travel_time;
                movOD.Turn_on_red = sourceMovOD.Turn_on_red;
                movOD.Is_high_priority = sourceMovOD.Is_high_priority;
                movOD.Start_loss = sourceMovOD.Start_loss;
                movOD.End_gain = sourceMovOD.End_gain;
                movOD.Minimum_green_time_user = sourceMovOD.Minimum_green_time_user;
                movOD.Minimum_green_time = sourceMovOD.Minimum_green_time;
                movOD.Maximum_green_time_user = sourceMovOD.Maximum_green_time_user;
                movOD.Maximum_green_time = sourceMovOD.Maximum_green_time;
                movOD.Phase_actuation_option = sourceMovOD.Phase_actuation_option;
                movOD.Phase_actuation_percent = sourceMovOD.Phase_actuation_percent;

                // Runs only for a matched movement, and a class missing from the source leaves
                // that target class untouched.
                foreach (var movODMC in movOD.ExistingMovVehODMCs)
                {
                    var sourceMovODMC = sourceMovOD.ExistingMovVehODMCs.FirstOrDefault(odmc => odmc.MC_class == movODMC.MC_class);

                    if (sourceMovODMC == null)
                    {
                        continue;
                    }

                    movODMC.Coordination_type = sourceMovODMC.Coordination_type;
                    movODMC.Arrival_type = sourceMovODMC.Arrival_type;
                    movODMC.Arrival_percentage = sourceMovODMC.Arrival_percentage;
                    movODMC.Stopline_travel_time_user = sourceMovODMC.Stopline_travel_time_user;
                    movODMC.Stopline_travel_time = sourceMovODMC.Stopline_travel_time;
                    movODMC.Turn_on_red = sourceMovODMC.Turn_on_red;
                    movODMC.Is_high_priority = sourceMovODMC.Is_high_priority;
                    movODMC.Start_loss = sourceMovODMC.Start_loss;
                    movODMC.End_gain = sourceMovODMC.End_gain;
                    movODMC.Minimum_green_time_user = sourceMovODMC.Minimum_green_time_user;
                    movODMC.Minimum_green_time = sourceMovODMC.Minimum_green_time;
                    movODMC.Maximum_green_time_user = sourceMovODMC.Maximum_green_time_user;
                    movODMC.Maximum_green_time = sourceMovODMC.Maximum_green_time;
                    movODMC.Phase_actuation_option = sourceMovODMC.Phase_actuation_option;
                    movODMC.Phase_actuation_percent = sourceMovODMC.Phase_actuation_percent;
                }
            }
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The cast yields null when nothing is selected, in which case nothing is copied.
            var sourceSite = comboboxSites.SelectedItem as Site;

            if (sourceSite != null)
            {
                CopySignalsData(sourceSite);
            }

            DialogResult = true;

            Close();
        }
    }
}
