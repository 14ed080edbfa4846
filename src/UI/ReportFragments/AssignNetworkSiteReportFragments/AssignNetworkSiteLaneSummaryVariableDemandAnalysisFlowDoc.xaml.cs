/*
 * Builds a flow-document table that shows, for each leg, a heading row and then one row per
 * approach lane with its initial demand, residual demand, residual clearance time and
 * oversaturation duration, followed by optional footnotes. CreateDocumentContent is the one
 * builder and clears its row groups before refilling them. Changes to the report template fragment
 * and to the leg-order setting rebuild through it. The AssignScheme handler only moves the
 * leg-order subscription, and the site-output-option handler only restyles elements.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;

    public partial class AssignNetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        bool _showFootnoteX;
        
        public AssignNetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Unsubscribing for the old scheme before subscribing for the new one keeps at most one
        /// handler on the static leg-order event when a scheme is replaced. Removal with a fresh
        /// delegate works because delegates compare by target and method.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// A template fragment can change whether footnotes are shown, so the whole content is
        /// rebuilt rather than patched.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            
            CreateDocumentContent();
        }

        /// <summary>
        /// Raised when the leg-order options change, so the rows are rebuilt in the new leg
        /// sequence.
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
        /// Only the brush and paragraph style of trLane and paraLane are updated here; the table
        /// rows are not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trLane.Background = GetSiteOutputOptionBrush();
            paraLane.Style = GetSiteOutputOptionParaStyle();
        }
        #endregion

        /// <summary>
        /// Rebuilds the whole lane table from scratch each time it is called, so it is safe to call
        /// from any change handler. Nothing is built until both AssignScheme and SiteOutput are
        /// set; with a scheme and no site output, the rows of an earlier build are cleared.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Output_leg leg;
            Output_lane lane;
            string strLaneAndNum, extraSuperscriptText;
            TableRow rowLane;
            bool underlineSuperscript;

            _ = NetworkSite.Site;
            _ = TryFindResource("reportValueNAText");
            if (AssignScheme != null && SiteOutput != null)
            {
                SortedDictionary<string, string> footnoteDictionary = new();

                // Cleared first because rows are only ever appended below, so a rebuild would
                // otherwise duplicate every leg and lane.
                tablerowgroupLaneOutput.Rows.Clear();

                // Leg order comes from the interface options: the order mode, the starting leg,
                // and whether legs are paired.
                foreach (Output_leg leg1 in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    leg = leg1;

                    // A leg with no approach lanes gets no heading row, so it is absent from the
                    // table.
                    if (leg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    TableRow rowLeg = new TableRow();
                    rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    // The heading text is the orientation label, found through the resource key
                    // "enumLegOrientation_" plus the enum name, then a colon and the leg name. The
                    // cell spans every column of the table.
                    rowLeg.Cells.Add(new TableCell(new Paragraph(new Run(String.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (leg.Orientation).ToString()), leg.Leg.Name))))
                    {
                        ColumnSpan = tableLane.Columns.Count,
                        Padding = new Thickness(0, 3, 0, 3),
                    });
                    tablerowgroupLaneOutput.Rows.Add(rowLeg);
                    // This is a one-based count of lanes within the current leg, reset for each
                    // leg, and it is compared with the lane total to find the leg's last row.
                    int approachNo = 0;
                    
                    foreach (Output_lane lane1 in leg.SortedOutputApproachLanes)
                    {
                        lane = lane1;
                        approachNo++;

                        rowLane = new TableRow();

                        {
                            underlineSuperscript = false;
                            extraSuperscriptText = "";
                            // Laneno is shown one higher, so lane 0 is formatted into the resource
                            // string as lane 1.
                            strLaneAndNum = String.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
                            Lane l = lane.Lane;

                            // With configuration 4 the label shows a range from Segment1 to
                            // Segment2. Ids "A" and "C" give " (A-C)", only Segment1 gives "
                            // (A-..)", and only Segment2 gives "(..-C)". With neither id, nothing
                            // is appended.
                            if (l.Configuration == 4)
                            {
                                bool hasSegment1 = !string.IsNullOrEmpty(l.Segment1.Display_id);
                                bool hasSegment2 = !string.IsNullOrEmpty(l.Segment2.Display_id);

                                if (hasSegment1 && hasSegment2)
                                {
                                    strLaneAndNum += " (" + l.Segment1.Display_id + "-" + l.Segment2.Display_id + ")";
                                }
                                else if (hasSegment1)
                                {
                                    strLaneAndNum += " (" + l.Segment1.Display_id + "-..)";
                                }
                                else if (hasSegment2)
                                {
                                    strLaneAndNum += "(..-" + l.Segment2.Display_id + ")";
                                }
                            }
                            else if (l.Configuration == 1)
                            {
                                if (!String.IsNullOrEmpty(l.Segment0.Display_id))
                                {
                                    strLaneAndNum += " (" + l.Segment0.Display_id + ")";
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(l.Segment1.Display_id))
                                {
                                    strLaneAndNum += " (" + l.Segment1.Display_id + ")";
                                }
                            }

                            // Only the last lane of a leg gets the padded cell builders, and
                            // earlier lanes use the superscript-style builders. Count() is
                            // evaluated again on every lane.
                            if (approachNo == leg.SortedOutputApproachLanes.Count())
                            {
                                rowLane.Cells.Add(createValueCellWithPaddingSuperScript(strLaneAndNum, extraSuperscriptText, TextAlignment.Left, underlineSuperscript));
                                // Initial demand is read from the lane's approach, while the other
                                // values come from the output lane. All of them are formatted to
                                // one decimal place, so 12 shows as "12.0".
                                rowLane.Cells.Add(createValueCellWithPadding(lane.Lane.LaneApproach.Initial_demand_vol.ToString("F1")));
                                rowLane.Cells.Add(createValueCellWithPadding(lane.Residual_demand_vol.ToString("F1")));
                                rowLane.Cells.Add(createValueCellWithPadding(lane.Residual_demand_vol_clear_time.ToString("F1")));

                                // An oversaturation duration below -0.9, such as -1, prints "NA",
                                // and any other value prints with one decimal place, so 3.14 shows
                                // as "3.1".
                                if (lane.Oversatn_duration < -0.9)
                                {
                                    rowLane.Cells.Add(createValueCellWithPadding("NA"));
                                }
                                else
                                {
                                    rowLane.Cells.Add(createValueCellWithPadding(lane.Oversatn_duration.ToString("F1")));
                                }
                            }
                            else
                            {
                                rowLane.Cells.Add(createValueCellWithSuperScript(strLaneAndNum, extraSuperscriptText, TextAlignment.Left, underlineSuperscript));
                                rowLane.Cells.Add(createValueCell(lane.Lane.LaneApproach.Initial_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowLane.Cells.Add(createValueCell(lane.Residual_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowLane.Cells.Add(createValueCell(lane.Residual_demand_vol_clear_time.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                if (lane.Oversatn_duration < -0.9)
                                {
                                    rowLane.Cells.Add(createValueCell("NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    rowLane.Cells.Add(createValueCell(lane.Oversatn_duration.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                            }

                            tablerowgroupLaneOutput.Rows.Add(rowLane);
                        }
                    }
                }

                // Applied only after every leg and lane row has been added, so the padding covers
                // the whole rebuilt row group.
                applyRowLeftRightPadding(tablerowgroupLaneOutput);

                #region Show/Hide Footnotes

                bool showFootnotes;

                // A user template fragment, when set, decides footnote visibility. Otherwise the
                // standard report setting with ID 108 and its fragment setting with ID 10803
                // decide it.
                if (UserRepTemplateReportFragment != null)
                {
                    showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
                }
                else
                {
                    StandardReportSetting Setting12 = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 108).FirstOrDefault();

                    showFootnotes = Setting12.StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 10803).FirstOrDefault().FootnotesVisible;
                }

                // Footnote rows are cleared even when footnotes are hidden, so switching them off
                // removes rows left from an earlier build.
                tablerowgroupFootnote.Rows.Clear();

                if (showFootnotes)
                {
                    PopulateFootnotes(tablerowgroupFootnote, footnoteDictionary);
                }
                #endregion
            }
            else if (AssignScheme != null)
            {
                tablerowgroupLaneOutput.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }
    }
}
