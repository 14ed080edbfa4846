/*
 * Builds the pedestrian crossing section of a network site report as WPF flow document content:
 * unit labels, a table of per-lane unsignalised pedestrian results grouped under leg headings, and
 * footnote rows chosen by site type. CreateDocumentContent does all of the building, reading
 * NetworkSite, its output set and the interface options in UserSettingsManager. It is rerun when
 * the report template fragment changes or when the leg order option is raised. The handler for
 * that option stays attached only while a network is set. When no leg has a zebra crossing and no
 * footnote case applies, the section's blocks are removed from the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSitePedUnsignalisedCrossingFlowDoc.xaml
    /// </summary>
    public partial class NetworkSitePedUnsignalisedCrossingFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        public NetworkSitePedUnsignalisedCrossingFlowDoc()
        {
            InitializeComponent();
        }

        #endregion


        #region Rebuild after option & network changes

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching from the old network before attaching for the new one keeps the handler
            // from being added twice when one network replaces another.
            if (args.OldValue != null) { UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged; }

            base.NetworkPropertyChanged(args);

            // When the network is cleared, the handler stays detached, so leg order changes no
            // longer rebuild this document.
            if (args.NewValue == null) { return; }
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Any leg order change rebuilds the whole section, because rows are laid out in the
            // user's leg order.
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unlike the template override below, this override does not rebuild the content
            // itself.
            base.SiteOutputOptionPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Without a network there is nothing to build from, so the content is left unchanged.
            if (Network == null) { return; }
            CreateDocumentContent();
        }

        #endregion


        #region utility

        protected override void CreateDocumentContent()
        {
            var siteOutputset = NetworkSite.SiteOutputset;

            // Unit labels come first. A US site gets feet and feet per second, and any other unit
            // value gets metres and metres per second.
            if (NetworkSite.Site.Units == (int)enumUnits.US)
            {
                runConflictZone.Text = (string)TryFindResource("unitstring_Ft");
                runWalkingSpeed.Text = (string)TryFindResource("unitstring_Ft_S");
            }
            else
            {
                runConflictZone.Text = (string)TryFindResource("unitstring_M");
                runWalkingSpeed.Text = (string)TryFindResource("unitstring_M_S");
            }

            // Rows are rebuilt in only two cases: a midblock site with an output set, or another
            // site where some leg has a zebra crossing, the output set exists and the site has
            // running pedestrian movements. In every other case the row group is not cleared here.
            bool populateRows = false;

            if (NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Midblock)
            {
                runUnsignalisedTitle.Text = (string)TryFindResource("reportPedestrianAnalysisMidblockTitle");
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();
                populateRows = siteOutputset != null;
            }
            else if (NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing) && siteOutputset != null)
            {
                runUnsignalisedTitle.Text = (string)TryFindResource("reportPedestrianAnalysisSlipLaneTitle");
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();
                populateRows = NetworkSite.Site.HasRunningMovementPeds;
            }

            if (populateRows)
            {
                // Legs come in the order set by the three interface options: leg order, starting
                // leg and pairing of legs.
                foreach (var leg in (siteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)))
                {
                    if (leg == null) { continue; }

                    // A leg without approach lanes adds nothing at all, not even a blank row.
                    if (leg.SortedOutputApproachLanes.Count() < 1) { continue; }

                    // A leg with lanes but no zebra crossing gets an empty row in place of a
                    // heading and lane rows. The row holds no cells, so the brush has no visible
                    // text to colour.
                    if (!leg.Leg.HasExistingMovementVehODs_ForPedZebraCrossing)
                    {
                        var blankRow = new TableRow();
                        blankRow.Foreground = Brushes.DarkBlue;
                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(blankRow);
                        continue;
                    }

                    var legRow = new TableRow()
                    {
                        Background = (Brush)TryFindResource("outputReportBrushTableRowAlternBackground")
                    };

                    // The heading reads "orientation: leg name". The orientation text is looked up
                    // under the key "enumLegOrientation_" followed by the enum value's name.
                    var paragraph = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Leg.Name)))
                    {
                        Padding = new Thickness(0, 2, 0, 2)
                    };

                    var cell = new TableCell(paragraph);
                    // The column count is read from the table, so the heading spans the full width
                    // whatever columns the XAML defines.
                    var columnSpan = tableUnsignalisedPedestrianData.Columns.Count;
                    cell.ColumnSpan = columnSpan;

                    legRow.Cells.Add(cell);
                    tableRowGroupUnsignalisedPedestrianData.Rows.Add(legRow);

                    foreach (var lane in leg.SortedOutputApproachLanes)
                    {
                        // Lanes without unsignalised pedestrian output get no row, so a leg
                        // heading can stand with no lane rows under it.
                        if (lane.OutputLaneUnsignalPed == null) { continue; }

                        var row = new TableRow();

                        // Laneno is zero-based, so lane 0 is shown as lane 1 through the format
                        // resource.
                        string laneAndNum = string.Format((string)TryFindResource("reportLaneSummaryLaneAndNum"), (lane.Laneno + 1));
                        row.Cells.Add(createValueCell(laneAndNum, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Values go in a fixed column order that must match the XAML columns. F0
                        // rounds to a whole number (123.6 shows as "124"), F1 keeps one decimal
                        // and F2 keeps two (1.5 shows as "1.50").
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);
                    }
                }

                // Padding is applied once, after every heading, blank and lane row has been added.
                applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
            }

            var siteType = NetworkSite.Site.Sitetype;

            // Footnotes are chosen by site type, and only sites with a slip lane pedestrian
            // movement reach the first two cases. Each case sets its own title, overwriting the
            // one set above, and returns early, so the block removal at the end is skipped.
            if ((siteType == enumSIIntersectionTypes.Roundabout || siteType == enumSIIntersectionTypes.SignalisedCrossing || siteType == enumSIIntersectionTypes.AllwaySTOP)
                && NetworkSite.Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = (string)TryFindResource("reportPedestrianAnalysisSlipLaneTitle");
                PopulateFootnoteRoundaboutsTable();
                return;
            }

            if ((siteType == enumSIIntersectionTypes.TwoWayStop || siteType == enumSIIntersectionTypes.GiveWay)
                && NetworkSite.Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = (string)TryFindResource("reportPedestrianAnalysisSlipLaneTitle");
                PopulateFootnoteTWSCTable();
                return;
            }

            if (siteType == enumSIIntersectionTypes.Midblock)
            {
                runUnsignalisedTitle.Text = (string)TryFindResource("reportPedestrianAnalysisMidblockTitle");
                PopulateFootnoteMidblockPedsTable();
                return;
            }

            // Reached only when no footnote case applied. If no leg has a zebra crossing, the data
            // block and its footnote block are taken out of the document.
            if (!NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                // Remove the entire pedestrian content
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
            }
        }
        #endregion

        /// <summary>
        /// Builds a one-column, one-row table holding the given text, with a 5-unit bottom margin
        /// and no padding.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            var messageTable = new Table();
            messageTable.Margin = new Thickness(0,0,0,5);
            messageTable.Padding = new Thickness(0);
            TableColumn column0 = new TableColumn();
            messageTable.Columns.Add(column0);

            // Create a new TableRowGroup
            TableRowGroup rowGroup = new TableRowGroup();

            // Create a new TableRow
            TableRow row = new TableRow();

            // Create a new TableCell and set the text
            TableCell cell = new TableCell(new Paragraph(new Run(str)));

            // Add the cell to the row
            row.Cells.Add(cell);

            // Add the row to the row group
            rowGroup.Rows.Add(row);

            // Add the row group to the table
            messageTable.RowGroups.Add(rowGroup);

            return messageTable;
        }

        #region Populate Footnote tables

        /// <summary>
        /// The footnote group is cleared first, so repeated rebuilds do not stack footnotes. When
        /// any leg has a zebra crossing, the method returns and the group stays empty. Otherwise it
        /// gets the one footnote_1 row.
        /// </summary>
        public void PopulateFootnoteRoundaboutsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            if (NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing)) { return; }

            var footnoteRow = new TableRow();
            var paragraph = new Paragraph(new Run((string)TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1")))
            {
                TextAlignment = TextAlignment.Left,
                Foreground = (Brush)TryFindResource("brushTextBlockNote")
            };
            // The footnote spans the data table's column count so it lines up with the rows above.
            footnoteRow.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(footnoteRow);
        }
        /// <summary>
        /// Gives one or two footnote rows: footnote_1 only when no leg has a zebra crossing, then
        /// footnote_3 in every case.
        /// </summary>
        public void PopulateFootnoteTWSCTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            TableRow footnoteRow;
            Paragraph paragraph;

            if (!NetworkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                footnoteRow = new TableRow();
                paragraph = new Paragraph(new Run((string)TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1")))
                {
                    TextAlignment = TextAlignment.Left,
                    Foreground = (Brush)TryFindResource("brushTextBlockNote")
                };
                footnoteRow.Cells.Add(new TableCell(paragraph)
                {
                    ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
                });
                tablerowgroupFootnote.Rows.Add(footnoteRow);
            }

            footnoteRow = new TableRow();
            paragraph = new Paragraph(new Run((string)TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3")))
            {
                TextAlignment = TextAlignment.Left,
                Foreground = (Brush)TryFindResource("brushTextBlockNote")
            };
            footnoteRow.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(footnoteRow);
        }
        /// <summary>
        /// Midblock sites always get the single footnote_3 row, after the group is cleared.
        /// </summary>
        public void PopulateFootnoteMidblockPedsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            var footnoteRow = new TableRow();
            var paragraph = new Paragraph(new Run((string)TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3")))
            {
                TextAlignment = TextAlignment.Left,
                Foreground = (Brush)TryFindResource("brushTextBlockNote")
            };
            footnoteRow.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(footnoteRow);
        }
        #endregion
    }
}
