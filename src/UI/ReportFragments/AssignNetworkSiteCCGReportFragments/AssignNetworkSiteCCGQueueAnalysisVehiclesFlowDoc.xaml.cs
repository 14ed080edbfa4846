/*
 * Builds a queue-analysis report table, in vehicles, inside a flow document, listing every network
 * site of the current scheme. For each site it adds a full-width site name row. For each leg that
 * has approach lanes, ordered by the interface settings, it adds a leg header row, one row per
 * lane and an approach summary row. After the legs it adds an intersection summary row. Footnote
 * keys raised while the rows are built go into one sorted dictionary for the whole document. At
 * the end, either the template fragment or the standard report settings decide whether the method
 * description and footnotes are written or cleared. The content is rebuilt when the template
 * fragment changes or when the leg order option changes.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGQueueAnalysisVehiclesFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGQueueAnalysisVehiclesFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because it creates the named runs, table and row
        /// groups from XAML. CreateDocumentContent writes into all of them.
        /// </summary>
        public AssignNetworkSiteCCGQueueAnalysisVehiclesFlowDoc()
        {
            InitializeComponent();
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// The old subscription is removed before the base class handles the new scheme, and a new
        /// one is added only when a scheme is set. This keeps one handler per document. Without the
        /// removal, each scheme change would add another handler and rebuild the table once more
        /// per leg order change.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// The rebuild runs after the base call so it reads the new template fragment, whose
        /// FootnotesVisible decides whether footnotes are shown.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();

        }

        /// <summary>
        /// The leg loop orders legs by the interface settings, so a change to the leg order option
        /// needs a full rebuild to reorder the rows.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Document dynamic content

        /// <summary>
        /// Every call rebuilds the whole table from the current scheme output. With no scheme or no
        /// network output it returns at once and leaves the previous content as it was.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
                return;

            // The same network percentile is shown in four column headers. For example,
            // Percentile_queue 95 gives "95%" in each.
            runPercentileBackofQueue.Text = NetworkCCG.Network.Percentile_queue.ToString() + "%";
            runPercentileQueueStartGreen.Text = NetworkCCG.Network.Percentile_queue.ToString() + "%";
            runPercentileCycleAverageQueue.Text = NetworkCCG.Network.Percentile_queue.ToString() + "%";
            runPercentileQueueStorageRatio.Text = NetworkCCG.Network.Percentile_queue.ToString() + "%";
            runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenVehicles") as string;

            // The rows are cleared first so that repeated rebuilds replace the table rather than
            // append to it.
            tablerowgroupQueueOutput.Rows.Clear();

            // This dictionary is shared by all sites, so each footnote key is listed once for the
            // whole document. Entries come out ordered by key, for example "1" before "N4", "N5"
            // and "N6".
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            foreach (NetworkSite site in NetworkCCG.SortedNetworkSites)
            {
                TableRow tr = new TableRow();
                TableCell tc = createSiteNameCell(site.Site);
                // Spanning every column makes the site name a full-width separator row.
                tc.ColumnSpan = tableLaneQueueVehicles.Columns.Count;
                tc.Padding = new Thickness(5, 3, 0, 3);
                tr.Cells.Add(tc);
                tablerowgroupQueueOutput.Rows.Add(tr);

                // strNA fills the cells that don't apply to a lane's configuration.
                string strNA = TryFindResource("reportValueNAText") as string;
                string superscript = "";

                // All lane, approach and intersection values for this site come from its output
                // set.
                Outputset oset = AssignScheme.GetNetworkSiteOutputset(site);

                //Approaches
                foreach (Output_leg ol in oset.SortedOutput_Legs_User_Settings
                       (UserSettingsManager.Options_Interface.LegOrderInReports,
                        UserSettingsManager.Options_Interface.StartingLegInReports,
                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets no header row and no approach summary row.
                    if (ol.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    TableRow rowLeg = new TableRow();
                    rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The header reads "orientation: leg name". The orientation text comes from a
                    // resource named "enumLegOrientation_" plus the enum value's name. If the
                    // resource is missing, string.Format prints the null argument as empty,
                    // leaving ": name".
                    Paragraph paraLeg = new Paragraph(new Run(string.Format("{0}: {1}",
                                                      TryFindResource("enumLegOrientation_" + ol.Orientation.ToString()),
                                                      ol.Leg.Name)));
                    paraLeg.Margin = new Thickness(5, 0, 0, 0);
                    TableCell cellLeg = new TableCell(paraLeg);
                    cellLeg.Padding = new Thickness(0, 3, 0, 3);
                    cellLeg.ColumnSpan = tableLaneQueueVehicles.Columns.Count;
                    rowLeg.Cells.Add(cellLeg);
                    tablerowgroupQueueOutput.Rows.Add(rowLeg);

                    //Lanes
                    foreach (Output_lane ul in ol.SortedOutputApproachLanes)
                    {
                        TableRow row = new TableRow();
                        // Laneno is zero-based for display, so Laneno 0 is shown as "Lane 1".
                        string laneText = "Lane " + (ul.Laneno + 1);
                        Lane lane = ul.Lane;

                        // The segment ids appended to the lane label depend on Configuration. With
                        // 4, Segment1 and Segment2 are shown as a range: ids "A" and "B" give
                        // "Lane 1 (A-B)". If only one id is set, ".." stands for the other. With
                        // 1, only Segment0 is used. Any other value uses only Segment1. Empty ids
                        // add nothing.
                        if (lane.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                laneText += string.Concat(" (", lane.Segment1.Display_id, "-", lane.Segment2.Display_id, ")");
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            {
                                laneText += string.Concat(" (", lane.Segment1.Display_id, "-..)");
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                laneText += string.Concat("(..-", lane.Segment2.Display_id, ")");
                            }
                        }
                        else if (lane.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            {
                                laneText += string.Concat(" (", lane.Segment0.Display_id, ")");
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            laneText += string.Concat(" (", lane.Segment1.Display_id, ")");
                        }

                        row.Cells.Add(createValueCell(laneText, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                        // Control_type 4 marks the second column with "Y". Any other type gets an
                        // empty cell, so the column still exists.
                        if (ul.Control_type == 4)
                        {
                            row.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        }
                        // F3 rounds to three decimals, for example 0.8567 gives "0.857".
                        row.Cells.Add(createValueCell(ul.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(ul.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(ul.Queue_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // The note key depends on two flags. Both flags at 1 gives N6, only
                        // Queue_constraint_flag gives N4, only Queue_maxback_percentile_flag gives
                        // N5, and neither leaves the key empty. The same key is put on both
                        // back-of-queue cells, and a footnote is registered only when a key is
                        // used.
                        string strSuperscript = "";

                        if (ul.Queue_constraint_flag == 1 && ul.Queue_maxback_percentile_flag == 1)
                        {
                            strSuperscript = "N6";
                            addFootnote(footnotes, strSuperscript);
                        }
                        else if (ul.Queue_constraint_flag == 1)
                        {
                            strSuperscript = "N4";
                            addFootnote(footnotes, strSuperscript);
                        }
                        else if (ul.Queue_maxback_percentile_flag == 1)
                        {
                            strSuperscript = "N5";
                            addFootnote(footnotes, strSuperscript);
                        }

                        row.Cells.Add(createValueCellWithSuperScript(ul.Queue_maxback_mean.ToString("F1"),
                                                                     strSuperscript, TextAlignment.Center, false));
                        row.Cells.Add(createValueCellWithSuperScript(ul.Queue_maxback_percentile.ToString("F1"),
                                                                     strSuperscript, TextAlignment.Center, false));

                        row.Cells.Add(createValueCell(ul.Queue_greenstart_mean.ToString("F1"),
                                                      TextAlignment.Center, false, new Thickness(0)));
                        row.Cells.Add(createValueCell(ul.Queue_greenstart_percentile.ToString("F1"),
                                                      TextAlignment.Center, false, new Thickness(0)));

                        // An oversaturated lane (Deg_satn above 1) whose cycle-average mean queue
                        // exceeds its back-of-queue mean shows "-" with footnote 1 instead of the
                        // value. For example, Deg_satn 1.05, cycle average 12.4 and back of queue
                        // 10.2 gives "-". A Deg_satn of exactly 1 still shows the number.
                        if (ul.Deg_satn > 1 && ul.Queue_cycav_mean > ul.Queue_maxback_mean)
                        {// When lane oversaturated
                            superscript = "1";
                            addFootnote(footnotes, superscript);
                            row.Cells.Add(createValueCellWithSuperScript("-", superscript, TextAlignment.Center, false));
                        }
                        else
                        {
                            row.Cells.Add(createValueCellWithSuperScript(ul.Queue_cycav_mean.ToString("F1"),
                                                                         "", TextAlignment.Center, false));
                        }
                        // This is the same rule as the mean column, but it compares the percentile
                        // values with each other.
                        if (ul.Deg_satn > 1 && ul.Queue_cycav_percentile > ul.Queue_maxback_percentile)
                        {// When lane oversaturated
                            superscript = "1";
                            addFootnote(footnotes, superscript);
                            row.Cells.Add(createValueCellWithSuperScript("-", superscript, TextAlignment.Center, false));
                        }
                        else
                        {
                            row.Cells.Add(createValueCellWithSuperScript(ul.Queue_cycav_percentile.ToString("F1"),
                                                                        "", TextAlignment.Center, false));
                        }

                        row.Cells.Add(createValueCell(ul.Queue_storage_ratio_avg.ToString("F2"),
                                                      TextAlignment.Center, false, new Thickness(0)));
                        row.Cells.Add(createValueCell(ul.Queue_storage_ratio_percentile.ToString("F2"),
                                                      TextAlignment.Center, false, new Thickness(0)));

                        // Only configurations 1 and 4 show Prob_blockage, scaled to a percentage:
                        // 0.123 gives "12.3". All other lanes show N/A here.
                        if (lane.Configuration == 1 || lane.Configuration == 4)
                        {
                            row.Cells.Add(createValueCell((ul.Prob_blockage * 100.0f).ToString("F1"),
                                                          enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        }

                        // For configuration 4, Shortlane_flow_moved chooses the column's value.
                        // Without moved flow it shows the short-lane overflow probability; with
                        // moved flow it falls to the last branch. Configuration 1 shows N/A. Every
                        // other case shows Prob_blockage as a percentage.
                        if (ul.Lane.Configuration == 4 && !ul.Shortlane_flow_moved)
                        {
                            row.Cells.Add(createValueCell((ul.Prob_shortlane_overflow * 100.0f).ToString("F1"),
                                                          enumSITableCellSuperscript.Superscript));
                        }
                        else if (ul.Lane.Configuration == 1)
                        {
                            row.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell((ul.Prob_blockage * 100.0f).ToString("F1"),
                                                          enumSITableCellSuperscript.Superscript));
                        }

                        // The merge lane number is stored zero-based and shown one-based: 2 gives
                        // "3". Configuration 1 lanes show N/A. This last column also has extra
                        // right padding.
                        if (ul.Lane.Configuration != 1)
                        {
                            row.Cells.Add(createValueCell(string.Format("{0}", ul.Lane.Segment1.Overflow_merge_lane_num_1 + 1),
                                                          new Thickness(0, 0, 15, 0)));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(strNA, new Thickness(0, 0, 15, 0)));
                        }

                        tablerowgroupQueueOutput.Rows.Add(row);
                    }

                    // The approach summary follows the leg's lanes and takes leg-level totals. It
                    // leaves columns 2, 4, 5 and 14 to 16 blank so that its 16 cells line up with
                    // the lane rows.
                    TableRow rowApp = new TableRow();
                    rowApp.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string,
                                                    TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                    rowApp.Cells.Add(createApproachCell(""));
                    rowApp.Cells.Add(createApproachCell(ol.Deg_satn.ToString("F3")));
                    rowApp.Cells.Add(createApproachCell(""));
                    rowApp.Cells.Add(createApproachCell(""));
                    rowApp.Cells.Add(createApproachCell(ol.Queue_maxback_mean.ToString("F1"),
                                                        TextAlignment.Center, false, new Thickness(0)));
                    rowApp.Cells.Add(createApproachCell(ol.Queue_maxback_percentile.ToString("F1"),
                                                        TextAlignment.Center, false, new Thickness(0)));
                    rowApp.Cells.Add(createApproachCell(ol.Queue_greenstart_mean.ToString("F1"),
                                                        TextAlignment.Center, false, new Thickness(0)));
                    rowApp.Cells.Add(createApproachCell(ol.Queue_greenstart_percentile.ToString("F1"),
                                                        TextAlignment.Center, false, new Thickness(0)));

                    // The approach row uses the same oversaturation rule as the lane rows.
                    // Footnote 1 is registered once however many rows use it.
                    if (ol.Deg_satn > 1 && ol.Queue_cycav_mean > ol.Queue_maxback_mean)
                    {
                        superscript = "1";
                        addFootnote(footnotes, superscript);
                        rowApp.Cells.Add(createApproachCellWithSuperScript("-", superscript, TextAlignment.Center));
                    }
                    else
                    {
                        rowApp.Cells.Add(createApproachCellWithSuperScript(ol.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                    }

                    if (ol.Deg_satn > 1 && ol.Queue_cycav_percentile > ol.Queue_maxback_percentile)
                    {
                        superscript = "1";
                        addFootnote(footnotes, superscript);
                        rowApp.Cells.Add(createApproachCellWithSuperScript("-", superscript, TextAlignment.Center));
                    }
                    else
                    {
                        rowApp.Cells.Add(createApproachCellWithSuperScript(ol.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                    }
                    rowApp.Cells.Add(createApproachCell(ol.Queue_storage_ratio_avg.ToString("F2"), 
                                                        TextAlignment.Center, false, new Thickness(0)));
                    rowApp.Cells.Add(createApproachCell(ol.Queue_storage_ratio_percentile.ToString("F2"), 
                                                        TextAlignment.Center, false, new Thickness(0)));
                    rowApp.Cells.Add(createApproachCell(""));
                    rowApp.Cells.Add(createApproachCell(""));
                    rowApp.Cells.Add(createApproachCell(""));
                    tablerowgroupQueueOutput.Rows.Add(rowApp);
                }//End of app

                //Intersection
                Output_site_vehicle osp = oset.Output_site_vehicles.FirstOrDefault();
                // The intersection row follows the same 16-column layout and blank positions as
                // the approach row.
                TableRow rowIntersection = new TableRow();
                rowIntersection.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                rowIntersection.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string,
                                                                TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Deg_satn.ToString("F3")));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_maxback_mean.ToString("F1"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_maxback_percentile.ToString("F1"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_greenstart_mean.ToString("F1"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_greenstart_percentile.ToString("F1"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                // The oversaturation rule applies at intersection level too, replacing the
                // cycle-average mean with "-" and footnote 1.
                if (osp.Deg_satn > 1 && osp.Queue_cycav_mean > osp.Queue_maxback_mean)
                {
                    superscript = "1";
                    addFootnote(footnotes, superscript);
                    rowIntersection.Cells.Add(createIntersectionCellWithSuperScript("-", superscript, TextAlignment.Center));
                }
                else
                {
                    rowIntersection.Cells.Add(createIntersectionCellWithSuperScript(osp.Queue_cycav_mean.ToString("F1"),
                                                                     "", TextAlignment.Center));
                }
                if (osp.Deg_satn > 1 && osp.Queue_cycav_percentile > osp.Queue_maxback_percentile)
                {
                    superscript = "1";
                    addFootnote(footnotes, superscript);
                    rowIntersection.Cells.Add(createIntersectionCellWithSuperScript("-", superscript, TextAlignment.Center));
                }
                else
                {
                    rowIntersection.Cells.Add(createIntersectionCellWithSuperScript(osp.Queue_cycav_percentile.ToString("F1"),
                                                                 "", TextAlignment.Center));
                }

                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_storage_ratio_avg.ToString("F2"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell(osp.Queue_storage_ratio_percentile.ToString("F2"),
                                                                 TextAlignment.Center, false, new Thickness(0)));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));
                rowIntersection.Cells.Add(createIntersectionCell(""));

                tablerowgroupQueueOutput.Rows.Add(rowIntersection);
            }

            //Report footnote
            if (UserRepTemplateReportFragment != null)
            {
                var showFootnote = UserRepTemplateReportFragment.FootnotesVisible;
                // When footnotes are shown, the description and footnote rows are rebuilt. When
                // hidden, both row groups are cleared so that no rows from an earlier rebuild
                // remain.
                if (showFootnote.Value)
                {
                    generateReportDescription();

                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote, footnotes);
                }
                else
                {
                    rowgroupQueueMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
            else if (UserSettingsManager
                    .StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 12702).FootnotesVisible)
            {

                generateReportDescription();

                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Keys already present are ignored, so a note used by many lanes or sites appears once.
        /// Key "1" reads its text from a "reportQueueAnalysisFootnote_" resource; the N keys read
        /// theirs from "reportLaneSummaryFootnote_", so "N4" reads "reportLaneSummaryFootnote_N4".
        /// A missing resource is stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                if (key == "1")
                {
                    fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
                }
                else
                {
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }
            }            
        }

        /// <summary>
        /// The rows are cleared before adding so repeated calls don't duplicate the description.
        /// The queue equation row is added before the short-lane storage ratio row.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupQueueMethodDescrip.Rows.Clear();
            ReportCommon.AddRowQueueEquationUsed(NetworkCCG, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkCCG.Network, rowgroupQueueMethodDescrip);
        }

        #endregion
    }
}
