/*
 * Builds a WPF flow-document report section for a sign-controlled network site: one gap-acceptance
 * table row per opposed lane movement, grouped under a header row for each leg, plus an optional
 * description and footnote area. CreateDocumentContent is the single rebuild path. Changes to the
 * network, the user report template fragment or the leg-order option all route back to it, and
 * each rebuild clears the row groups before refilling them, so repeated calls replace content
 * rather than append it. Site output option changes only restyle the sign row and paragraph
 * without rebuilding.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
#region NetworkSiteGapCycMovReport
    public partial class NetworkSiteSignControlGapCycMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteSignControlGapCycMovFlowDoc(): base()
        {
            // Loads the XAML-defined named elements (trSign, paraSign, the tables and row groups)
            // that every other method writes to, so it must run before any of them.
            InitializeComponent();
        }
#region NetworkSiteSignControlGapCycMovFlowDocument
        
        /// <summary>
        /// Moves the leg-order subscription from the old network to the new one. Detaching on the
        /// old value first keeps repeated network changes from stacking duplicate handlers, each of
        /// which would trigger its own rebuild.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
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
        /// Rebuilds when the template fragment changes, but only once a Network is set, because
        /// CreateDocumentContent reads NetworkSite.Network.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Wired to the leg-order option event in NetworkPropertyChanged. It rebuilds so the legs
        /// are re-sorted in the newly chosen order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Only the brush and paragraph style follow the site output option; table content is
            // left untouched.
            trSign.Background = GetSiteOutputOptionBrush();
            paraSign.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            _ = NetworkSite.Site;
            Outputset network_outputset;
            NetworkOutput network_output;
            SortedDictionary<string, string> localMeasureslookup;

            network_outputset = NetworkSite.SiteOutputset;
            network_output = NetworkSite.Network.NetworkOutput;

            // With no site outputset or network output there is nothing to report, and the
            // existing rows stay as they were.
            if (network_outputset == null || network_output == null) return;

            TryFindResource("reportValueNAText");
            localMeasureslookup = new SortedDictionary<string, string>();
            PopulateGapAccMovTable(network_outputset);

            // A user template fragment takes precedence for the footnote flag; a null
            // FootnotesVisible counts as hidden because of the == true comparison.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible == true;
            }
            else
            {
                // Without a template, the flag comes from the standard report settings entry
                // matched by report ID and fragment ID.
                footnotesVisible = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 116).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11604).FirstOrDefault().FootnotesVisible;
            }

            if (footnotesVisible)
            {
                generateReportDescription();
                // Footnote rows are cleared and then rebuilt from localMeasureslookup, one
                // two-cell row per entry in the dictionary's sorted key order.
                tablerowgroupFootNote3.Rows.Clear();
                foreach (KeyValuePair<string, string> item in localMeasureslookup)
                {
                    var tableRow = new TableRow();
                    tableRow.Cells.Add(createFootNoteNumCell(item.Key));
                    var cellData = new Paragraph(new Run(item.Value));
                    cellData.TextAlignment = TextAlignment.Left;
                    tableRow.Cells.Add(new TableCell(cellData));
                    tablerowgroupFootNote3.Rows.Add(tableRow);
                }
            }
            else
            {
                // When footnotes are hidden, description rows are cleared only for the standard
                // report; a template-driven report keeps them as they are.
                if (UserRepTemplateReportFragment == null)
                {
                    rowgroupSignControlDescrip.Rows.Clear();
                }
                tablerowgroupFootNote3.Rows.Clear();
            }
        }

        private void PopulateGapAccMovTable(Outputset Outputset)
        {
            #region PopulateMeasuresTable

            tablerowgroupGapAccMov.Rows.Clear();

            #region loop through all legs
            // Legs come in the order set by the user's leg-order, starting-leg and pair-legs
            // interface options, so the table follows the same leg sequence as other reports.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {                
                // A leg with no approach lanes gets neither a header row nor a message row.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                #region data
                //approach name/number
                var row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The header reads "<localised orientation>: <leg name>" and spans every column of
                // tableGapAccMov, so it stays full-width if columns change in XAML.
                var paragraph = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name)));
                paragraph.Padding = new Thickness(0, 2, 0, 2);
                var rowData = new TableCell(paragraph);
                var colSpan = tableGapAccMov.Columns.Count;
                rowData.ColumnSpan = colSpan;
                row.Cells.Add(rowData);
                tablerowgroupGapAccMov.Rows.Add(row);

                #region if Sign Control

                // If the leg has no opposed existing movement, a dark-blue explanatory message
                // replaces the lane rows, and the loop moves on to the next leg.
                if (!outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                {
                    row = new TableRow();
                    row.Foreground = Brushes.DarkBlue;
                    var tableCell = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string))
                    {
                        ColumnSpan = colSpan,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    row.Cells.Add(tableCell);
                    tablerowgroupGapAccMov.Rows.Add(row);
                    continue;
                }

                #region loop through all approach lanes
                foreach (var acdr in outputleg.SortedOutputApproachLanes)
                {
                    // Keeps lane ODs that were calculated and whose lane has an existing movement
                    // into a lane on the leg facing the OD's destination.
                    foreach ( var lane_od in
                                acdr.Output_lane_ods
                                    .Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
                    {
                        // Also requires an opposed existing movement from this leg's orientation
                        // to that destination; unopposed lane movements produce no row.
                        if (!outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                            continue;

                        row = new TableRow();
                        row.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + lane_od.Destination.ToString()) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The movement name is taken from the first existing movement with this
                        // destination, without filtering on IsOpposed.
                        row.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Lane numbers are shown one-based, so Laneno 0 prints as "1".
                        row.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The three times use two decimals (1.5 prints "1.50"), the ratio uses
                        // three (0.4 prints "0.400"), and the minimum delay uses one.
                        row.Cells.Add(createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane_od.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupGapAccMov.Rows.Add(row);
                    }
                }
                #endregion loop through all approach lanes

                #endregion if Sign Control
                #endregion data

            }
            #endregion loop through all legs

            // Padding is applied once after all header, message and data rows exist, so every row
            // in the group receives it.
            applyRowLeftRightPadding(tablerowgroupGapAccMov);

            #endregion PopulateMeasuresTable
        }
#endregion NetworkSiteSignControlGapCycMovFlowDocument

        /// <summary>
        /// Wraps a message in a one-column, one-cell nested table with a 5-unit bottom margin, so
        /// it can sit inside a cell that spans the full row.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);

            TableColumn column = new TableColumn();
            table.Columns.Add(column);

            TableRowGroup trgroup = new TableRowGroup();

            TableRow row = new TableRow();

            TableCell cell = new TableCell(new Paragraph(new Run(str)));

            row.Cells.Add(cell);
            trgroup.Rows.Add(row);
            table.RowGroups.Add(trgroup);

            return table;
        }

        #region generateReportDescription
        /// <summary>
        /// Rebuilds the description rows from scratch: the capacity-model row first, then the
        /// gap-acceptance capacity row, both taken from the current site.
        /// </summary>
        private void generateReportDescription()
        {
            //clear
            rowgroupSignControlDescrip.Rows.Clear();

            Site site = NetworkSite.Site;

            //add rows for the capacity model and gap acceptance capacity
            ReportCommon.AddRowTWSCCapacityModel(site, rowgroupSignControlDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(site, rowgroupSignControlDescrip);
        }
        #endregion generateReportDescription
    }
#endregion NetworkSiteGapCycMovReport
}
