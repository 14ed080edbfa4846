/*
 * Builds a flow-document table of pedestrian movement data for a signalised site: unit labels in
 * the column headers, a header row per leg followed by that leg's pedestrian rows, and an optional
 * diagonal-crossing group at the end. CreateDocumentContent does the building and reruns when the
 * report fragment changes (if a site is set) or when the leg-order setting changes.
 * SitePropertyChanged moves that setting subscription from the old site to the new one. Sites
 * without signalised running pedestrian movements, or with zebra ones only, lose the table and
 * footnote blocks instead.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePedMovementDataFlowDoc : UI.Controls.BaseSiteOutputFlowDocument, IComponentConnector
    {
        /// <summary>
        /// Number format from the user's signal timing output options, read once in the
        /// constructor. Every rebuild applies it to saturation flow rate, walking speed, approach
        /// distance and exit distance; crossing distance and queue space use a fixed F1 instead.
        /// </summary>
        private string _formatTimingResults;

        public SitePedMovementDataFlowDoc()
        {
            // The format is stored before InitializeComponent creates the named runs and row
            // groups that CreateDocumentContent later fills.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        #region Handle Site DependencyProperty changes

        /// <summary>
        /// Detaches the leg-order handler before the base class handles the new site and reattaches
        /// it afterwards only when the new value is non-null. Replacing one site with another
        /// therefore keeps a single subscription, and clearing the site leaves none.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.SitePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        #endregion

        #region Handle SiteOutput DependencyProperty changes

        /// <summary>
        /// The rebuild is guarded on Site because CreateDocumentContent reads Site.Units and other
        /// Site members without checking for null.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        #endregion

        /// <summary>
        /// Rows are grouped by leg in the user's chosen order, so a change to that order setting
        /// rebuilds the whole table.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Fills the table in place. Because it runs again on every fragment or leg-order change,
        /// existing rows are cleared first. Each data row must end up with the same cell order as
        /// the XAML columns: ID, crossing type, crossing distance, practical degree of saturation,
        /// saturation flow, walking speed, approach distance, downstream distance, queue space.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Nothing in this method adds entries, so PopulateFootnotes receives an empty
            // dictionary.
            var footnotes = new SortedDictionary<string, string>();

            // Set units for column headings in Table
            if (Site.Units == (int)enumUnits.US)
            {
                // Column header descriptions
                runCrossingDistance.Text = TryFindResource("unitstring_Ft") as string;
                // US units get feet-based labels. Any other Units value falls through to the
                // metric labels in the else branch.
                runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
                runApproachTravelDistance.Text = TryFindResource("unitstring_Ft") as string;
                runDownstreamDistance.Text = TryFindResource("unitstring_Ft") as string;
                runQueueSpace.Text = TryFindResource("unitstring_Ft_Ped") as string;
            }
            else
            {
                // Column header descriptions
                runCrossingDistance.Text = TryFindResource("unitstring_M") as string;
                runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                runApproachTravelDistance.Text = TryFindResource("unitstring_M") as string;
                runDownstreamDistance.Text = TryFindResource("unitstring_M") as string;
                runQueueSpace.Text = TryFindResource("unitstring_M_Ped") as string;
            }

            // Takes the else branch for non-signal sites, for sites without running pedestrian
            // movements, and for sites whose pedestrian movements are zebra only.
            if (Site.IsSignals && Site.HasRunningMovementPeds && !Site.HasZebraMovementPedsOnly)
            {
                // Clear any existing table (in case report units are changed)
                tablerowgroupPedestrianMovementDataOutput.Rows.Clear();

                // Legs come back ordered by three interface settings (order, starting leg,
                // pairing) and are filtered to those with a signalised pedestrian movement. For
                // each leg, the inner loop keeps the output's sorted pedestrian blocks whose
                // movement is in that leg's possible-and-existing signalised list, so rows keep
                // the output's ordering within each leg group.
                foreach (Leg leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                {
                    // Table row - leg group header
                    TableRow tableRowLegGroupHeader = new TableRow();
                    tableRowLegGroupHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The label key is built from the orientation's enum name: an orientation
                    // whose ToString gives X looks up enumLegOrientation_X, giving text like
                    // "<resource text>: <leg name>". A missing resource formats as an empty
                    // string.
                    TableCell tableCellLegGroupHeader = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
                    tableCellLegGroupHeader.Padding = new Thickness(0, 3, 0, 3);
                    // Spanning every column makes the header cover the full table width whatever
                    // the column count in the XAML.
                    tableCellLegGroupHeader.ColumnSpan = tablePedestrianMovementData.Columns.Count;
                    tableRowLegGroupHeader.Cells.Add(tableCellLegGroupHeader);
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRowLegGroupHeader);

                    // Add table rows
                    foreach (Output_movement_ped block in Outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                    {
                        // Table row
                        TableRow tableRow = new TableRow();

                        // Movement ID
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // Full crossing type
                        if ((int)block.Type == 1)
                        {
                            // Type is compared as an integer from 1 to 4. A value outside that
                            // range, or type 3 with a stage other than 0 or 1, adds no
                            // crossing-type cell, so the later values begin one column earlier.
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }

                        // Slip type
                        else if ((int)block.Type == 2)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }

                        // Staged type
                        else if ((int)block.Type == 3)
                        {
                            // Stage_no is zero-based: stage 0 shows the Stage1 label and stage 1
                            // shows Stage2.
                            if (block.Stage_no == 0)
                            {
                                tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                            else if (block.Stage_no == 1)
                            {
                                tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            }
                        }

                        // Diagonal type
                        else if ((int)block.Type == 4)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }

                        // Crossing distance
                        if (block.Movement_ped.Crossing_distance_user)
                        {
                            // A user-entered distance shows with one decimal in the current
                            // culture, e.g. 12.345 becomes "12.3". A distance the program works
                            // out shows "Prog" instead.
                            tableRow.Cells.Add(createValueCell(block.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // PracDegSat
                        if (block.Movement_ped.Practical_degree_of_saturation_user)
                        {
                            // The user flag comes from the movement, but the value comes from the
                            // output block. For example, 0.9 prints as "0.90".
                            tableRow.Cells.Add(createValueCell(block.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // Saturation flow rate
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // These three values use the user's timing number format, while queue
                        // space below always uses F1. Walking speed and the two distances pair
                        // with the unit runs set at the top (speed, approach, downstream).
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(block.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // The row is appended right after its leg's header row, which keeps the
                        // table grouped by leg.
                        tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);
                    }
                }

                // The diagonal crossing is added once, after all leg groups, under its own header
                // text instead of a leg name. When it is null, neither header nor row is added.
                Output_movement_ped movementPed = Outputset.OutputMovementPed_DiagonalCrossing;

                if (movementPed != null)
                {
                    // Table row - leg group header
                    TableRow tableRowLegGroupHeader = new TableRow();
                    tableRowLegGroupHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell tableCellLegGroupHeader = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    tableCellLegGroupHeader.Padding = new Thickness(0, 3, 0, 3);
                    tableCellLegGroupHeader.ColumnSpan = tablePedestrianMovementData.Columns.Count;
                    tableRowLegGroupHeader.Cells.Add(tableCellLegGroupHeader);
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRowLegGroupHeader);

                    // This cell sequence repeats the per-leg row exactly. A column added, removed
                    // or reordered in the XAML has to be changed in both places to keep cells
                    // under their headings.
                    TableRow tableRow = new TableRow();

                    #region Cells

                    // Movement ID
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Full crossing type
                    if ((int)movementPed.Type == 1)
                    {
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // Slip type
                    else if ((int)movementPed.Type == 2)
                    {
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // Staged type
                    else if ((int)movementPed.Type == 3)
                    {
                        // Same zero-based stage mapping as in the leg rows: 0 gives Stage1 and 1
                        // gives Stage2.
                        if (movementPed.Stage_no == 0)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else if (movementPed.Stage_no == 1)
                        {
                            tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Diagonal type
                    else if ((int)movementPed.Type == 4)
                    {
                        tableRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // Crossing distance
                    if (movementPed.Movement_ped.Crossing_distance_user)
                    {
                        // As in the leg rows, a user-entered distance is shown to one decimal and
                        // a program-derived one as "Prog".
                        tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    // PracDegSat
                    if (movementPed.Movement_ped.Practical_degree_of_saturation_user)
                    {
                        // The flag is again read from the movement while the printed value comes
                        // from the diagonal output block.
                        tableRow.Cells.Add(createValueCell(movementPed.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    // Saturation flow rate
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Uses the same user format as the leg rows, so both parts of the table agree
                    // in precision.
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Walking_speed.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Approach_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Exit_distance.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementPed.Movement_ped.Queue_space.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    #endregion

                    // Added after its header, so the diagonal group always sits at the end of the
                    // row group.
                    tablerowgroupPedestrianMovementDataOutput.Rows.Add(tableRow);
                }

                // Remove padding from all but first and last cells in each row
                applyRowLeftRightPadding(tablerowgroupPedestrianMovementDataOutput);

                // Populate the footnotes Table - empty at this time
                tablerowgroupFootnote.Rows.Clear();
                // The footnote rows are cleared just before this call so that repeated rebuilds
                // don't stack copies.
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
            {
                // Both blocks are taken out of the document's Blocks. Nothing in this method adds
                // them back, even if a later rebuild meets the signalised condition.
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
            }
        }
    }
}
