/*
 * Builds a flow-document table of per-lane demand results for the current site: one heading row
 * for each leg, one row for each approach lane on that leg, then the footnote rows are filled or
 * cleared. Content is rebuilt from scratch when the report template fragment changes while a site
 * is set, and when the leg-order option changes, through a subscription that follows the site.
 * Legs appear in the order given by the user's leg-order, starting-leg and pairing options.
 * Footnote visibility comes from the fragment template when one is set, otherwise from the
 * standard report settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    ///     Report a summary of Site Lane Summary Variable Demand Analysis
    /// </summary>
    public partial class SiteLaneSummaryVariableDemandAnalysisFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteLaneSummaryVariableDemandAnalysisFlowDoc()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription with the site: the old site's subscription is removed
        /// before a new one is added, so switching sites leaves one handler and clearing the site
        /// leaves none.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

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
        /// Rebuilds only while a site is set, because the content is read from the site's output.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Declarations
            var notupdated = new SortedDictionary<string, string>();
            // Clearing first makes each rebuild replace the table; without it every rebuild would
            // append another full copy of the rows.
            tablerowgroupLaneOutput.Rows.Clear();

            // -----------------------------------------------------------------------------------------------------
            // Report Lane Table
            // -----------------------------------------------------------------------------------------------------

            foreach (var orientedLeg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a heading row nor lane rows.
                if (orientedLeg.SortedOutputApproachLanes.Count() < 1) continue;

                var rowLegHeading = new TableRow();
                // The heading row takes the alternate row background brush, which sets each leg's
                // block apart from its lane rows.
                rowLegHeading.Background = TryFindResource(nameof(BaseSiteOutputFlowDocumentProperties.outputReportBrushTableRowAlternBackground)) as Brush;

                // The heading spans every table column and reads as the localized orientation
                // name, then a colon and the leg name.
                rowLegHeading.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{orientedLeg.Orientation}")}: {orientedLeg.Leg.Name}")))
                {
                    ColumnSpan = tableLane.Columns.Count,
                    Padding = new Thickness(0, 3, 0, 3)
                });

                tablerowgroupLaneOutput.Rows.Add(rowLegHeading);

                // Counts lanes from 1 so that the last lane of the leg can be found by comparing
                // with the lane count.
                int laneNo = 0;

                // View all lanes on lead-in lege
                foreach (var laneOutput in orientedLeg.SortedOutputApproachLanes)
                {
                    laneNo++;

                    var row = new TableRow();

                    // These keep their initial values through the loop, so lane cells are built
                    // with no footnote marker.
                    bool superscript = false;
                    string footnotename = "";

                    // The shown lane number is Laneno plus one, so a lane with Laneno 0 appears as
                    // lane 1 in the localized format.
                    string laneText = string.Format(TryFindResource(nameof(BaseSiteOutputFlowDocumentProperties.reportLaneSummaryLaneAndNum)) as string, laneOutput.Laneno + 1);
                    Lane lane = laneOutput.Lane;

                    // Generate the values of variables for the left-most column of the table
                    {
                        // Configuration 4 shows a segment range from Segment1 to Segment2, with
                        // ".." for a side whose id is empty; for example Segment1 "A" and empty
                        // Segment2 give " (A-..)". Configuration 1 shows Segment0 alone, and any
                        // other configuration shows Segment1 alone. Nothing is added when the
                        // relevant ids are all empty.
                        if (lane.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) || !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    laneText += " (" + lane.Segment1.Display_id + "-..)";
                                }
                                else if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                                {
                                    laneText += "(.." + "-" + lane.Segment2.Display_id + ")";
                                }
                                else
                                {
                                    laneText += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                                }
                            }
                        }
                        else if (lane.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            {
                                laneText += " (" + lane.Segment0.Display_id + ")";
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            {
                                laneText += " (" + lane.Segment1.Display_id + ")";
                            }
                        }
                    }

                    // Set extra space between Legs
                    if (laneNo == orientedLeg.SortedOutputApproachLanes.Count())
                    {
                        // The last lane of a leg uses the padded cell builders to leave extra
                        // space before the next leg's heading; the other lanes use plain
                        // right-aligned cells.
                        row.Cells.Add(createValueCellWithPaddingSuperScript(laneText, footnotename, TextAlignment.Left, superscript));

                        // Each value is formatted with one decimal place, so 12.345 is shown as
                        // "12.3".
                        row.Cells.Add(createValueCellWithPadding(laneOutput.Lane.LaneApproach.Initial_demand_vol.ToString("F1")));
                        row.Cells.Add(createValueCellWithPadding(laneOutput.Residual_demand_vol.ToString("F1")));
                        row.Cells.Add(createValueCellWithPadding(laneOutput.Residual_demand_vol_clear_time.ToString("F1")));

                        // Durations below -0.9 are shown as "NA" instead of a number; for example
                        // -1 gives "NA", while 0 gives "0.0".
                        if (laneOutput.Oversatn_duration < -0.9)
                        {
                            row.Cells.Add(createValueCellWithPadding("NA"));
                        }
                        else
                        {
                            row.Cells.Add(createValueCellWithPadding(laneOutput.Oversatn_duration.ToString("F1")));
                        }
                    }
                    else
                    {
                        // Same columns as the branch above, in the same order, so every lane row
                        // lines up with the table's columns.
                        row.Cells.Add(createValueCellWithSuperScript(laneText, footnotename, TextAlignment.Left, superscript));

                        row.Cells.Add(createValueCell(laneOutput.Lane.LaneApproach.Initial_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(laneOutput.Residual_demand_vol.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(laneOutput.Residual_demand_vol_clear_time.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        if (laneOutput.Oversatn_duration < -0.9)
                        {
                            row.Cells.Add(createValueCell("NA", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(laneOutput.Oversatn_duration.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                    }

                    tablerowgroupLaneOutput.Rows.Add(row);
                }
            }

            // Applied after all rows exist so the left and right padding reaches every heading and
            // lane row.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);
            // A fragment template, when present, decides footnote visibility ahead of the standard
            // report settings.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    // Footnote rows are cleared before being repopulated, so repeated rebuilds do
                    // not stack footnotes.
                    tablerowgroupFootnote.Rows.Clear();
                    // The dictionary passed here is still empty, because nothing in this method
                    // adds entries to it.
                    PopulateFootnotes(tablerowgroupFootnote, notupdated);
                }
                else
                {
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10803).FootnotesVisible)
            {
                // With no template, visibility is read from the standard settings entry with
                // report ID 108 and fragment ID 10803.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, notupdated);
            }
            else
            {
                // When footnotes are hidden, any rows left from an earlier rebuild are removed.
                tablerowgroupFootnote.Rows.Clear();
            }
        }

    }
}
