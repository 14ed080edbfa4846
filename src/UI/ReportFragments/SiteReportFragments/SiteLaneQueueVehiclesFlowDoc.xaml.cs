/*
 * Builds a queue-by-lane table in a flow document from model output. For each leg, in the user's
 * report order, it adds a shaded header row, one row per approach lane and an approach summary
 * row, then it adds one intersection-wide row at the end. While building rows it collects footnote
 * keys "1" and "2" in a sorted dictionary and replaces the affected values with "-" plus a
 * superscript. A visibility flag, taken from the report template or from the standard report
 * settings, decides whether the footnotes and method description rows are rebuilt or cleared. The
 * whole document is rebuilt when the template fragment changes or when the leg order setting event
 * fires while a site is set.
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
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteLaneQueueVehiclesFlowDoc.xaml
    /// </summary>
    public partial class SiteLaneQueueVehiclesFlowDoc
    {
        /// <summary>
        /// InitializeComponent creates the named runs and row groups from the XAML, so
        /// CreateDocumentContent cannot run before this constructor finishes.
        /// </summary>
        public SiteLaneQueueVehiclesFlowDoc()
        {
            InitializeComponent();
        }

        #region Update Methods and Event Handlers

        /// <summary>
        /// The base handler runs first, then the handler is detached from the old site and attached
        /// for the new one, so replacing one site with another leaves exactly one subscription and
        /// clearing the site leaves none.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= this.UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += this.UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Content is rebuilt only when a site is set, because CreateDocumentContent reads
        /// Site.ModelSetting and Outputset without null checks.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Raised by Options_LegOrder_Changed, subscribed in SitePropertyChanged; a full rebuild is
        /// needed because leg order decides the order of every table row.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds all content in the same way as the leg order handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Create Document Content

        /// <summary>
        /// Writes header texts, rebuilds every row of the queue table and then handles footnotes;
        /// all rows are recreated from scratch on each call, so it can be called repeatedly.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            //Declare a Dictionary for all the footnotes for this model:
            SortedDictionary<string, string> footnoteDictionary = new SortedDictionary<string, string>();
            // Set when any leg has a lane with excess queue from a downstream merge; the
            // intersection row then shows "-" in its four green-start and cycle-average cells.
            bool excessQueueFromMerge = false;

            // All four column headers show the same percentile setting, for example a setting of
            // 95 gives "95%".
            runPercentileBackofQueue.Text = Site.ModelSetting.Percentile_queue.ToString() + "%";
            runPercentileQueueStartGreen.Text = Site.ModelSetting.Percentile_queue.ToString() + "%";
            runPercentileCycleAverageQueue.Text = Site.ModelSetting.Percentile_queue.ToString() + "%";
            runPercentileQueueStorageRatio.Text = Site.ModelSetting.Percentile_queue.ToString() + "%";

            // Signalised sites get the green-start header text and other sites the gap-start text;
            // only the header wording changes, not the values shown below it.
            if (Site.IsSignals)
            {
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenVehicles") as string;
            }
            else
            {
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGapVehicles") as string;
            }

            // Shown in blockage and merge-lane columns that do not apply to a lane's
            // configuration.
            String naValue = TryFindResource("reportValueNAText") as string;
            // Shared by the lane, approach and intersection rows; every use assigns it first, so a
            // value left over from an earlier row never leaks into a later one.
            string footnoteReferenceN = "";

            //Lane Queue Vehicles Table
            tablerowgroupQueueOutput.Rows.Clear();
            // The row group is cleared just before this loop so a rebuild replaces rows instead of
            // adding to them; legs come sorted by the user's leg order, starting leg and pairing
            // options.
            foreach (Output_leg legOutput in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get neither a header row nor an approach summary
                // row.
                if (legOutput.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                TableRow rowApproach = new TableRow();
                rowApproach.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The header cell spans every table column; its text is the localized orientation,
                // looked up by "enumLegOrientation_" plus the Orientation value, followed by the
                // leg name.
                rowApproach.Cells.Add(new TableCell(
                    new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{legOutput.Orientation}")}: {legOutput.Leg.Name}"))
                    {
                        Margin = new Thickness(5, 0, 0, 0)
                    })
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tableLaneQueueVehicles.Columns.Count
                });
                tablerowgroupQueueOutput.Rows.Add(rowApproach);

                foreach (Output_lane laneOutput in legOutput.SortedOutputApproachLanes)
                {
                    TableRow row = new TableRow();
                    // Laneno is zero-based, so Laneno 0 is shown as "Lane 1".
                    string value = $"Lane {laneOutput.Laneno + 1}";
                    Lane laneWork2 = laneOutput.Lane;

                    // Configuration 4 shows a Segment1–Segment2 range with ".." for a missing end,
                    // for example Segment1 "A" and an empty Segment2 give "Lane 1 (A-..)";
                    // configuration 1 shows Segment0 and any other configuration shows Segment1,
                    // each only when not empty.
                    if (laneWork2.Configuration == 4)
                    {
                        if (!String.IsNullOrEmpty(laneWork2.Segment1.Display_id))
                        {
                            if (String.IsNullOrEmpty(laneWork2.Segment2.Display_id))
                            {
                                value += $" ({laneWork2.Segment1.Display_id}-..)";
                            }
                            else
                            {
                                value += $" ({laneWork2.Segment1.Display_id}-{laneWork2.Segment2.Display_id})";
                            }
                        }
                        else if (!String.IsNullOrEmpty(laneWork2.Segment2.Display_id))
                        {
                            value += $" (..-{laneWork2.Segment2.Display_id})";
                        }
                    }
                    else if (laneWork2.Configuration == 1)
                    {
                        if (!String.IsNullOrEmpty(laneWork2.Segment0.Display_id))
                        {
                            value += $" ({laneWork2.Segment0.Display_id})";
                        }
                    }
                    else if (!String.IsNullOrEmpty(laneWork2.Segment1.Display_id))
                    {
                        value += $" ({laneWork2.Segment1.Display_id})";
                    }

                    row.Cells.Add(createValueCell(value, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                    // Control_type 4 marks the lane with "Y"; any other type leaves the cell
                    // blank.
                    if (laneOutput.Control_type == 4)
                    {
                        row.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Degree of saturation and progression factor use three decimals and overflow
                    // queue uses one.
                    row.Cells.Add(createValueCell(laneOutput.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(laneOutput.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(laneOutput.Queue_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Both stay empty here, so the back-of-queue cells carry no superscript;
                    // footnoteReference2N is set only in the merge branches below.
                    string extra = "";
                    string footnoteReference2N = "";
                    row.Cells.Add(createValueCellWithSuperScript(laneOutput.Queue_maxback_mean.ToString("F1"), extra, TextAlignment.Center, false));
                    row.Cells.Add(createValueCellWithSuperScript(laneOutput.Queue_maxback_percentile.ToString("F1"), extra, TextAlignment.Center, false));

                    // A lane with excess queue from a downstream merge shows "-" with footnote 2
                    // in both green-start cells instead of values.
                    if (laneOutput.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        footnoteReference2N = "2";
                        addFootnote(footnoteDictionary, footnoteReference2N);
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReference2N, TextAlignment.Center, false));
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReference2N, TextAlignment.Center, false));
                    }
                    else
                    {
                        row.Cells.Add(
                            createValueCell(laneOutput.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        row.Cells.Add(
                            createValueCell(laneOutput.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // Footnote 1 takes priority over footnote 2: with Deg_satn 1.05, cycle average
                    // 12.3 and back of queue 10.1, the cell shows "-" with footnote 1 even if
                    // merge excess exists; a lane at or below saturation falls through to the
                    // merge check and then to the value.
                    if (laneOutput.Deg_satn > 1 && laneOutput.Queue_cycav_mean > laneOutput.Queue_maxback_mean)
                    {
                        footnoteReferenceN = "1";
                        addFootnote(footnoteDictionary, footnoteReferenceN);
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center, false));
                    }
                    else if (laneOutput.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        footnoteReference2N = "2";
                        addFootnote(footnoteDictionary, footnoteReference2N);
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReference2N, TextAlignment.Center, false));
                    }
                    else
                    {
                        row.Cells.Add(
                            createValueCellWithSuperScript(laneOutput.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // The percentile cell is tested on its own values, so the mean and percentile
                    // cells of one lane can carry different footnotes or one can show a value.
                    if (laneOutput.Deg_satn > 1 && laneOutput.Queue_cycav_percentile > laneOutput.Queue_maxback_percentile)
                    {
                        footnoteReferenceN = "1";
                        addFootnote(footnoteDictionary, footnoteReferenceN);
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center, false));
                    }
                    else if (laneOutput.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        footnoteReference2N = "2";
                        addFootnote(footnoteDictionary, footnoteReference2N);
                        row.Cells.Add(createValueCellWithSuperScript("-", footnoteReference2N, TextAlignment.Center, false));
                    }
                    else
                    {
                        row.Cells.Add(
                            createValueCellWithSuperScript(laneOutput.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // Storage ratios use two decimals and never take footnotes.
                    row.Cells.Add(
                        createValueCell(laneOutput.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                    row.Cells.Add(
                        createValueCell(laneOutput.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                    // Blockage probability is shown as a percentage only for configurations 1 and
                    // 4, for example 0.123 becomes "12.3"; other configurations show the N/A text.
                    if (laneWork2.Configuration == 1 || laneWork2.Configuration == 4)
                    {
                        row.Cells.Add(createValueCell((laneOutput.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(naValue, enumSITableCellSuperscript.Superscript));
                    }

                    // Configuration 4 without moved short-lane flow shows short-lane overflow
                    // probability; any other configuration except 1, including configuration 4
                    // with Shortlane_flow_moved set, shows Prob_blockage again; configuration 1
                    // shows N/A.
                    if (laneWork2.Configuration == 4 && !laneOutput.Shortlane_flow_moved)
                    {
                        row.Cells.Add(createValueCell((laneOutput.Prob_shortlane_overflow * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (laneWork2.Configuration != 1)
                    {
                        row.Cells.Add(createValueCell((laneOutput.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(naValue, enumSITableCellSuperscript.Superscript));
                    }

                    if (laneWork2.Configuration != 1)
                    {
                        // The overflow merge lane number is zero-based and displayed one higher,
                        // so 0 is shown as "1"; configuration 1 shows N/A.
                        row.Cells.Add(createValueCell($"{laneWork2.Segment1.Overflow_merge_lane_num_1 + 1}", new Thickness(0, 0, 15, 0)));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(naValue, new Thickness(0, 0, 15, 0)));
                    }

                    tablerowgroupQueueOutput.Rows.Add(row);
                }

                // The approach summary row adds 16 cells, the same count as a lane row, and each
                // cell lines up with the matching lane column; blank cells fill columns that have
                // no leg-level value.
                TableRow rowIntersection = new TableRow();
                rowIntersection.Cells.Add(
                        createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                rowIntersection.Cells.Add(createApproachCell(""));

                rowIntersection.Cells.Add(createApproachCell(legOutput.Deg_satn.ToString("F3")));
                rowIntersection.Cells.Add(createApproachCell(""));
                rowIntersection.Cells.Add(createApproachCell(""));
                rowIntersection.Cells.Add(
                    createApproachCell(legOutput.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(
                    createApproachCell(legOutput.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                //If there are any lanes which are overflowing from a downstream merge then flag this in the footnote
                if (legOutput.Output_lanes.Any(lane => lane.Excess_queue_from_downstream_merge_mean > 0))
                {
                    // Checks every lane in Output_lanes, not only the approach lanes listed above;
                    // if any has merge excess, all four green-start and cycle-average cells show
                    // "-" with footnote 2 and the intersection row is flagged.
                    excessQueueFromMerge = true;
                    footnoteReferenceN = "2";
                    addFootnote(footnoteDictionary, footnoteReferenceN);
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                    rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                }
                else
                {
                    rowIntersection.Cells.Add(
                        createApproachCell(legOutput.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    rowIntersection.Cells.Add(
                        createApproachCell(legOutput.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                    // Without merge excess, the leg row uses the same footnote 1 rule as lane
                    // rows: "-" when the leg is oversaturated and its cycle average exceeds its
                    // back of queue.
                    if (legOutput.Deg_satn > 1 && legOutput.Queue_cycav_mean > legOutput.Queue_maxback_mean)
                    {
                        footnoteReferenceN = "1";
                        addFootnote(footnoteDictionary, footnoteReferenceN);
                        rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                    }
                    else
                    {
                        rowIntersection.Cells.Add(
                            createApproachCellWithSuperScript(legOutput.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                    }

                    if (legOutput.Deg_satn > 1 && legOutput.Queue_cycav_percentile > legOutput.Queue_maxback_percentile)
                    {
                        footnoteReferenceN = "1";
                        addFootnote(footnoteDictionary, footnoteReferenceN);
                        rowIntersection.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                    }
                    else
                    {
                        rowIntersection.Cells.Add(
                            createApproachCellWithSuperScript(legOutput.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                    }
                }

                rowIntersection.Cells.Add(
                    createApproachCell(legOutput.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(
                    createApproachCell(legOutput.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createApproachCell(""));
                rowIntersection.Cells.Add(createApproachCell(""));
                rowIntersection.Cells.Add(createApproachCell(""));
                tablerowgroupQueueOutput.Rows.Add(rowIntersection);
            }

            // Site-wide figures come from the first Output_site_vehicles entry only.
            Output_site_vehicle overallStats = Outputset.Output_site_vehicles.FirstOrDefault();
            // The intersection row uses the same shaded background as leg header rows and follows
            // the same 16-cell layout as the approach row.
            TableRow rowKFSIR = new TableRow();
            rowKFSIR.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            rowKFSIR.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            rowKFSIR.Cells.Add(createIntersectionCell(overallStats.Deg_satn.ToString("F3")));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            rowKFSIR.Cells.Add(
                createIntersectionCell(overallStats.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

            rowKFSIR.Cells.Add(
                createIntersectionCell(overallStats.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

            // Driven by the flag set in the leg loop rather than by the site-wide figures, so any
            // leg with merge excess blanks these four intersection cells.
            if (excessQueueFromMerge)
            {
                footnoteReferenceN = "2";
                addFootnote(footnoteDictionary, footnoteReferenceN);
                rowKFSIR.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                rowKFSIR.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                rowKFSIR.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                rowKFSIR.Cells.Add(createApproachCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
            }
            else
            {
                rowKFSIR.Cells.Add(
                    createIntersectionCell(overallStats.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                rowKFSIR.Cells.Add(
                    createIntersectionCell(overallStats.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // Otherwise, footnote 1 is applied to the site-wide cycle-average mean and
                // percentile separately, using the same oversaturation test as lane and leg rows.
                if (overallStats.Deg_satn > 1 && overallStats.Queue_cycav_mean > overallStats.Queue_maxback_mean)
                {
                    footnoteReferenceN = "1";
                    addFootnote(footnoteDictionary, footnoteReferenceN);
                    rowKFSIR.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                }
                else
                {
                    rowKFSIR.Cells.Add(
                        createIntersectionCellWithSuperScript(overallStats.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }

                if (overallStats.Deg_satn > 1 && overallStats.Queue_cycav_percentile > overallStats.Queue_maxback_percentile)
                {
                    footnoteReferenceN = "1";
                    addFootnote(footnoteDictionary, footnoteReferenceN);
                    rowKFSIR.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteReferenceN, TextAlignment.Center));
                }
                else
                {
                    rowKFSIR.Cells.Add(
                        createIntersectionCellWithSuperScript(overallStats.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }
            }

            rowKFSIR.Cells.Add(
                createIntersectionCell(overallStats.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            rowKFSIR.Cells.Add(
                createIntersectionCell(overallStats.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            rowKFSIR.Cells.Add(createIntersectionCell(""));
            tablerowgroupQueueOutput.Rows.Add(rowKFSIR);

            // A report template fragment, when present, decides footnote visibility; otherwise the
            // value is read from the standard report settings entry with ReportID 127 and fragment
            // 12702.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                bool? templateFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = templateFootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 127)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 12702)
                    .FootnotesVisible;
            }

            // When visible, the method description and footnote rows are rebuilt; when hidden,
            // both row groups are cleared so content from an earlier build does not remain.
            if (footnotesVisible)
            {
                generateReportDescription();

                // Cleared before repopulating so repeated builds do not duplicate footnote rows.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnoteDictionary);
            }
            else
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds each key at most once, so repeated calls for the same footnote across rows produce
        /// one entry; key "1" reads text from reportQueueAnalysisFootnote_1 and any other key from
        /// reportLaneSummaryFootnote_ plus the key, and the sorted dictionary lists "1" before "2".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (key == "1")
            {
                if (!fnDict.ContainsKey(key))
                    fnDict.Add(key, TryFindResource($"reportQueueAnalysisFootnote_{key}") as string);
            }
            else if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }

        /// <summary>
        /// Clears the description rows, then passes the site to five ReportCommon helpers in a
        /// fixed order, which sets the order of any rows they add to the row group.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupQueueMethodDescrip.Rows.Clear();

            ReportCommon.AddRowRoundaboutCapacityModel(Site, rowgroupQueueMethodDescrip);

            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupQueueMethodDescrip);

            ReportCommon.AddRowQueueEquationUsed(Site, rowgroupQueueMethodDescrip);

            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupQueueMethodDescrip);

            ReportCommon.AddRowShortLaneQueueStorageRatio(Site, rowgroupQueueMethodDescrip);
        }

        #endregion
    }
}
