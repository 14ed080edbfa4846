/*
 * Builds the body of a report table of fuel use, emissions and operating cost from the current
 * site's output set, and rebuilds it when the leg-order setting changes. SitePropertyChanged moves
 * the subscription to that setting's event from the old site to the new one, and the handler
 * simply calls CreateDocumentContent. That method empties the one XAML row group and refills it in
 * a fixed order: for each approach leg, a header row, one row per vehicle movement and an approach
 * total row; then pedestrian sections; then an all-vehicles row and an intersection row. Each
 * rebuild starts from an empty row group, so calling it again replaces the rows rather than adding
 * to them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

public partial class SiteFuelEmissionsCostTotalFlowDoc : BaseSiteOutputFlowDocument
{
    /// <summary>
    /// InitializeComponent loads the XAML that defines the named table, row group and runs used by
    /// CreateDocumentContent, so it must run before any rebuild.
    /// </summary>
    public SiteFuelEmissionsCostTotalFlowDoc() : base()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Moves the settings subscription when the bound site changes: the old value detaches and the
    /// new value attaches, so one document never holds more than one subscription through this
    /// path.
    /// </summary>
    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SitePropertyChanged(args);

        // Without this removal, each site change would add another handler and one setting change
        // would rebuild the table several times.
        if (args.OldValue != null)
        {
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
        }

        if (args.NewValue != null)
        {
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }
    }

    /// <summary>
    /// Responds to the leg-order event subscribed above by regenerating all rows so the new order
    /// takes effect.
    /// </summary>
    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
    {
        CreateDocumentContent();
    }

    /// <summary>
    /// Refills the table from scratch; the label cell of each total row spans 2 columns and is
    /// followed by six value cells, giving the same eight columns as the movement rows.
    /// </summary>
    protected override void CreateDocumentContent()
    {
        // Clearing first is what lets this method be called repeatedly without duplicating rows.
        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Clear();

        // A Units value of 1 picks the unitstring_Gal_H header resource and every other value
        // picks unitstring_L_H.
        runFuelTotal.Text = Site.Units switch
        {
            1 => TryFindResource("unitstring_Gal_H") as string,
            _ => TryFindResource("unitstring_L_H") as string,
        };

        // The resource string is used as a format pattern, with Site.Costunit filling its
        // placeholder.
        runCostTotal.Text = string.Format(TryFindResource("unitstring_Dollar_H") as string, Site.Costunit);

        // Approach
        foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
            UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
        {
            // One-way exit legs get no header, movement rows or approach total.
            if (outputleg.Leg.IsOneWayExit) continue;

            // Vehicle Movements

            TableRow trhead = new()
            {
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush,
            };

            // Leg header text is the localised orientation name, a colon and the leg name;
            // spanning every table column makes it a full-width band.
            var cell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource($"enumLegOrientation_{outputleg.Orientation}"), outputleg.Leg.Name))));

            cell.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
            cell.Padding = new Thickness(0, 3, 0, 3);
            trhead.Cells.Add(cell);
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trhead);

            // Only movements whose Origin matches this leg's orientation and that are possible and
            // existing are listed, sorted by LocalDestinationForSorting.
            foreach (var movementvehod in Outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
            {
                TableRow tr = new();

                tr.Cells.Add(createValueCell(movementvehod.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // Precision differs by column: F1 for fuel and carbon dioxide, F2 for carbon
                // monoxide and cost, F3 for hydrocarbons and NOx, so 12.3456 shows as 12.3, 12.35
                // or 12.346.
                tr.Cells.Add(createValueCell(movementvehod.Fuel_consumption_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.Hydrocarbons_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.Nox_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell(movementvehod.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(tr);
            }

            // approach cell
            TableRow trapproach = new();

            // The approach total row reads its figures from the leg output itself rather than
            // summing the movement rows above it.
            var approachCell = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
            // Spanning the label over the id and name columns keeps the six totals under the six
            // value columns.
            approachCell.ColumnSpan = 2;
            trapproach.Cells.Add(approachCell);
            trapproach.Cells.Add(createApproachCell(outputleg.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
            trapproach.Cells.Add(createApproachCell(outputleg.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
            trapproach.Cells.Add(createApproachCell(outputleg.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
            trapproach.Cells.Add(createApproachCell(outputleg.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
            trapproach.Cells.Add(createApproachCell(outputleg.Nox_total.ToString("F3"), TextAlignment.Right));
            trapproach.Cells.Add(createApproachCell(outputleg.Operating_cost_total.ToString("F2"), TextAlignment.Right));

            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trapproach);
        }

        // Pedestrian Movements

        var outputpeds = Outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && (int)m.Type != 4);

        // outputpeds is a deferred LINQ query, so each Count() here and at the later check reruns
        // the filter over the source collection.
        if (outputpeds.Count() != 0 && Site.IsSignals && !Site.HasZebraMovementPedsOnly)
        {
            var sigrow = new TableRow();
            sigrow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
            var sigcell = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
            sigcell.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
            sigcell.Padding = new Thickness(0, 3, 0, 3);
            sigrow.Cells.Add(sigcell);
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(sigrow);

            // Legs come in the user's report order, and only those with signalised pedestrian
            // movements are kept.
            var orderedlegswithsig = from leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports) where leg.HasSignalisedPedMov select leg;

            // A header row is added for every such leg even when none of its pedestrian outputs
            // pass the filter, leaving a header with no rows beneath it.
            foreach (var leg in orderedlegswithsig)
            {
                var row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                var cell1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource($"enumLegOrientation_{leg.Orientation}"), leg.Name))));
                cell1.Padding = new Thickness(0, 3, 0, 3);
                cell1.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                row.Cells.Add(cell1);
                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row);

                // Rows follow the order of outputpeds, not the leg's movement list, because the
                // filter runs over outputpeds.
                foreach (var outputpedouticon in outputpeds.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                {
                    var tr = new TableRow();
                    tr.Cells.Add(createValueCell(outputpedouticon.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Pedestrian rows carry only a cost, so the five emission and fuel columns get
                    // empty cells to keep the cost under the cost column.
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(outputpedouticon.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(tr);
                }
            }
        }

        // The diagonal crossing block depends only on this value being present, not on the signal
        // or zebra checks used for the per-leg pedestrian section.
        var ci = Outputset.OutputMovementPed_DiagonalCrossing;

        if (ci != null)
        {
            var row = new TableRow();
            row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
            var cell1 = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
            cell1.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
            cell1.Padding = new Thickness(0, 3, 0, 3);
            row.Cells.Add(cell1);
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row);

            var tr = new TableRow();
            tr.Cells.Add(createValueCell(ci.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tr.Cells.Add(createValueCell(ci.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(tr);
        }

        var outputsitepedouticon = Outputset.Output_site_pedestrians.FirstOrDefault();

        // Because ci is included, a site whose only pedestrian output is a diagonal crossing still
        // gets the all-pedestrians total, though only when it has signals and not only zebra
        // pedestrian movements.
        if ((outputpeds.Count() != 0 || ci != null) && Site.IsSignals && !Site.HasZebraMovementPedsOnly)
        {
            var trpeds = new TableRow();

            var cellpeds = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
            cellpeds.ColumnSpan = 2;
            trpeds.Cells.Add(cellpeds);
            trpeds.Cells.Add(createApproachCell("", TextAlignment.Right));
            trpeds.Cells.Add(createApproachCell("", TextAlignment.Right));
            trpeds.Cells.Add(createApproachCell("", TextAlignment.Right));
            trpeds.Cells.Add(createApproachCell("", TextAlignment.Right));
            trpeds.Cells.Add(createApproachCell("", TextAlignment.Right));
            // The pedestrian total is read from the first site pedestrian output, not summed from
            // the rows listed above.
            trpeds.Cells.Add(createApproachCell(outputsitepedouticon.Operating_cost_total.ToString("F2"), TextAlignment.Right));

            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trpeds);
        }

        // Intersection

        var outputsitevehicle = Outputset.Output_site_vehicles.FirstOrDefault();

        var tr1 = new TableRow();

        var cell2 = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
        cell2.ColumnSpan = 2;
        tr1.Cells.Add(cell2);
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Nox_total.ToString("F3"), TextAlignment.Right));
        tr1.Cells.Add(createApproachCell(outputsitevehicle.Operating_cost_total.ToString("F2"), TextAlignment.Right));

        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(tr1);

        // The alternate background sets the intersection row apart as the final summary line.
        var tr2 = new TableRow();
        tr2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

        var cell3 = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
        cell3.ColumnSpan = 2;
        tr2.Cells.Add(cell3);
        // Fuel and emission columns repeat the all-vehicles figures, so both rows show the same
        // values there.
        tr2.Cells.Add(createIntersectionCell(outputsitevehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
        tr2.Cells.Add(createIntersectionCell(outputsitevehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
        tr2.Cells.Add(createIntersectionCell(outputsitevehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
        tr2.Cells.Add(createIntersectionCell(outputsitevehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
        tr2.Cells.Add(createIntersectionCell(outputsitevehicle.Nox_total.ToString("F3"), TextAlignment.Right));
        // Only cost combines both outputs: a vehicle cost of 100.50 and a pedestrian cost of 4.25
        // display as 104.75.
        tr2.Cells.Add(createIntersectionCell((outputsitevehicle.Operating_cost_total + outputsitepedouticon.Operating_cost_total).ToString("F2"), TextAlignment.Right));

        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(tr2);

        // Called last so the padding pass sees every row added in this rebuild.
        applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostTotalOutput);
    }
}
