/*
 * Copies emission parameters from a site chosen in the combo box into the dialog's Site, matching
 * movement classes by MC_class. Setting a source project preselects the first site. OK first
 * copies vehicle values, then fuel-emission values, and then closes with a true result. Target
 * classes with no matching source class are left unchanged.
 */
using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CopyParameterSettingsEmissionsTabDialog.xaml
    /// </summary>
    public partial class CopyParameterSettingsEmissionsTabDialog : BaseImportSiteDataDialog
    {
        #region Constructor

        public CopyParameterSettingsEmissionsTabDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);

            if (SourceProject is not null)
            {
                // Preselects the first entry, so pressing OK right away copies from it. When
                // SourceProject is null, the selection is left as it is.
                comboboxSites.SelectedIndex = 0;
            }
        }

        private void CopyVehicleParameters(Site sourceSite)
        {
            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                // Matches on MC_class alone, and FirstOrDefault takes the first match if the
                // source has duplicates.
                Movement_class sourceMc = sourceSite.IncludedMovementClasses.FirstOrDefault(p => p.MC_class == mc.MC_class);

                if (sourceMc is not null)
                {
                    mc.Mass = sourceMc.Mass;
                    mc.Max_power = sourceMc.Max_power;
                    mc.Co2_to_fuel_ratio = sourceMc.Co2_to_fuel_ratio;
                }
            }
        }

        private void CopyFuelParameters(Site sourceSite)
        {
            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                Movement_class sourceMc = sourceSite.IncludedMovementClasses.FirstOrDefault(p => p.MC_class == mc.MC_class);
                if (sourceMc is null) continue;

                // This ratio is also copied in CopyVehicleParameters, so the value ends up the
                // same whichever method runs.
                mc.Co2_to_fuel_ratio = sourceMc.Co2_to_fuel_ratio;

                foreach (Mc_fuel_emission fuelPara in sourceMc.Mc_fuel_emissions
                    .Where(p => p.Movement_class.MC_class == mc.MC_class).OrderBy(p => p.Emission_class))
                {
                    // Updates only fuel rows that already exist for the same Emission_class.
                    // Source rows with no matching target row are skipped, not added.
                    Mc_fuel_emission o = mc.Mc_fuel_emissions.FirstOrDefault(p => p.Emission_class == fuelPara.Emission_class);

                    if (o is not null)
                    {
                        o.Idle = fuelPara.Idle;
                        o.A = fuelPara.A;
                        o.B = fuelPara.B;
                        o.Beta1 = fuelPara.Beta1;
                        o.Beta2 = fuelPara.Beta2;
                    }
                }
            }
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            if (comboboxSites.SelectedItem is Site site)
            {
                CopyVehicleParameters(site);
                CopyFuelParameters(site);
            }

            // The dialog still returns true when no site is selected, even though nothing was
            // copied.
            DialogResult = true;
            Close();
        }
        #endregion
    }
}
