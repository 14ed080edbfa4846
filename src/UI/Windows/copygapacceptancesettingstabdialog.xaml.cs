/*
 * Copies gap-acceptance settings from the site picked in comboboxSites into the dialog's Site when
 * OK runs. It copies the capacity setting first, then per-type signal rows (only for a signalised
 * target), then per-movement-class factors. Each row is matched by key, and a row with no match
 * keeps its values.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class CopyGapAcceptanceSettingsTabDialog : BaseImportSiteDataDialog
    {
        public CopyGapAcceptanceSettingsTabDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only rows already present on the target are written. Source rows with no counterpart are
        /// ignored, and if several source rows share a key, FirstOrDefault takes the first.
        /// </summary>
        private void CopyGapAcceptanceSettings(Site sourceSite)
        {
            Site.ModelSetting.Gap_acceptance_capacity = sourceSite.ModelSetting.Gap_acceptance_capacity;

            // The table is copied only when the target site is signalised; the source site's
            // IsSignals value is not checked.
            if (Site.IsSignals)
            {
                foreach (var siteData in Site.SortedGapacceptance_specific_apps)
                {
                    var sourceData = sourceSite.SortedGapacceptance_specific_apps.FirstOrDefault(i => i.Type == siteData.Type);

                    if (sourceData is null)
                        continue;

                    siteData.Critical_gap = sourceData.Critical_gap;
                    siteData.Followup_headway = sourceData.Followup_headway;
                    siteData.Minimum_departures = sourceData.Minimum_departures;
                    siteData.End_departures = sourceData.End_departures;
                    siteData.Exit_flow_effect = sourceData.Exit_flow_effect;
                    siteData.Percent_opposed_by_nearest = sourceData.Percent_opposed_by_nearest;
                }
            }

            foreach (var movClass in Site.IncludedMovementClasses)
            {
                // Classes are paired by MC_class within IncludedMovementClasses on each side. A
                // class included on the target but not on the source keeps its own factors.
                var sourceClass = sourceSite.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == movClass.MC_class);

                if (sourceClass is null)
                    continue;

                movClass.Gap_acceptance_factor_sliplane_zebra = sourceClass.Gap_acceptance_factor_sliplane_zebra;
                movClass.Gap_acceptance_factor_midblock_zebra = sourceClass.Gap_acceptance_factor_midblock_zebra;
                movClass.MCMergeParam.Gap_acceptance_factor_shortlane = sourceClass.MCMergeParam.Gap_acceptance_factor_shortlane;
                movClass.MCMergeParam.Opposing_veh_factor_shortlane = sourceClass.MCMergeParam.Opposing_veh_factor_shortlane;
                movClass.MCMergeParam.Contlane_cap_shortlane = sourceClass.MCMergeParam.Contlane_cap_shortlane;
                movClass.MCMergeParam.Gap_acceptance_factor_mergelane = sourceClass.MCMergeParam.Gap_acceptance_factor_mergelane;
                movClass.MCMergeParam.Opposing_veh_factor_mergelane = sourceClass.MCMergeParam.Opposing_veh_factor_mergelane;
                movClass.MCMergeParam.Contlane_cap_mergelane = sourceClass.MCMergeParam.Contlane_cap_mergelane;
            }
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // With no site selected nothing is copied, yet the dialog still closes with
            // DialogResult true.
            if (comboboxSites.SelectedItem is Site sourceSite)
                CopyGapAcceptanceSettings(sourceSite);

            DialogResult = true;

            Close();
        }
    }
}
