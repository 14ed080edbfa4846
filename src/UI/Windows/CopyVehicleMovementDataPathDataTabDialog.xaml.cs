/*
 * Copies speed, distance and radius settings for vehicle movements from a site chosen in another
 * project into the dialog's Site when OK is pressed. Changing the source project first runs the
 * base handling, then preselects the first entry of the site combobox. The OK command reads the
 * selected site, copies the values into matching existing movement entries, and closes the dialog
 * with a true result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Dialog that copies vehicle movement path data from a site of another project.
    /// </summary>
    public partial class CopyVehicleMovementDataPathDataTabDialog : BaseImportSiteDataDialog, IComponentConnector
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CopyVehicleMovementDataPathDataTabDialog()
        {
            InitializeComponent();
        }
        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            // With no source project there is nothing to pick from, so the combobox selection is
            // left alone.
            if (SourceProject == null)
            {
                return;
            }

            // When the Source Project is changed, select the first site in the combobox
            comboboxSites.SelectedIndex = 0;
        }

        /// <summary>
        /// Only overwrites entries that already exist on the target: each target movement is paired
        /// with the first source movement having equal Origin and Destination, target movements
        /// without a pair keep their values, and source-only movements are ignored.
        /// </summary>
        private void CopyPathData(Site sourceSite)
        {
            foreach (var movOD in Site.SortedExistingMovVehODs)
            {
                var od = sourceSite.SortedExistingMovVehODs.FirstOrDefault(od => (od.Origin == movOD.Origin) &&
                                                                           (od.Destination == movOD.Destination));
                if (od == null) continue;
                movOD.Approach_speed = od.Approach_speed;
                movOD.Exit_speed = od.Exit_speed;
                // Both the user-entered and the computed values are copied, so the target ends up
                // in the same state as the source.
                movOD.Negotiation_speed_user = od.Negotiation_speed_user;              
                movOD.Negotiation_speed = od.Negotiation_speed;
                movOD.Negotiation_distance_user = od.Negotiation_distance_user;
                movOD.Negotiation_distance = od.Negotiation_distance;
                movOD.Negotiation_radius_option = od.Negotiation_radius_option;
                movOD.Negotiation_radius = od.Negotiation_radius;
                movOD.Exit_distance_user = od.Exit_distance_user;
                movOD.Exit_distance = od.Exit_distance;

                // Per-class entries are paired by MC_class using the same first-match and
                // skip-if-missing rules.
                foreach (var movODMC in movOD.ExistingMovVehODMCs)
                {
                    var odMC = od.ExistingMovVehODMCs.FirstOrDefault(odmc => odmc.MC_class == movODMC.MC_class); if(odMC == null) continue;
                    movODMC.Approach_speed = odMC.Approach_speed;
                    movODMC.Exit_speed = odMC.Exit_speed;
                    movODMC.Negotiation_speed_user = odMC.Negotiation_speed_user;
                    movODMC.Negotiation_speed = odMC.Negotiation_speed;
                    movODMC.Negotiation_distance_user = odMC.Negotiation_distance_user;
                    movODMC.Negotiation_distance = odMC.Negotiation_distance;
                    movODMC.Negotiation_radius_option = odMC.Negotiation_radius_option;
                    movODMC.Negotiation_radius = odMC.Negotiation_radius;
                    movODMC.Exit_distance_user = odMC.Exit_distance_user;
                    movODMC.Exit_distance = odMC.Exit_distance;
                }
            }
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            Site site = comboboxSites.SelectedItem as Site;

            // With no selection, or a selected item that is not a Site, nothing is copied, but the
            // dialog still closes with a true result.
            if (site != null)
            {
                CopyPathData(site);
            }

            DialogResult = true;
            Close();
        }
    }
}
