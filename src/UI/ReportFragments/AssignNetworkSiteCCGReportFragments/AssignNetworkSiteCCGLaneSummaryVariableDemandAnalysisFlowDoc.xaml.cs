/*
 * Builds a flow-document table that lists, for each network site, every leg that has approach
 * lanes, with one row per lane under it. Each lane row shows initial demand, residual demand,
 * residual clearance time and oversaturation duration. CreateDocumentContent rebuilds the content
 * from scratch whenever the report template fragment changes or the leg-order option fires its
 * event; that handler is attached only while a scheme is assigned. Legs follow the user's report
 * ordering options, lane names carry segment display ids, and the last lane of each leg gets
 * padded cells. Footnote rows are rebuilt after each site according to template or standard report
 * settings.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc() : base()
        {
            InitializeComponent();
        }

        #region Overrides of main properties

        /// <summary>
        /// Detaches the handler before the base class takes the new scheme and reattaches it only
        /// when a new scheme is set. Repeated scheme changes therefore do not stack subscriptions,
        /// and clearing the scheme leaves none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
        }

        /// <summary>
        /// Base handling runs first so the new template fragment is in place before the rebuild,
        /// which reads footnote visibility from it.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }
        /// <summary>
        /// Rebuilds because legs are sorted by the leg-order setting when the table is built.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the lane table from scratch. It does nothing when there is no scheme, and
        /// clears the rows when there is no network output.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Allocated only when network output exists and then handed to PopulateFootnotes when
            // footnotes are visible.
            SortedDictionary<string, string> footnoteList;

            if (AssignScheme == null)
                return;

            if (AssignScheme.NetworkOutput == null)
            {
                tablerowgroupLaneOutput.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }
            else
                footnoteList = new SortedDictionary<string, string>();

            // Clearing here makes each call a full rebuild rather than appending to rows from an
            // earlier build.
            tablerowgroupLaneOutput.Rows.Clear();

            // Each site gets its heading row before its output set is fetched. A site with no
            // output set keeps only that heading, because the continue skips its legs and also the
            // padding and footnote steps at the end of the loop.
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                TableRow trNetworkSiteName = new TableRow();
                TableCell tdNetworkSiteName = createSiteNameCell(networkSite.Site);
                // Spanning every column lets the site name run across the whole table width.
                tdNetworkSiteName.ColumnSpan = tableLane.Columns.Count;
                tdNetworkSiteName.Padding = new Thickness(0, 3, 0, 3);
                trNetworkSiteName.Cells.Add(tdNetworkSiteName);
                tablerowgroupLaneOutput.Rows.Add(trNetworkSiteName);
                Outputset intOutput = AssignScheme.GetNetworkSiteOutputset(networkSite);

                if (intOutput == null)
                    continue;

                // Legs are ordered by three user report options: leg order, starting leg, and
                // whether legs are paired together.
                List<Output_leg> sortedOutputLegs = intOutput.SortedOutput_Legs_User_Settings(
                 UserSettingsManager.Options_Interface.LegOrderInReports,
                 UserSettingsManager.Options_Interface.StartingLegInReports,
                 UserSettingsManager.Options_Interface.PairLegsTogetherInReports).ToList();

                foreach (Output_leg outputLeg in sortedOutputLegs)
                {
                    // A leg with no approach lanes gets neither an orientation heading nor lane
                    // rows.
                    if (outputLeg.SortedOutputApproachLanes.Count()<1)
                        continue;

                    TableRow orientRow = new TableRow();
                    orientRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The heading reads as the localized orientation label, found by the resource
                    // key built from the enum value's name, then a colon and the leg name.
                    TableCell orientCell = new TableCell(
                        new Paragraph(
                            new Run(
                                string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name))));
                    orientCell.ColumnSpan = tableLane.Columns.Count;
                    orientCell.Padding = new Thickness(0, 3, 0, 3);
                    orientRow.Cells.Add(orientCell);
                    tablerowgroupLaneOutput.Rows.Add(orientRow);
                    // Counts lanes as they are written so the last lane in the leg can be
                    // recognised.
                    int ii = 0;

                    foreach (Output_lane outputLane in outputLeg.SortedOutputApproachLanes)
                    {
                        ii = ii + 1;
                        TableRow trLane = new TableRow();

                        bool t2Reduced = false;
                        string suffix = "";
                        // Lane numbers are shown one-based, so Laneno 0 is printed as lane 1
                        // through the resource format string.
                        string lanename = string.Format(this.TryFindResource("reportLaneSummaryLaneAndNum") as string, outputLane.Laneno + 1);

                        Lane lane = outputLane.Lane;

                        #region Set lane name

                        // Configuration 1 appends Segment0's id, configuration 4 appends a
                        // Segment1–Segment2 range, and any other configuration appends Segment1's
                        // id. For configuration 4, ids A and B give " (A-B)", only A gives "
                        // (A-..)", only B gives "(..-B)", and neither adds nothing.
                        switch (lane.Configuration)
                        {
                            case 1:
                                {
                                    if (!String.IsNullOrEmpty(lane.Segment0.Display_id))
                                    {
                                        lanename += " (" + lane.Segment0.Display_id + ")";
                                    }
                                    break;
                                }
                            case 4:
                                if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                                {
                                    if (!String.IsNullOrEmpty(lane.Segment2.Display_id))
                                    {
                                        lanename += "(..-" + lane.Segment2.Display_id + ")";
                                    }
                                }
                                else if (String.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    lanename += " (" + lane.Segment1.Display_id + "-..)";
                                }
                                else
                                {
                                    lanename += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                                }
                                break;
                            default:
                                if (!String.IsNullOrEmpty(lane.Segment1.Display_id))
                                {
                                    lanename += " (" + lane.Segment1.Display_id + ")";
                                }
                                break;
                        }
                        #endregion

                        // For a leg with three lanes, ii is 1 and 2 for the first two lanes, which
                        // use plain cells. On the third lane ii equals the count, so the padded
                        // variants are used to close off the leg's block.
                        if (ii != Enumerable.Count(outputLeg.SortedOutputApproachLanes))
                        {
                            #region Add lane name and demand flow cells
                            trLane.Cells.Add(createValueCellWithSuperScript(lanename, suffix, TextAlignment.Left, t2Reduced));
                            // Values are formatted to one decimal place, so 12.34 prints as 12.3.
                            trLane.Cells.Add(createValueCell(outputLane.Lane.LaneApproach.Initial_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trLane.Cells.Add(createValueCell(outputLane.Residual_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trLane.Cells.Add(createValueCell(outputLane.Residual_demand_vol_clear_time.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            #endregion

                            #region Check and add oversaturation

                            // Any duration below -0.9 prints as NA rather than a number. For
                            // example, -1.0 shows NA while 0.0 shows 0.0.
                            if (outputLane.Oversatn_duration < -0.9)
                            {
                                trLane.Cells.Add(createValueCell("NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            }
                            else
                                trLane.Cells.Add(createValueCell(outputLane.Oversatn_duration.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            #endregion
                        }
                        else
                        {
                            #region Add cells with padding

                            trLane.Cells.Add(createValueCellWithPaddingSuperScript(lanename, suffix, TextAlignment.Left, t2Reduced));
                            trLane.Cells.Add(createValueCellWithPadding(outputLane.Lane.LaneApproach.Initial_demand_vol.ToString("F1")));
                            trLane.Cells.Add(createValueCellWithPadding(outputLane.Residual_demand_vol.ToString("F1")));
                            trLane.Cells.Add(createValueCellWithPadding(outputLane.Residual_demand_vol_clear_time.ToString("F1")));

                            #region Check and add oversaturation

                            // Applies the same NA rule as the plain-cell branch, so the last lane
                            // is reported consistently with the others.
                            if (outputLane.Oversatn_duration < -0.9)
                            {
                                trLane.Cells.Add(createValueCellWithPadding("NA"));
                            }
                            else
                                trLane.Cells.Add(createValueCellWithPadding(outputLane.Oversatn_duration.ToString("F1")));
                            #endregion

                            #endregion
                        }

                        tablerowgroupLaneOutput.Rows.Add(trLane);

                    }
                }

                // Pads the rows currently in the lane group on the left and right. Because this
                // runs once per site, rows from earlier sites are processed again.
                applyRowLeftRightPadding(tablerowgroupLaneOutput);

                bool footnotesVisible;
                // A template fragment's own footnote flag takes precedence. Otherwise the flag
                // comes from the standard report settings entry with report id 108 and fragment id
                // 10803.
                if (UserRepTemplateReportFragment != null)
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                else
                    footnotesVisible = UserSettingsManager.StandardReportSettings
                        .FirstOrDefault(s => s.ReportID == 108)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10803).FootnotesVisible;

                // Clearing before repopulating keeps footnotes from repeating, since this step
                // runs once for every site that has output.
                tablerowgroupFootnote.Rows.Clear();
                if (footnotesVisible)
                    PopulateFootnotes(tablerowgroupFootnote, footnoteList);
            }
        }

        #endregion
    }
}
