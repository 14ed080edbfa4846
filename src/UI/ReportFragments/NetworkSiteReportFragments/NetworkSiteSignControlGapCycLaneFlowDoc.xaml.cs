/*
 * Builds a WPF flow document fragment that reports gap-acceptance timings for the sign-controlled
 * approach lanes of a network site. CreateDocumentContent is the single rebuild path. Changes to
 * the network, the user report template fragment, ReportID or the leg order option all lead to it,
 * and each time it clears and refills the lane table, the description rows and the footnote rows.
 * For each sorted leg, the lane table shows a heading row and then either rows for lanes that
 * carry an opposed vehicle movement or one message row. Footnote visibility comes from the
 * template fragment if there is one, otherwise from the stored standard report settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using static AlroVex.SI.UI.Reports.ReportCommon;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    /// <summary>
    /// Interaction logic for NetworkSiteSignControlGapCycLaneFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSignControlGapCycLaneFlowDoc : BaseNetworkSiteOutputFlowDocument {
        /// <summary>
        /// ReportID selects which standard report fragment settings supply footnote visibility. The
        /// default 0 means no report is given, and the callback forwards each change to
        /// ReportIDPropertyChanged on the instance.
        /// </summary>
        public static readonly DependencyProperty ReportIDProperty = DependencyProperty.Register("ReportID", typeof(int), typeof(NetworkSiteSignControlGapCycLaneFlowDoc), new UIPropertyMetadata(0, (s, e) => ((NetworkSiteSignControlGapCycLaneFlowDoc)s).ReportIDPropertyChanged(e)));

        public NetworkSiteSignControlGapCycLaneFlowDoc() {
            InitializeComponent();
        }

        #region Class event handling and overrides.

        /// <summary>
        /// The leg order option is a static event. The handler is removed when there was an old
        /// network and added when there is a new one, so each attached network has one
        /// subscription. Setting Network to null also detaches the document, so the static event no
        /// longer holds a reference to it.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.NetworkPropertyChanged(args);
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }
        
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuild only once a network is attached, because CreateDocumentContent reads the
            // site and its outputs.
            if ((Network != null))
                // User has changed the report template report fragment associated with this report fragment.
                CreateDocumentContent();
        }

        /// <summary>
        /// Subscribed to the leg order option in NetworkPropertyChanged, so it rebuilds the content
        /// and the legs are listed in the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        #endregion

        #region Dependency Properties

        public int ReportID {
            get => (int)GetValue(ReportIDProperty);
            set => SetValue(ReportIDProperty, value);
        }
        /// <summary>
        /// Rebuilds only when a site is set, because CreateDocumentContent dereferences NetworkSite
        /// straight away.
        /// </summary>
        private void ReportIDPropertyChanged(DependencyPropertyChangedEventArgs e) {
            if (NetworkSite != null)
                CreateDocumentContent();
        }

        #endregion

        /// <summary>
        /// A site output option change only restyles the sign heading row and paragraph; the table
        /// content is not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.SiteOutputOptionPropertyChanged(args);
            trSign.Background = GetSiteOutputOptionBrush();
            paraSign.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent() {
            var site = NetworkSite.Site;
            var siteOutputset = NetworkSite.SiteOutputset;
            var networkOutput = NetworkSite.Network.NetworkOutput;
            // Without an output set or network output there is nothing to report, so the
            // previously built content stays as it was.
            if (siteOutputset == null || networkOutput == null)
                return;

            TryFindResource("reportValueNAText");

            // SortedDictionary orders footnotes by their string key, so a key "10" would come
            // before "2". Each entry becomes one row with a number cell and left-aligned text.
            var footnoteTexts = new SortedDictionary<string, string>();

            // The lane table is rebuilt whether or not footnotes are visible.
            PopulateGapAccLanesTable(siteOutputset);

            // Check for required layout changes
            bool footnotesVisible;
            // The template fragment's setting wins. Otherwise ReportID picks the first standard
            // report whose ID is a textual prefix of ReportID, and then the fragment with the full
            // ID. For example, ReportID 11603 matches report 116 and then fragment 11603 within
            // it.
            if (UserRepTemplateReportFragment != null) {
                footnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            } else if (ReportID != 0) {
                footnotesVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => ReportID.ToString().StartsWith(s.ReportID.ToString())).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == ReportID).FootnotesVisible;
            } else {
                // No report given, use the settings of report 116, fragment 11603
                footnotesVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 116).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11603).FootnotesVisible;
            }

            if (footnotesVisible) {
                // Generate description and footnotes
                generateReportDescription();
                // Clearing before adding stops repeated rebuilds from stacking duplicate footnote
                // rows.
                tablerowgroupFootNote2.Rows.Clear();
                foreach (var footnoteText in footnoteTexts) {
                    var row = new TableRow();
                    row.Cells.Add(createFootNoteNumCell(footnoteText.Key));
                    var para = new Paragraph(new Run(footnoteText.Value)) {
                        TextAlignment = TextAlignment.Left
                    };
                    row.Cells.Add(new TableCell(para));
                    tablerowgroupFootNote2.Rows.Add(row);
                }
            } else {
                // Remove footnotes
                rowgroupSignControlDescrip.Rows.Clear();
                // Both row groups are emptied so that a previously shown description and footnotes
                // disappear when the setting is turned off.
                tablerowgroupFootNote2.Rows.Clear();
            }
        }

        #region Populate Sign Control Analysis

        /// <summary>
        /// Legs come in the order set by the user's leg order, starting leg and pairing options.
        /// Each leg with at least one approach lane gets a full-width heading row. After it come
        /// one row per lane carrying an opposed movement, or one message row if the leg has no
        /// opposed vehicle movement. A leg with opposed movements but no qualifying lane shows only
        /// its heading.
        /// </summary>
        private void PopulateGapAccLanesTable(Outputset Outputset)
        {
            // Emptied first because this runs on every rebuild.
            tablerowgroupGapAccLanes.Rows.Clear();

            var legs = Outputset
                .SortedOutput_Legs_User_Settings(
                    Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                    Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                    Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

            foreach (var leg in legs)
            {
                // Skip legs without approach lanes
                if (leg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                // First prepare heading with leg name
                var headrow = new TableRow {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };
                // The heading text is the localized orientation name looked up by resource key,
                // then a colon and the leg name.
                var para = new Paragraph(
                    new Run(
                        $"{TryFindResource($"enumLegOrientation_{leg.Orientation}")}: {leg.Leg.Name}")) {
                    Padding = new Thickness(0, 2, 0, 2)
                };
                var headcell = new TableCell(para);
                var colCount = tableGapAccLanes.Columns.Count;
                // Spanning every column of the table stretches the heading across the row;
                // colCount is reused for the message cell below.
                headcell.ColumnSpan = colCount;
                headrow.Cells.Add(headcell);
                tablerowgroupGapAccLanes.Rows.Add(headrow);

                if (leg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                {
                    // Opposed movements in leg, check if any of these movements share a lane that is used by vehicles
                    foreach (var l in leg.SortedOutputApproachLanes) {
                        bool lane_opposed = false;
                        // A lane OD qualifies only if it exists in the calculation and the lane
                        // has an existing lane movement leaving it toward a lane whose leg
                        // orientation equals the OD's destination. In other words, vehicles in
                        // this lane actually drive that movement.
                        foreach (var lane_od in l.Output_lane_ods.Where(m => {
                            if (m.Calc_exists) {
                                // lane_od exists and has vehicle movement on it
                                if (m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => {
                                    // The destination leg of these lane movements on this lane
                                    // is the same as the destination for this lane_od
                                    // this means the vehicle on this lane will drive the movement
                                    if (i.Exists) {
                                        return i.DestinationLane.Leg.Orientation == m.Destination;
                                    } else {
                                        return false;
                                    }
                                }))
                                    return true;
                            }
                            return false;
                        })) {
                            // 	check if movement for this lane_od is an opposed movement
                            if (leg.Leg.SortedExistingMovVehODs.Any(i => i.Origin == leg.Orientation && i.Destination == lane_od.Destination && i.IsOpposed)) {
                                // One opposed movement served by the lane is enough to list it, so
                                // the search stops here.
                                lane_opposed = true;
                                break;
                            }
                        }

                        // skip to next lane if opposed lane data not available
                        if (!lane_opposed)
                            continue;

                        var lanerow = new TableRow();
                        // Laneno is zero-based and shown from one, so lane 0 appears as "1". The
                        // times use two decimals, the ratio three and the minimum delay one. For
                        // example, 12.3456 shows as "12.35", 0.5 as "0.500" and 8.04 as "8.0".
                        lanerow.Cells.Add(createValueCell((l.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        lanerow.Cells.Add(createValueCell(l.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        lanerow.Cells.Add(createValueCell(l.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        lanerow.Cells.Add(createValueCell(l.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        lanerow.Cells.Add(createValueCell(l.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        lanerow.Cells.Add(createValueCell(l.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupGapAccLanes.Rows.Add(lanerow);
                    }
                } else {
                    // not opposed

                    // add message row
                    var messagerow = new TableRow();
                    // The message sits in its own one-column table inside a cell that spans all
                    // columns. It is styled like a leg cell and drawn in dark blue.
                    TableCell messagecell = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string));
                    messagecell.ColumnSpan = colCount;
                    messagecell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    messagerow.Cells.Add(messagecell);
                    messagerow.Foreground = Brushes.DarkBlue;
                    tablerowgroupGapAccLanes.Rows.Add(messagerow);
                }
            }
            // Runs once after all rows exist, so the padding reaches heading, lane and message
            // rows alike.
            applyRowLeftRightPadding(tablerowgroupGapAccLanes);
        }

        /// <summary>
        /// Returns a Table with one Row, the Row has one Cell
        /// </summary>
        /// <param name="str">String to display in the cell.</param>
        /// <returns></returns>
        private Table createMessageCellTable(string str) {
            // The bottom margin of 5 leaves space below the message, and zero padding keeps the
            // inner table flush inside the spanning cell.
            Table newTable = new Table();
            newTable.Margin = new Thickness(0, 0, 0, 5);
            newTable.Padding = new Thickness(0);
            TableColumn newTableCol = new TableColumn();
            newTable.Columns.Add(newTableCol);

            var br = new TableRowGroup();
            var tr = new TableRow();
            var tc = new TableCell(new Paragraph(new Run(str)));
            tr.Cells.Add(tc);
            br.Rows.Add(tr);
            newTable.RowGroups.Add(br);

            return newTable;
        }


        /// <summary>
        /// Cleared first so that each rebuild adds exactly one capacity model row and one gap
        /// acceptance capacity row for the site.
        /// </summary>
        private void generateReportDescription() {
            // Description
            rowgroupSignControlDescrip.Rows.Clear();
            AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupSignControlDescrip);
            AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupSignControlDescrip);
        }
        #endregion
    }
}
