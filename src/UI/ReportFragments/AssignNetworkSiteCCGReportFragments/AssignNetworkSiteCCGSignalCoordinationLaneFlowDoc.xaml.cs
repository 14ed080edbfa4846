/*
 * Builds a flow-document table of per-lane signal coordination results for every site in the
 * network, taking each site's outputset from AssignScheme. CreateDocumentContent clears the table
 * and refills it: a title row per site, a heading row per leg in the user's chosen leg order, then
 * one row per green period of each approach lane. Footnote text depends on the site's platoon mode
 * and on footnote visibility, read from the report template fragment if one is assigned, otherwise
 * from the standard report settings. The table is rebuilt whenever the assigned scheme, the
 * template fragment or the leg order option changes.
 */
#region Using directives

using System.Windows;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Windows.Markup;
using AlroVex.SI.Data;

#endregion

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSignalCoordinationLaneFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGSignalCoordinationLaneFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructors

        /// <summary>
        /// Initialises a new instance of <see cref="AssignNetworkSiteCCGSignalCoordinationLaneFlowDoc" />.
        /// </summary>
        public AssignNetworkSiteCCGSignalCoordinationLaneFlowDoc()
        {
            // Loads the XAML elements that CreateDocumentContent fills, such as
            // tablerowgroupCoordLanes, tableCoordLanes, the footnote runs and
            // tablerowgroupFootNote1.
            InitializeComponent();
        }

        #endregion

        #region Protected methods

        /// <summary>
        ///  Invoked when the <see cref="AssignScheme"/> property changes.
        ///  Re-creates the document when the property changes.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooking before the base call and hooking again only for a non-null new value keeps
            // at most one leg-order subscription, so replacing the scheme does not add a second
            // rebuild per change, and clearing it stops rebuilds for a scheme that is gone.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            // The base class handles the rest of the scheme change, per the summary above,
            // including re-creating the document.
            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Invoked when the <see cref="ReportFragmentBase.UserReportTemplateReportFragment"/> property changes.
        /// Re-creates the document when the property changes.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base call runs first so that CreateDocumentContent sees the new fragment when it
            // chooses where to read footnote visibility from.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Invoked when the leg order option changes.
        /// Re-creates the document when the option changes.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole table so the leg rows follow the new leg order settings.
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table in the same way as the leg order handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Create the tabular content of the document.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The localised "not available" text, shown in the queue discharge and clearance
            // columns when platoon mode is not Yes.
            string strNA = TryFindResource("reportValueNAText") as string;

            TableRow oTR;
            Outputset oOutput;
            // Collects footnotes by key; the sorted dictionary keeps one entry per key and orders
            // the keys before PopulateFootnotes renders them.
            SortedDictionary<string, string> oFootnotesDict = new SortedDictionary<string, string>();
            // Set once any row shows NA in the queue clearance columns, and then stays set for
            // every later site, so it picks which queue clearance footnote text is used.
            bool blnNAUsedInQueClear = false;

            // Clearing first stops repeated rebuilds from adding rows to the ones already there.
            tablerowgroupCoordLanes.Rows.Clear();

            // Create lane rows for all sites in Network

            foreach (NetworkSite networksite in NetworkCCG.SortedNetworkSites)
            {
                // Create site title row and add it to the table

                oTR = new TableRow();

                // The site title cell spans every column, so it stays one full-width heading
                // whatever the column count.
                var tableCell = createSiteNameCell(networksite.Site);
                tableCell.ColumnSpan = tableCoordLanes.Columns.Count;
                tableCell.Padding = new Thickness(0, 3, 0, 3);
                oTR.Cells.Add(tableCell);

                tablerowgroupCoordLanes.Rows.Add(oTR);

                // Add intersection summary information to table for this site

                Site oSite = networksite.Site;

                // If a site has no outputset, its title row is still shown, but its lanes and its
                // platoon footnote update are skipped.
                oOutput = AssignScheme.GetNetworkSiteOutputset(networksite);

                if (oOutput == null)
                    continue;

                // Legs are ordered by the same interface options whose leg order change triggers a
                // rebuild.
                foreach (var leg in oOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                             UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                             UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets no heading row, so no empty heading
                    // appears.
                    if (leg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    oTR = new TableRow();
                    oTR.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    tableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                        leg.Leg.Name))));
                    tableCell.Padding = new Thickness(0, 3, 0, 3);
                    tableCell.ColumnSpan = tableCoordLanes.Columns.Count;
                    oTR.Cells.Add(tableCell);
                    tablerowgroupCoordLanes.Rows.Add(oTR);

                    // j counts lanes from 1 so that j == approachLaneCount marks the leg's last
                    // lane, which the divider choice below depends on.
                    var approachLaneCount = leg.SortedOutputApproachLanes.Count();

                    int j = 0;
                    foreach (var lane in leg.SortedOutputApproachLanes)
                    {
                        j++;
                        // Laneno is zero-based and is shown one-based through the resource format,
                        // e.g. Laneno 0 is passed as 1.
                        string strLaneText = string.Format((TryFindResource("reportLaneSummaryLaneAndNum")) as string, lane.Laneno + 1);
                        string strFootNumber = "";

                        // A lane with Green_periods of 0 adds no rows.
                        for (int i = 0; i < lane.Green_periods; i++)
                        {
                            // Resetting per row keeps the superscript on only those rows whose own
                            // green period sets the flag.
                            strFootNumber = "";
                            // Example: a leg with two lanes, lane 1 with two periods and lane 2
                            // with one. Lane 1 gives a plain row at i = 0 and a divider row at i =
                            // 1. Lane 2 gives one plain row because j equals the lane count.
                            oTR = new TableRow();

                            // The last green period row of a lane that is not the last lane of the leg is drawn with divider cells
                            if (i + 1 != lane.Green_periods || j == approachLaneCount)
                            {
                                // Only the first period row carries the nine lane-level values.
                                // Later rows get nine empty cells so the period columns stay
                                // aligned.
                                if (i == 0)
                                {
                                    oTR.Cells.Add(createValueCell(strLaneText, TextAlignment.Left, false));
                                    oTR.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Capacity.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right, false));
                                    // When Control_type is 4, a dash is shown in place of
                                    // Equivalent_AT.
                                    if (lane.Control_type == 4)
                                        oTR.Cells.Add(createValueCell("-", TextAlignment.Right, false));
                                    else
                                        oTR.Cells.Add(createValueCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center, false));
                                    oTR.Cells.Add(createValueCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center, false));
                                }
                                else
                                {
                                    // Nine blanks match the nine lane-level cells of the first
                                    // row, e.g. Flow_total_capconstr through
                                    // Progression_factor_queue.
                                    for (int k = 0; k < 9; k++)
                                        oTR.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // Green period number shown one-based, e.g. i = 0 is shown as 1.
                                oTR.Cells.Add(createValueCell((i + 1).ToString(), TextAlignment.Right, false));

                                // Unless the site's platoon mode is Yes, queue discharge and
                                // clearance are shown as NA with an empty superscript cell, and
                                // the NA footnote variant is flagged.
                                if (oOutput.NwSite_SignalPlatoonMode != (int)enumPlatoonDisp.Yes)
                                {
                                    blnNAUsedInQueClear = true;
                                    oTR.Cells.Add(createValueCell(strNA, TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(strNA, TextAlignment.Right, false));
                                    oTR.Cells.Add(createSuperscriptCell(strFootNumber, TextAlignment.Left));
                                }
                                else
                                {
                                    // Each lane must hold a green-period record numbered i + 1 for
                                    // every period from 1 to Green_periods, since the first match
                                    // is used directly.
                                    if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                    {
                                        // Footnote key 5 is added once per build however many rows
                                        // set it, since addFootnote skips existing keys.
                                        strFootNumber = "5";
                                        addFootnote(oFootnotesDict, strFootNumber);
                                    }
                                    // "F0" rounds to a whole number, e.g. 1798.6 is shown as 1799.
                                    oTR.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createSuperscriptCell(strFootNumber, TextAlignment.Left));
                                }

                                // Green ratio is looked up whatever the platoon mode, so the
                                // green-period record is read even on NA rows.
                                oTR.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right, false));
                            }
                            else
                            {
                                // Same cell layout and values as the plain branch, built with
                                // divider cells to mark the end of a lane that has another lane
                                // after it.
                                if (i == 0)
                                {
                                    oTR.Cells.Add(createDividerCell(strLaneText, TextAlignment.Left, false));
                                    oTR.Cells.Add(createDividerCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Capacity.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right, false));
                                    if (lane.Control_type == 4)
                                        oTR.Cells.Add(createDividerCell("-", TextAlignment.Right, false));
                                    else
                                        oTR.Cells.Add(createDividerCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center, false));
                                    oTR.Cells.Add(createDividerCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center, false));
                                }
                                else
                                {
                                    // Blank divider cells fill the lane-level columns so the
                                    // divider line runs across the whole row.
                                    for (int k = 0; k < 9; k++)
                                        oTR.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }

                                oTR.Cells.Add(createDividerCell((i + 1).ToString(), TextAlignment.Right, false));

                                if (oOutput.NwSite_SignalPlatoonMode != (int)enumPlatoonDisp.Yes)
                                {
                                    blnNAUsedInQueClear = true;
                                    oTR.Cells.Add(createDividerCell(strNA, TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(strNA, TextAlignment.Right, false));
                                    // strFootNumber is empty here because it was reset for this
                                    // row, so the superscript divider cell stays blank.
                                    oTR.Cells.Add(createSuperscriptWithDividerCell(strFootNumber, TextAlignment.Left));
                                }
                                else
                                {
                                    if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                    {
                                        strFootNumber = "5";
                                        addFootnote(oFootnotesDict, strFootNumber);
                                    }
                                    oTR.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right, false));
                                    oTR.Cells.Add(createSuperscriptWithDividerCell(strFootNumber, TextAlignment.Left));
                                }

                                oTR.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right, false));
                            }

                            // Each green period adds exactly one row, plain or divider.
                            tablerowgroupCoordLanes.Rows.Add(oTR);
                        }
                    }
                }

                // Platoon dispersion footnote for this site

                bool blnSiteFootnotesVisible;
                // Visibility of the site platoon footnote comes from the template fragment if one
                // is set, otherwise from standard fragment 11501 of report 115.
                if (UserRepTemplateReportFragment != null)
                    blnSiteFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                else
                    blnSiteFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501).FootnotesVisible;

                // runPlatoonDispFootnote2 is overwritten for each site, so its final text comes
                // from the last site that had an outputset.
                if (!blnSiteFootnotesVisible)
                    runPlatoonDispFootnote2.Text = "";
                else if (oOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes && Network.IsPlatoonDispersionApplied)
                    runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                else
                    runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
            }

            // Padding is applied once after all rows exist, so every row added above gets it.
            applyRowLeftRightPadding(tablerowgroupCoordLanes);

            bool blnFootnotesVisible;
            // Table footnote visibility comes from the template fragment if one is set, otherwise
            // from standard fragment 11502 of report 115.
            if (UserRepTemplateReportFragment != null)
                blnFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                blnFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11502).FootnotesVisible;

            if (blnFootnotesVisible)
            {
                // The NA variant of the queue clearance footnote is used if any row in any site
                // showed NA.
                if (blnNAUsedInQueClear)
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClearNA") as string;
                else
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClear") as string;

                // Old footnote rows are cleared before the dictionary is rendered, so each build
                // shows only the footnotes it collected.
                tablerowgroupFootNote1.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote1, oFootnotesDict);
            }
            else
            {
                // With footnotes hidden, both the NA text and the footnote rows are emptied, so
                // nothing from an earlier build remains.
                runNAFootnote2.Text = "";
                tablerowgroupFootNote1.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote only when its key is new. The text is the resource named by the key,
        /// e.g. key 5 looks up "reportSignalCoordinationFootnote_5".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportSignalCoordinationFootnote_{0}", key)) as string);
        }

        #endregion
    }
}
