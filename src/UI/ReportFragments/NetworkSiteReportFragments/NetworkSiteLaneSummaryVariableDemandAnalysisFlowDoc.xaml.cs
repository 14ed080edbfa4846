/*
 * Builds a WPF flow-document table of per-lane variable demand results for a network site: one
 * heading row per leg, then one row per approach lane. CreateDocumentContent reads the site's
 * output set and orders legs from the user's report options. It fills tablerowgroupLaneOutput,
 * then shows or clears footnotes based on the template fragment or, when none is attached, the
 * standard report settings. The table is rebuilt when the network, the template fragment or the
 * leg-order option changes, and the leg-order subscription follows the Network property value.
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

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        public NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// The handler is detached for an old network and attached for a new one, so swapping one
        /// network for another leaves a single subscription rather than two.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// A rebuild is attempted only once a network is set, since building reads the site's
        /// output set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds the whole table so legs appear in the newly chosen report order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the static header row and paragraph with the base class's brush and style
        /// for the current output option; lane rows are not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trLane.Background = GetSiteOutputOptionBrush();
            paraLane.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            // Nothing is built until the site has an output set; rows from the previous build
            // are cleared in that case.
            Outputset output = NetworkSite.SiteOutputset;

            if (output == null)
            {
                tablerowgroupLaneOutput.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            // Keyed footnote text, handed to PopulateFootnotes after the lane rows are built.
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();
            // Cleared first so that repeated builds replace rows instead of appending duplicates.
            tablerowgroupLaneOutput.Rows.Clear();

            // Leg order comes from three interface options: the order, the starting leg and
            // whether legs are paired.
            foreach (var leg in output.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                       UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                       UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get no heading row at all.
                if (leg.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                // Add a TableRow for leg headings
                TableRow trLeg = new TableRow();
                // TryFindResource returns null for a missing key, and the cast keeps it null,
                // leaving the row unshaded.
                trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // Heading reads "orientation: leg name", with the orientation label looked up
                // under the key "enumLegOrientation_" plus the orientation value.
                TableCell tc = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                    TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name))));
                // Spanning every column makes the heading a full-width band above the leg's lanes.
                tc.ColumnSpan = tableLane.Columns.Count;
                tc.Padding = new Thickness(0, 3, 0, 3);
                trLeg.Cells.Add(tc);
                tablerowgroupLaneOutput.Rows.Add(trLeg);

                // Position within this leg, used only to detect the last lane; the displayed
                // number comes from o.Laneno.
                int laneNo = 0;

                foreach (Output_lane o in leg.SortedOutputApproachLanes)
                {
                    laneNo++;
                    TableRow tr = new TableRow();

                    bool superscriptFlag = false;
                    string footnoteMarker = "";
                    // Laneno is zero-based and is shown one-based, so Laneno 2 is formatted into
                    // the resource pattern as 3.
                    string laneNoText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, (o.Laneno + 1));

                    SI.Data.Lane currLane = o.Lane;

                    // Configuration 4 shows the upstream and downstream segment IDs: with "A" and
                    // "B" the text gains " (A-B)", with only "A" it gains " (A-..)".
                    if (currLane.Configuration == 4)
                    {
                        bool hasUpstream = !string.IsNullOrEmpty(currLane.Segment1.Display_id);
                        bool hasDownstream = !string.IsNullOrEmpty(currLane.Segment2.Display_id);

                        if (hasUpstream && hasDownstream)
                        {
                            // Both upstream and downstream segments are available
                            laneNoText += " (" + currLane.Segment1.Display_id + "-" + currLane.Segment2.Display_id + ")";
                        }
                        else if (hasUpstream)
                        {
                            laneNoText += " (" + currLane.Segment1.Display_id + "-..)";
                        }
                        else if (hasDownstream)
                        {
                            // With only a downstream "B", the text gains "(..-B)" with no leading
                            // space.
                            laneNoText += "(..-" + currLane.Segment2.Display_id + ")";
                        }
                    }
                    else if (currLane.Configuration == 1)
                    {
                        // Configuration 1 takes its label from Segment0, while every other
                        // configuration uses Segment1.
                        if (!string.IsNullOrEmpty(currLane.Segment0.Display_id))
                        {
                            laneNoText += " (" + currLane.Segment0.Display_id + ")";
                        }
                    }
                    else if (!string.IsNullOrEmpty(currLane.Segment1.Display_id))
                    {
                        laneNoText += " (" + currLane.Segment1.Display_id + ")";
                    }

                    // Count() is re-evaluated for each lane; when the position equals it, the last
                    // row is built with the padded cell creators.
                    if (laneNo == leg.SortedOutputApproachLanes.Count())
                    {
                        // The last lane of the leg gets padded cells
                        tr.Cells.Add(createValueCellWithPaddingSuperScript(laneNoText, footnoteMarker, System.Windows.TextAlignment.Left, superscriptFlag));
                        // Values are shown with one decimal place, so 123.456 appears as "123.5".
                        tr.Cells.Add(createValueCellWithPadding(o.Lane.LaneApproach.Initial_demand_vol.ToString("F1")));
                        tr.Cells.Add(createValueCellWithPadding(o.Residual_demand_vol.ToString("F1")));
                        tr.Cells.Add(createValueCellWithPadding(o.Residual_demand_vol_clear_time.ToString("F1")));

                        // Any duration below -0.9 is shown as NA, so -1 displays "NA" while -0.5
                        // displays "-0.5".
                        if (o.Oversatn_duration < -0.9)
                        {
                            tr.Cells.Add(createValueCellWithPadding("NA"));
                        }
                        else
                        {
                            tr.Cells.Add(createValueCellWithPadding(o.Oversatn_duration.ToString("F1")));
                        }
                    }
                    else
                    {
                        // Rows before the last use the default cells, right-aligned with the
                        // superscript option.
                        tr.Cells.Add(createValueCellWithSuperScript(laneNoText, footnoteMarker, System.Windows.TextAlignment.Left, superscriptFlag));

                        // Lane volume columns
                        tr.Cells.Add(createValueCell(o.Lane.LaneApproach.Initial_demand_vol.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr.Cells.Add(createValueCell(o.Residual_demand_vol.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr.Cells.Add(createValueCell(o.Residual_demand_vol_clear_time.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // Variable demand duration of oversaturation
                        if (o.Oversatn_duration < -0.9)
                        {
                            tr.Cells.Add(createValueCell("NA", System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            tr.Cells.Add(createValueCell(o.Oversatn_duration.ToString("F1"), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                    }

                    tablerowgroupLaneOutput.Rows.Add(tr);
                }
            }

            // Applied after every row, heading rows included, has been added, so the padding
            // reaches all of them.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            // A template fragment decides footnote visibility ahead of the standard settings, and
            // the method returns without consulting them.
            if (UserRepTemplateReportFragment != null)
            {
                // FootnotesVisible is read through .Value, so it must hold a value whenever a
                // template fragment is attached.
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote, footnotes);
                }
                else
                {
                    tablerowgroupFootnote.Rows.Clear();
                }

                return;
            }

            // Both FirstOrDefault results are dereferenced directly, so the VariableDemandAnalysis
            // report entry and this fragment's settings must exist, or a NullReferenceException
            // follows.
            var currentFragmentSettings = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == (int)enumSICrossSectionReportType.VariableDemandAnalysis)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumSIReportFragment.NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc);
            // Footnote rows are cleared in both branches, so turning footnotes off removes any
            // left from an earlier build.
            if (currentFragmentSettings.FootnotesVisible)
            {
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
            {
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        #endregion
    }
}
