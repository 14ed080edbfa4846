/*
 * Builds a WPF flow document that reports unsignalised pedestrian crossing results for one network
 * site, with the table, title and footnotes chosen by site type and leg data. The property-change
 * and settings handlers all route into CreateDocumentContent, which rebuilds the content from the
 * current NetworkSite and SiteOutput. CreateDocumentContent first sets unit labels. It then fills
 * the results table through populateUnsignalisedPedestrianRows, and finally picks one footnote
 * builder by site type or removes the pedestrian blocks. Each footnote builder clears the shared
 * footnote row group first, so rebuilding never stacks old footnotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Creates document for the network site's unsignalised crossing report fragment.
    /// </summary>
    public partial class AssignNetworkSitePedUnsignalisedCrossingFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region --- Constructors ---

        public AssignNetworkSitePedUnsignalisedCrossingFlowDoc()
        {
            // Loads the XAML-defined elements such as the run, table and row group fields that the
            // rest of the class writes into.
            InitializeComponent();
        }
        #endregion

        #region --- Network properties changed ---

        /// <summary>
        /// Invoked when the scheme property is changed
        /// </summary>
        /// <param name="args"></param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Defers to the base handler only; this override adds no rebuild of its own for scheme
            // changes.
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// Invoked when the report fragment's settings change
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole document, so any changed report option is reflected in every
            // table and footnote.
            CreateDocumentContent();
        }

        /// <summary>
        /// Invoked when the user report fragment site output option changes
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Only forwards to the base handler, with no extra work for this fragment.
            base.SiteOutputOptionPropertyChanged(args);
        }

        /// <summary>
        /// Recreate document content when the user report template is changed
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The rebuild is skipped while Network is null, so a template change before a network
            // is set leaves the content as it was.
            if (Network != null)
                CreateDocumentContent();
        }

        #endregion

        #region --- Recreate the document's content ---

        /// <summary>
        /// Recreates the document's content when any of the document's options are changed, including network input/output option values
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The site output is read once into a local and then used for every check and row
            // below.
            var siteOutput = SiteOutput;

            // Units shown in the conflict zone and walking speed headers
            if (NetworkSite.Site.Units == (int)enumUnits.US)
            {
                // The US branch shows feet and feet per second in the column headers; every other
                // units value falls to the metric branch.
                runConflictZone.Text = TryFindResource("unitstring_Ft") as string;
                runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else
            {
                runConflictZone.Text = TryFindResource("unitstring_M") as string;
                runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
            }

            //==================================================

            if (NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Midblock && AssignScheme != null)
            {
                // For a midblock site the rows are cleared even when there is no site output, so
                // stale rows from a previous build never remain.
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();

                if (siteOutput != null)
                    populateUnsignalisedPedestrianRows(siteOutput, true);
            }
            else if (NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing) && siteOutput != null)
            {
                // Any leg with a zebra crossing flag gets the slip lane title, but rows are only
                // added when the site has running pedestrian movements.
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();

                if (NetworkSite.Site.HasRunningMovementPeds)
                    populateUnsignalisedPedestrianRows(siteOutput, false);
            }

            //=======================================

            var siteType = NetworkSite.Site.Sitetype;

            // This second phase can overwrite the title set above and picks at most one footnote
            // set. Each matching branch returns early, so the block removal at the end only runs
            // for sites that match none of them.
            if ((siteType == enumSIIntersectionTypes.Roundabout ||
                 siteType == enumSIIntersectionTypes.RoundaboutMetering ||
                 siteType == enumSIIntersectionTypes.CyclicRoundabout) &&
                NetworkSite.Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                PopulateFootnoteRoundaboutsTable();
                return;
            }

            if ((siteType == enumSIIntersectionTypes.TwoWayGiveWay ||
                 siteType == enumSIIntersectionTypes.TwoWayStop) &&
                NetworkSite.Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                PopulateFootnoteTWSCTable();
                return;
            }

            // A midblock site always reaches this branch when it is not caught above, whatever its
            // legs hold.
            if (siteType == enumSIIntersectionTypes.Midblock)
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
                PopulateFootnoteMidblockPedsTable();
                return;
            }

            // The table and its footnote are taken out of the document when no leg has a zebra
            // crossing flag. Nothing in this class adds them back on a later rebuild.
            if (!NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
            }
        }

        /// <summary>
        /// Adds a leg heading and the unsignalised pedestrian results of each lane for every leg of the site output
        /// </summary>
        private void populateUnsignalisedPedestrianRows(Outputset siteOutput, bool showNoLanesMessage)
        {
            // Legs come in the order set by the user's interface options for leg order, starting
            // leg and leg pairing, so the table follows the same order as other reports.
            foreach (var so in siteOutput.SortedOutput_Legs_User_Settings(
                            UserSettingsManager.Options_Interface.LegOrderInReports,
                            UserSettingsManager.Options_Interface.StartingLegInReports,
                            UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs with no approach lanes add nothing at all to the table.
                if (so.SortedOutputApproachLanes.Count() < 1)
                    continue;

                // A leg without a zebra crossing flag gets a dark blue row with no cells and no
                // lane rows.
                if (!so.Leg.HasExistingMovementVehODs_ForPedZebraCrossing)
                {
                    TableRow tableRowLeg = new TableRow();
                    tableRowLeg.Foreground = Brushes.DarkBlue;
                    tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRowLeg);
                    continue;
                }

                // The leg heading row uses the alternate row background. Its text joins the
                // localised orientation, found by the key "enumLegOrientation_" plus the enum
                // name, with the leg name.
                var tableRowLeg2 = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                var tableCell = new TableCell(new Paragraph((new Run { Text = string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + so.Orientation.ToString()), so.Leg.Name) })) { Padding = new Thickness(0, 2, 0, 2) });

                // The heading cell spans every column of the table, so it stays full width if
                // columns are added in XAML.
                var cellSpan = tableUnsignalisedPedestrianData.Columns.Count;

                tableCell.ColumnSpan = cellSpan;

                tableRowLeg2.Cells.Add(tableCell);
                tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRowLeg2);

                if (showNoLanesMessage && so.SortedOutputApproachLanes.Count() == 0)
                {
                    TableRow tableRow = new TableRow();
                    var tableCellMessage = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string));
                    tableCellMessage.ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count;
                    tableCellMessage.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

                    tableRow.Cells.Add(tableCellMessage);
                    tableRow.Foreground = Brushes.DarkBlue;
                    tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow);
                    continue;
                }

                // Lanes whose unsignalised pedestrian output is null are skipped, so a leg can
                // show a heading with no lane rows under it.
                foreach (var so2 in so.SortedOutputApproachLanes)
                {
                    if (so2.OutputLaneUnsignalPed != null)
                    {
                        TableRow tableRow = new TableRow();

                        // Lane numbers are shown one-based: Laneno 0 is passed to the format
                        // string as 1.
                        string laneString = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, (so2.Laneno + 1));

                        tableRow.Cells.Add(createValueCell(laneString, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Volume and capacity use no decimals, conflict zone length and walking
                        // speed use one, and the gap acceptance factor, critical gap and follow-up
                        // headway use two; for example 3.456 prints as 3.46 with F2 in the current
                        // culture.
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        // These two cells use createValueCell's default alignment instead of the
                        // right alignment used by the other numeric columns.
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tableRow.Cells.Add(createValueCell(so2.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow);
                    }
                }
            }

            // Padding is applied once, after every leg and lane row has been added, so it covers
            // all rows in the group.
            applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
        }
        #endregion

        #region --- Expander with footnotes ---
        /// <summary>
        /// Wraps a message in a nested one-column table with a bottom margin of 5, so it can sit
        /// inside a spanning cell of the results table.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();

            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);

            table.Columns.Add(new TableColumn());

            TableRowGroup group = new TableRowGroup();
            TableRow tableRowMessage = new TableRow();
            TableCell tableCell = new TableCell(new Paragraph((new Run { Text = str })));
            tableRowMessage.Cells.Add(tableCell);
            group.Rows.Add(tableRowMessage);
            table.RowGroups.Add(group);

            return table;
        }

        /// <summary>
        /// Roundabout footnotes add only the first footnote, and only when no leg has a zebra
        /// crossing flag; otherwise the footnote group is left empty.
        /// </summary>
        public void PopulateFootnoteRoundaboutsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            if (!NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                TableRow tableRow = new TableRow();
                var par = new Paragraph((new Run { Text = TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string }));
                par.TextAlignment = TextAlignment.Left;
                par.Foreground = TryFindResource("brushTextBlockNote") as Brush;

                // Every footnote cell spans all columns of the results table, so its text uses the
                // full table width.
                tableRow.Cells.Add(new TableCell(par) { ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count});
                tablerowgroupFootnote.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Two-way give-way and stop sites can get the first footnote, under the same zebra
        /// crossing condition as roundabouts, and always get the third footnote after it.
        /// </summary>
        public void PopulateFootnoteTWSCTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            if (!NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                TableRow tableRow1 = new TableRow();
                var par1 = new Paragraph((new Run { Text = TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string }));
                par1.TextAlignment = TextAlignment.Left;
                par1.Foreground = TryFindResource("brushTextBlockNote") as Brush;

                tableRow1.Cells.Add(new TableCell(par1) { ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count });
                tablerowgroupFootnote.Rows.Add(tableRow1);
            }

            TableRow tableRow2 = new TableRow();
            var par2 = new Paragraph((new Run { Text = TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string }));
            par2.TextAlignment = TextAlignment.Left;
            par2.Foreground = TryFindResource("brushTextBlockNote") as Brush;

            tableRow2.Cells.Add(new TableCell(par2) { ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count });
            tablerowgroupFootnote.Rows.Add(tableRow2);
        }

        /// <summary>
        /// Midblock sites get only the third footnote, with no condition on the legs.
        /// </summary>
        public void PopulateFootnoteMidblockPedsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            TableRow tableRow2 = new TableRow();

            var par2 = new Paragraph((new Run { Text = TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string }));
            par2.TextAlignment = TextAlignment.Left;
            par2.Foreground = TryFindResource("brushTextBlockNote") as Brush;

            tableRow2.Cells.Add(new TableCell(par2) { ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count });
            tablerowgroupFootnote.Rows.Add(tableRow2);
        }
        #endregion
    }
}
