/*
 * Copies two-way sign control gap-acceptance adjustments from the site chosen in comboboxSites
 * into the dialog's Site when OK runs. Two model settings are copied outright. Two adjustment
 * tables are then copied row by row, and a target row is overwritten only when the source has a
 * row with the same key.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows
{
    public partial class CopyGapAcceptanceTWSCTabDialog : BaseImportSiteDataDialog
    {
        public CopyGapAcceptanceTWSCTabDialog()
        {
            InitializeComponent();
        }

        private void CopyGapAcceptanceTWSC(Site sourceSite)
        {
            Site.ModelSetting.Reduct_opposing_flow_rate_level = sourceSite.ModelSetting.Reduct_opposing_flow_rate_level;
            Site.ModelSetting.Major_road_turn_flow_factor = sourceSite.ModelSetting.Major_road_turn_flow_factor;

            foreach (var siteData in Site.Twoway_signcontrol_adj_major_num_lanes)
            {
                // A source row matches only if both Movement_type and Major_num_lane agree. For
                // example, a target row for one movement with 2 major lanes ignores the source's
                // 1-lane row for that movement.
                var sourceData = sourceSite.Twoway_signcontrol_adj_major_num_lanes.FirstOrDefault(i => i.Movement_type == siteData.Movement_type && i.Major_num_lane == siteData.Major_num_lane);

                if (sourceData is null)
                    continue;

                siteData.Critical_gap_adj = sourceData.Critical_gap_adj;
                siteData.Followup_headway_adj = sourceData.Followup_headway_adj;
            }

            foreach (var siteData in Site.Twoway_signcontrol_adj_geometry_controls)
            {
                // Geometry rows are keyed on Type alone; only the two adjustment values are
                // copied.
                var sourceData = sourceSite.Twoway_signcontrol_adj_geometry_controls.FirstOrDefault(i => i.Type == siteData.Type);

                if (sourceData is null)
                    continue;

                siteData.Critical_gap_adj = sourceData.Critical_gap_adj;
                siteData.Followup_headway_adj = sourceData.Followup_headway_adj;
            }
        }

        protected override void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a selected site, no values change but the dialog still reports success.
            if (comboboxSites.SelectedItem is Site sourceSite)
                CopyGapAcceptanceTWSC(sourceSite);

            DialogResult = true;

            Close();
        }
    }
}
