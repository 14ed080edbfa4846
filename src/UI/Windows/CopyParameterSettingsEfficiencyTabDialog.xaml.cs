/*
 * Copies efficiency and cost settings from a chosen site into this dialog's Site when the user
 * confirms. Per-class values are matched by MC_class between the two sites'
 * IncludedMovementClasses. The cost unit and pedestrian cost settings are copied at site level.
 * Changing SourceProject to a non-null value reselects the first combobox entry.
 */
using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class CopyParameterSettingsEfficiencyTabDialog : BaseImportSiteDataDialog
    {
        public CopyParameterSettingsEfficiencyTabDialog() => InitializeComponent();

        /// <summary>
        /// Base handling runs first. A null SourceProject keeps the current selection.
        /// </summary>
        protected override void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.SourceProjectPropertyChanged(e);
            if (SourceProject == null) return;
            comboboxSites.SelectedIndex = 0;
        }

        /// <summary>
        /// For each included class of Site, the first source class with the same MC_class supplies
        /// the desired speed method, the desired speed and the lower speed-efficiency limit. For
        /// example, if Site includes classes A and B but the source includes only A, then B keeps
        /// its own values, and classes found only in the source are ignored.
        /// </summary>
        private void CopyEfficiencyParameters(Site sourceSite)
        {
            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                Movement_class sourceMC = sourceSite.IncludedMovementClasses.FirstOrDefault(p => p.MC_class == mc.MC_class);
                if (sourceMC == null) continue;
                mc.DesiredSpeedMethod = sourceMC.DesiredSpeedMethod;
                mc.DesiredSpeed = sourceMC.DesiredSpeed;
                mc.LowerLimitOfSpeedEfficiency = sourceMC.LowerLimitOfSpeedEfficiency;
            }
        }

        /// <summary>
        /// Uses the same MC_class matching as CopyEfficiencyParameters and copies the six vehicle
        /// cost fields for each matched class.
        /// </summary>
        private void CopyVehicleCostParameters(Site sourceSite)
        {
            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                Movement_class sourceMC = sourceSite.IncludedMovementClasses.FirstOrDefault(p => p.MC_class == mc.MC_class);
                if (sourceMC == null) continue;
                mc.Cost_method = sourceMC.Cost_method;
                mc.Fuel_pump_price = sourceMC.Fuel_pump_price;
                mc.Resource_cost_factor = sourceMC.Resource_cost_factor;
                mc.Run_cost_fuel_ratio = sourceMC.Run_cost_fuel_ratio;
                mc.Average_income = sourceMC.Average_income;
                mc.Time_value_factor = sourceMC.Time_value_factor;
            }
        }

        private void CopyCostOptions(Site sourceSite)
        {
            Site.Costunit = sourceSite.Costunit;
        }

        /// <summary>
        /// Pedestrian income, time value factor and the inclusion flag come from ModelSetting, not
        /// from movement classes.
        /// </summary>
        private void CopyPedCostParameters(Site sourceSite)
        {
            Site.ModelSetting.Ped_average_income = sourceSite.ModelSetting.Ped_average_income;
            Site.ModelSetting.Ped_time_value_factor = sourceSite.ModelSetting.Ped_time_value_factor;
            Site.ModelSetting.Is_ped_cost_included = sourceSite.ModelSetting.Is_ped_cost_included;
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // With no Site selected, none of the four copy steps runs, yet the dialog still closes
            // with DialogResult true.
            Site sourceSite = comboboxSites.SelectedItem as Site;
            if (sourceSite != null)
            {
                CopyEfficiencyParameters(sourceSite);
                CopyVehicleCostParameters(sourceSite);
                CopyCostOptions(sourceSite);
                CopyPedCostParameters(sourceSite);
            }
            DialogResult = true;
            Close();
        }
    }
}
