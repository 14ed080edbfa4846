/*
 * Builds a report section on pedestrians at unsignalised crossings: a table with a header row per
 * leg and a row of computed values per lane, followed by footnotes chosen by site type.
 * CreateDocumentContent reads lane results from Outputset and orders legs by the report options in
 * UserSettingsManager. It then sets the section title and footnotes, or removes the section's two
 * blocks when no leg has a zebra crossing and no site-type case matched first. SitePropertyChanged
 * moves the leg-order listener from the old site to the new one, so changing that option rebuilds
 * the content. Each footnote method clears its row group before adding rows, so it can run again
 * without duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SitePedUnsignalisedCrossingFlowDoc.xaml
    /// </summary>
    public partial class SitePedUnsignalisedCrossingFlowDoc
    {
        #region Construction and Flow LifeCycle

        public SitePedUnsignalisedCrossingFlowDoc()
        {
            // Must run before any content is built, because it creates the named runs, tables and
            // row groups from the XAML that CreateDocumentContent and the footnote methods write
            // to.
            InitializeComponent();
        }

        /// <summary>
        /// Detaching from the old value before attaching for the new one keeps the handler from
        /// being attached twice when one site replaces another. Setting Site to null only detaches.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -=
                    UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                // Listen for option changes
                UserSettingsManager.Options_LegOrder_Changed +=
                    UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// A leg-order option change rebuilds the whole document, because row order comes from
        /// those options.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Create Document Content

        /// <summary>
        /// Sets unit labels, then the data table, then title and footnotes. The title set while
        /// building the table can be set again in the footnote step, and the later value wins.
        /// </summary>
        protected override void CreateDocumentContent() 
        {
            var modelChecks = new SortedDictionary<string, string>();

            // Only the US unit system gets feet labels. Every other Units value falls back to
            // metres for both conflict zone length and walking speed.
            if (Site.Units == (int)enumUnits.US)
            {
                runConflictZone.Text = TryFindResource("unitstring_Ft") as string;
                runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else
            {
                runConflictZone.Text = TryFindResource("unitstring_M") as string;
                runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
            }

            // Midblock pedestrian site. Rows are cleared first so a rebuild starts from an empty
            // table. When Outputset is null the table stays empty.
            if (Site.Sitetype == enumSIIntersectionTypes.Pedestrian)
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();

                if (Outputset != null)
                {
                    // Legs come in the order, starting leg and pairing chosen in the report
                    // options. These are the same options whose change event is handled above.
                    foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // A leg with no approach lanes gets no rows at all, not even a header.
                        if (leg.SortedOutputApproachLanes.Count() < 1)
                            continue;

                        if (leg.Leg.HasExistingMovementVehODs_ForPedZebraCrossing)
                        {
                            var tr1 = new TableRow();
                            int c1 = tableUnsignalisedPedestrianData.Columns.Count;
                            // The header reads "{orientation text}: {leg name}" and spans every
                            // column of the data table. If the orientation resource is missing,
                            // string.Format renders it as empty, leaving only ": name".
                            var tc1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                       TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                                                                       leg.Leg.Name))) { Padding = new Thickness(0, 2, 0, 2) })
                            {
                                ColumnSpan = c1
                            };
                            tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            tr1.Cells.Add(tc1);
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr1);

                            if (leg.SortedOutputApproachLanes.Count() != 0)
                            {
                                foreach (var lane in leg.SortedOutputApproachLanes)
                                {
                                    // Lanes without unsignalised pedestrian output are skipped, so
                                    // a leg header can stand with no lane rows under it.
                                    if (lane.OutputLaneUnsignalPed != null)
                                    {
                                        // leg data
                                        var tr2 = new TableRow();
                                        // Laneno is shown plus one, so Laneno 0 prints as lane 1
                                        // through the resource's format string.
                                        var runLaneNumberAndTitle = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
                                        tr2.Cells.Add(createValueCell(runLaneNumberAndTitle, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        // Number formats: F0 rounds volume and capacity to whole
                                        // numbers (812.6 gives "813"). F1 keeps one decimal for
                                        // length and speed. F2 keeps two decimals for the gap
                                        // values (4.5 gives "4.50").
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Opng_pedvol).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Conflict_zone_length).ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Walking_speed).ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        // This cell and the next use the createValueCell overload
                                        // without a TextAlignment argument, unlike the other value
                                        // cells.
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Gap_acc_factor).ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Critical_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Followup_headway).ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Capacity).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr2);
                                    }
                                }
                            }
                            else
                            {
                                // leg contains ped crossing but no opposed lanes - draw message
                                var tr = new TableRow();
                                // The message sits in a one-cell nested table from
                                // createMessageCellTable, placed inside a full-width cell with the
                                // leg cell style and a dark blue foreground.
                                var tc = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string))
                                {
                                    ColumnSpan = c1,
                                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                                };
                                tr.Cells.Add(tc);
                                tr.Foreground = Brushes.DarkBlue;
                                tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr);
                            }
                        }
                        else
                        {
                            // leg contains no ped crossing - draw alert
                            var tr = new TableRow
                            {
                                Foreground = Brushes.DarkBlue
                            };
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr);
                        }
                    }
                    // Padding is applied once, after all rows are added, and only when Outputset
                    // existed.
                    applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
                }
            }
            else if (Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing) && Outputset != null)
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                tableRowGroupUnsignalisedPedestrianData.Rows.Clear();

                // Rows were already cleared above, so without running pedestrian movements the
                // table stays empty under the slip-lane title.
                if (Site.HasRunningMovementPeds)
                {
                    foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        if (leg.SortedOutputApproachLanes.Count() < 1)
                            continue;

                        if (leg.Leg.HasExistingMovementVehODs_ForPedZebraCrossing)
                        {
                            var tr1 = new TableRow();
                            int c1 = tableUnsignalisedPedestrianData.Columns.Count;
                            var tc1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                       TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                                                                       leg.Leg.Name))) { Padding = new Thickness(0, 2, 0, 2) })
                            {
                                ColumnSpan = c1
                            };
                            tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            tr1.Cells.Add(tc1);
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr1);

                            // Same row layout as the midblock case. Every lane with unsignalised
                            // pedestrian output gets a row, with no separate lane-count branch.
                            foreach (var lane in leg.SortedOutputApproachLanes)
                            {
                                if (lane.OutputLaneUnsignalPed != null)
                                {
                                    // leg data
                                    var tr2 = new TableRow();
                                    var runLaneNumberAndTitle = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
                                    tr2.Cells.Add(createValueCell(runLaneNumberAndTitle, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Opng_pedvol).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Conflict_zone_length).ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Walking_speed).ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Gap_acc_factor).ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Critical_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Followup_headway).ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell((lane.OutputLaneUnsignalPed.Capacity).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr2);
                                }
                            }
                        }
                        else
                        {
                            // leg contains no ped crossing - draw alert
                            var tr = new TableRow
                            {
                                Foreground = Brushes.DarkBlue
                            };
                            // As in the midblock case, a leg without a zebra crossing adds a dark
                            // blue row with no cells.
                            tableRowGroupUnsignalisedPedestrianData.Rows.Add(tr);
                        }
                    }
                    applyRowLeftRightPadding(tableRowGroupUnsignalisedPedestrianData);
                }
            }

            // Footnote step, checked in order. Each return keeps the section in the document for
            // that site type, even when no leg has a zebra crossing. A roundabout with a slip
            // pedestrian movement therefore never reaches the later cases.
            if ((Site.Sitetype == enumSIIntersectionTypes.Roundabout ||
                 Site.Sitetype == enumSIIntersectionTypes.SignalRoundabout ||
                 Site.Sitetype == enumSIIntersectionTypes.MeteredRoundabout) &&
                Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                PopulateFootnoteRoundaboutsTable();
                return;
            }

            // Two-way give-way and two-way sign sites with a slip pedestrian movement get the
            // slip-lane title and the TWSC footnotes.
            if ((Site.Sitetype == enumSIIntersectionTypes.TwoWayGive ||
                 Site.Sitetype == enumSIIntersectionTypes.TwoWaySign) &&
                Site.Legs.Any(l => l.HasPedMov_Slip))
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;
                PopulateFootnoteTWSCTable();
                return;
            }

            // Midblock pedestrian sites always keep the section and get only the midblock
            // footnote.
            if (Site.Sitetype == enumSIIntersectionTypes.Pedestrian)
            {
                runUnsignalisedTitle.Text = TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
                PopulateFootnoteMidblockPedsTable();
                return;
            }

            // Reached only by site types not handled above. When no leg has a zebra crossing, both
            // the data block and its footnote block are taken out of the document.
            if (!Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                // Clear page
                Blocks.Remove(PedestrianMovementData);
                Blocks.Remove(PedestrianMovementDataFootnote);
            }
        }
        #endregion

        /// <summary>
        /// Wraps a message in a single-column, single-cell table with no padding and a 5-unit
        /// bottom margin, so it can be nested inside a spanning cell of the data table.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            var table = new Table()
            {
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0)
            };
            var col = new TableColumn();
            table.Columns.Add(col);

            var trg = new TableRowGroup();
            var tr = new TableRow();
            var tc = new TableCell(new Paragraph(new Run(str)));

            tr.Cells.Add(tc);
            trg.Rows.Add(tr);
            table.RowGroups.Add(trg);

            return table;
        }

        /// <summary>
        /// Adds footnote 1 only when no leg has a zebra crossing. When some leg has one, the
        /// footnote group is left empty after the clear.
        /// </summary>
        public void PopulateFootnoteRoundaboutsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            if (!Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                var tr2 = new TableRow();
                var tc2 = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string))
                           { TextAlignment = TextAlignment.Left, Foreground = TryFindResource("brushTextBlockNote") as Brush };
                // The footnote cell spans as many columns as the data table has, so the note runs
                // across the full table width.
                tr2.Cells.Add(new TableCell(tc2) {ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count});
                tablerowgroupFootnote.Rows.Add(tr2);
            }
        }

        /// <summary>
        /// Clears the footnotes, then adds footnote 1 only when no leg has a zebra crossing.
        /// Footnote 3 is always added last, so footnote 1, when present, comes first.
        /// </summary>
        public void PopulateFootnoteTWSCTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            if (!Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                var tr2 = new TableRow();
                var tc2 = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string))
                {
                    TextAlignment = TextAlignment.Left,
                    Foreground = TryFindResource("brushTextBlockNote") as Brush
                };
                tr2.Cells.Add(new TableCell(tc2)
                {
                    ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
                });
                tablerowgroupFootnote.Rows.Add(tr2);
            }

            // Footnote 3 is added whatever the legs hold.
            var tr1 = new TableRow();
            var tc1 = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string))
                      { TextAlignment = TextAlignment.Left, Foreground = TryFindResource("brushTextBlockNote") as Brush };
            tr1.Cells.Add(new TableCell(tc1) {ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count});
            tablerowgroupFootnote.Rows.Add(tr1);
        }
        
        /// <summary>
        /// Clears the footnotes and adds only footnote 3, with no check on the legs, spanning the
        /// data table's full column count.
        /// </summary>
        public void PopulateFootnoteMidblockPedsTable()
        {
            tablerowgroupFootnote.Rows.Clear();

            var tr1 = new TableRow();
            var tc1 = new Paragraph(new Run(TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string))
            {
                TextAlignment = TextAlignment.Left,
                Foreground = TryFindResource("brushTextBlockNote") as Brush
            };
            tr1.Cells.Add(new TableCell(tc1)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });
            tablerowgroupFootnote.Rows.Add(tr1);
        }
    }
}
