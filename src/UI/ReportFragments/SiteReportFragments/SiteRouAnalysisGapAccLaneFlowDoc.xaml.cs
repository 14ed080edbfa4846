/*
 * Builds a report section for a roundabout site that lists gap-acceptance timings for each
 * approach lane, with footnotes about the capacity model in use. Assigning a site subscribes to
 * leg-order option changes, and replacing or clearing it unsubscribes. Those changes, and changes
 * to the template fragment, all rebuild the content through CreateDocumentContent. That method
 * sets the footnote runs, refills the lane table, and then rebuilds the footnote table from
 * fnDict2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteRouAnalysisGapAccLaneFlowDoc.xaml
    /// </summary>
    public partial class SiteRouAnalysisGapAccLaneFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteRouAnalysisGapAccLaneFlowDoc()
        {
            InitializeComponent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Unsubscribing from the old site and subscribing for the new one keeps a single
            // handler attached when the site is reassigned, so one leg-order change triggers one
            // rebuild rather than several.
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // CreateDocumentContent reads Site.ModelSetting, so the rebuild waits until a site is
            // set.
            if (Site != null) CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Footnote key and text pairs. The comparer is the default string ordering, not numeric,
        /// so a key "10" sorts before "2".
        /// </summary>
        SortedDictionary<string, string> fnDict2;

        protected override void CreateDocumentContent()
        {
            // Recreated on every build so that footnotes from an earlier build do not carry over.
            fnDict2 = new SortedDictionary<string, string>();

            // Without an output set, the runs and the lane table keep their previous contents, but
            // the footnote table below is still cleared.
            if (Outputset != null)
            {
                // Create footnotes for the capacity models ----------------------

                if ((UserRepTemplateReportFragment == null)
                        ? (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117)?.StandardReportFragmentSettings).FirstOrDefault(s => s.ReportFragmentID == 11704).FootnotesVisible
                        : UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    // Reached only when footnotes are visible. With no user template fragment,
                    // that flag comes from the standard report settings; otherwise it comes from
                    // the fragment's own FootnotesVisible.
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel2.Text = Site.ModelSetting.stringRouCapacityModel;

                    // Create footnote for Gap Acceptance model ------------------
                    runGapAccCapacityModel.Text = "";
                    // The gap-acceptance note applies only to the empirical model. For other
                    // models the run stays empty because it was reset just above.
                    if (Site.ModelSetting.Rou_capacity_model == (int)enumRouCapacityModel.EmpiricalModel)
                    {
                        // The resource key is built by appending the Gap_acceptance_capacity
                        // value. The leading line break places the note on its own line after the
                        // model run.
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity"), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
                    }
                }
                else
                {
                    // With footnotes hidden, all three runs are blanked rather than left with text
                    // from an earlier build.
                    runCapacityModel.Text = "";
                    runRouCapacityModel2.Text = "";
                    runGapAccCapacityModel.Text = "";
                }

                PopulateGapAccLanesTable();
            }

            // Clearing first stops repeated rebuilds from duplicating footnote rows.
            tablerowgroupFootNote2.Rows.Clear();
            foreach (KeyValuePair<string, string> footnote in fnDict2)
            {
                TableRow dataRow = new TableRow();
                dataRow.Cells.Add(createFootNoteNumCell(footnote.Key));
                Paragraph p = new Paragraph(new Run(footnote.Value)) { TextAlignment = TextAlignment.Left };
                dataRow.Cells.Add(new TableCell(p));
                tablerowgroupFootNote2.Rows.Add(dataRow);
            }
        }

        private void PopulateGapAccLanesTable()
        {
            TableRow dataRow;

            TableRowGroup trg = FindName("tablerowgroupGapAccLanes") as TableRowGroup;
            // Cleared so that each rebuild starts from an empty lane table.
            trg.Rows.Clear();

            // The leg order follows the interface options: order, starting leg, and whether legs
            // are paired together.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs with no approach lanes get neither a header row nor lane rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue; // This leg is not opened.

                TableRow headerRow = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                TableCell approachCell = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientation_" + outputleg.Orientation) + ": " + outputleg.Leg.Name)) { Padding = new Thickness(0, 2, 0, 2) });
                int numColumns = (FindName("tableGapAccLanes") as Table).Columns.Count;
                // The header cell spans every column of the table, so the leg name runs across the
                // full width.
                approachCell.ColumnSpan = numColumns;
                headerRow.Cells.Add(approachCell);
                trg.Rows.Add(headerRow);

                // Lane summaries
                foreach (var olane in outputleg.SortedOutputApproachLanes)
                {
                    // The movement test depends only on the leg. If no opposed movement starts
                    // from this leg's orientation, the leg keeps its header row but lists no
                    // lanes. Bus lanes are always left out.
                    if (outputleg.Leg.SortedExistingMovVehODs.Any(m => ((m.Origin == outputleg.Orientation) && m.IsOpposed)) && (olane.Lane.Type != (int)enumLaneType.BUS))
                    {
                        dataRow = new TableRow();
                        // Laneno is zero-based and is shown one-based, so Laneno 0 prints as "1".
                        dataRow.Cells.Add(createValueCell((olane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        dataRow.Cells.Add(createValueCell(olane.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        dataRow.Cells.Add(createValueCell(olane.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        dataRow.Cells.Add(createValueCell(olane.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        // Times use two decimals, the ratio three, and the delay one; a ratio of
                        // 0.4567 prints as "0.457".
                        dataRow.Cells.Add(createValueCell(olane.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        dataRow.Cells.Add(createValueCell(olane.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trg.Rows.Add(dataRow);
                    }
                }
            }

            // Padding is applied after every row exists, so it covers both the header rows and the
            // lane rows.
            applyRowLeftRightPadding(trg);
        }
    }
}
