/*
 * Builds the pedestrian queue table of a site report, showing demand flow and mean back-of-queue
 * count and distance for each signalised pedestrian movement. When a site is assigned, the control
 * subscribes to the leg-order setting change event, and each change rebuilds the table through
 * CreateDocumentContent. A rebuild sets the distance unit label, then either drops the whole
 * pedestrian section or refills the row group. Rows go in this order: a header and movement rows
 * for each leg, then an optional diagonal crossing block, then one summary row for all
 * pedestrians.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePedestrianQueuesFlowDoc : BaseSiteOutputFlowDocument
    {
        public SitePedestrianQueuesFlowDoc() => InitializeComponent();

        /// <summary>
        /// Runs when the Site property changes, after the base handling; it moves the leg-order
        /// subscription from the old site to the new one.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Detaching on the old value keeps a site swap from leaving two handlers, which would
            // rebuild the table twice per change; a null new value leaves it detached, so no
            // rebuild runs without a site.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // A Units value of 1 picks the feet label; every other value, including 0, picks
            // metres, so the distance column's unit always matches this label.
            if (Site.Units == 1)
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // The section is removed from the document and the method returns before any rows are
            // built; nothing here adds the section back on a later rebuild.
            if (!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(sectionPedestrian);
                return;
            }
            // Each settings change calls this method again, so old rows are cleared first;
            // otherwise every rebuild would append a duplicate table.
            tablerowgroupPeds.Rows.Clear();

            // Leg order comes from three report options, and legs without signalised pedestrian
            // movements get no header. The header text is the orientation resource looked up by
            // key, a colon, then the leg name; a missing resource formats as an empty string.
            foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                var tablerowgrouphead = new TableRow();
                tablerowgrouphead.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                tablerowgrouphead.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePedestrianQueues.Columns.Count
                });
                tablerowgroupPeds.Rows.Add(tablerowgrouphead);

                // Rows follow the order of the output set's sorted list, not the leg's own list. A
                // movement contained in several legs' lists gets a row under each of them.
                foreach (var m in Outputset.SortedOutputMovementPeds.Where(m => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)))
                {
                    var tablerow = new TableRow();
                    tablerow.Cells.Add(createValueCell(m.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Type 1 is full, 2 slip, 4 diagonal, and 3 is staged, where stage 0 gives the
                    // first-stage label and stage 1 the second. Any other type or stage adds no
                    // cell, so the later values move one column left.
                    switch ((int)m.Type)
                    {
                        case 1:
                            tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 2:
                            tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 3:
                            if (m.Stage_no == 0)
                            {
                                tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            else if (m.Stage_no == 1)
                            {
                                tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            break;
                        case 4:
                            tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    // F0 rounds to a whole number, e.g. 12.4 becomes "12"; the queue values below
                    // use F1, e.g. 3.46 becomes "3.5".
                    tablerow.Cells.Add(createValueCell(m.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    tablerow.Cells.Add(createValueCell(m.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // The distance is shown in the unit chosen for the column label above.
                    tablerow.Cells.Add(createValueCell(m.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupPeds.Rows.Add(tablerow);
                }
            }

            // The diagonal crossing is not tied to a leg, so it gets its own header and row after
            // all legs, built with the same cell layout, and only when the output set has one.
            var pedsdiagall = Outputset.OutputMovementPed_DiagonalCrossing;
            if (pedsdiagall != null)
            {
                var tablerowgrouphead_diag = new TableRow();
                tablerowgrouphead_diag.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                var headercell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                headercell.ColumnSpan = tablePedestrianQueues.Columns.Count;
                tablerowgrouphead_diag.Cells.Add(headercell);
                tablerowgroupPeds.Rows.Add(tablerowgrouphead_diag);

                var tablerow = new TableRow();
                tablerow.Cells.Add(createValueCell(pedsdiagall.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                switch ((int)pedsdiagall.Type)
                {
                    case 1:
                        tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 2:
                        tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 3:
                        if (pedsdiagall.Stage_no == 0)
                        {
                            tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else if (pedsdiagall.Stage_no == 1)
                        {
                            tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        break;
                    case 4:
                        tablerow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                tablerow.Cells.Add(createValueCell(pedsdiagall.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                tablerow.Cells.Add(createValueCell(pedsdiagall.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerow.Cells.Add(createValueCell(pedsdiagall.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerowgroupPeds.Rows.Add(tablerow);
            }

            var tableRowSummary = new TableRow();
            tableRowSummary.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
            // First() throws if the site pedestrian output is empty, so a rebuild that reaches
            // here needs at least one entry.
            var pedsummarydata = Outputset.Output_site_pedestrians.First();

            var summaryheadercell = createSumValueCell(TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);
            // Spanning two columns covers the ID and crossing-type columns, so the three totals
            // line up under flow, queue and distance.
            summaryheadercell.ColumnSpan = 2;
            tableRowSummary.Cells.Add(summaryheadercell);
            tableRowSummary.Cells.Add(createSumValueCell(pedsummarydata.Demand_flow_total.ToString("F0")));
            tableRowSummary.Cells.Add(createSumValueCell(pedsummarydata.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
            tableRowSummary.Cells.Add(createSumValueCell(pedsummarydata.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
            tablerowgroupPeds.Rows.Add(tableRowSummary);

            // Padding is applied last so every row built above, including the summary, is present
            // when it runs.
            applyRowLeftRightPadding(tablerowgroupPeds);
        }
    }
}
