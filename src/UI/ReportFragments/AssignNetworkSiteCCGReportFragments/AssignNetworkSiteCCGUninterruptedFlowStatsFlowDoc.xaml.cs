/*
 * Builds a report table of per-lane statistics for every lane whose Control_type is 4 across the
 * sites of a network output, with units and footnotes to match. Each rebuild clears the table rows
 * and the footnote dictionary, then walks sites, then their legs in the user's chosen leg order,
 * then the qualifying lanes, adding a site header row, a leg header row and one data row per lane.
 * Footnote keys collected along the way are rendered at the end if the footnote-visibility setting
 * for this fragment allows it. Rebuilds run when the report-template fragment changes or when the
 * leg-order setting event fires, and that event subscription is tied to which AssignScheme is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGUninterruptedFlowStatsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGUninterruptedFlowStatsFlowDoc : Controls.BaseNetworkCCGOutputFlowDocument
    {
        string _NA = "This approach does not have any continuous lanes";

        public AssignNetworkSiteCCGUninterruptedFlowStatsFlowDoc()
        {
            // Loads the XAML that defines the named table, row groups and unit runs that
            // CreateDocumentContent fills in.
            InitializeComponent();
        }

        /// <summary>
        /// Footnote keys of the current build. The field is cleared at the start of each rebuild,
        /// and addFootnote only adds a key that is not already present.
        /// </summary>
        SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

        /// <summary>
        /// Moves the leg-order subscription with the scheme: it detaches from the old value before
        /// attaching for the new one, so replacing a scheme leaves one handler attached rather than
        /// two, and clearing it to null leaves none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// A new or changed template fragment can change footnote visibility, so the whole document
        /// is rebuilt after the base class handles the change.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Raised for leg-order changes (see AssignSchemePropertyChanged); a full rebuild is needed
        /// because rows are emitted in leg order.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds everything from scratch, so it can be called repeatedly. Footnote M1 is added
        /// when every site shares the first site's Midblock_eff_det_zone_len, otherwise M2. With no
        /// sites, All returns true without running its lambda, so M1 is chosen without touching the
        /// null FirstOrDefault result. If AssignScheme or its NetworkOutput is null, nothing is
        /// added in the loop and the "no Continuous Lanes" row is shown instead.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Set once any leg at any site has a qualifying lane; it decides between the data
            // table and the placeholder row at the end.
            bool hasAnyContinuousLanes = false;
            fnDict.Clear();
            tablerowgroupContinuousLanePerformance.Rows.Clear();

            if (AssignScheme != null && AssignScheme.NetworkOutput != null)
            {
                // The unit labels in the column headers follow the network's unit system: mph, ft
                // and per-mile densities for US, otherwise km/h, m and per-km densities.
                if (NetworkCCG.Network.Units == (int)enumUnits.US)
                {
                    runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
                    runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_Ft") as string;
                    runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
                    runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_mi") as string;
                    runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_mi") as string;
                }
                else
                {
                    runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
                    runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_M") as string;
                    runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_M") as string;
                    runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_km") as string;
                    runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_km") as string;
                }

                tablerowgroupContinuousLanePerformance.Rows.Clear();

                // add footnote callouts depending on whether the Midblock_eff_det_zone_len is the same for all Network Sites
                if (NetworkCCG.SortedNetworkSites.All(ns => ns.Site.ModelSetting.Midblock_eff_det_zone_len == NetworkCCG.SortedNetworkSites.FirstOrDefault().Site.ModelSetting.Midblock_eff_det_zone_len))
                    addFootnote(fnDict, "M1");
                else
                    addFootnote(fnDict, "M2");

                // Sites are visited in SortedNetworkSites order, which is the order their sections
                // appear in the table.
                foreach (AlroVex.SI.Data.NetworkSite ns in NetworkCCG.SortedNetworkSites)
                {
                    // Tracks whether this site's header row is already in the table, so it is
                    // added once and only for sites that have at least one qualifying lane.
                    bool hasContinuousLanes = false;

                    // The header row is built before knowing whether it is needed; it spans every
                    // column so the site name reads across the full table width.
                    var approachHeaderRow = new TableRow();
                    var approachHeaderCell = createSiteNameCell(ns.Site);
                    approachHeaderCell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
                    approachHeaderCell.Padding = new Thickness(5, 3, 0, 3);
                    approachHeaderRow.Cells.Add(approachHeaderCell);

                    // Leg order comes from three interface settings: leg order, starting leg and
                    // whether legs are paired, so the row order matches the user's preferences.
                    foreach (var outputLeg in AssignScheme.GetNetworkSiteOutputset(ns).SortedOutput_Legs_User_Settings(Classes.UserSettingsManager.Options_Interface.LegOrderInReports, Classes.UserSettingsManager.Options_Interface.StartingLegInReports, Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // A leg qualifies only if at least one of its lanes has Control_type 4;
                        // legs without such lanes get no header row.
                        if (outputLeg.SortedOutputApproachLanes.Count() >= 1 && outputLeg.SortedOutputApproachLanes.Any(l => l.Control_type == 4))
                        {
                            hasAnyContinuousLanes = true;

                            // The first qualifying leg of a site inserts the site header. The lane
                            // loop below is sure to run at least once for such a leg, so
                            // hasContinuousLanes becomes true before the next leg.
                            if (!hasContinuousLanes)
                            {
                                tablerowgroupContinuousLanePerformance.Rows.Add(approachHeaderRow);
                            }

                            var legHeaderRow = new TableRow();
                            legHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            // Header text is the localized orientation resource followed by the
                            // leg name, in the form "orientation: name".
                            legHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name))) { Margin = new Thickness(5, 0, 0, 0) })
                            { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableContinuousLanePerformance.Columns.Count });
                            tablerowgroupContinuousLanePerformance.Rows.Add(legHeaderRow);

                            // Counts the lanes emitted for this leg so the last one can be
                            // recognised and given the padded, non-superscript cells.
                            int _iContinuousLaneCounter = 0;

                            foreach (var laneOutput in outputLeg.SortedOutputApproachLanes.Where(l => l.Control_type == 4))
                            {
                                var dr = new TableRow();
                                _iContinuousLaneCounter++;
                                // Laneno is shown one-based: a Laneno of 0 becomes "Lane 1".
                                var lanenoText = string.Format("Lane {0}", laneOutput.Laneno + 1); ;

                                var lane = laneOutput.Lane;
                                // The segment suffix depends on lane configuration. For a
                                // continuous lane with segment ids "A" and "B" the text becomes
                                // "Lane 1 (A-B)", and with only "A" it becomes "Lane 1 (A-..)". A
                                // merge lane uses Segment0's id and any other configuration uses
                                // Segment1's id; an empty id adds nothing.
                                if (lane.Configuration == (int)enumSILaneConfiguration.ContinuousLane)
                                {
                                    if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                                        lanenoText += string.Format(" ({0}-{1})", lane.Segment1.Display_id, lane.Segment2.Display_id);
                                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                        lanenoText += string.Format(" ({0}-..)", lane.Segment1.Display_id);
                                    else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                        lanenoText += string.Format("(..-{0})", lane.Segment2.Display_id);
                                }
                                else if (lane.Configuration == (int)enumSILaneConfiguration.MergeLane)
                                {
                                    if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                        lanenoText += string.Format(" ({0})", lane.Segment0.Display_id);
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                        lanenoText += string.Format(" ({0})", lane.Segment1.Display_id);
                                }

                                lanenoText = lanenoText == null ? "" : lanenoText;

                                // Compares the running counter with the number of qualifying lanes
                                // in the leg. With three such lanes, only the third row (counter
                                // 3) uses the padded cell variant.
                                if (_iContinuousLaneCounter == outputLeg.SortedOutputApproachLanes.Count(l => l.Control_type == 4))
                                    dr.Cells.Add(createValueCellWithPadding(lanenoText, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                                else
                                    dr.Cells.Add(createValueCell(lanenoText, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                                if (_iContinuousLaneCounter == outputLeg.SortedOutputApproachLanes.Count(l => l.Control_type == 4))
                                {
                                    // last row does not need a superscript
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Deg_satn.ToString("F3")));
                                    // Decimal places differ by column: F3 for degree of
                                    // saturation, F2 for headway and both times, F1 for the rest.
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Uninterrupted_speed.ToString("F1")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Uninterrupted_travel_delay.ToString("F1")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Headway.ToString("F2")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Spacing.ToString("F1")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Avg_veh_length.ToString("F1")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Occupancy_time.ToString("F2")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Space_time.ToString("F2")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Space_occupancy_ratio.ToString("F1")));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Time_occupancy_ratio.ToString("F1")));

                                    // The density columns use right alignment with zero padding in
                                    // both branches, unlike the default cells before them.
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                                    dr.Cells.Add(createValueCellWithPadding(laneOutput.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                                    // The LOS label is looked up by resource key built from
                                    // LOS_density, e.g. enumLOS_Density_ followed by the value;
                                    // TryFindResource yields null if no such key exists.
                                    dr.Cells.Add(createValueCellWithPadding(TryFindResource(string.Format("enumLOS_Density_{0}", laneOutput.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                                }
                                else
                                {
                                    // Rows other than the last in a leg pass the Superscript
                                    // option for the statistic cells; the density and LOS cells
                                    // use the alignment and padding overloads instead.
                                    dr.Cells.Add(createValueCell(laneOutput.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Uninterrupted_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Uninterrupted_travel_delay.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Headway.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Avg_veh_length.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Occupancy_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Space_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Space_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    dr.Cells.Add(createValueCell(laneOutput.Time_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));

                                    dr.Cells.Add(createValueCell(laneOutput.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                                    dr.Cells.Add(createValueCell(laneOutput.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                                    dr.Cells.Add(createValueCell(TryFindResource(string.Format("enumLOS_Density_{0}", laneOutput.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                                }

                                tablerowgroupContinuousLanePerformance.Rows.Add(dr);
                                hasContinuousLanes = true;
                            }
                        }
                    }
                }
            }

            //hide footnotes
            tablerowgroupFootnote.Rows.Clear();

            // The footnote rows are already cleared at this point, and returning here keeps them
            // empty, so the placeholder row appears without the footnotes collected above.
            if (!hasAnyContinuousLanes)
            {
                // The placeholder spans all columns and is drawn in dark blue to set it apart from
                // data rows.
                var dr = new TableRow();
                var draCell = new TableCell(new Paragraph(new Run("There are no Continuous Lanes at these Sites.")));
                draCell.Padding = new Thickness(5, 3, 0, 3);
                draCell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
                dr.Foreground = Brushes.DarkBlue;
                dr.Cells.Add(draCell);
                tablerowgroupContinuousLanePerformance.Rows.Add(dr);
                return;
            }

            // Footnote visibility comes from the template fragment when one is set. Otherwise it
            // comes from the stored standard report settings, found by the report and fragment ids
            // used below.
            if (UserRepTemplateReportFragment != null)
            {
                // FootnotesVisible is read through .Value, so this branch relies on it holding a
                // value whenever a template fragment is present.
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    // Renders the footnote text for each key collected in fnDict during this
                    // rebuild.
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
                else
                {
                    //hide footnotes
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
            else if (Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12703).FootnotesVisible)
            {
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                //hide footnotes
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds the footnote text for a key only once, no matter how often it is requested. The
        /// text comes from the resource named reportQueueAnalysisFootnote_ plus the key, e.g.
        /// reportQueueAnalysisFootnote_M1, and is stored as null if the resource is missing. The
        /// SortedDictionary keeps keys in ordinal order for PopulateFootnotes.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
        }
    }
}
