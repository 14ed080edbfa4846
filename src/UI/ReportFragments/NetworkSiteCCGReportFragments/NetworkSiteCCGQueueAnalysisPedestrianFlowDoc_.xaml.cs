/*
 * Builds the pedestrian queue table of a network output report. For each site in network order it
 * writes a site heading. For signalised sites with running pedestrian movements it then writes a
 * heading per leg, one row per signalised pedestrian movement (crossing type, demand flow, mean
 * back-of-queue count and distance), an optional diagonal crossing row and an all-pedestrians
 * total row. The table body is cleared and rebuilt whole each time CreateDocumentContent runs,
 * including after every leg-order setting change. The subscription to that setting change follows
 * the Network property: it is detached when an old value is replaced and attached when a new value
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
    public partial class NetworkSiteCCGQueueAnalysisPedestrianFlowDoc : BaseNetworkCCGOutputFlowDocument {
        #region constructor

        /// <summary>
        /// InitializeComponent creates the XAML elements that CreateDocumentContent fills
        /// (tablePedestrianQueues, tablerowgroupPeds and the distance unit run), so it must run
        /// before any content is built.
        /// </summary>
        public NetworkSiteCCGQueueAnalysisPedestrianFlowDoc() {
            InitializeComponent();
        }

        #endregion

        #region other overridden functions (from BaseReportFragment)

        /// <summary>
        /// The handler is removed before the base class processes the change and added again
        /// afterwards. Without the removal, each network assignment would attach one more handler,
        /// and a single leg-order change would rebuild the document several times.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            // Remove the event handler for the OLD environment.
            if(args.OldValue != null) {
                UserSettingsManager.Options_LegOrder_Changed -= this.UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            if(args.NewValue != null) {
                UserSettingsManager.Options_LegOrder_Changed += this.UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        #endregion

        #region event handling

        /// <summary>
        /// This handler is attached only to Options_LegOrder_Changed above. It rebuilds the table
        /// so that leg headings and movement rows follow the new leg order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        #endregion

        #region Create document content

        /// <summary>
        /// Produces the textual content of the document for the Output view.
        /// </summary>
        protected override void CreateDocumentContent() {
            //If there is no network output, exit function
            if(NetworkCCG.Network.NetworkOutput == null) { return; }

            SortedDictionary<string, string> TLuniqueIDList = new SortedDictionary<string, string>();

            // US units label the queue distance column in feet, and every other unit system labels
            // it in metres. TryFindResource returns null for a missing key, and the cast then
            // leaves the label null rather than throwing.
            if(NetworkCCG.Network.Units == (int)enumUnits.US) {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
            } else {
                runPedPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // remove all rows from body
            tablerowgroupPeds.Rows.Clear();

            // Rows appear in SortedNetworkSites order, and every site first gets a heading row
            // that spans all table columns.
            foreach(NetworkSite CurrentNetworkSite in NetworkCCG.SortedNetworkSites) {
                // add site name as a row group
                TableRow siteRow = new TableRow();
                TableCell siteCell = createSiteNameCell(CurrentNetworkSite.Site);
                siteCell.ColumnSpan = tablePedestrianQueues.Columns.Count;
                siteCell.Padding = new Thickness(0, 3, 0, 3);
                siteRow.Cells.Add(siteCell);
                tablerowgroupPeds.Rows.Add(siteRow);

                // A site without an output set keeps its heading row but gets no body rows.
                if(CurrentNetworkSite == null || CurrentNetworkSite.SiteOutputset == null) { continue; }

                _ = TryFindResource("reportValueNAText") as String;

                // skip if site has no signalised running pedestrian movements
                if(CurrentNetworkSite.Site.IsSignals == false
                    || !CurrentNetworkSite.Site.HasRunningMovementPeds
                    || CurrentNetworkSite.Site.HasZebraMovementPedsOnly) {
                    // removes the site's heading row
                    _ = tablerowgroupPeds.Rows.Remove(siteRow);
                    // Sites that are not signalised, have no running pedestrian movements, or have
                    // only zebra crossings lose their heading too. This is unlike sites without
                    // output above, whose heading stays. Legs are taken in the user's report
                    // order, and only legs with a signalised pedestrian movement are kept.
                    continue;
                }

                // setup and sort lists
                foreach(Leg leg in CurrentNetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov)) {

                    // The query keeps the site's output movements in their sorted order, limited
                    // to those whose movement belongs to this leg's signalised set. It is
                    // evaluated lazily, when the foreach below enumerates it.
                    IEnumerable<Output_movement_ped> mvlist =
                        from m in CurrentNetworkSite.SiteOutputset.SortedOutputMovementPeds
                        where leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(m.Movement_ped)
                        select m;

                    // add leg name as a row group
                    TableRow sitename = new TableRow();
                    // The alternate background brush is used for leg headings, the diagonal
                    // heading and the site total row, setting them apart from plain movement rows.
                    sitename.Background =
                        TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The heading reads "orientation: leg name", and the orientation text comes
                    // from a resource key built from the enum name. For example, an orientation
                    // value X looks up "enumLegOrientation_X".
                    TableCell cell = new TableCell(new Paragraph(new Run(
                            String.Format("{0}: {1}", TryFindResource(
                                "enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))))
                    {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tablePedestrianQueues.Columns.Count
                    };

                    sitename.Cells.Add(cell);

                    // add row to table
                    tablerowgroupPeds.Rows.Add(sitename);

                    foreach(Output_movement_ped outputmod in mvlist) {
                        TableRow newrow = new TableRow();

                        newrow.Cells.Add(createValueCell(outputmod.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Crossing type codes map to labels as follows: 1 is full, 2 is slip, 3 is
                        // staged, and 4 is diagonal. For staged crossings, Stage_no 0 is the first
                        // stage and 1 is the second. Any other type or stage number adds no cell,
                        // leaving that row shorter than the others.
                        switch ((int)outputmod.Type) {
                            case 1:
                                newrow.Cells.Add(createValueCell(TryFindResource(
                                        "reportPedestrianAnalysisCrossingTypeFull") as
                                    string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case 2:
                                newrow.Cells.Add(createValueCell(TryFindResource(
                                        "reportPedestrianAnalysisCrossingTypeSlip") as
                                    string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case 3:
                                switch(outputmod.Stage_no) {
                                    case 0:
                                        newrow.Cells.Add(createValueCell(TryFindResource(
                                                "reportPedestrianAnalysisCrossingTypeStage1") as
                                            string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                    case 1:
                                        newrow.Cells.Add(createValueCell(TryFindResource(
                                                "reportPedestrianAnalysisCrossingTypeStage2") as
                                            string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                }

                                break;
                            case 4:
                                newrow.Cells.Add(createValueCell(TryFindResource(
                                        "reportPedestrianAnalysisCrossingTypeDiagonal") as
                                    string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                        }

                        // Demand flow is shown as a whole number, so 12.34 becomes "12". The two
                        // queue values below keep one decimal, so 12.34 becomes "12.3".
                        newrow.Cells.Add(createValueCell(outputmod.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                        newrow.Cells.Add(createValueCell(
                            outputmod.Queue_maxback_mean.ToString("F1"),
                            TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // The distance value is written as stored; only the column's unit label
                        // depends on the network's unit system.
                        newrow.Cells.Add(createValueCell(
                            outputmod.Queue_dist_maxback_mean.ToString("F1"),
                            TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // add cell to table row group
                        tablerowgroupPeds.Rows.Add(newrow);
                    } // outputmod
                } // leg

                // process row for diagonal movement
                Output_movement_ped diaomod = CurrentNetworkSite.SiteOutputset.OutputMovementPed_DiagonalCrossing;

                // The diagonal crossing is attached to no leg, so it is listed once per site,
                // under its own heading after all legs. It is written only when the output set
                // supplies it.
                if(diaomod != null) {
                    // add diagonal heading as a row group
                    TableRow diagonalRow = new TableRow();
                    diagonalRow.Background =
                        TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    TableCell diagonalCell = new TableCell(new Paragraph(new Run(
                        TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    diagonalCell.ColumnSpan = tablePedestrianQueues.Columns.Count;
                    diagonalRow.Cells.Add(diagonalCell);
                    tablerowgroupPeds.Rows.Add(diagonalRow);

                    TableRow newrow = new TableRow();

                    // The cells here repeat the leg movement row layout above: id, crossing type,
                    // demand, mean queue and mean queue distance. A change to the table's columns
                    // has to be made in both places.
                    newrow.Cells.Add(
                        createValueCell(diaomod.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    switch ((int)diaomod.Type) {
                        case 1:
                            newrow.Cells.Add(createValueCell(TryFindResource(
                                    "reportPedestrianAnalysisCrossingTypeFull") as
                                string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 2:
                            newrow.Cells.Add(createValueCell(TryFindResource(
                                    "reportPedestrianAnalysisCrossingTypeSlip") as
                                string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                        case 3:
                            switch(diaomod.Stage_no) {
                                case 0:
                                    newrow.Cells.Add(createValueCell(TryFindResource(
                                            "reportPedestrianAnalysisCrossingTypeStage1") as
                                        string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    break;
                                case 1:
                                    newrow.Cells.Add(createValueCell(TryFindResource(
                                            "reportPedestrianAnalysisCrossingTypeStage2") as
                                        string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    break;
                            }

                            break;
                        case 4:
                            newrow.Cells.Add(createValueCell(TryFindResource(
                                    "reportPedestrianAnalysisCrossingTypeDiagonal") as
                                string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            break;
                    }

                    newrow.Cells.Add(
                        createValueCell(diaomod.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    newrow.Cells.Add(createValueCell(
                        diaomod.Queue_maxback_mean.ToString("F1"),
                        TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    newrow.Cells.Add(createValueCell(
                        diaomod.Queue_dist_maxback_mean.ToString("F1"),
                        TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // add cell to table row
                    tablerowgroupPeds.Rows.Add(newrow);
                }

                {
                    // add site summary as a row group
                    TableRow sitename = new TableRow();
                    sitename.Background =
                        TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // First() throws InvalidOperationException if Output_site_pedestrians is
                    // empty. Every site reaching this point therefore needs at least one site
                    // pedestrian output, and only the first one is shown.
                    Output_site_pedestrian site =
                        CurrentNetworkSite.SiteOutputset.Output_site_pedestrians.First();

                    // site name
                    TableCell cell = createSumValueCell(
                        TryFindResource("reportMovementSummaryAllPedestrians") as string, TextAlignment.Left);

                    // The label spans the id and crossing-type columns, so the three totals line
                    // up under the demand, queue and distance columns of the movement rows.
                    cell.ColumnSpan = 2;
                    sitename.Cells.Add(cell);

                    sitename.Cells.Add(
                        createSumValueCell(site.Demand_flow_total.ToString("F0")));

                    sitename.Cells.Add(createSumValueCell(
                        site.Queue_maxback_mean.ToString("F1"),
                        TextAlignment.Center));

                    sitename.Cells.Add(createSumValueCell(
                        site.Queue_dist_maxback_mean.ToString("F1"),
                        TextAlignment.Center));

                    // add row to table
                    tablerowgroupPeds.Rows.Add(sitename);
                }
            }

            // Padding is applied once, after the loop, when every heading, movement and total row
            // of all sites already exists.
            applyRowLeftRightPadding(tablerowgroupPeds);
        }
        #endregion
    }
}
