/*
 * Builds a flow-document report of gap-acceptance results per movement for one network site, plus
 * footnote text describing the roundabout capacity model in use. The content is rebuilt whenever
 * the report template fragment changes or the leg-order option raises its event. The subscription
 * to that option is tied to the assigned scheme. CreateDocumentContent needs AssignScheme,
 * SiteOutput and NetworkOutput to be set. It fills the footnote runs, then the movement table leg
 * by leg, then the footnote table.
 */
using Newtonsoft.Json.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteRouAnalysisGapAccMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteRouAnalysisGapAccMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteRouAnalysisGapAccMovFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unsubscribes when there was an old scheme and subscribes when there is a new one, so
        /// switching from one scheme to another leaves exactly one subscription rather than
        /// stacking handlers.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Footnote visibility is read from the template fragment, so a new fragment needs a full
        /// rebuild.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the header row background and paragraph style; the table content is left
        /// as it is, so no rebuild is done.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trRou.Background = GetSiteOutputOptionBrush();

            paraRou.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Returns early, leaving existing content untouched, if the scheme, site output or network
        /// output is missing.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (AssignScheme == null)
                return;

            Site Site = NetworkSite.Site;

            Outputset Outputset = SiteOutput;

            NetworkOutput NetworkOutput = AssignScheme.NetworkOutput;

            if (Outputset == null)
                return;

            if (NetworkOutput == null)
                return;

            // Footnotes keyed by footnote number; SortedDictionary keeps the rows below in key
            // order.
            SortedDictionary<string, string> listFootnotes = [];

            // With a user template fragment its own FootnotesVisible flag decides; otherwise the
            // standard settings entry for report 117, fragment 11704, decides.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible == true)
                {
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel3.Text = Site.ModelSetting.stringRouCapacityModel;

                    runGapAccCapacityModel.Text = "";
                    // The gap-acceptance line appears only when Rou_capacity_model is 0. Its
                    // resource key is built from the numeric setting, e.g. Gap_acceptance_capacity
                    // 1 gives "dialogtextAMSComboGapAcceptCapacity_1". The leading "\r\n" puts it
                    // on its own line within the run.
                    if (Site.ModelSetting.Rou_capacity_model == 0)
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity"), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
                }
                else
                {
                    // Runs are blanked explicitly so text from an earlier rebuild does not remain
                    // after footnotes are turned off.
                    runCapacityModel.Text = "";
                    runRouCapacityModel3.Text = "";
                    runGapAccCapacityModel.Text = "";
                }
            }
            else
            {
                // Same logic as the template branch, but reads the global standard report
                // settings.
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11704).FootnotesVisible == true)
                {
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel3.Text = Site.ModelSetting.stringRouCapacityModel;

                    runGapAccCapacityModel.Text = "";
                    if (Site.ModelSetting.Rou_capacity_model == 0)
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity"), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
                }
                else
                {
                    runCapacityModel.Text = "";
                    runRouCapacityModel3.Text = "";
                    runGapAccCapacityModel.Text = "";
                }
            }

            PopulateGapAccMovTable(Outputset);

            //Populate table of footnotes
            {
                // Cleared first so repeated rebuilds do not append duplicate footnote rows.
                tablerowgroupFootNote3.Rows.Clear();

                SortedDictionary<string, string>.Enumerator enumerateListFootnotes = listFootnotes.GetEnumerator();

                while (enumerateListFootnotes.MoveNext())
                {
                    KeyValuePair<string, string> footnote = enumerateListFootnotes.Current;

                    TableRow trTableRow = new();

                    //build cell containing footnote number
                    trTableRow.Cells.Add(createFootNoteNumCell(footnote.Key));

                    //build cell containing footnote text
                    Paragraph para = new(new Run(footnote.Value))
                    {
                        TextAlignment = TextAlignment.Left
                    };

                    // One row per footnote entry: number cell, then left-aligned text.
                    trTableRow.Cells.Add(new TableCell(para));

                    tablerowgroupFootNote3.Rows.Add(trTableRow);
                }
            }
        }

        /// <summary>
        /// Clears and refills the gap-acceptance table: one spanning header row per leg, then one
        /// row per qualifying lane and destination pair on that leg's approach lanes.
        /// </summary>
        private void PopulateGapAccMovTable(Outputset Outputset)
        {
            tablerowgroupGapAccMov.Rows.Clear();

            // Leg order follows the user's report options: order, starting leg and whether legs
            // are paired together.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get no header row at all, so no empty group appears.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                TableRow trTableRow2 = new()
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                Paragraph para2 = new(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name)))
                {
                    Padding = new Thickness(0, 2, 0, 2)
                };

                // The header cell spans every column so the leg name reads as a group heading.
                TableCell cellLeg = new(para2)
                {
                    ColumnSpan = tableGapAccMov.Columns.Count
                };

                trTableRow2.Cells.Add(cellLeg);

                tablerowgroupGapAccMov.Rows.Add(trTableRow2);

                foreach (Output_lane lane in outputleg.SortedOutputApproachLanes)
                {
                    // Keeps only calculated ODs where this lane has an existing movement into a
                    // lane on the OD's destination leg.
                    IEnumerable<Output_lane_od> lane_ods = from m in lane.Output_lane_ods
                                                           where m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)
                                                           select m;

                    foreach (Output_lane_od lane_od in lane_ods)
                    {
                        // Skips merge outputs and any destination for which this leg has no
                        // existing opposed movement, so only opposed movements are listed.
                        if (lane_od.Lane_output_type == (int)enumLaneOutputType.Merge || !outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                            continue;

                        // On an approach whose slip control is a slip lane, slip outputs are shown
                        // only for a through local turn; other slip turns are skipped.
                        if (lane_od.Lane_output_type == (int)enumLaneOutputType.Slip && lane.Lane.LaneApproach.Slip_control_type == (int)enumSIIntTypesSlip.Slip_lane && outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination).LocalDestination != enumSILocalTurns.Thru)
                            continue;

                        TableRow trTableRow = new();

                        // Column order is destination, movement name, lane, cycle, blocked and
                        // unblocked times, unblocked ratio, minimum delay.
                        trTableRow.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + lane_od.Destination) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The movement name is found by destination alone among this leg's
                        // existing movements.
                        trTableRow.Cells.Add(createValueCell((outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Destination == lane_od.Destination)).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Laneno is shown 1-based: Laneno 0 appears as "1".
                        trTableRow.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Times use two decimals, the ratio three, and the minimum delay one.
                        trTableRow.Cells.Add(createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trTableRow.Cells.Add(createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trTableRow.Cells.Add(createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trTableRow.Cells.Add(createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trTableRow.Cells.Add(createValueCell(lane_od.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tablerowgroupGapAccMov.Rows.Add(trTableRow);
                    }
                }
            }

            // Applied once after all rows exist, so header and data rows get the same side
            // padding.
            applyRowLeftRightPadding(tablerowgroupGapAccMov);
        }
    }
}
