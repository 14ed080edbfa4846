/*
 * Builds a WPF flow-document report fragment that lists, leg by leg, the approach lanes that carry
 * opposed movements with their gap-acceptance times, ratio and minimum delay, followed by a
 * description section and footnotes. CreateDocumentContent is the single rebuild path, re-run when
 * the user report template or the leg-order setting changes. It always refills the lanes table
 * first. Then, depending on footnote visibility, it either clears the description and footnote row
 * groups or regenerates them. A site output option change only restyles the sign row and
 * paragraph, without rebuilding any rows.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteSignControlGapCycLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteSignControlGapCycLaneFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles user setting change for options such as 
        /// - Leg order
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Remove the old event handler
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            // Add the new event handler
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Handles change of the user report template
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild runs after the base call, so the footnote visibility check in
            // CreateDocumentContent sees the newly assigned template.
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles user setting change for options such as 
        /// - Show road names
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // This handler is the one attached to the leg-order change event, so the rebuild makes
            // the lanes table follow the new leg ordering.
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles user setting change for standard report fragment settings
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles user setting change for output options such as 
        /// - Share vertical scales between legs
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the styling of the sign row and paragraph changes here; table contents are left
            // as they are.
            trSign.Background = GetSiteOutputOptionBrush();
            paraSign.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Creates the document content, including reading and displaying the data.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // These early returns happen before any row group is cleared, so the document keeps
            // its previous content while the scheme, site output or network output is missing.
            if (AssignScheme == null) return;

            Site site = NetworkSite.Site;
            Outputset outputset = SiteOutput;
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;

            if (outputset == null || networkOutput == null) return;

            // Footnotes are keyed by their number text, and SortedDictionary orders them by string
            // comparison, so a key "10" would come before "2".
            SortedDictionary<string, string> allFootnotes = new();

            // Display gap acceptance lanes table
            PopulateGapAccLanesTable(outputset);

            // Check the visibility of the report fragment
            if (UserRepTemplateReportFragment != null)
            {
                // The lanes table is already filled at this point, so turning footnotes off hides
                // only the description and footnote groups, never the lane data.
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    rowgroupSignControlDescrip.Rows.Clear();
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }
            else
            {
                // Use the standard report fragment setting
                var FragmentSetting = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 116)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11603);

                // With no user template, visibility comes from the standard settings entry found
                // by the fixed report and fragment IDs, and hiding clears the same two row groups
                // as the template branch.
                if (!FragmentSetting.FootnotesVisible)
                {
                    rowgroupSignControlDescrip.Rows.Clear();
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }

            // Generate the report description
            generateReportDescription();

            // Display footnotes
            tablerowgroupFootNote2.Rows.Clear();

            // Each footnote becomes a two-cell row: a number cell built from the key and a
            // left-aligned paragraph holding the text.
            foreach (KeyValuePair<string, string> kvp in allFootnotes)
            {
                TableRow tr = new();
                tr.Cells.Add(createFootNoteNumCell(kvp.Key));
                Paragraph p = new(new Run(kvp.Value))
                {
                    TextAlignment = TextAlignment.Left
                };
                tr.Cells.Add(new TableCell(p));
                tablerowgroupFootNote2.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Prepare a table for general output
        /// </summary>
        private void PopulateGapAccLanesTable(Outputset Outputset)
        {
            // The row group is cleared first because this method runs on every rebuild, and it
            // would otherwise append duplicate rows.
            tablerowgroupGapAccLanes.Rows.Clear();

            // Leg order comes from three interface options: the ordering mode, the starting leg
            // and whether legs are paired.
            var SortedOutput = Outputset
                .SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

            int columnsCount = tableGapAccLanes.Columns.Count; // 6

            foreach (var outputleg in SortedOutput)
            {
                var SortedApproachLanes = outputleg
                    .SortedOutputApproachLanes;

                // A leg without approach lanes produces nothing at all, not even its header row.
                if (SortedApproachLanes.Count() < 1)
                {
                    continue;
                }

                TableRow trLeg = new();
                trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The header text combines a resource looked up as "enumLegOrientation_" plus the
                // orientation value, a colon, and the leg name. If that resource is missing,
                // TryFindResource yields null and the label starts with just ": ".
                TableCell tdLegString = new(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{outputleg.Orientation}")}: {outputleg.Leg.Name}"))
                {
                    Padding = new Thickness(0, 2, 0, 2)
                })
                {
                    ColumnSpan = tableGapAccLanes.Columns.Count
                };

                trLeg.Cells.Add(tdLegString);

                tablerowgroupGapAccLanes.Rows.Add(trLeg);

                bool OpposedColumnHasDataToDisplay = false;

                // Check whether there are opposed movements
                var opposed = outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed);

                // A leg with no opposed existing movement gets its header row and then one
                // dark-blue message row spanning every column, instead of any lane rows.
                if (!opposed)
                {
                    TableRow trMessage = new();

                    TableCell tcMessage = new(
                        createMessageCellTable(
                            TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string))
                    {
                        ColumnSpan = columnsCount,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };

                    trMessage.Cells.Add(tcMessage);
                    trMessage.Foreground = Brushes.DarkBlue;

                    tablerowgroupGapAccLanes.Rows.Add(trMessage);

                    continue;
                }

                foreach (Output_lane lane in SortedApproachLanes)
                {
                    // The flag is reset for each lane, so one lane's match never lets a later lane
                    // through.
                    OpposedColumnHasDataToDisplay = false;

                    // Only calculated lane ODs count here, and only when the lane has an existing
                    // movement into a lane on the leg whose orientation equals the OD's
                    // destination.
                    foreach (var lane_od in lane.Output_lane_ods
                        .Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
                    {
                        // A lane is shown only if at least one qualifying destination matches an
                        // opposed existing movement that starts from this leg's orientation; the
                        // first match is enough, so the search stops there.
                        if (outputleg.Leg.SortedExistingMovVehODs
                            .Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                        {
                            OpposedColumnHasDataToDisplay = true;
                            break;
                        }
                    }

                    if (!OpposedColumnHasDataToDisplay)
                    {
                        continue;
                    }

                    TableRow tr = new();

                    // Laneno is zero-based, so it is shown plus one: Laneno 0 displays as "1".
                    TableCell tdOppLaneText = createValueCell(
                        (lane.Laneno + 1).ToString(),
                        TextAlignment.Left,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdOppLaneText);

                    // Sign control gap acceptance cycle time
                    TableCell tdGapAccCycTime = createValueCell(
                        lane.Gap_accept_cycle_time.ToString("F2"),
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdGapAccCycTime);

                    // Sign control gap acceptance blocked time
                    TableCell tdGapAccBlockTime = createValueCell(
                        lane.Gap_accept_blocked_time.ToString("F2"),
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdGapAccBlockTime);

                    // Sign control gap acceptance unblocked time
                    TableCell tdGapAccUnBlockTime = createValueCell(
                        lane.Gap_accept_unblocked_time.ToString("F2"),
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdGapAccUnBlockTime);

                    // Sign control gap acceptance unblocked time ratio
                    TableCell tdGapAccUnBlockTimeRatio = createValueCell(
                        lane.Unblocked_time_ratio.ToString("F3"),
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdGapAccUnBlockTimeRatio);

                    // Sign control gap acceptance minimum delay
                    TableCell tdGapAccMinDelay = createValueCell(
                        lane.Minimum_delay.ToString("F1"),
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript);
                    tr.Cells.Add(tdGapAccMinDelay);

                    // The row is added only after all six cells exist, matching the six table
                    // columns.
                    tablerowgroupGapAccLanes.Rows.Add(tr);
                }
            }

            // Apply left-right padding to all output rows
            applyRowLeftRightPadding(tablerowgroupGapAccLanes);
        }

        /// <summary>
        /// Creates a single-cell message table for use in the detailed analysis pane (documents area)
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table t = new();
            // The small bottom margin separates the message from the next leg's header row.
            t.Margin = new Thickness(0, 0, 0, 5);
            t.Padding = new Thickness(0, 0, 0, 0);

            TableColumn tc = new();
            t.Columns.Add(tc);

            TableRowGroup trg = new();

            TableRow tr = new();
            // A single column and a single cell let the message wrap within the spanning cell of
            // the outer table.
            TableCell td = new(new Paragraph(new Run(str)));
            tr.Cells.Add(td);

            trg.Rows.Add(tr);

            t.RowGroups.Add(trg);

            return t;
        }

        /// <summary>
        /// Creates the report description
        /// </summary>
        private void generateReportDescription()
        {
            // Clearing first stops the two description rows from accumulating on each rebuild.
            rowgroupSignControlDescrip.Rows.Clear();

            // The capacity-model row is added before the gap-acceptance capacity row, and both are
            // built from the same site.
            ReportCommon.AddRowTWSCCapacityModel(
                NetworkSite.Site,
                rowgroupSignControlDescrip);

            ReportCommon.AddRowGapAcceptanceCapacity(
                NetworkSite.Site,
                rowgroupSignControlDescrip);
        }
    }
}
