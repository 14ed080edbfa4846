/*
 * Builds a report fragment as a WPF flow document that lists, for each approach leg,
 * gap-acceptance cycle figures for lanes carrying opposed movements, followed by optional
 * description and footnote rows. CreateDocumentContent is the single rebuild path. Changes to
 * ReportID or the template fragment call it, and so does the leg-order options event, which is
 * subscribed only while a Site is set. Each rebuild fills the lanes table from Outputset first,
 * then checks footnote visibility, and only when footnotes are visible fills the description and
 * footnote row groups. Each row group is cleared before it is refilled, so repeated rebuilds do
 * not duplicate rows.
 */
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSignControlGapCycLaneFlowDoc.xaml
    /// </summary>
    public partial class SiteSignControlGapCycLaneFlowDoc : BaseSiteOutputFlowDocument, IComponentConnector
    {

        #region Dependency properties

        #region ReportID

        /// <summary>
        /// Defaults to 0, and every change to the value rebuilds the document content.
        /// </summary>
        public static readonly DependencyProperty ReportIDProperty = DependencyProperty.Register("ReportID", typeof(int),
           typeof(SiteSignControlGapCycLaneFlowDoc), new UIPropertyMetadata(0, (s, e) => ((SiteSignControlGapCycLaneFlowDoc)s).ReportIDPropertyChanged(e)));

        public int ReportID
        {
            get { return (int)GetValue(ReportIDProperty); }
            set { SetValue(ReportIDProperty, value); }
        }

        private void ReportIDPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion ReportID
        #endregion  Dependency properties
        
        SortedDictionary<string, string> fnDict2;

        public SiteSignControlGapCycLaneFlowDoc()
        {
            InitializeComponent();
        }

        #region Events

        #region SitePropertyChanged()

        /// <summary>
        /// Unsubscribing on the old Site before subscribing on the new one keeps this instance at
        /// one subscription when the Site is swapped between two non-null values. Once the Site
        /// becomes null, leg-order changes no longer trigger rebuilds.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        #endregion SitePropertyChanged()

        #region UserReportTemplateReportFragmentPropertyChanged()

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // With no Site there is nothing to report, so the template change is ignored.
            if (Site == null)
                return;

            CreateDocumentContent();
        }
        #endregion UserReportTemplateReportFragmentPropertyChanged()

        #region UserSettingsManager_Show_Road_Names_Changed()
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion UserSettingsManager_Show_Road_Names_Changed()

        #region UserSettingsManager_StandardReportFragmentSettingsChanged()
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion UserSettingsManager_StandardReportFragmentSettingsChanged()

        #endregion Events


        #region CreateDocumentContent()

        /// <summary>
        /// Populate the user control.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Recreated on every rebuild before any early return, so footnotes from a previous
            // build never carry over.
            fnDict2 = new SortedDictionary<string, string>();

            // Returns before any table is cleared, so rows drawn by an earlier build stay visible
            // when Outputset is null.
            if (Outputset == null)
                return;

            #region Draw the report

            // The lanes table is drawn even when footnotes turn out to be hidden; only the
            // description and footnote groups depend on the check below.
            PopulateGapAccLanesTable();

            #endregion Draw the report

            #region Check the Report Fragment is useable

            // Visibility is decided in order of precedence: the user template fragment, then the
            // standard settings for ReportID, then fixed report and fragment ids. A hidden result
            // empties both the description and footnote groups and stops the build.
            if (UserRepTemplateReportFragment != null)
            {
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    rowgroupSignControlDescrip.Rows.Clear();
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }
            else if (ReportID != 0)
            {
                // Picks the first standard report whose id, as text, is a prefix of ReportID's
                // text, then the fragment whose id equals ReportID. For example, ReportID 11603
                // matches a report with id 116 and then fragment 11603.
                if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => ReportID.ToString().StartsWith(s.ReportID.ToString())).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == ReportID).FootnotesVisible)
                {
                    rowgroupSignControlDescrip.Rows.Clear();
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 116).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11603).FootnotesVisible == false)
            {
                rowgroupSignControlDescrip.Rows.Clear();
                tablerowgroupFootNote2.Rows.Clear();
                return;
            }
            #endregion Check the Report Fragment is useable

            generateReportDescription();

            // Cleared before refilling so that a rebuild replaces the footnote rows instead of
            // appending to them.
            tablerowgroupFootNote2.Rows.Clear();
            // SortedDictionary yields entries in key order, so footnotes appear sorted by their
            // number key.
            foreach (KeyValuePair<string, string> footnote in fnDict2)
            {
                TableRow fnRow = new TableRow();
                fnRow.Cells.Add(createFootNoteNumCell(footnote.Key));
                Paragraph fnP = new Paragraph(new Run(footnote.Value)) { TextAlignment = TextAlignment.Left };
                fnRow.Cells.Add(new TableCell(fnP));
                tablerowgroupFootNote2.Rows.Add(fnRow);
            }
        }

        #endregion CreateDocumentContent()

        #region PopulateGapAccLanesTable()
        /// <summary>
        /// Create the gap acceptance lanes table.
        /// </summary>
        void PopulateGapAccLanesTable()
        {
            #region Clear existing rows

            tablerowgroupGapAccLanes.Rows.Clear();

            #endregion Clear existing rows
            
            #region Populate table

            // The column count lets the leg header and message rows span the full table width.
            int columns = tableGapAccLanes.Columns.Count;
            // The leg order follows the user's interface options for leg order, starting leg and
            // leg pairing.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor a message row.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                TableRow legRow = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                // The header reads as orientation text, a colon, then the leg name. If the
                // orientation resource is missing, TryFindResource returns null and string.Format
                // renders it as empty.
                legRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))) { Padding = new Thickness(0, 2, 0, 2) }) { ColumnSpan = columns });
                tablerowgroupGapAccLanes.Rows.Add(legRow);


                #region OOppLanes

                // Lane rows appear only when the leg has at least one opposed movement; otherwise
                // a single message row stands in for them.
                if (outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                {
                    foreach (var lane in outputleg.SortedOutputApproachLanes)
                    {
                        // Keeps only lane ODs that exist in the calculation and whose lane has an
                        // existing movement into a lane on the OD's destination leg.
                        foreach (var lane_od in lane.Output_lane_ods.Where(m=>m.Calc_exists==true && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i=>i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
                        {

                            // The OD must also match an opposed movement from this leg's
                            // orientation to the same destination.
                            if (outputleg.Leg.SortedExistingMovVehODs.Any(i => i.Origin == outputleg.Orientation && i.Destination == lane_od.Destination && i.IsOpposed == true))
                            {
                                TableRow dataRow = new TableRow();

                                #region Table data

                                // Lane numbers are zero-based, so lane 0 is shown as 1. Times use
                                // two decimals, the ratio three and the minimum delay one.
                                dataRow.Cells.Add(createValueCell((lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                dataRow.Cells.Add(createValueCell(lane.Gap_accept_cycle_time.ToString("F2"),TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                dataRow.Cells.Add(createValueCell(lane.Gap_accept_blocked_time.ToString("F2"),TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                dataRow.Cells.Add(createValueCell(lane.Gap_accept_unblocked_time.ToString("F2"),TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                dataRow.Cells.Add(createValueCell(lane.Unblocked_time_ratio.ToString("F3"),TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                dataRow.Cells.Add(createValueCell(lane.Minimum_delay.ToString("F1"),TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                tablerowgroupGapAccLanes.Rows.Add(dataRow);

                                #endregion Table data

                                // Leaves the OD loop after the first match, so a lane gets at most
                                // one row even when several of its ODs are opposed.
                                break;
                            }

                        }
                    }
                }
                else
                {
                    TableRow dataNoSignalisedLanesRow = new TableRow();
                    TableCell cellMessagessNoSignalisedLanes = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string)) { ColumnSpan = columns, Style = TryFindResource("outputReportStyleTableCellLeg") as Style };
                    dataNoSignalisedLanesRow.Cells.Add(cellMessagessNoSignalisedLanes);
                    // The dark blue foreground sets the message row apart from the data rows.
                    dataNoSignalisedLanesRow.Foreground = System.Windows.Media.Brushes.DarkBlue;

                    tablerowgroupGapAccLanes.Rows.Add(dataNoSignalisedLanesRow);

                }
                #endregion OOppLanes
            }

            #endregion Populate table
            
            // Padding is applied once, after every leg and data row has been added.
            applyRowLeftRightPadding(tablerowgroupGapAccLanes);
        }

        #endregion PopulateGapAccLanesTable()

        #region createMessageCellTable()
        /// <summary>
        /// Wraps the message in a one-column nested table with a 5-unit bottom margin, so the
        /// message can sit inside a cell that spans every column.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table msgTble = new Table() { Margin = new Thickness(0, 0, 0, 5), Padding = new Thickness(0) };
            TableColumn col = new TableColumn();
            msgTble.Columns.Add(col);

            TableRowGroup rowgr = new TableRowGroup();
            TableRow rowr = new TableRow();

            TableCell cell = new TableCell(new Paragraph(new Run(str)));
            rowr.Cells.Add(cell);
            rowgr.Rows.Add(rowr);
            msgTble.RowGroups.Add(rowgr);

            return msgTble;
        }
        #endregion createMessageCellTable()

        #region generateReportDescription()
        private void generateReportDescription()
        {
            // Cleared first, then ReportCommon appends the capacity-model and gap-acceptance rows
            // for the current Site.
            rowgroupSignControlDescrip.Rows.Clear();

            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupSignControlDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupSignControlDescrip);
        }

        #endregion generateReportDescription()

    }
}
