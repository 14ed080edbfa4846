/*
 * Builds a WPF flow-document table of unsignalised pedestrian crossing results for every site in a
 * network, and rebuilds it whenever the network is replaced, its changes are submitted,
 * MovementClass changes or Refresh is called. Every rebuild request goes through
 * CreateDocumentContentInBackground, which starts a thread that takes a shared lock and then runs
 * CreateDocumentContent on the UI dispatcher. CreateDocumentContent clears the row groups and
 * then, for each site, writes either a leg heading with one row per lane that has pedestrian
 * output, or a note row explaining why no crossing is listed. It ends by adding a footnote or by
 * taking the table and footnote blocks out of the document. The unit labels and the title belong
 * to the whole table, so later sites overwrite what earlier sites set.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    using Resources;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using UserSettingsManager = Classes.UserSettingsManager;

    public partial class NetworkSiteCCGPedUnsignalisedCrossingFlowDoc : BaseNetworkCCGFlowDocument
    {
        /// <summary>
        /// Shared by every rebuild thread, so that only one of them at a time is queued on the
        /// dispatcher and waiting for its build to finish.
        /// </summary>
        object createDocumentContent_Lock;

        /// <summary>
        /// Registered with only a change callback, so the int value starts at 0. WPF runs the
        /// callback only when the stored value really changes, and the callback sends that change
        /// to OnMovementClassChanged.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register(
            nameof(MovementClass),
            typeof(int),
            typeof(NetworkSiteCCGPedUnsignalisedCrossingFlowDoc),
            new PropertyMetadata((s, e) => ((NetworkSiteCCGPedUnsignalisedCrossingFlowDoc)s).OnMovementClassChanged(e))
        );

        public NetworkSiteCCGPedUnsignalisedCrossingFlowDoc()
        {
            createDocumentContent_Lock = new object();
            this.InitializeComponent();
        }

        /// <summary>
        /// Starts a full rebuild in the same way as a network change, rather than building on the
        /// caller's thread.
        /// </summary>
        public void Refresh()
        {
            this.CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Moves the ChangesSubmitted subscription from the old network to the new one, so submits
        /// on a network that has been replaced no longer trigger rebuilds. When the new value is
        /// null, only the unsubscribe runs and the document is left as it was.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkCCGPropertyChanged(args);

            if (args.OldValue is NetworkCCG n)
            {
                n.ChangesSubmitted -= this.NetworkCCG_ChangesSubmitted;
            }

            if (this.NetworkCCG is null)
            {
                return;
            }

            this.NetworkCCG.ChangesSubmitted += this.NetworkCCG_ChangesSubmitted;

            this.CreateDocumentContentInBackground();
        }

        public int MovementClass
        {
            get => (int)this.GetValue(MovementClassProperty);

            set => this.SetValue(MovementClassProperty, value);
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// The new thread does no document work itself. It holds the lock and blocks on
        /// Dispatcher.Invoke until the build has run on the UI thread, because the table elements
        /// can only be touched there. The lock is held across the whole Invoke, so a second request
        /// waits until the first build has finished.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            new Thread(
                () =>
                {
                    lock (this.createDocumentContent_Lock)
                    {
                        // Render priority places the build ahead of normal-priority dispatcher
                        // work that is already queued.
                        Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.Render,
                            new Action(
                                () =>
                                {
                                    // The finally block puts the cursor back even when
                                    // CreateDocumentContent throws. The exception is still raised
                                    // through Invoke on the rebuild thread.
                                    try
                                    {
                                        Mouse.OverrideCursor = Cursors.Wait;
                                        this.CreateDocumentContent();
                                    }
                                    finally
                                    {
                                        Mouse.OverrideCursor = null;
                                    }
                                }
                                ));
                    }
                }
               )
            { Priority = ThreadPriority.Normal }.Start();
        }

        private void NetworkCCG_ChangesSubmitted(object sender, System.EventArgs e)
        {
            this.CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Rebuilds the table from NetworkCCG. Without network output, the data table and its
        /// footnote block are removed from the document and nothing else is done. Otherwise the
        /// title is reset to the midblock text before the sites are processed.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (this.NetworkCCG is null)
            {
                return;
            }

            if (this.NetworkCCG.Network.NetworkOutput is null)
            {
                this.Blocks.Remove(this.PedestrianMovementData);
                this.Blocks.Remove(this.PedestrianMovementDataFootnote);
                return;
            }

            this.runUnsignalisedTitle.Text =
                this.TryFindResource("reportPedestrianAnalysisMidblockTitle") as string;
            // Clears rows and footnotes from the previous build so that refreshes do not append
            // duplicates.
            this.tableRowGroupUnsignalisedPedestrianData.Rows.Clear();
            this.tablerowgroupFootnote.Rows.Clear();

            foreach (NetworkSite n in this.NetworkCCG.SortedNetworkSites)
            {
                Outputset s = n.SiteOutputset;

                // Units value 1 selects feet labels and every other value selects metres. These
                // two runs are shared headers, so the last site in the sorted order decides which
                // units are shown.
                if (n.Site.Units == 1)
                {
                    this.runConflictZone.Text = this.TryFindResource("unitstring_Ft") as string;
                    this.runWalkingSpeed.Text = this.TryFindResource("unitstring_Ft_S") as string;
                }
                else
                {
                    this.runConflictZone.Text = this.TryFindResource("unitstring_M") as string;
                    this.runWalkingSpeed.Text = this.TryFindResource("unitstring_M_S") as string;
                }

                // Circular intersections always list their lanes. The other site types are checked
                // in branch order: a site with any leg flagged for zebra-crossing movements is
                // handled first, then roundabouts, then give-way and stop signs. Any other site
                // type adds nothing.
                if (n.Site.Sitetype == enumSIIntersectionTypes.CircularIntersection)
                {
                    if (s is not null)
                    {
                        // Legs are ordered by the user's report settings for leg order, starting
                        // leg and pairing, so the rows follow the same leg order as other reports.
                        foreach (Output_leg outputleg in s.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                        {
                            // Legs without approach lanes are skipped, so no heading is written
                            // without rows under it. A leg whose lanes all lack pedestrian output
                            // still gets a heading.
                            if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                            TableRow rowHeading = new TableRow()
                            {
                                Background =
                            this.TryFindResource(
                                "outputReportBrushTableRowAlternBackground") as Brush
                            };
                            rowHeading.Cells.Add(
         new TableCell(
             new Paragraph(
                 new Run(
                     $"{this.TryFindResource($"enumLegOrientation_{outputleg.Orientation.ToString()}")}: {outputleg.Leg.Name}"))
             {
                 Padding = new Thickness(0d, 2d, 0d, 2d)
             })
         {
             // The heading cell spans every column of the table, so it reads as a group label
             // above that leg's lanes.
             ColumnSpan = this.tableUnsignalisedPedestrianData.Columns.Count
         });
                            this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(rowHeading);

                            foreach (Output_lane l in outputleg.SortedOutputApproachLanes)
                            {
                                if (l.OutputLaneUnsignalPed is not null)
                                {
                                    TableRow row = new TableRow();

                                    // Laneno is shifted by one for display. For example, Laneno 0
                                    // is formatted into the resource pattern as 1.
                                    string name = string.Format(this.TryFindResource("reportLaneSummaryLaneAndNum") as string, l.Laneno + 1);
                                    row.Cells.Add(this.createValueCell(name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                    // Volume and capacity are shown with no decimals, the zone
                                    // length and walking speed with one, and the gap acceptance
                                    // factor, critical gap and follow-up headway with two. The
                                    // factor and critical gap use the createValueCell overload
                                    // that takes no alignment.
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                    this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);
                                }
                            }
                        }

                        // Padding is applied once per site to the whole row group, after that
                        // site's rows have been added.
                        this.applyRowLeftRightPadding(this.tableRowGroupUnsignalisedPedestrianData);
                    }
                }
                else if (n.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
                {
                    if (s is not null)
                    {
                        // Switches the shared title to the slip-lane text. The title is only reset
                        // at the start of a build, so it keeps this text for all later sites in
                        // the same build.
                        this.runUnsignalisedTitle.Text = this.TryFindResource("reportPedestrianAnalysisSlipLaneTitle") as string;

                        // A flagged site adds rows only when it also has running pedestrian
                        // movements. Without them the site adds nothing at all, not even a note
                        // row.
                        if (n.Site.HasRunningMovementPeds)
                        {
                            foreach (Output_leg outputleg in s.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                            {
                                if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                                TableRow rowHeading = new TableRow() { Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
                                rowHeading.Cells.Add(
     new TableCell(
         new Paragraph(
             new Run(
                 $"{this.TryFindResource($"enumLegOrientation_{outputleg.Orientation.ToString()}")}: {outputleg.Leg.Name}"))
         {
             Padding = new Thickness(0d, 2d, 0d, 2d)
         })
     {
         ColumnSpan = this.tableUnsignalisedPedestrianData.Columns.Count
     });
                                this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(rowHeading);

                                foreach (Output_lane l in outputleg.SortedOutputApproachLanes)
                                {
                                    if (l.OutputLaneUnsignalPed is not null)
                                    {
                                        TableRow row = new TableRow();

                                        string name = string.Format(this.TryFindResource("reportLaneSummaryLaneAndNum") as string, l.Laneno + 1);
                                        row.Cells.Add(this.createValueCell(name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Opng_pedvol.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Conflict_zone_length.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Walking_speed.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Gap_acc_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Critical_gap.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Followup_headway.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(this.createValueCell(l.OutputLaneUnsignalPed.Capacity.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                        this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);
                                    }
                                }
                            }

                            this.applyRowLeftRightPadding(this.tableRowGroupUnsignalisedPedestrianData);
                        }
                    }
                }
                else if (n.Site.Sitetype == enumSIIntersectionTypes.Roundabout ||
                         n.Site.Sitetype == enumSIIntersectionTypes.MeteredRoundabout ||
                         n.Site.Sitetype == enumSIIntersectionTypes.SignalisedRoundabout)
                {
                    // Roundabout types without flagged legs get a note row inside the data table
                    // instead of lane rows.
                    this.PopulateMessageNoCrossingInRoundabout(n);
                }
                else if (n.Site.Sitetype == enumSIIntersectionTypes.GiveWaySign ||
                         n.Site.Sitetype == enumSIIntersectionTypes.StopSign)
                {
                    this.PopulateMessageNoCrossingInTWSC(n);
                }
            }

            // The midblock footnote is added when any site is a circular intersection. When no
            // site is circular or flagged, the data table and footnote blocks are removed. When
            // flagged sites exist but none is circular, both blocks stay in place and the footnote
            // group stays empty.
            if (this.NetworkCCG.SortedNetworkSites.Any(n => n.Site.Sitetype == enumSIIntersectionTypes.CircularIntersection))
            {
                this.PopulateFootnoteMidblockPedsTable();
            }
            else if (!this.NetworkCCG.SortedNetworkSites.Any(
                                n => n.Site.Sitetype == enumSIIntersectionTypes.CircularIntersection ||
                                    n.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing)
                                ))
            {
                this.Blocks.Remove(this.PedestrianMovementData);
                this.Blocks.Remove(this.PedestrianMovementDataFootnote);
            }
        }

        /// <summary>
        /// Returns a new single-column table holding the text in one cell, with a 5-unit bottom
        /// margin to separate it from what follows.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0d, 0d, 0d, 5d);
            table.Padding = new Thickness(0d);

            TableColumn firstTableColumn = new TableColumn();
            table.Columns.Add(firstTableColumn);

            TableRowGroup tableBody = new TableRowGroup();
            TableRow tableRowMessage = new TableRow();
            TableCell cellMessage = new TableCell(new Paragraph(new Run(str)));
            tableRowMessage.Cells.Add(cellMessage);
            tableBody.Rows.Add(tableRowMessage);
            table.RowGroups.Add(tableBody);

            return table;
        }

        //populate appropriate footnote for Roundabouts
        public void PopulateMessageNoCrossingInRoundabout(NetworkSite networkSite)
        {
            // Returns without adding anything when any leg of the site is flagged for
            // zebra-crossing movements.
            if (networkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                return;
            }

            TableRow row = new TableRow();
            // The note goes into the data row group, between other sites' lane rows, and not into
            // the footnote group.
            Paragraph paragraph = new Paragraph(new Run(this.TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_1") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = this.TryFindResource("brushTextBlockNote") as Brush;
            row.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });  // spans across the entire table
            this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);
        }

        //populate appropriate footnote when GiveWay signs are present
        public void PopulateMessageNoCrossingInTWSC(NetworkSite networkSite)
        {
            // Same guard as the roundabout note: a site with any flagged leg gets no note.
            if (networkSite.Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                return;
            }

            TableRow row = new TableRow();
            // Uses footnote resource 3, the same text that PopulateFootnoteMidblockPedsTable adds
            // to the footnote group.
            Paragraph paragraph = new Paragraph(new Run(this.TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = this.TryFindResource("brushTextBlockNote") as Brush;
            row.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });  // spans across the entire table
            this.tableRowGroupUnsignalisedPedestrianData.Rows.Add(row);
        }

        //populate appropriate footnote for Roundabouts
        public void PopulateFootnoteRoundaboutsTable()
        {
            // Adds a footnote row to the footnote group, using footnote resource 2. Its column
            // span is taken from the data table, so the row spans the same number of columns as
            // the data table.
            TableRow row = new TableRow();
            Paragraph paragraph = new Paragraph(new Run(this.TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_2") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = this.TryFindResource("brushTextBlockNote") as Brush;
            row.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });  // spans across the entire table
            this.tablerowgroupFootnote.Rows.Add(row);
        }

        //populate appropriate footnote for midblock crossings
        public void PopulateFootnoteMidblockPedsTable()
        {
            // Called at most once per build, after all sites have been processed. The footnote
            // group is cleared at the start of each build, so repeated rebuilds do not stack
            // copies of this row.
            TableRow row = new TableRow();
            Paragraph paragraph = new Paragraph(new Run(this.TryFindResource("reportPedestrianAnalysisUnsignalisedFootnote_3") as string));
            paragraph.TextAlignment = TextAlignment.Left;
            paragraph.Foreground = this.TryFindResource("brushTextBlockNote") as Brush;
            row.Cells.Add(new TableCell(paragraph)
            {
                ColumnSpan = tableUnsignalisedPedestrianData.Columns.Count
            });  // spans across the entire table
            this.tablerowgroupFootnote.Rows.Add(row);
        }
    }
}
