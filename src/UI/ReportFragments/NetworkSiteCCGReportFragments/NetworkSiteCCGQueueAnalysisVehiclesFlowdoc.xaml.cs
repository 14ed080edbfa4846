/*
 * Builds a vehicle queue analysis table in a flow document for a network, with one block per site.
 * Each block has a site heading row, then for each leg that has approach lanes a leg heading row,
 * one row per lane and an approach summary row, and finally an intersection summary row.
 * CreateDocumentContent does all the work. It reruns when the report template fragment changes
 * while a network is set, and when the leg-order option is raised once a network is assigned. As
 * rows are built, addFootnote gathers every needed footnote into one sorted dictionary shared by
 * all sites. A cell that a footnote replaces shows a dash with the footnote key as superscript.
 * After the table, the footnote visibility setting decides whether the queue method description
 * and the gathered footnotes are written or their rows are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGQueueAnalysisVehiclesFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGQueueAnalysisVehiclesFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public NetworkSiteCCGQueueAnalysisVehiclesFlowDoc() => InitializeComponent();


        #region GUI-specific

        /// <summary>
        /// Moves the leg-order subscription from the old network to the new one. The handler is
        /// detached whenever there was an old value and attached only when a new value exists, so
        /// swapping networks leaves exactly one subscription and clearing the network leaves none.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching before the base call means the rebuild handler is never live while the
            // base class switches networks.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// After the base class takes the new template fragment, the table is rebuilt so its
        /// footnote visibility setting is applied. Without a network there is nothing to draw, so
        /// the rebuild is skipped.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network == null) return;

            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document from scratch. It is attached to the leg-order option in
        /// NetworkPropertyChanged, so the leg sequence in the table follows that setting.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) => CreateDocumentContent();

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

        #endregion

        /// <summary>
        /// Regenerates all rows from the current network output. Every row group it fills is
        /// cleared before it is refilled, so repeated calls do not stack duplicate rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            #region Report Footnotes
            // Returns before anything is cleared, so with no output the rows from the previous
            // build stay as they were.
            if (NetworkCCG.Network.NetworkOutput == null) return;

            // The same queue percentile labels four footnote runs; for example, a Percentile_queue
            // of 95 shows "95%" in each.
            runPercentileBackofQueue.Text = NetworkCCG.Network.Percentile_queue + "%";
            runPercentileQueueStartGreen.Text = NetworkCCG.Network.Percentile_queue + "%";
            runPercentileCycleAverageQueue.Text = NetworkCCG.Network.Percentile_queue + "%";
            runPercentileQueueStorageRatio.Text = NetworkCCG.Network.Percentile_queue + "%";
            runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenVehicles") as string;
            #endregion

            #region Usual stuff

            // Starts the table empty, because every later step only appends rows.
            tablerowgroupQueueOutput.Rows.Clear();

            // One dictionary serves all sites, and addFootnote ignores keys already present, so
            // each footnote is listed once even if many lanes trigger it. Being sorted, the list
            // follows key order, with the digit keys ahead of the N keys.
            var footnotes = new SortedDictionary<string, string>();

            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Reset for each site. It is set when any leg of this site has excess queue from a
                // downstream merge, and it then makes the intersection row show dashes for its
                // green-start and equilibrium columns.
                bool anyFootnotes = false;

                #region Fields

                string naText;

                #endregion

                #region Create rows in Summary table

                #region site

                // The site heading row spans every column of the table, so it reads as a separator
                // between site blocks.
                TableRow rowSite = new TableRow();

                TableCell cellSite = createSiteNameCell(networkSite.Site);
                cellSite.ColumnSpan = tableLaneQueueVehicles.Columns.Count;
                cellSite.Padding = new Thickness(5, 3, 0, 3);

                rowSite.Cells.Add(cellSite);
                tablerowgroupQueueOutput.Rows.Add(rowSite);

                #endregion

                naText = TryFindResource("reportValueNAText") as string;
                // A scratch key that is reused for each footnoted cell. It is assigned immediately
                // before each use, so its value never carries between cells.
                string footnoteText = "";
                // Legs come in the order chosen in the interface options: leg order, starting leg,
                // and whether legs are paired. Legs with no approach lanes produce no rows at all,
                // not even a heading.
                foreach (Output_leg outputLeg in networkSite.SiteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    if (outputLeg.SortedOutputApproachLanes.Count() >= 1)
                    {
                        #region leg

                        // The leg heading uses the alternate row background and spans all columns.
                        // Its text is the localized orientation resource, a colon and the leg
                        // name; a missing resource interpolates as empty text.
                        TableRow rowLegName = new TableRow
                        {
                            Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                        };

                        Paragraph paraLeg = new Paragraph(
                            new Run(
                                $"{TryFindResource($"enumLegOrientation_{outputLeg.Orientation}")}: {outputLeg.Leg.Name}"))
                        { Margin = new Thickness(5, 0, 0, 0) };

                        TableCell cellLeg = new TableCell(paraLeg) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableLaneQueueVehicles.Columns.Count };

                        rowLegName.Cells.Add(cellLeg);

                        tablerowgroupQueueOutput.Rows.Add(rowLegName);

                        #endregion

                        #region lanes

                        // Each lane row must add exactly as many cells as the table has columns,
                        // in column order. For that reason, every branch below adds the same
                        // number of cells.
                        foreach (Output_lane outputLane in outputLeg.SortedOutputApproachLanes)
                        {
                            TableRow trLane = new TableRow();

                            #region Create lane name

                            // The label uses a 1-based lane number, so a Laneno of 0 shows as
                            // "Lane 1". Segment display ids are appended depending on the lane
                            // configuration.
                            string s3 = "Lane " + (outputLane.Laneno + 1);

                            Lane l = outputLane.Lane;

                            switch (l.Configuration)
                            {
                                // In this configuration both segment ids are shown when present.
                                // For example, Segment1 "A" and Segment2 "B" give "Lane 1 (A-B)".
                                // If only Segment1 is present the label is "Lane 1 (A-..)"; if
                                // only Segment2, it ends in "(..-B)".
                                case 4:
                                    if (!string.IsNullOrEmpty(l.Segment1.Display_id) && !string.IsNullOrEmpty(l.Segment2.Display_id))
                                    {
                                        s3 += $" ({l.Segment1.Display_id}-{l.Segment2.Display_id})";
                                    }
                                    else if (!string.IsNullOrEmpty(l.Segment1.Display_id))
                                    {
                                        // Only first major segment
                                        s3 += $" ({l.Segment1.Display_id}-..)";
                                    }
                                    else if (!string.IsNullOrEmpty(l.Segment2.Display_id))
                                    {
                                        s3 += $"(..-{l.Segment2.Display_id})";
                                    }
                                    break;

                                // This configuration labels the lane from Segment0, and only when
                                // that id is non-empty.
                                case 1:
                                    if (!string.IsNullOrEmpty(l.Segment0.Display_id))
                                    {
                                        s3 += $" ({l.Segment0.Display_id})";
                                    }
                                    break;

                                // All other configurations label the lane from Segment1, and only
                                // when that id is non-empty.
                                default:
                                    if (!string.IsNullOrEmpty(l.Segment1.Display_id))
                                    {
                                        s3 += $" ({l.Segment1.Display_id})";
                                    }
                                    break;
                            }

                            #endregion

                            #region Write rows in the Vehicles table

                            trLane.Cells.Add(createValueCell(s3, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                            // The second column holds "Y" only for this control type; otherwise an
                            // empty cell keeps the column count intact.
                            if (outputLane.Control_type == 4)
                            {
                                trLane.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                            }
                            else
                            {
                                trLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }

                            // Degree of saturation, progression factor and queue overflow are
                            // written without any footnote check, to three, three and one decimal
                            // places.
                            trLane.Cells.Add(createValueCell(outputLane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));

                            trLane.Cells.Add(createValueCell(outputLane.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));

                            trLane.Cells.Add(createValueCell(outputLane.Queue_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                            #region  Max Back Queue column values

                            string maxBackFootnote;

                            // Picks one footnote for both max back queue cells. Both flags set
                            // gives N6, only the constraint flag gives N4, only the percentile
                            // flag gives N5, and neither gives none.
                            if (outputLane.Queue_constraint_flag == 1 && outputLane.Queue_maxback_percentile_flag == 1)
                            {
                                maxBackFootnote = "N6";
                            }
                            else if (outputLane.Queue_constraint_flag == 1)
                            {
                                maxBackFootnote = "N4";
                            }
                            else if (outputLane.Queue_maxback_percentile_flag == 1)
                            {
                                maxBackFootnote = "N5";
                            }
                            else
                            {
                                maxBackFootnote = "";
                            }

                            // An empty key means the value is shown without a superscript and
                            // nothing is added to the footnote list.
                            if (maxBackFootnote != "")
                            {
                                addFootnote(footnotes, maxBackFootnote);
                            }

                            // The mean and the percentile max back queue cells carry the same
                            // superscript.
                            trLane.Cells.Add(
                                createValueCellWithSuperScript(outputLane.Queue_maxback_mean.ToString("F1"),
                                    maxBackFootnote, TextAlignment.Center, false));

                            trLane.Cells.Add(
                                createValueCellWithSuperScript(outputLane.Queue_maxback_percentile.ToString("F1"),
                                    maxBackFootnote, TextAlignment.Center, false));

                            #endregion

                            #region  Queue start @ green and Equilibrium Queue column values

                            // Queue start @ green:
                            if (outputLane.Excess_queue_from_downstream_merge_mean > 0)
                            {
                                footnoteText = "2";
                                addFootnote(footnotes, footnoteText);

                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                            }
                            else
                            {
                                trLane.Cells.Add(createValueCell((outputLane.Queue_greenstart_mean).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                                trLane.Cells.Add(createValueCell((outputLane.Queue_greenstart_percentile).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            }

                            // Equilibrium  Queue:
                            if (outputLane.Deg_satn > 1 && outputLane.Queue_cycav_mean > outputLane.Queue_maxback_mean)
                            {
                                footnoteText = "1";
                                addFootnote(footnotes, footnoteText);

                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                            }
                            else if (outputLane.Excess_queue_from_downstream_merge_mean > 0)
                            {
                                footnoteText = "2";
                                addFootnote(footnotes, footnoteText);

                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                            }
                            else
                            {
                                trLane.Cells.Add(
                                    createValueCellWithSuperScript(outputLane.Queue_cycav_mean.ToString("F1"),
                                        "", TextAlignment.Center, false));
                            }

                            // The percentile equilibrium cell repeats the same two checks using
                            // the percentile values, so the mean and percentile cells can carry
                            // different footnotes.
                            if (outputLane.Deg_satn > 1 && outputLane.Queue_cycav_percentile > outputLane.Queue_maxback_percentile)
                            {
                                footnoteText = "1";
                                addFootnote(footnotes, footnoteText);

                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                            }
                            else if (outputLane.Excess_queue_from_downstream_merge_mean > 0)
                            {
                                footnoteText = "2";
                                addFootnote(footnotes, footnoteText);

                                trLane.Cells.Add(createValueCellWithSuperScript("-", footnoteText, TextAlignment.Center, false));
                            }
                            else
                            {
                                trLane.Cells.Add(
                                    createValueCellWithSuperScript(outputLane.Queue_cycav_percentile.ToString("F1"),
                                        "", TextAlignment.Center, false));
                            }

                            #endregion

                            #region Storage Ratios

                            // Storage ratios are always shown to two decimals, with no footnote.
                            trLane.Cells.Add(createValueCell(outputLane.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                            trLane.Cells.Add(createValueCell(outputLane.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                            #endregion

                            #region Probabilities

                            // The first probability column shows blockage probability as a
                            // percentage only for configurations 1 and 4; for example, 0.125 shows
                            // as "12.5". Other configurations show the N/A text.
                            if (l.Configuration == 1 || l.Configuration == 4)
                            {
                                trLane.Cells.Add(createValueCell((outputLane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                trLane.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                            }

                            // The second probability column shows short-lane overflow probability
                            // for configuration 4, unless that lane's short-lane flow was moved.
                            // Configuration 4 with moved flow, and every configuration other than
                            // 1, falls to blockage probability. Configuration 1 shows N/A.
                            if (l.Configuration == 4 && !outputLane.Shortlane_flow_moved)
                            {
                                trLane.Cells.Add(createValueCell((outputLane.Prob_shortlane_overflow * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }
                            else if (l.Configuration != 1)
                            {
                                trLane.Cells.Add(createValueCell((outputLane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                trLane.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                            }

                            #endregion

                            // The overflow merge lane is shown 1-based, like the lane label, so 0
                            // shows as "1". Configuration 1 shows N/A instead.
                            if (l.Configuration != 1)
                            {
                                trLane.Cells.Add(createValueCell(string.Format("{0}", l.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));
                            }
                            else
                            {
                                trLane.Cells.Add(createValueCell(naText, new Thickness(0, 0, 15, 0)));
                            }

                            #endregion

                            tablerowgroupQueueOutput.Rows.Add(trLane);
                        }

                        #endregion

                        #region approach

                        // The approach summary row uses the leg's own totals. It fills the
                        // lane-only columns with empty cells so that it still has one cell per
                        // column.
                        TableRow rowLeg = new TableRow();

                        rowLeg.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                        rowLeg.Cells.Add(createApproachCell(""));
                        rowLeg.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));
                        rowLeg.Cells.Add(createApproachCell(""));
                        rowLeg.Cells.Add(createApproachCell(""));
                        rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_maxback_mean).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_maxback_percentile).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                        // The check covers all of the leg's Output_lanes. If any lane has
                        // downstream merge excess, all four green-start and equilibrium cells
                        // become dashes under footnote 2, and the site's intersection row is
                        // flagged to do the same.
                        if (outputLeg.Output_lanes.Any(lane => lane.Excess_queue_from_downstream_merge_mean > 0))
                        {
                            anyFootnotes = true;
                            footnoteText = "2";
                            addFootnote(footnotes, footnoteText);
                            rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                            rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                            rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                            rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                        }
                        else
                        {
                            // With no merge excess, the leg's green-start values are shown. The
                            // equilibrium cells apply the same footnote 1 test as the lane rows,
                            // using the leg's own degree of saturation and queues.
                            rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_greenstart_mean).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_greenstart_percentile).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                            if (outputLeg.Deg_satn > 1 && outputLeg.Queue_cycav_mean > outputLeg.Queue_maxback_mean)
                            {
                                footnoteText = "1";
                                addFootnote(footnotes, footnoteText);
                                rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                            }
                            else
                            {
                                rowLeg.Cells.Add(createApproachCellWithSuperScript((outputLeg.Queue_cycav_mean).ToString("F1"), "", TextAlignment.Center));
                            }

                            if (outputLeg.Deg_satn > 1 && outputLeg.Queue_cycav_percentile > outputLeg.Queue_maxback_percentile)
                            {
                                footnoteText = "1";
                                addFootnote(footnotes, footnoteText);
                                rowLeg.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                            }
                            else
                            {
                                rowLeg.Cells.Add(createApproachCellWithSuperScript((outputLeg.Queue_cycav_percentile).ToString("F1"), "", TextAlignment.Center));
                            }
                        }

                        // The leg's storage ratios are shown, and three trailing empty cells cover
                        // the probability and merge lane columns.
                        rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_storage_ratio_avg).ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                        rowLeg.Cells.Add(createApproachCell((outputLeg.Queue_storage_ratio_percentile).ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                        rowLeg.Cells.Add(createApproachCell(""));
                        rowLeg.Cells.Add(createApproachCell(""));
                        rowLeg.Cells.Add(createApproachCell(""));

                        tablerowgroupQueueOutput.Rows.Add(rowLeg);

                        #endregion
                    }
                }

                #region intersection

                // Only the first site vehicle summary is used for the intersection row.
                Output_site_vehicle siteVehicles = networkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();

                // The intersection row repeats the approach row layout with intersection-styled
                // cells and the alternate background, and it closes the site's block.
                TableRow rowIntersection = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                rowIntersection.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(siteVehicles.Deg_satn.ToString("F3")));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_maxback_mean).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_maxback_percentile).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // Dashes here depend on whether any leg of this site had merge excess, not on the
                // site totals themselves.
                if (anyFootnotes)
                {
                    footnoteText = "2";
                    addFootnote(footnotes, footnoteText);
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                }
                else
                {
                    rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_greenstart_mean).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_greenstart_percentile).ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                    // Without leg merge excess, the footnote 1 test is applied to the site's own
                    // degree of saturation and queues.
                    if (siteVehicles.Deg_satn > 1 && siteVehicles.Queue_cycav_mean > siteVehicles.Queue_maxback_mean)
                    {
                        footnoteText = "1";
                        addFootnote(footnotes, footnoteText);
                        rowIntersection.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                    }
                    else
                    {
                        rowIntersection.Cells.Add(createIntersectionCellWithSuperScript((siteVehicles.Queue_cycav_mean).ToString("F1"), "", TextAlignment.Center));
                    }

                    if (siteVehicles.Deg_satn > 1 && siteVehicles.Queue_cycav_percentile > siteVehicles.Queue_maxback_percentile)
                    {
                        footnoteText = "1";
                        addFootnote(footnotes, footnoteText);
                        rowIntersection.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteText, TextAlignment.Center));
                    }
                    else
                    {
                        rowIntersection.Cells.Add(createIntersectionCellWithSuperScript((siteVehicles.Queue_cycav_percentile).ToString("F1"), "", TextAlignment.Center));
                    }
                }

                rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_storage_ratio_avg).ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell((siteVehicles.Queue_storage_ratio_percentile).ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));

                tablerowgroupQueueOutput.Rows.Add(rowIntersection);

                #endregion

                #endregion
            }

            #endregion

            #region Check reportfragment settings to find the appropriate UserRepTemplateReportFragment

            // When a report template fragment is assigned, its own setting decides. Otherwise the
            // value comes from the standard report settings entry found by the report and fragment
            // ids shown. Footnotes are still gathered above even when they end up hidden.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12702).FootnotesVisible;

            // Hidden footnotes also drop the method description, and the early return means
            // generateReportDescription is never called.
            if (!footnotesVisible)
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            #endregion

            #region Report Description

            // Generate Queue analysis description
            generateReportDescription();

            // Cleared before refilling so a rebuild does not append a second copy of the
            // footnotes.
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, footnotes);

            #endregion
        }

        /// <summary>
        /// Adds a footnote key with its localized text only the first time that key is seen. Keys
        /// "1" and "2" look up queue analysis footnote resources, and any other key, such as N4, N5
        /// or N6, looks up a lane summary footnote resource. A missing resource stores null text
        /// under the key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            switch (key)
            {
                case "1":
                case "2":
                    fnDict.Add(key, TryFindResource($"reportQueueAnalysisFootnote_{key}") as string);
                    break;

                default:
                    fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the queue method description rows by clearing them and then appending the queue
        /// equation row and the short-lane storage ratio row. This keeps the description from
        /// duplicating on each rebuild.
        /// </summary>
        private void generateReportDescription()
        {
            // Description
            rowgroupQueueMethodDescrip.Rows.Clear();
            ReportCommon.AddRowQueueEquationUsed(NetworkCCG, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkCCG.Network, rowgroupQueueMethodDescrip);
        }
    }
}
