/*
 * Builds the rows for a movement timing display and the legend that explains its line styles. Both
 * GenerateCriticalMovementDisplay overloads walk timing paths in Position order, and the movements
 * of each path in Position order. Each movement becomes one MovTimingInfo holding its movement
 * class label, the phase span, the critical flag and its times. The network overload gathers paths
 * from the non-null site output sets of a group and resolves phases against each movement's own
 * output set. The legend methods add WPF table rows to a TableRowGroup, and PopulateLegendTable
 * clears a table and fills it through them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments
{
    /// <summary>
    /// This class contains functions to create a collection of summary results about critical
    /// movements, and to construct the legend that explains the movement symbols.
    /// </summary>
    public class CriticalMovementsHelper
    {
        /// <summary>
        /// Generates a collection of data objects to represent movement timing for display for an ordinary network. 
        /// </summary>
        /// <param name="outputset">The output set holding the movement timing paths.</param>
        /// <returns>The movement timing data objects.</returns>
        public static List<MovTimingInfo> GenerateCriticalMovementDisplay(Outputset outputset)
        {
            // Rows are added path by path, and movement by movement within each path. An output
            // set with no paths gives an empty list.
            List<MovTimingInfo> critMovTimingInfos = new List<MovTimingInfo>();

            // The same Position that orders the paths also gives the one-based Path number set
            // further down.
            foreach (Output_phase_mov_timing_path iPath in outputset.Output_phase_mov_timing_paths.OrderBy(p => p.Position))
            {
                // Holds the end phase index of the previous movement in this path, unwrapped. It
                // starts at -1 so the first movement is never shifted, and it is reset for each
                // path so every path starts in the first cycle.
                int lastToPhase_cache = -1;

                foreach (Output_phase_mov_timing_path_mov iMov in iPath.Output_phase_mov_timing_path_movs.OrderBy(p => p.Position))
                {
                    MovTimingInfo iMovTimingInfo = new MovTimingInfo();
                    iMovTimingInfo.mov = iMov;
                    iMovTimingInfo.site_id = iMov.SiteDisplayID;
                    iMovTimingInfo.mov_display_id = iMov.MovementDisplayID;

                    int displayedGreenPeriod = iMov.Greenperiod;
                    iMovTimingInfo.GreenperiodNum = displayedGreenPeriod;
                    iMovTimingInfo.MaxGreenPeriodForOD = iMov.MaxGreenPeriod;

                    int iToPhaseIdx;

                    int type = iMov.Mov_type;

                    // Mov_type codes as used in this method are 1 for vehicle, 2 for pedestrian
                    // and 3 for dummy. Only type 1 reads the movement class through the OD chain;
                    // any other unlisted type gets an empty label.
                    switch (type)
                    {
                        // Vehicular movements
                        case 1:
                            iMovTimingInfo.MC = iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay;

                            break;

                        // Dummy movements
                        case 3:
                            iMovTimingInfo.MC = "Dummy";

                            break;

                        default:
                            iMovTimingInfo.MC = "";

                            break;
                    }

                    // Get the from-phase.
                    Output_phase fromPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == iMov.Start_phase);

                    // This is the zero-based index in the sorted phase list, found by matching
                    // Position to Start_phase. It is kept apart from FromPhPos, which stores the
                    // raw Position value.
                    iMovTimingInfo.FromPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(fromPhase);
                    iMovTimingInfo.FromPhaseName = fromPhase.Phase.Name;
                    iMovTimingInfo.FromPhPos = iMov.Start_phase;

                    // Get the to-phase.
                    Output_phase toPhase = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == iMov.End_phase);

                    // The stored ToPhaseIdx and the local iToPhaseIdx both start from the same
                    // index. Only the local copy is unwrapped for the cache, while the stored
                    // value changes only through the cycle shift below.
                    iToPhaseIdx = (iMovTimingInfo.ToPhaseIdx = outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(toPhase));
                    iMovTimingInfo.ToPhaseName = toPhase.Phase.Name;
                    iMovTimingInfo.ToPhPos = iMov.End_phase;

                    // Handle encompassed phases.
                    if (iToPhaseIdx < iMovTimingInfo.FromPhaseIdx)
                        iToPhaseIdx += outputset.CurrentOutputSequence.Output_phases.Count();

                    // Example with 4 phases at indices 0 to 3. The first movement runs from index
                    // 2 to 0; because 0 < 2, the local end becomes 4 and the cache becomes 4,
                    // while the stored values stay 2 and 0. The next movement runs from 0 to 1.
                    // Since 0 < 4, both stored indices move up one cycle to 4 and 5, and the cache
                    // becomes 5, placing that movement after the previous one.
                    if (iMovTimingInfo.FromPhaseIdx < lastToPhase_cache)
                    {
                        iMovTimingInfo.FromPhaseIdx += outputset.CurrentOutputSequence.Output_phases.Count();
                        iMovTimingInfo.ToPhaseIdx += outputset.CurrentOutputSequence.Output_phases.Count();

                        iToPhaseIdx = iMovTimingInfo.ToPhaseIdx;
                    }

                    // The next movement in this path compares its from-index against this value,
                    // which is the unwrapped end, or the shifted end when a shift happened.
                    lastToPhase_cache = iToPhaseIdx;

                    iMovTimingInfo.Critical = iMov.Critical_mov;
                    iMovTimingInfo.ReqMovTime = iMov.Reqd_time;
                    iMovTimingInfo.EffGreenTime = iMov.Eff_green;
                    iMovTimingInfo.DisplayedGreenTime = iMov.Green_time;

                    // Converts the zero-based path Position to a one-based path number.
                    iMovTimingInfo.Path = iPath.Position + 1;

                    // For vehicles, both sOrientation and Origin take the OD origin cast to int.
                    // Pedestrians take the origin of their crossing, and other types leave all
                    // three fields at 0.
                    if (iMov.Mov_type == 1)
                    {
                        // Vehicular movements
                        iMovTimingInfo.sOrientation = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin;
                        iMovTimingInfo.Origin = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin;
                        iMovTimingInfo.LocalDestination = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.LocalDestination;
                    }
                    else if (iMov.Mov_type == 2)
                    {
                        // Pedestrian movements
                        iMovTimingInfo.sOrientation = 0;
                        iMovTimingInfo.Origin = (int)iMov.OutputMovPedGP.Output_movement_ped.Origin;
                        iMovTimingInfo.LocalDestination = 0;
                    }
                    else
                    {
                        iMovTimingInfo.sOrientation = 0;
                        iMovTimingInfo.Origin = 0;
                        iMovTimingInfo.LocalDestination = 0;
                    }

                    iMovTimingInfo.iCCGSitePosition = 0;
                    // Maps the type codes 1, 2 and 3 to 0, 1 and 2.
                    iMovTimingInfo.iMovTimingInfoType = iMov.Mov_type - 1;
                    iMovTimingInfo.iPedCrossingType = iMov.Ped_type;

                    critMovTimingInfos.Add(iMovTimingInfo);

                }
            }

            // The list is never null, and it is empty when there are no paths or no movements.
            return critMovTimingInfos;
        }

        /// <summary>
        /// Generates a collection of data objects to represent movement timing for display for a network group.
        /// </summary>
        /// <param name="networkCCG">The network group.</param>
        /// <param name="scheme">The scheme whose output is used, or null for the group's own output.</param>
        /// <returns>The movement timing data objects.</returns>
        public static List<MovTimingInfo> GenerateCriticalMovementDisplay(NetworkCCG networkCCG, AssignScheme scheme = null)
        {
            // Filled exactly as in the single-output-set overload, except that phases are looked
            // up per movement.
            List<MovTimingInfo> critMovTimingInfos = new List<MovTimingInfo>();

            // The timing paths of the group are those of the output sets of its sites (each path
            // belongs to one site's output set): with no scheme the sites' own output sets, else
            // the output sets the scheme gives them. Paths are taken by position, sites in group
            // order.
            IEnumerable<Outputset> siteOutputsets = networkCCG.SortedNetworkSites
                .Select(ns => scheme == null ? ns.SiteOutputset : scheme.GetNetworkSiteOutputset(ns))
                .Where(o => o != null);

            // SelectMany puts every site's paths into one sequence before sorting. OrderBy is a
            // stable sort, so paths that share a Position keep the site order of the group.
            foreach (Output_phase_mov_timing_path iPath in siteOutputsets.SelectMany(o => o.Output_phase_mov_timing_paths).OrderBy(p => p.Position))
            {
                // Reset for each path, as in the other overload, so no cycle shift carries across
                // paths or sites.
                int lastToPhase_cache = -1;

                foreach (Output_phase_mov_timing_path_mov iMov in iPath.Output_phase_mov_timing_path_movs.OrderBy(p => p.Position))
                {
                    MovTimingInfo iMovTimingInfo = new MovTimingInfo();
                    iMovTimingInfo.mov = iMov;
                    iMovTimingInfo.site_id = iMov.SiteDisplayID;
                    iMovTimingInfo.mov_display_id = iMov.MovementDisplayID;

                    int displayedGreenPeriod = iMov.Greenperiod;
                    iMovTimingInfo.GreenperiodNum = displayedGreenPeriod;
                    iMovTimingInfo.MaxGreenPeriodForOD = iMov.MaxGreenPeriod;

                    int iToPhaseIdx;

                    int type = iMov.Mov_type;

                    // The type codes are the same as in the other overload: 1 vehicle, 2
                    // pedestrian and 3 dummy.
                    switch (type)
                    {
                        // Vehicular movements.
                        case 1:
                            iMovTimingInfo.MC = iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay;

                            break;

                        // Dummy movements.
                        case 3:
                            iMovTimingInfo.MC = "Dummy";

                            break;

                        default:
                            iMovTimingInfo.MC = "";

                            break;
                    }

                    // Get the from-phase.
                    Output_phase fromPhase = iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == iMov.Start_phase);

                    // Phases come from the output set that owns this movement's path, not from a
                    // shared one, because the group's paths come from several sites. Each site's
                    // sequence therefore supplies its own phase list and its own phase count for
                    // wrapping.
                    iMovTimingInfo.FromPhaseIdx = iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(fromPhase);
                    iMovTimingInfo.FromPhaseName = fromPhase.Phase.Name;
                    iMovTimingInfo.FromPhPos = iMov.Start_phase;

                    // Get the to-phase.
                    Output_phase toPhase = iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == iMov.End_phase);

                    iToPhaseIdx = (iMovTimingInfo.ToPhaseIdx = iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.SortedOutputPhases.ToList().IndexOf(toPhase));
                    iMovTimingInfo.ToPhaseName = toPhase.Phase.Name;
                    iMovTimingInfo.ToPhPos = iMov.End_phase;

                    // Handle encompassed phases.
                    if (iToPhaseIdx < iMovTimingInfo.FromPhaseIdx)
                        iToPhaseIdx += iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.Output_phases.Count();

                    // The shift uses the phase count of the owning site's sequence. A site with 3
                    // phases moves both indices by 3, even if another site in the group has 5.
                    if (iMovTimingInfo.FromPhaseIdx < lastToPhase_cache)
                    {
                        iMovTimingInfo.FromPhaseIdx += iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.Output_phases.Count();
                        iMovTimingInfo.ToPhaseIdx += iMov.Output_phase_mov_timing_path.Outputset.CurrentOutputSequence.Output_phases.Count();

                        iToPhaseIdx = iMovTimingInfo.ToPhaseIdx;
                    }

                    lastToPhase_cache = iToPhaseIdx;

                    iMovTimingInfo.Critical = iMov.Critical_mov;
                    iMovTimingInfo.ReqMovTime = iMov.Reqd_time;
                    iMovTimingInfo.EffGreenTime = iMov.Eff_green;
                    iMovTimingInfo.DisplayedGreenTime = iMov.Green_time;

                    // The number comes only from the path's own Position. Paths from different
                    // sites that share a Position therefore get the same number.
                    iMovTimingInfo.Path = iPath.Position + 1;

                    if (iMov.Mov_type == 1)
                    {
                        // Vehicular movements.
                        iMovTimingInfo.sOrientation = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin;
                        iMovTimingInfo.Origin = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin;
                        iMovTimingInfo.LocalDestination = (int)iMov.OutputMovVehODMCGP.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.LocalDestination;
                    }
                    else if (iMov.Mov_type == 2)
                    {
                        // Pedestrian movements.
                        iMovTimingInfo.sOrientation = 0;
                        iMovTimingInfo.Origin = (int)iMov.OutputMovPedGP.Output_movement_ped.Origin;
                        iMovTimingInfo.LocalDestination = 0;
                    }
                    else
                    {
                        iMovTimingInfo.sOrientation = 0;
                        iMovTimingInfo.Origin = 0;
                        iMovTimingInfo.LocalDestination = 0;
                    }

                    iMovTimingInfo.iCCGSitePosition = 0;
                    iMovTimingInfo.iMovTimingInfoType = iMov.Mov_type - 1;
                    iMovTimingInfo.iPedCrossingType = iMov.Ped_type;

                    // Each movement adds exactly one row, so the list length equals the total
                    // movement count over all included paths.
                    critMovTimingInfos.Add(iMovTimingInfo);

                }
            }

            return critMovTimingInfos;
        }


        /// <summary>
        /// Adds a legend row with a symbol (text or arrow line) and its explanation.
        /// </summary>
        /// <param name="trg">Table row group.</param>
        /// <param name="textSymbol">The text symbol, or null to draw an arrow line.</param>
        /// <param name="sExplanation">The explanation text.</param>
        /// <param name="colourBrush">The symbol colour.</param>
        /// <param name="sDashArray">The dash pattern of the arrow line.</param>
        /// <param name="iCap">The dash and end cap of the arrow line.</param>
        public static void AddLegendRowCell(TableRowGroup trg, string textSymbol, string sExplanation, Brush colourBrush, DoubleCollection sDashArray, PenLineCap iCap = PenLineCap.Flat)
        {
            TableRow tr = new TableRow();
            trg.Rows.Add(tr);

            TableCell tcFirst = new TableCell();
            tr.Cells.Add(tcFirst);

            // The paragraph is built before the branch but is added to the cell only when a text
            // symbol is given.
            Paragraph ParaFirst = new Paragraph(new Run(textSymbol));
            ParaFirst.Foreground = colourBrush;

            // A text symbol is right-aligned with 15 units of right padding, which keeps it near
            // the explanation column.
            if (textSymbol != null)
            {
                tcFirst.Blocks.Add(ParaFirst);
                tcFirst.TextAlignment = TextAlignment.Right;
                tcFirst.Padding = new Thickness(0, 0, 15, 0);
            }
            else
            {
                // The BlockUIContainer lets a Canvas of shapes sit inside the flow-document cell.
                // Shapes are placed by their own coordinates within the canvas.
                Canvas canvasFirst = new Canvas();
                tcFirst.Blocks.Add(new BlockUIContainer(canvasFirst));

                // A horizontal arrow at y 6 runs from x 5 to x 52, which fits inside the 60-wide
                // first column that PopulateLegendTable sets.
                ArrowLine sAntAl = new ArrowLine
                {
                    X1 = 5,
                    Y1 = 6,
                    X2 = 52,
                    Y2 = 6,
                    StartAngle = 90,
                    EndAngle = -90,
                    HeadHeight = 3,
                    HeadWidth = 3,
                    FillHead = true,

                    Stroke = colourBrush,
                    StrokeThickness = 2,
                    Fill = Brushes.Black,
                };

                canvasFirst.Children.Add(sAntAl);

                // Only dashed lines get the dash settings and the extra head polygon; a null dash
                // array leaves a plain solid arrow.
                if (sDashArray != null)
                {
                    sAntAl.StrokeDashArray = sDashArray;

                    // Flat is the parameter default and means the caps are left alone. Any other
                    // cap, such as Round for pedestrians, sets both the dash cap and the end cap.
                    if (iCap != PenLineCap.Flat)
                    {
                        sAntAl.StrokeDashCap = iCap;
                        sAntAl.StrokeEndLineCap = iCap;
                    }

                    // The points collection passed to DrawCalc becomes the polygon's points. The
                    // polygon copies the arrow's stroke, fill and thickness but gets no dash
                    // array, so it is drawn solid over the dashed line.
                    Polygon triangle = new Polygon();
                    PointCollection triangleVertices = new PointCollection();
                    sAntAl.DrawCalc(null, triangleVertices);
                    triangle.Points = triangleVertices;
                    triangle.Stroke = sAntAl.Stroke;
                    triangle.Fill = sAntAl.Fill;
                    triangle.StrokeThickness = sAntAl.StrokeThickness;

                    canvasFirst.Children.Add(triangle);
                }
            }

            // The explanation goes in the second cell, which lands in the table's second column.
            TableCell tcThird = new TableCell();
            tr.Cells.Add(tcThird);
            tcThird.Blocks.Add(new Paragraph(new Run(sExplanation)));
        }

        /// <summary>
        /// Adds a legend row with a text symbol above an arrow line, with work arounds for table rendering issues.
        /// </summary>
        /// <param name="trg">Table row group.</param>
        /// <param name="textSymbol">The text symbol.</param>
        /// <param name="symColourBrush">The text symbol colour.</param>
        /// <param name="sExplanation">The explanation text.</param>
        /// <param name="colourBrush">The arrow line colour.</param>
        /// <param name="sDashArray">The dash pattern of the arrow line.</param>
        /// <param name="iCap">The dash and end cap of the arrow line.</param>
        public static void AddLegendMultiRowCell(TableRowGroup trg, string textSymbol, Brush symColourBrush, string sExplanation, Brush colourBrush, DoubleCollection sDashArray, PenLineCap iCap = PenLineCap.Flat)
        {
            TableRow tr = new TableRow();
            trg.Rows.Add(tr);

            TableCell tcFirst = new TableCell();
            // A fixed line height of 13 keeps the stacked symbol and arrow within a compact row.
            tcFirst.LineHeight = 13;
            tr.Cells.Add(tcFirst);
            Paragraph ParaFirst = new Paragraph();
            tcFirst.Blocks.Add(ParaFirst);

            // The grid is placed inline in the paragraph with one column and two rows: the text
            // symbol goes in the top row and the arrow in the bottom row.
            Grid grid = new Grid();
            ParaFirst.Inlines.Add(grid);

            ColumnDefinition fColumn1 = new ColumnDefinition();
            grid.ColumnDefinitions.Add(fColumn1);

            RowDefinition rowDefTop = new RowDefinition();
            RowDefinition rowDefBottom = new RowDefinition();
            grid.RowDefinitions.Add(rowDefTop);
            grid.RowDefinitions.Add(rowDefBottom);

            grid.ShowGridLines = true;

            Canvas canvasFirstTop = new Canvas();
            TextBlock t = new TextBlock(new Run(textSymbol));
            t.Foreground = symColourBrush;
            canvasFirstTop.Children.Add(t);

            // A Canvas places children by offset from its top-left corner. The top of -8 raises
            // the symbol, and the left of 30 puts it near the middle of the arrow, whose ends at x
            // 5 and 52 give a midpoint of 28.5.
            Canvas.SetTop(t, -8);
            Canvas.SetLeft(t, 30);

            Grid.SetRow(canvasFirstTop, 0);

            Canvas canvasFirstBottom = new Canvas();
            Grid.SetRow(canvasFirstBottom, 1);

            grid.Children.Add(canvasFirstTop);
            grid.Children.Add(canvasFirstBottom);

            // The geometry matches AddLegendRowCell, so arrows in both kinds of row line up in the
            // same column.
            ArrowLine sAntAl = new ArrowLine
            {
                X1 = 5,
                Y1 = 6,
                X2 = 52,
                Y2 = 6,
                StartAngle = 90,
                EndAngle = -90,
                HeadHeight = 3,
                HeadWidth = 3,
                FillHead = true,

                Stroke = colourBrush,
                StrokeThickness = 2,
                Fill = Brushes.Black,
            };

            canvasFirstBottom.Children.Add(sAntAl);

            // The dash handling is the same as in AddLegendRowCell. The critical row passes null,
            // so it gets only the solid arrow.
            if (sDashArray != null)
            {
                sAntAl.StrokeDashArray = sDashArray;

                if (iCap != PenLineCap.Flat)
                {
                    sAntAl.StrokeDashCap = iCap;
                    sAntAl.StrokeEndLineCap = iCap;
                }

                Polygon triangle = new Polygon();
                PointCollection triangleVertices = new PointCollection();
                sAntAl.DrawCalc(null, triangleVertices);
                triangle.Points = triangleVertices;
                triangle.Stroke = sAntAl.Stroke;
                triangle.Fill = sAntAl.Fill;
                triangle.StrokeThickness = sAntAl.StrokeThickness;

                canvasFirstBottom.Children.Add(triangle);
            }

            TableCell tcThird = new TableCell();
            tr.Cells.Add(tcThird);

            Paragraph p = new Paragraph(new Run(sExplanation));
            // The top margin of 10 moves the explanation down to line up with the arrow row rather
            // than the symbol row.
            p.Margin = new Thickness(0, 10, 0, 0);

            tcThird.Blocks.Add(p);
        }

        /// <summary>
        /// Construct the legend.
        /// </summary>
        /// <param name="legendTable">The table that receives the legend.</param>
        public static void PopulateLegendTable(Table legendTable)
        {
            // A null table leaves nothing to do, and the method returns without a change.
            if (legendTable != null)
            {
                // Both collections are cleared first, so calling the method again rebuilds the
                // legend instead of appending duplicate rows.
                legendTable.Columns.Clear();
                legendTable.RowGroups.Clear();

                TableColumn col1 = new TableColumn();
                // A width of 60 leaves room for arrows that end at x 52; the second column of 115
                // holds the explanation text.
                col1.Width = new System.Windows.GridLength(60);
                legendTable.Columns.Add(col1);

                TableColumn col2 = new TableColumn();
                col2.Width = new System.Windows.GridLength(115);
                legendTable.Columns.Add(col2);

                TableRowGroup trg = new TableRowGroup();
                legendTable.RowGroups.Add(trg);

                // The critical row shows a red star above a solid green arrow.
                AddLegendMultiRowCell(trg, "✱", Brushes.Red, "Critical Movement", Brushes.Green, null);

                AddLegendRowCell(trg, null, "Vehicle Movement", Brushes.Black, null);
                // WPF scales dash array values by StrokeThickness. With a thickness of 2, {1, 2}
                // gives 2-unit dashes and 4-unit gaps, and the round caps turn the dashes into
                // dots.
                AddLegendRowCell(trg, null, "Pedestrian Movement", Brushes.Black, new DoubleCollection { 1, 2 }, iCap: PenLineCap.Round);
                // The single value of 5 gives 10-unit dashes at a thickness of 2. The caps stay
                // unchanged because iCap keeps its Flat default.
                AddLegendRowCell(trg, null, "Dummy Movement", Brushes.Black, new DoubleCollection { 5 });

            }
        }
    }
}
