/*
 * Builds a report section that tables the signalised pedestrian crossing inputs for each site in a
 * network. For each site it adds a heading row. For each leg with signalised pedestrian movements
 * it adds a shaded heading row followed by one row per pedestrian output movement. Each site can
 * also get a diagonal-crossing block. CreateDocumentContent rebuilds the tables when the report
 * template changes and, while a scheme is assigned, when the leg-order user setting changes;
 * subscription to that setting follows the AssignScheme property. User-entered crossing distance
 * and practical degree of saturation print as numbers, while program-derived ones print as "Prog".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGPedMovementDataFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGPedMovementDataFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// These values are compared with the integer cast of an output movement's Type to pick the
        /// crossing-type label. A Type outside 1 to 4 matches no case, so no type cell is added and
        /// every later value in that row shifts one column left.
        /// </summary>
        private const int PedCrossingTypeFull = 1;
        private const int PedCrossingTypeSlip = 2;
        private const int PedCrossingTypeStaged = 3;
        private const int PedCrossingTypeDiagonal = 4;

        /// <summary>
        /// Number format captured once at construction and applied to saturation flow, walking
        /// speed, approach distance and exit distance. Changing the setting later does not affect
        /// an existing instance.
        /// </summary>
        private string _formatTimingResults;

        /// <summary>
        /// Initialise the object
        /// </summary>
        public AssignNetworkSiteCCGPedMovementDataFlowDoc()
        {
            // Read before InitializeComponent, so the format is already set by the time any
            // content is built.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        /// <summary>
        /// Change this fragment if the AssignScheme property has changed
        /// </summary>
        /// <param name="args">Event argument object provided by the control handler</param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old subscription is removed before a new one is added. Each += adds another
            // handler, so without this step replacing the scheme would rebuild the document once
            // per accumulated handler whenever the leg order changes.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            // The base handler runs between unsubscribing and subscribing. The new handler is
            // therefore attached only after the base class has processed the new scheme.
            base.AssignSchemePropertyChanged(args);

            // Setup event handler
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Change this fragment if the UserReportTemplate property has changed
        /// </summary>
        /// <param name="args">Event argument object provided by the control handler</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base is updated first so that the rebuild below uses the new template.
            // CreateDocumentContent changes nothing when AssignScheme or its NetworkOutput is
            // null, leaving earlier content in place.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        ///  Refresh the report when the setting for showing road names is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // Attached to Options_LegOrder_Changed in AssignSchemePropertyChanged. A full rebuild
            // re-sorts legs with the current LegOrderInReports, StartingLegInReports and
            // PairLegsTogetherInReports settings.
            CreateDocumentContent();
        }

        /// <summary>
        /// Populate the document with new data
        /// Note that the UseVolumeBoost option setting isn't considered in this class as all 
        /// values are represented with processed/actual flows
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Valid Assignment
            if (AssignScheme?.NetworkOutput != null)
            {
                // Get a list of footnotes
                SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

                // Replace template names entries in tables with the network's units
                if (NetworkCCG.Network.Units == (int)enumUnits.US)
                {
                    // Only the US unit value selects feet labels; any other Units value falls
                    // through to metres. TryFindResource yields null for a missing key, and the
                    // "as string" cast keeps it null, leaving the run without text.
                    runCrossingDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
                    runApproachTravelDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runDownstreamDistance.Text = TryFindResource("unitstring_Ft") as string;
                    runQueueSpace.Text = TryFindResource("unitstring_Ft_Ped") as string;
                }
                else
                {
                    runCrossingDistance.Text = TryFindResource("unitstring_M") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                    runApproachTravelDistance.Text = TryFindResource("unitstring_M") as string;
                    runDownstreamDistance.Text = TryFindResource("unitstring_M") as string;
                    runQueueSpace.Text = TryFindResource("unitstring_M_Ped") as string;
                }

                // Remove Content if Movement_ped Data is unavailable
                if (!NetworkCCG.SortedNetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && !s.Site.HasZebraMovementPedsOnly))
                {
                    // When no site is signalised with running pedestrian movements other than
                    // zebra-only ones, the table and its footnote are removed from Blocks. The
                    // method returns before any rows are cleared, and it never adds these blocks
                    // back.
                    Blocks.Remove(PedestrianMovementData);
                    Blocks.Remove(PedestrianMovementDataFootnote);
                    return;
                }

                // Cleared so that repeated rebuilds replace rows instead of appending duplicates.
                tablerowgroupPedestrianMovementDataOutput.Rows.Clear();

                // Every sorted site gets a heading row, including sites without signalised
                // pedestrian movements. The check above only needs one qualifying site in the
                // network.
                foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
                {
                    TableRow rowSite = new TableRow();
                    TableCell cellSiteName = createSiteNameCell(networkSite.Site);
                    // Spanning every column makes the site name a full-width heading. This stays
                    // correct if columns are added in the XAML.
                    cellSiteName.ColumnSpan = tablePedestrianMovementData.Columns.Count;
                    cellSiteName.Padding = new Thickness(0, 3, 0, 3);
                    rowSite.Cells.Add(cellSiteName);
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(rowSite);

                    // Get crossings for this site
                    Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

                    // Legs follow the user's report ordering, and only those flagged
                    // HasSignalisedPedMov get a heading and rows.
                    foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(
                        UserSettingsManager.Options_Interface.LegOrderInReports,
                        UserSettingsManager.Options_Interface.StartingLegInReports,
                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                    {
                        // The alternate background separates leg headings from data rows. The
                        // label is the orientation resource text, a colon, then the leg name; if
                        // the orientation resource is missing it reads ": " followed by the name.
                        var rowLeg = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
                        var cellLegName = new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation.ToString())}: {leg.Name}")))
                        {
                            Padding = new Thickness(0, 3, 0, 3),
                            ColumnSpan = tablePedestrianMovementData.Columns.Count
                        };
                        rowLeg.Cells.Add(cellLegName);
                        tablerowgroupPedestrianMovementDataOutput.Rows.Add(rowLeg);

                        // Output movements are matched to the leg by membership in the leg's
                        // signalised movement list, and they keep the order of
                        // SortedOutputMovementPeds. An output movement found in several legs'
                        // lists appears under each of them.
                        foreach (Output_movement_ped omp in outputset.SortedOutputMovementPeds.Where(o =>
                                     leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                        {
                            TableRow row = new TableRow();

                            // For a signalised pedestrian crossing
                            {
                                // The column order is id, crossing type, crossing distance,
                                // practical degree of saturation, saturation flow, walking speed,
                                // approach distance, exit distance and queue space. It must match
                                // the column order of tablePedestrianMovementData.
                                row.Cells.Add(createValueCell(omp.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                switch ((int)omp.Type)
                                {
                                    case PedCrossingTypeFull:
                                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                    case PedCrossingTypeSlip:
                                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                    case PedCrossingTypeStaged:
                                        // For staged crossings, Stage_no 0 maps to the first-stage
                                        // label and 1 to the second. Any other stage number adds
                                        // no type cell.
                                        if (omp.Stage_no == 0)
                                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        else if (omp.Stage_no == 1)
                                            row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                    case PedCrossingTypeDiagonal:
                                        row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        break;
                                }

                                // The crossing distance value comes from the movement and uses one
                                // decimal place, so 12.345 prints as "12.3". When the user did not
                                // enter the distance, "Prog" is shown instead.
                                if (omp.Movement_ped.Crossing_distance_user)
                                    row.Cells.Add(
                                        createValueCell(omp.Movement_ped.Crossing_distance.ToString("F1"),
                                            TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                else
                                    row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // The user flag is read from the movement, but the printed value
                                // comes from the output movement. With two decimals, 0.9 prints as
                                // "0.90".
                                row.Cells.Add(omp.Movement_ped.Practical_degree_of_saturation_user
                                    ? createValueCell(omp.Practical_degree_of_saturation.ToString("F2"),
                                        TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                                    : createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // Saturation flow, walking speed, approach distance and exit
                                // distance all use the number format captured in the constructor,
                                // while queue space below always uses one decimal place.
                                row.Cells.Add(createValueCell(omp.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(omp.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(omp.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(omp.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(omp.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tablerowgroupPedestrianMovementDataOutput.Rows.Add(row);
                            }
                        }
                    }

                    // Filtering diagonal pedestrian movements
                    var diagonalPedCrossingData = outputset.OutputMovementPed_DiagonalCrossing;

                    // A site has at most one diagonal-crossing output, and it is shown after all
                    // leg blocks for that site. A null value means the site has none, and nothing
                    // is added.
                    if (diagonalPedCrossingData != null)
                    {
                        // Its heading row uses the same shaded background and full span as a leg
                        // heading, so the diagonal block looks like another leg group.
                        TableRow diagonalPedMovement = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
                        var cellDiagonalCrossingMovement = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                        {
                            Padding = new Thickness(0, 3, 0, 3),
                            ColumnSpan = tablePedestrianMovementData.Columns.Count
                        };
                        diagonalPedMovement.Cells.Add(cellDiagonalCrossingMovement);
                        tablerowgroupPedestrianMovementDataOutput.Rows.Add(diagonalPedMovement);

                        var displayDiagonalCrossingData = new TableRow();

                        // The diagonal row repeats the leg-row layout cell by cell so its values
                        // line up under the same columns.
                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // The type label comes from the output's own Type rather than being fixed
                        // to the diagonal label. A non-diagonal Type therefore shows that type's
                        // label, and an unmatched Type again leaves the row short one cell.
                        switch ((int)diagonalPedCrossingData.Type)
                        {
                            case PedCrossingTypeFull:
                                displayDiagonalCrossingData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case PedCrossingTypeSlip:
                                displayDiagonalCrossingData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case PedCrossingTypeStaged:
                                if (diagonalPedCrossingData.Stage_no == 0)
                                    displayDiagonalCrossingData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                else if (diagonalPedCrossingData.Stage_no == 1)
                                    displayDiagonalCrossingData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                            case PedCrossingTypeDiagonal:
                                displayDiagonalCrossingData.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                break;
                        }

                        // The same rule applies as for leg rows: a user-entered distance prints
                        // with one decimal, otherwise "Prog".
                        if (diagonalPedCrossingData.Movement_ped.Crossing_distance_user)
                            displayDiagonalCrossingData.Cells.Add(
                                createValueCell(diagonalPedCrossingData.Movement_ped.Crossing_distance.ToString("F1"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        else
                            displayDiagonalCrossingData.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // As for leg rows, the flag comes from the movement and the value from the
                        // diagonal output.
                        displayDiagonalCrossingData.Cells.Add(diagonalPedCrossingData.Movement_ped.Practical_degree_of_saturation_user
                            ? createValueCell(diagonalPedCrossingData.Practical_degree_of_saturation.ToString("F2"),
                                TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                            : createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        displayDiagonalCrossingData.Cells.Add(createValueCell(diagonalPedCrossingData.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // Added after its heading row, so the diagonal data always sits directly
                        // below the diagonal heading within the site's block.
                        tablerowgroupPedestrianMovementDataOutput.Rows.Add(displayDiagonalCrossingData);
                    }
                }

                // Add footnotes
                applyRowLeftRightPadding(tablerowgroupPedestrianMovementDataOutput);

                // Footnote rows are cleared before being refilled so that repeated rebuilds do not
                // stack footnotes. Padding has already been applied to the data rows just before
                // this.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
        }
    }
}
