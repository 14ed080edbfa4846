/*
 * Builds the unsignalised pedestrian crossing section of a network report as a WPF flow document.
 * It fills one table with a header row per approach leg and one data row per lane, for each site
 * that is a two-way stop or has legs flagged for zebra crossings. Refresh, a MovementClass change
 * and the changes-submitted handler all rebuild through CreateDocumentContentInBackground, which
 * runs the work on the UI dispatcher while a lock keeps rebuilds from overlapping.
 * CreateDocumentContent clears the data rows and walks the sorted network sites, adding note rows
 * for roundabout and one- or no-lane sites. At the end it either adds a footnote or removes the
 * table and footnote blocks from the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Threading;
using Microsoft.Win32;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc : BaseNetworkCCGFlowDocument
    {
        /// <summary>
        /// Registered with only a change callback and no explicit default, so the value starts at
        /// the int default of 0; any change to a different value rebuilds the document through
        /// Refresh.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register(nameof(MovementClass), typeof(int), typeof(AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc), new PropertyMetadata((s, e) => ((AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc)s).OnMovementClassChanged(e)));

        /// <summary>
        /// Shared by every rebuild thread; it is held for the whole synchronous dispatcher call, so
        /// a second refresh waits until the first rebuild has finished instead of interleaving row
        /// changes.
        /// </summary>
        private object createDocumentContent_Lock;

        public AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc()
        {
            // Set before InitializeComponent, so any rebuild started while the XAML loads already
            // finds a lock to take.
            createDocumentContent_Lock = new object();
            InitializeComponent();
        }

        public void Refresh()
        {
            // Returns at once; the rebuild runs later through the dispatcher, so the document is
            // not yet updated when this call returns.
            CreateDocumentContentInBackground();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        public int MovementClass
        {
            get => (int)GetValue(MovementClassProperty);
            set => SetValue(MovementClassProperty, value);
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        private void CreateDocumentContentInBackground()
        {
            // A new thread per request; it does no document work itself and only waits on the lock
            // and then blocks on Dispatcher.Invoke, so a caller on the UI thread is never held by
            // the lock.
            new Thread(() =>
            {
                lock (createDocumentContent_Lock)
                {
                    // Invoke is synchronous, so the lock stays held until CreateDocumentContent
                    // has finished on the UI thread; Render priority places the rebuild ahead of
                    // input and background work in the dispatcher queue.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                    {
                        try
                        {
                            // The wait cursor covers the whole application while rows are built,
                            // and the finally block clears it even if building throws.
                            Mouse.OverrideCursor = Cursors.Wait;
                            CreateDocumentContent();
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                        return;
                    }));
                }
                return;
            })
            { Priority = ThreadPriority.Normal }.Start();
        }

        /// <summary>
        /// Rebuilds exactly as Refresh does, through the same lock and dispatcher path.
        /// </summary>
        private void NetworkCCG_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        protected override void CreateDocumentContent()
        {
            // Without a scheme or its network output there is nothing to show, so both the table
            // block and its footnote block are taken out of the document.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
            {
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
                return;
            }

            // The midblock title is the starting point for every rebuild; a zebra-flagged site
            // later in the loop may replace it.
            runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
            // Only the data rows are cleared here; the table's columns and the footnote row group
            // are not touched.
            tableRowGroupUnsignalisedPedestrianData.Rows.Clear();

            // Holds the column count used as the span of each leg header row, so that row
            // stretches across every column.
            var cCleanVarLanes = 0;

            foreach (var networkSite in NetworkCCG.SortedNetworkSites)
            {
                // May be null for a site without output; the two-way stop and slip-lane branches
                // then skip the site, while the message branch does not read it.
                var outputSet = AssignScheme.GetNetworkSiteOutputset(networkSite);

                // Each site overwrites the unit labels in the column headers, so after the loop
                // they show the units of the last site in sorted order: feet if that site is US,
                // metres otherwise.
                if (networkSite.Site.Units == (int)enumUnits.US)
                {
                    runConflictZone.Text = TryFindResource("unitstring_Ft") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
                }
                else
                {
                    runConflictZone.Text = TryFindResource("unitstring_M") as string;
                    runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
                }

                // Two-way stop sites are tested first, so a two-way stop that also has
                // zebra-flagged legs uses this branch and keeps the midblock title.
                if (networkSite.Site.Sitetype == enumSIIntersectionTypes.TwoWayStop)
                {
                    if (outputSet == null)
                        continue;

                    // Leg order, starting leg and leg pairing come from the user's report
                    // settings, so the same site can list its legs in a different order for
                    // different users.
                    foreach (var outputLeg in outputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // Legs without approach lanes get no header row at all.
                        if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                            continue;

                        var tableRow2 = new TableRow();
                        tableRow2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The orientation text is looked up by a resource key built from the enum
                        // name; if that resource is missing, Format writes it as empty, leaving
                        // only ": " followed by the leg name.
                        var paragraph = new Paragraph(new Run(string.Format("{0}: {1}",
                             TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()),
                             outputLeg.Leg.Name)))
                        {
                            Padding = new Thickness(0, 2, 0, 2)
                        };
                        var cellSummary = new TableCell(paragraph);
                        cCleanVarLanes = tableUnsignalisedPedestrianData.Columns.Count;
                        cellSummary.ColumnSpan = cCleanVarLanes;

                        tableRow2.Cells.Add(cellSummary);
                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow2);

                        // The header row is already added even if none of the leg's lanes has
                        // pedestrian output, so a leg can appear with no lane rows under it.
                        foreach (var laneOutput in outputLeg.SortedOutputApproachLanes)
                        {
                            if (laneOutput.OutputLaneUnsignalPed == null)
                                continue;

                            var tableRow = new TableRow();
                            // Laneno is zero-based here, so lane 0 is shown as lane 1; the format
                            // string comes from resources and must exist, since a null format
                            // makes string.Format throw.
                            var text = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, laneOutput.Laneno + 1);

                            // Cells are added in a fixed order that must match the table's
                            // columns: label, Opng_pedvol (F0), Conflict_zone_length and
                            // Walking_speed (F1), Gap_acc_factor, Critical_gap and
                            // Followup_headway (F2), then Capacity (F0); e.g. 7.26 shows as 7.3
                            // under F1 and 7 under F0.
                            tableRow.Cells.Add(createValueCell(text, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow);
                        }
                    }
                    // Applied to the whole row group, so rows added for earlier sites receive the
                    // padding again each time a site finishes.
                    applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
                }
                else if (networkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
                {
                    // Checked before the title change, so a zebra-flagged site without output
                    // leaves the title as it was.
                    if (outputSet == null)
                        continue;

                    // This switches the title to the slip-lane wording. Rows added for earlier sites
                    // in this pass stay in the table.
                    runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;

                    // A site without running pedestrian movements still changes the title, but
                    // adds nothing.
                    if (!networkSite.Site.HasRunningMovementPeds)
                        continue;

                    // Builds the same header and lane rows as the two-way stop branch, so the two
                    // copies must be kept in step for the rows to match the columns.
                    foreach (var outputLeg1 in outputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        var numLanes = outputLeg1.SortedOutputApproachLanes.Count();
                        if (numLanes < 1)
                            continue;

                        var row = new TableRow();
                        row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        var paragraph = new Paragraph(new Run(string.Format("{0}: {1}",
                             TryFindResource("enumLegOrientation_" + outputLeg1.Orientation.ToString()),
                             outputLeg1.Leg.Name)))
                        { Padding = new Thickness(0, 2, 0, 2) };
                        var cell = new TableCell(paragraph);
                        cCleanVarLanes = tableUnsignalisedPedestrianData.Columns.Count;
                        cell.ColumnSpan = cCleanVarLanes;

                        row.Cells.Add(cell);
                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);

                        foreach (var laneOutput in outputLeg1.SortedOutputApproachLanes)
                        {
                            if (laneOutput.OutputLaneUnsignalPed == null)
                                continue;

                            var tableRow = new TableRow();
                            var str = TryFindResource("reportLaneSummaryLaneAndNum") as string;

                            var text = string.Format(str, laneOutput.Laneno + 1);

                            tableRow.Cells.Add(createValueCell(text, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(laneOutput.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow);
                        }
                    }
                    applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
                }
                else
                {
                    // Reached only for sites with no zebra-flagged legs, so the leg check inside
                    // the two message methods always passes from here; other site types add
                    // nothing.
                    switch (networkSite.Site.Sitetype)
                    {
                        case enumSIIntersectionTypes.RoundaboutSingle:
                        case enumSIIntersectionTypes.RoundaboutMulti:
                        case enumSIIntersectionTypes.RoundaboutSignalised:
                            PopulateMessageNoCrossingInRoundabout(networkSite);
                            break;

                        case enumSIIntersectionTypes.OneLane:
                        case enumSIIntersectionTypes.NoLane:
                            PopulateMessageNoCrossingInTWSC(networkSite);
                            break;

                        default:
                            break;
                    }
                }
            }

            // Any two-way stop site keeps both blocks and adds the midblock footnote row.
            if (NetworkCCG.SortedNetworkSites.Any(n => n.Site.Sitetype == enumSIIntersectionTypes.TwoWayStop))
            {
                PopulateFootnoteMidblockPedsTable();
                return;
            }

            // The two-way stop test cannot be true here, so this keeps the blocks only when some
            // site has zebra-flagged legs, without adding a footnote.
            if (NetworkCCG.SortedNetworkSites.Any(n => n.Site.Sitetype == enumSIIntersectionTypes.TwoWayStop ||
                                                       n.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing)))
                return;

            // With neither kind of site, both blocks are removed, which also hides any note rows
            // added for roundabout or one- or no-lane sites.
            Blocks.Remove(PedestrianMovementData);
            Blocks.Remove(PedestrianMovementDataFootnote);
        }
        
        /// <summary>
        /// Builds a detached one-column, one-row table holding the given text with a 5-unit bottom
        /// margin; the caller must add it to a block collection for it to appear.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            var table = new Table();
            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);

            var tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            var tableRowGroup = new TableRowGroup();
            var tableRow = new TableRow();
            var tableCell = new TableCell(new Paragraph(new Run(str)));

            tableRow.Cells.Add(tableCell);
            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// Adds a full-width note row in the note brush to the data table, but only when none of
        /// the site's legs is flagged for zebra crossings.
        /// </summary>
        public void PopulateMessageNoCrossingInRoundabout(NetworkSite networkSite)
        {
            if (!networkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                var tableRow2 = new TableRow();
                var paragraph = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string));
                paragraph.TextAlignment = TextAlignment.Left;
                paragraph.Foreground = TryFindResource("brushTextBlockNote") as Brush;
                tableRow2.Cells.Add(new TableCell(paragraph)
                {
                    ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
                });
                tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow2);
            }
        }

        /// <summary>
        /// Same note row as the roundabout version but with the footnote_3 text, the same resource
        /// that PopulateFootnoteMidblockPedsTable puts in the footnote group.
        /// </summary>
        public void PopulateMessageNoCrossingInTWSC(NetworkSite networkSite)
        {
            if (!networkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                var tableRow2 = new TableRow();
                var paragraph = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string));
                paragraph.TextAlignment = TextAlignment.Left;
                paragraph.Foreground = TryFindResource("brushTextBlockNote") as Brush;
                tableRow2.Cells.Add(new TableCell(paragraph)
                {
                    ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
                });
                tableRowGroupUnsignalisedPedestrianData.Rows.Add(tableRow2);
            }
        }


        /// <summary>
        /// Unlike the message methods, adds to the footnote row group with no site check, and each
        /// call appends one more row; the span still uses the data table's column count.
        /// </summary>
        public void PopulateFootnoteRoundaboutsTable()
        {
            var tableRow2 = new TableRow();
            var paragraph = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_2") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = TryFindResource("brushTextBlockNote") as Brush;
            tableRow2.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(tableRow2);
        }

        /// <summary>
        /// Appends the footnote_3 note to the footnote row group; CreateDocumentContent calls it
        /// when any site is a two-way stop.
        /// </summary>
        public void PopulateFootnoteMidblockPedsTable()
        {
            var tableRow2 = new TableRow();
            var paragraph = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = TryFindResource("brushTextBlockNote") as Brush;
            tableRow2.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(tableRow2);
        }
    }
}
