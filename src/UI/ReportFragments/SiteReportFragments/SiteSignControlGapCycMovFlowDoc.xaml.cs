/*
 * Builds a flow-document report fragment that lists gap-acceptance results for opposed turning
 * movements at sign-controlled approaches, grouped by leg, followed by a description table and a
 * footnote table. CreateDocumentContent is the single rebuild path: it fills the gap-acceptance
 * table first, then decides from the template fragment or the standard report settings whether the
 * description and footnote tables are kept. Rebuilds are triggered when the template fragment
 * changes while a Site is set, and when the leg-order option changes. That option's handler is
 * attached and detached as the Site property changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSignControlGapCycMovFlowDoc.xaml
    /// </summary>
    public partial class SiteSignControlGapCycMovFlowDoc : BaseSiteOutputFlowDocument
    {
        //--------------------------------------------------
        // MEMBER VARIABLES
        //--------------------------------------------------
        System.Collections.Generic.SortedDictionary<string, string> fnDict3;


        //--------------------------------------------------
        // CONSTRUCTOR
        //--------------------------------------------------

        public SiteSignControlGapCycMovFlowDoc()
        {
            InitializeComponent();
        }

        //--------------------------------------------------
        // OVERRIDDEN EVENT HANDLERS
        //--------------------------------------------------
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Remove handlers for old Site
            if (args.OldValue != null)
            {
                // Removing with a fresh delegate works because delegates compare equal by target
                // and method. Detaching before attaching means a switch from one site to another
                // leaves one subscription, not two.
                UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            // Add handlers for new Site
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so Site and the template fragment already hold their
            // new values when the content is rebuilt.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a Site there is nothing to report, so the rebuild is skipped.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // A change to the leg-order option reorders the legs, so the whole document is
            // rebuilt.
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole document, the same as the leg-order handler.
            CreateDocumentContent();
        }

        //--------------------------------------------------
        // OVERRIDDEN METHODS
        //--------------------------------------------------
        protected override void CreateDocumentContent()
        {
            //--------------------------------------------------
            // Populate the user interface
            //--------------------------------------------------
            fnDict3 = new System.Collections.Generic.SortedDictionary<string, string>();

            // fnDict3 has already been reset at this point, but no table is touched when there is
            // no output set.
            if (Outputset == null)
            {
                return;
            }

            // The gap-acceptance table is built before the footnote check, so hiding footnotes
            // never hides the results.
            PopulateGapAccMovTable();

            if (UserRepTemplateReportFragment != null)
            {
                // A template fragment takes precedence over the standard settings. When it hides
                // footnotes, only the footnote rows are cleared and the description table keeps
                // its earlier rows.
                bool? footnotesExist = UserRepTemplateReportFragment.FootnotesVisible;

                if (!footnotesExist.Value)
                {
                    tablerowgroupFootNote3.Rows.Clear();
                    return;
                }
            }
            else if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 116).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11604).FootnotesVisible)
            {
                // With no template, the standard settings entry for report 116 and fragment 11604
                // decides visibility. Hiding footnotes there clears the description rows as well.
                rowgroupSignControlDescrip.Rows.Clear();
                tablerowgroupFootNote3.Rows.Clear();
                return;
            }

            //---------------------------------
            // Report Description Table
            //---------------------------------
            generateReportDescription();

            //---------------------------------
            // Footnote Table
            //---------------------------------
            tablerowgroupFootNote3.Rows.Clear();
            // A SortedDictionary yields entries in key order, so footnotes appear sorted by their
            // key rather than in insertion order.
            foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in fnDict3)
            {
                TableRow row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(kvp.Key));

                var paragraph = new Paragraph(new Run(kvp.Value)) { TextAlignment = TextAlignment.Left };
                row.Cells.Add(new TableCell(paragraph));

                tablerowgroupFootNote3.Rows.Add(row);
            }
        }

        void PopulateGapAccMovTable()
        {
            #region default table
            // Cleared on each rebuild so rows from an earlier build are not repeated.
            tablerowgroupGapAccMov.Rows.Clear();
            #endregion

            #region populate table
            // Legs come in the order set by the user's leg-order, starting-leg and pairing
            // options.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // if no output approach lanes exist for this leg, then skip it
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                {
                    // A leg with no approach lanes gets no heading row at all.
                    continue;
                }

                // leg heading
                var legRow = new TableRow() { Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                // The heading is the orientation label from resources, a colon, then the leg name.
                // A missing resource formats as an empty string.
                var legParagraph = new Paragraph(new Run(string.Format("{0}: {1}", this.TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name))) { Padding = new Thickness(0, 2, 0, 2) };
                // Spanning every column of the table lets the heading run across the full row.
                legRow.Cells.Add(new TableCell(legParagraph) { ColumnSpan = tableGapAccMov.Columns.Count });
                tablerowgroupGapAccMov.Rows.Add(legRow);

                // if opposed turning movements do not exist for this leg, then display a message
                if (!outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                {
                    // When a leg has no opposed movement, a single message row replaces its lane
                    // rows and the loop moves on to the next leg.
                    var messageRow = new TableRow();
                    TableCell newCell = new TableCell(createMessageCellTable(this.TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string)) { ColumnSpan = tableGapAccMov.Columns.Count, Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style };
                    messageRow.Cells.Add(newCell);
                    messageRow.Foreground = Brushes.DarkBlue;
                    tablerowgroupGapAccMov.Rows.Add(messageRow);
                    continue;
                }

                foreach (var output_lane in outputleg.SortedOutputApproachLanes)
                {
                    // iterate through each lane movement
                    foreach (var lane_od in output_lane.Output_lane_ods.Where(delegate (Output_lane_od m)
                    {
                        // must include calcs to display un-signalised turns
                        if (!m.Calc_exists) { return false; }

                        // check the movement type
                        return m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(delegate (Lane_movement i)
                        {
                            // A lane movement counts only if it exists and its destination lane
                            // lies on the leg this output movement goes to. Movements without
                            // calculations were already dropped.
                            if (i.Exists)
                            {
                                return i.DestinationLane.Leg.Orientation == m.Destination;
                            }
                            else
                            {
                                return false;
                            }
                        });
                    }))
                    {
                        // only opposed movements from this leg
                        if (!outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                        {
                            // Only movements from this leg that are opposed get a row. Unopposed
                            // turns that pass the lane filter are skipped here.
                            continue;
                        }

                        // Each row holds eight cells: turn, movement name, lane number and five
                        // gap-acceptance values. Times use two decimals, the ratio three and the
                        // minimum delay one, so a ratio of 0.4567 shows as 0.457. The lane number
                        // is shown one higher, so Laneno 0 appears as 1.
                        var calcsRow = new TableRow();

                        // turn
                        calcsRow.Cells.Add(createValueCell(string.Format(this.TryFindResource("enumLegOrientation_" + lane_od.Destination) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // The check above guarantees that a movement with this destination exists,
                        // so this lookup finds one to take the name from.
                        calcsRow.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Destination == (lane_od.Destination)).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // lane number
                        calcsRow.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // gap acceptance - cycle time
                        calcsRow.Cells.Add(createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // gap acceptance - blocked time
                        calcsRow.Cells.Add(createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // gap acceptance - unblocked time
                        calcsRow.Cells.Add(createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // gap acceptance - ratio
                        calcsRow.Cells.Add(createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // gap acceptance - minimum delay
                        calcsRow.Cells.Add(createValueCell(lane_od.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tablerowgroupGapAccMov.Rows.Add(calcsRow);
                    }
                }
            }
            #endregion

            // Padding is applied once, after all heading, message and value rows have been added.
            applyRowLeftRightPadding(tablerowgroupGapAccMov);
        }

        /// <summary>
        /// Wraps the message in its own one-column table with a 5-unit bottom margin, so it can sit
        /// inside a cell that spans the outer table.
        /// </summary>
        Table createMessageCellTable(string str)
        {
            Table table = new Table()
            {
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0),
            };
            table.Columns.Add(new TableColumn());

            var messageRowGroup = new TableRowGroup();
            TableRow messageRow = new TableRow();
            TableCell messageCell = new TableCell(new Paragraph(new Run(str)));
            messageRow.Cells.Add(messageCell);
            messageRowGroup.Rows.Add(messageRow);
            table.RowGroups.Add(messageRowGroup);
            return table;
        }

        void generateReportDescription()
        {
            // Cleared first so a repeated rebuild does not stack duplicate description rows.
            rowgroupSignControlDescrip.Rows.Clear();

            // Rows are added in a fixed order, with the capacity-model row before the
            // gap-acceptance row, both drawn from the current Site.
            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupSignControlDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupSignControlDescrip);
        }
    }
}
