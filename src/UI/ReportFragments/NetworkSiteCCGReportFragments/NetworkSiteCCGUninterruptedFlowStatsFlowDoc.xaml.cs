/*
 * Fills a flow-document table with per-lane statistics for lanes whose control type is continuous,
 * for every site in the network. CreateDocumentContent clears the table and the footnote
 * dictionary, sets the unit labels, and then walks sites, then approach legs in the user's report
 * order, then lanes. It adds a site heading, an approach heading and one row per continuous lane.
 * Footnote keys gathered in fnDict during that walk are rendered afterwards if footnotes are
 * switched on. A rebuild is triggered when the network, the report template fragment or the
 * leg-order setting changes.
 */
#region Using Directives

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ReportFragments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

#endregion

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGUninterruptedFlowStatsFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGUninterruptedFlowStatsFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Private Variables
     
        /// <summary>
        /// Set in the constructor to the text for an approach with no continuous lanes.
        /// </summary>
        string _NA;
            
        /// <summary>
        /// Maps footnote keys to their resource text, gathered while the table is built. Being
        /// sorted, the footnotes come out in key order.
        /// </summary>
        SortedDictionary<string, string> fnDict;
            
        #endregion
            
        #region Constructor
            
        public NetworkSiteCCGUninterruptedFlowStatsFlowDoc()
        {
            _NA = "This approach does not have any continuous lanes";
            fnDict = new SortedDictionary<string, string>(); // need to reset for each new report

            InitializeComponent();
        }
    
        #endregion
    
        #region Overrides

        /// <summary>
        /// Moves the leg-order subscription along with the Network property, so the report is
        /// rebuilt when the user changes leg order.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Removing the handler from the old network before adding it for the new one keeps a
            // single subscription. Otherwise one leg-order change would rebuild the report once
            // per earlier assignment.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent reads NetworkCCG, so a template change that arrives before a
            // network is assigned is ignored.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }


        /// <summary>
        /// Handles Options_LegOrder_Changed despite its name. It rebuilds the whole table so legs
        /// appear in the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document in the same way as the leg-order handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the table from scratch on every call, so it can be called repeatedly. Rows,
        /// footnotes and the continuous-lane flag all start empty. If the network has no output,
        /// only the "no continuous lanes" message is produced.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            bool anyContinuousLanes = false;
            fnDict.Clear();
            tablerowgroupContinuousLanePerformance.Rows.Clear();

            if ((NetworkCCG.Network.NetworkOutput != null))
            {
                // Units
                switch (NetworkCCG.Network.Units)
                {
                    // Any unit setting other than USCustomary falls to this branch and gets metric
                    // labels.
                    default:
                        runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
                        runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_km") as string;
                        runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_km") as string;
                        runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_M") as string;
                        runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_M") as string;
                        break;
                    case (short)enumModelUnits.USCustomary:
                        runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
                        runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_mi") as string;
                        runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_mi") as string;
                        runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_Ft") as string;
                        runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
                        break;
                }

                tablerowgroupContinuousLanePerformance.Rows.Clear();

                // Picks footnote M1 when every site has the same midblock effective detection zone
                // length as the first site, otherwise M2. For example, lengths 3, 3, 3 give M1 and
                // 3, 4 give M2. With no sites, All returns true without running the lambda, so M1
                // is chosen.
                if (NetworkCCG.SortedNetworkSites.All(ns => ns.Site.ModelSetting.Midblock_eff_det_zone_len == NetworkCCG.SortedNetworkSites.FirstOrDefault().Site.ModelSetting.Midblock_eff_det_zone_len))
                {
                    addFootnote(fnDict, "M1");
                }
                else
                {
                    addFootnote(fnDict, "M2");
                }

                foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
                {
                    // The site heading row is built for every site but only inserted once a
                    // continuous approach is found. Sites without continuous lanes therefore leave
                    // nothing in the table.
                    bool contentAdded = false; // set once the site name row has been added to the table

                    TableRow tr = new TableRow();
                    TableCell tc = createSiteNameCell(ns.Site); 
                    // Spanning every column makes the site name read as a section heading across
                    // the table.
                    tc.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
                    tc.Padding = new Thickness(5, 3, 0, 3);
                    tr.Cells.Add(tc);

                    // Legs follow the user's report options: leg order, starting leg and whether
                    // legs are paired.
                    foreach (Output_leg leg in ns.SiteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        int count = 0;

                        // Only approaches with at least one continuous lane get a heading and lane
                        // rows.
                        if (leg.SortedOutputApproachLanes.Count() >= 1 && leg.SortedOutputApproachLanes.Any(l => l.Control_type == (short)enumLaneControlType.Continuous))
                        {
                            anyContinuousLanes = true;

                            // the site name row is shown above the first approach that has continuous lanes
                            if (contentAdded == false)
                            {
                                contentAdded = true;
                                tablerowgroupContinuousLanePerformance.Rows.Add(tr);
                            }

                            TableRow trLeg = new TableRow();
                            trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            // The heading reads "<orientation>: <leg name>". The orientation text
                            // comes from the resource keyed "enumLegOrientation_" plus the
                            // orientation value.
                            Paragraph p = new Paragraph(new Run(String.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name)));
                            p.Margin = new Thickness(5, 0, 0, 0);
                            TableCell tcLeg = new TableCell(p);
                            tcLeg.Padding = new Thickness(0, 3, 0, 3);
                            tcLeg.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
                            trLeg.Cells.Add(tcLeg);
                            tablerowgroupContinuousLanePerformance.Rows.Add(trLeg);

                            // Compared with the running count below to spot the last continuous
                            // lane of this approach. For example, if lanes 0 to 3 have continuous
                            // lanes at 1 and 3, this is 2. Lane 1 reaches count 1 and gets a
                            // normal row, while lane 3 reaches count 2 and gets the last-row
                            // cells.
                            int continuousLaneCount = leg.SortedOutputApproachLanes.Count(l => l.Control_type == (short)enumLaneControlType.Continuous);

                            foreach (Output_lane lane in leg.SortedOutputApproachLanes)
                            {
                                if (lane.Control_type == (short)enumLaneControlType.Continuous)
                                {
                                    count++;

                                    // Laneno is zero-based and shown one-based, so Laneno 0
                                    // becomes "Lane 1".
                                    string laneName = String.Format("Lane {0}", lane.Laneno + 1);
                                    Lane l = lane.Lane;
                                    // Configuration 4 names the lane by two segment IDs, shown as
                                    // "(A-B)", "(A-..)" or "(..-B)" depending on which are set.
                                    // Configuration 1 uses Segment0, and any other value uses
                                    // Segment1. Empty IDs add no suffix, so Laneno 1 with only
                                    // Segment1 "S1" in configuration 4 gives "Lane 2 (S1-..)".
                                    if (l.Configuration == 4)
                                    {
                                        if (!string.IsNullOrEmpty(l.Segment1.Display_id) && !string.IsNullOrEmpty(l.Segment2.Display_id))
                                            laneName += " (" + l.Segment1.Display_id + "-" + l.Segment2.Display_id + ")";
                                        else if (!string.IsNullOrEmpty(l.Segment1.Display_id))
                                            laneName += " (" + l.Segment1.Display_id + "-..)";
                                        else if (!string.IsNullOrEmpty(l.Segment2.Display_id))
                                            laneName += " (..-" + l.Segment2.Display_id + ")";
                                    }
                                    else if (l.Configuration == 1)
                                    {
                                        if (!string.IsNullOrEmpty(l.Segment0.Display_id))
                                            laneName += " (" + l.Segment0.Display_id + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(l.Segment1.Display_id))
                                    {
                                        laneName += " (" + l.Segment1.Display_id + ")";
                                    }

                                    TableRow tl = new TableRow();
                                    // The last continuous lane of the approach is built with the
                                    // padded cell helper, and the others with the plain helper and
                                    // the superscript option. Both branches add the same fourteen
                                    // cells in the same order, so a column added to one must be
                                    // added to the other.
                                    if (count == continuousLaneCount)
                                    {
                                        // last continuous lane of the approach
                                        tl.Cells.Add(createValueCellWithPadding(laneName, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                                        // Fixed decimals per column: F3 turns a degree of
                                        // saturation of 0.8567 into "0.857". Speed, delay,
                                        // spacing, length, ratios and densities use one decimal,
                                        // and headway and the two time values use two.
                                        tl.Cells.Add(createValueCellWithPadding(lane.Deg_satn.ToString("F3")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Uninterrupted_speed.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Uninterrupted_travel_delay.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Headway.ToString("F2")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Spacing.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Avg_veh_length.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Occupancy_time.ToString("F2")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Space_time.ToString("F2")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Space_occupancy_ratio.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Time_occupancy_ratio.ToString("F1")));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Density.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                                        tl.Cells.Add(createValueCellWithPadding(lane.Density_pcu.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                                        // The level-of-service text is looked up as
                                        // "enumLOS_Density_" plus the lane's value. A missing
                                        // resource yields null from TryFindResource and the
                                        // as-cast.
                                        tl.Cells.Add(createValueCellWithPadding(TryFindResource(string.Format("enumLOS_Density_{0}", lane.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                                    }
                                    else
                                    {
                                        tl.Cells.Add(createValueCell(laneName, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                                        tl.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Uninterrupted_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Uninterrupted_travel_delay.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Headway.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Avg_veh_length.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Occupancy_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Space_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Space_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Time_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                        tl.Cells.Add(createValueCell(lane.Density.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                                        tl.Cells.Add(createValueCell(lane.Density_pcu.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                                        tl.Cells.Add(createValueCell(TryFindResource(string.Format("enumLOS_Density_{0}", lane.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                                    }
                                    tablerowgroupContinuousLanePerformance.Rows.Add(tl); 
                                }
                            }
                        }
                    }
                }
            }

            // Cleared before the early return below, so a report with no continuous lanes never
            // keeps footnotes from an earlier build.
            tablerowgroupFootnote.Rows.Clear();

            // When no approach in any site had a continuous lane, a single dark blue message row
            // replaces the table body. Returning here skips the footnotes entirely.
            if (anyContinuousLanes == false)
            {
                TableRow tr0lSites = new TableRow();
                TableCell tcSiteName = new TableCell(new Paragraph(new Run("There are no Continuous Lanes at these Sites.")));
                tcSiteName.Padding = new Thickness(5, 3, 0, 3);
                tcSiteName.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
                tr0lSites.Foreground = Brushes.DarkBlue;
                tr0lSites.Cells.Add(tcSiteName);
                tablerowgroupContinuousLanePerformance.Rows.Add(tr0lSites);
                return;
            }

            bool footnotesVisible;
            // A report template fragment, when present, decides footnote visibility. Otherwise the
            // standard report settings are searched for the fixed report and fragment IDs.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12703).FootnotesVisible;
            }

            // make sure the list is clear first in case footnote visibility rule changes
            tablerowgroupFootnote.Rows.Clear();
            if (footnotesVisible)
            {
                // Writes the footnotes gathered in fnDict during this build into the footnote row
                // group.
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        #endregion Overrides

        #region Private Methods

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Existing keys are skipped because Add would throw on a duplicate key. The dictionary
            // is cleared at the start of each build, so this only guards repeated adds within one.
            if (fnDict.ContainsKey(key))
                return;
            // The footnote text comes from the resource "reportQueueAnalysisFootnote_" plus the
            // key, for example "reportQueueAnalysisFootnote_M1".
            fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
        }

        #endregion
    }
}
