/*
 * Builds a flow-document table that lists each network site, and under each site its legs and
 * approach lanes. Each lane row shows the approach's initial demand volume, the lane's residual
 * demand volume and clear time, and its over-saturation duration, followed by an optional footnote
 * section. CreateDocumentContent rebuilds everything from scratch when the report template
 * fragment changes while a network is set, or when the subscribed leg-order option changes. That
 * subscription follows the Network property: it is removed for an outgoing network and added for
 * an incoming one. Sites, legs and lanes appear in the order their sorted collections return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Configuration;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Mapping;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        // Display footnote X
        private bool _showFootnoteX;

        // CONSTRUCTOR ***************************************************************************
        public NetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        // NetworkPropertyChanged for Network DependencyProperty ---------------------------------
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // Removing the handler before the base class switches networks, and adding it
                // again afterwards, keeps one subscription per document when one network replaces
                // another. Without the removal, each network change would add another handler, and
                // a single option change would then rebuild the document several times.
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                // The handler is only attached while a network is assigned, because the rebuild
                // reads network output.
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        // UserReportTemplateReportFragmentPropertyChanged for UserReportTemplateReportFragment DependencyProperty ----
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The build is skipped while no network is assigned, because it reads the network's
            // output and its sorted site list.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        // Update document when user display options change ---------------------
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // The whole document is rebuilt rather than its rows reordered, so the sorted leg
            // query in CreateDocumentContent picks up the new leg order.
            CreateDocumentContent();
        }

        // Refresh document after report section settings change
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // This runs the same full rebuild, so footnote visibility is read again from the
            // settings.
            CreateDocumentContent();
        }

        // Create document content ---------------------------------------------------------------
        protected override void CreateDocumentContent()
        {
            // Builds nothing when the network has no output yet; rows from the previous build
            // are cleared so they are not shown as current results.
            if (NetworkCCG.Network.NetworkOutput == null)
            {
                tablerowgroupLaneOutput.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            // The dictionary is passed to PopulateFootnotes and keeps its keys in sorted order;
            // this method adds no entries to it.
            var footnotes = new SortedDictionary<string, string>();

            // Populate Grid Data
            tablerowgroupLaneOutput.Rows.Clear();

            // Each site first gets a heading row. Sites with an output set then get one row per
            // leg, each followed by one row per approach lane. Sites without output still get
            // their heading row.
            foreach (var networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Add site row
                TableRow siteRow = new TableRow();
                TableCell siteCell = createSiteNameCell(networkSite.Site);
                // The site name spans the table's current column count, so it stays full width if
                // columns are added in the markup.
                siteCell.ColumnSpan = tableLane.Columns.Count;
                siteCell.Padding = new Thickness(0, 3, 0, 3);
                siteRow.Cells.Add(siteCell);
                tablerowgroupLaneOutput.Rows.Add(siteRow);

                var siteOutputset = networkSite.SiteOutputset;

                if (siteOutputset != null)
                {
                    // Legs are ordered by three interface options: leg order, starting leg, and
                    // whether legs are paired together.
                    foreach (var legout in siteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // Leg row
                        TableRow legRow = new TableRow();
                        legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The orientation label is looked up by a resource key made from the enum
                        // value's name. If that key is missing, TryFindResource returns null and
                        // string.Format prints an empty label before the colon.
                        TableCell legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + legout.Orientation.ToString()), legout.Leg.Name))));
                        legCell.ColumnSpan = tableLane.Columns.Count;
                        legCell.Padding = new Thickness(0, 3, 0, 3);
                        legRow.Cells.Add(legCell);
                        tablerowgroupLaneOutput.Rows.Add(legRow);

                        // This one-based counter is used only to recognise the leg's final lane,
                        // which gets the padded cell style.
                        var approachLaneIndex = 0;
                        foreach (var lanoutput in legout.SortedOutputApproachLanes)
                        {
                            approachLaneIndex++;
                            TableRow lanerow = new TableRow();

                            bool showFlag = false;
                            string flinenumber = "";
                            // Laneno is zero-based, so lane 0 is shown as number 1 through the
                            // resource's format string.
                            var supscriptText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lanoutput.Laneno + 1);
                            var lane = lanoutput.Lane;
                            // Configuration decides which segments label the lane: 4 uses segments
                            // 1 and 2 as a range, 1 uses segment 0, and any other value uses
                            // segment 1. For example, with configuration 4 and display ids A and B
                            // the label gains " (A-B)"; if only segment 2 has id B, it gains
                            // "(..-B)".
                            switch (lane.Configuration)
                            {
                                case 4:
                                    if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                    {
                                        if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                        {
                                            supscriptText += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                                        }
                                        else
                                        {
                                            supscriptText += " (" + lane.Segment1.Display_id + "-..)";
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                    {
                                        supscriptText += "(..-" + lane.Segment2.Display_id + ")";
                                    }
                                    break;

                                case 1:
                                    if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                    {
                                        supscriptText += " (" + lane.Segment0.Display_id + ")";
                                    }
                                    break;

                                default:
                                    if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                    {
                                        supscriptText += " (" + lane.Segment1.Display_id + ")";
                                    }
                                    break;
                            }

                            // Count() is evaluated again for each lane. With three lanes, lanes 1
                            // and 2 take the else branch and lane 3 takes this one.
                            if (approachLaneIndex == legout.SortedOutputApproachLanes.Count())
                            {
                                // Last lane of the approach
                                lanerow.Cells.Add(createValueCellWithPaddingSuperScript(supscriptText, flinenumber, TextAlignment.Left, showFlag));
                                // Initial demand comes from the lane's approach, so every lane row
                                // of one approach shows the same value. F1 rounds to one decimal,
                                // so 12.345 prints as 12.3.
                                lanerow.Cells.Add(createValueCellWithPadding(lanoutput.Lane.LaneApproach.Initial_demand_vol.ToString("F1")));
                                lanerow.Cells.Add(createValueCellWithPadding(lanoutput.Residual_demand_vol.ToString("F1")));
                                lanerow.Cells.Add(createValueCellWithPadding(lanoutput.Residual_demand_vol_clear_time.ToString("F1")));

                                // Check for over-saturation
                                if (lanoutput.Oversatn_duration < -0.9)
                                {
                                    // Durations below -0.9, such as -1.0, are shown as NA; 0.0 and
                                    // any larger value print with one decimal.
                                    lanerow.Cells.Add(createValueCellWithPadding("NA"));
                                }
                                else
                                {
                                    lanerow.Cells.Add(createValueCellWithPadding(lanoutput.Oversatn_duration.ToString("F1")));
                                }
                            }
                            else
                            {
                                // Lanes other than the last use the unpadded cell variants with
                                // superscript styling, with an empty flinenumber and showFlag
                                // false passed in.
                                lanerow.Cells.Add(createValueCellWithSuperScript(supscriptText, flinenumber, TextAlignment.Left, showFlag));
                                lanerow.Cells.Add(createValueCell(lanoutput.Lane.LaneApproach.Initial_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                lanerow.Cells.Add(createValueCell(lanoutput.Residual_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                lanerow.Cells.Add(createValueCell(lanoutput.Residual_demand_vol_clear_time.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // Check for over-saturation
                                if (lanoutput.Oversatn_duration < -0.9)
                                {
                                    lanerow.Cells.Add(createValueCell("NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    lanerow.Cells.Add(createValueCell(lanoutput.Oversatn_duration.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                            }

                            tablerowgroupLaneOutput.Rows.Add(lanerow);
                        } // loop Output_Lanes
                    }  // loop legs
                    // This runs after each site's legs and covers the whole row group, so rows
                    // added for earlier sites are processed again.
                    applyRowLeftRightPadding(tablerowgroupLaneOutput);

                    // Show footnotes based on report template or user settings
                    bool visible;
                    // A report template fragment, when present, decides footnote visibility.
                    // Otherwise the value comes from the standard report settings entry matching
                    // the report and fragment IDs used here.
                    if (UserRepTemplateReportFragment != null)
                    {
                        visible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
                    }
                    else
                    {
                        visible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10803).FootnotesVisible;
                    }

                    // This block runs once for each site that has output. Clearing first means the
                    // repeated passes leave a single set of footnote rows instead of stacking
                    // copies.
                    tablerowgroupFootnote.Rows.Clear();
                    if (visible)
                    {
                        PopulateFootnotes(tablerowgroupFootnote, footnotes);
                    }
                }
            }
        }
    }
}
