/*
 * Builds a WPF flow-document table that lists the coordinated signal lanes of each approach leg
 * for every network site, with one row per lane green period, and fills the footnote areas beneath
 * the table. CreateDocumentContent does all the work. It clears and refills the row group,
 * collects footnote texts into a sorted dictionary through addFootnote, and records whether any
 * row lacked platoon data so that the queue-clearance footnote can change its wording. A rebuild
 * happens when the report template fragment changes while a network is set, and when the leg-order
 * user setting changes while a network object is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGSignalCoordinationLaneFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGSignalCoordinationLaneFlowDoc
    {
        /// <summary>
        /// Only loads the XAML. Rows appear later, when a property-change override or a leg-order
        /// change calls CreateDocumentContent.
        /// </summary>
        public NetworkSiteCCGSignalCoordinationLaneFlowDoc()
        {
            InitializeComponent();
        }


        #region Dependency Properties

        /// <summary>
        /// Moves the leg-order subscription from the old network object to the new one. It
        /// unsubscribes when there was an old value and subscribes when there is a new one, so
        /// repeated assignments don't stack handlers and clearing the property leaves none
        /// attached. The base call runs between the two steps.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }


            base.NetworkCCGPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds after the base class has handled the template change, because the template's
        /// FootnotesVisible flag decides which footnotes are shown. With no network there is
        /// nothing to list, so the rebuild is skipped.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network == null) return;

            CreateDocumentContent();
        }

        #endregion // Dependency Properties


        #region Event Handlers

        #region User Setting Changed

        /// <summary>
        /// Attached to the leg-order change event in NetworkCCGPropertyChanged. Rebuilding re-sorts
        /// the legs using the new Options_Interface settings.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table, the same way the leg-order handler does.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion // User Setting Changed 

        #endregion // Event Handlers



        #region Create Document Content

        /// <summary>
        /// Writes every row from scratch. Each site gets a name row, and each leg with approach
        /// lanes gets a shaded heading row. Each lane then gets one row per green period, with 14
        /// cells: nine lane-level cells, the green period number, queue discharge rate, queue
        /// clearance time, a footnote marker and the green ratio. Example: a lane with
        /// Green_periods 2 gives two rows, and the second row leaves the nine lane-level cells
        /// blank.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Shown in the queue discharge and clearance columns of rows whose site is not in
            // platoon mode Yes.
            string naTextSuch = TryFindResource("reportValueNAText") as string;

            var fnDict = new SortedDictionary<string, string>();

            // Maps footnote marker to footnote text. Entries are sorted by key, so
            // PopulateFootnotes lists footnotes in marker order, and each key is stored only once.
            SortedDictionary<string, string> fnSortedDict = new SortedDictionary<string, string>();

            // Set when any detail row falls back to the not-available text. It selects the
            // queue-clearance footnote variant further down.
            bool hasDensityControl = false;


            // Clearing first means a repeated call replaces the rows instead of appending a second
            // copy.
            tablerowgroupCoordLanes.Rows.Clear();

            foreach (var site in NetworkCCG.SortedNetworkSites)
            {
                #region Site name

                var tr = new TableRow();

                // The name row spans every table column, so it reads as a heading above that
                // site's legs.
                var td = createSiteNameCell(site.Site);
                td.ColumnSpan = tableCoordLanes.Columns.Count;
                td.Padding = new Thickness(0, 3, 0, 3);
                tr.Cells.Add(td);

                tablerowgroupCoordLanes.Rows.Add(tr);

                #endregion // Site name

                // A site without an output set gets only its name row, with no legs, no lanes and
                // no platoon footnote update.
                var outputSet = site.SiteOutputset;

                if (outputSet != null)
                {
                    // Leg order follows the user's report options: the ordering, the starting leg,
                    // and whether paired legs are kept together.
                    foreach (var leg in outputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // A leg with no approach lanes produces neither a heading row nor detail
                        // rows.
                        if (leg.SortedOutputApproachLanes.Count() < 1) continue;

                        var trLeg = new TableRow();
                        trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                        // The heading reads as the localized orientation, then a colon, then the
                        // leg name. The orientation text comes from a resource key built as
                        // "enumLegOrientation_" plus the orientation value.
                        var tdLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name))));
                        tdLeg.Padding = new Thickness(0, 3, 0, 3);
                        tdLeg.ColumnSpan = tableCoordLanes.Columns.Count;
                        trLeg.Cells.Add(tdLeg);

                        tablerowgroupCoordLanes.Rows.Add(trLeg);


                        #region Lane data

                        // nLane counts from 1, so nLane == nLanes marks the leg's last lane, which
                        // never gets divider cells.
                        int nLanes = leg.SortedOutputApproachLanes.Count();
                        int nLane = 0;

                        foreach (var lane in leg.SortedOutputApproachLanes)
                        {
                            nLane++;
                            #region Lane number and name

                            // Laneno is shown plus one through the resource's format string, so
                            // lane 0 is labelled as lane 1.
                            var strSuch = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);

                            string strSuchFnMarker = "";

                            #endregion // Lane number and name

                            // One detail row per green period. A lane whose Green_periods is 0
                            // adds no rows at all.
                            for (int i = 0; i < lane.Green_periods; i++)
                            {
                                // Reset for each green period, so a marker set on one row does not
                                // carry over to the next.
                                strSuchFnMarker = "";

                                var trDetail = new TableRow();

                                // Divider cells close off a lane: they are used on the lane's last
                                // green-period row, except on the leg's last lane. Example: two
                                // lanes with 2 and 1 green periods give lane 1 i=0 plain, lane 1
                                // i=1 divider, and lane 2 i=0 plain.
                                if (i + 1 == lane.Green_periods && nLane != nLanes)
                                {
                                    // Last green period of a lane followed by further lanes: dividers
                                    if (i == 0)
                                    {
                                        trDetail.Cells.Add(createDividerCell(strSuch, TextAlignment.Left));

                                        trDetail.Cells.Add(createDividerCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));

                                        trDetail.Cells.Add(createDividerCell(lane.Capacity.ToString("F0"), TextAlignment.Right));

                                        trDetail.Cells.Add(createDividerCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right));

                                        // Control_type 4 shows a dash in place of the
                                        // Equivalent_AT value.
                                        if (lane.Control_type == 4)
                                        {
                                            trDetail.Cells.Add(createDividerCell("-", TextAlignment.Right));
                                        }
                                        else
                                        {
                                            trDetail.Cells.Add(createDividerCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                        }

                                        trDetail.Cells.Add(createDividerCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                        trDetail.Cells.Add(createDividerCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                        trDetail.Cells.Add(createDividerCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                                        trDetail.Cells.Add(createDividerCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
                                    }
                                    else
                                    {
                                        // Nine empty superscript cells fill the lane-level
                                        // columns, so later green-period rows keep the same
                                        // 14-cell layout as the first row.
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    // Green period numbers are shown from 1, matching the
                                    // Greenperiod values looked up below.
                                    trDetail.Cells.Add(createDividerCell((i + 1).ToString(), TextAlignment.Right));

                                    // Queue discharge rate and clearance time are shown only when
                                    // the site's platoon mode is Yes. Otherwise both columns get
                                    // the not-available text, while the marker cell stays empty.
                                    if (outputSet.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
                                    {
                                        // Each lookup takes the lane's green-period record whose
                                        // Greenperiod equals i + 1. A Depflow_gt_adjsatn flag of 1
                                        // gives the row marker "5" and registers its footnote once
                                        // in fnSortedDict.
                                        if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                        {
                                            strSuchFnMarker = "5";
                                            addFootnote(fnSortedDict, strSuchFnMarker);
                                        }

                                        trDetail.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right));
                                        trDetail.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right));
                                        trDetail.Cells.Add(createSuperscriptWithDividerCell(strSuchFnMarker, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        // Any row that takes this branch switches the
                                        // queue-clearance footnote to its not-available wording.
                                        hasDensityControl = true;

                                        trDetail.Cells.Add(createDividerCell(naTextSuch, TextAlignment.Right));
                                        trDetail.Cells.Add(createDividerCell(naTextSuch, TextAlignment.Right));
                                        trDetail.Cells.Add(createSuperscriptWithDividerCell(strSuchFnMarker, TextAlignment.Left));
                                    }

                                    // The green ratio comes from the matching green-period record
                                    // in both platoon modes.
                                    trDetail.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));
                                }
                                else
                                {
                                    // Mirrors the divider branch above, but with plain value
                                    // cells. A column change must be made in both branches, or the
                                    // rows will lose alignment.
                                    if (i == 0)
                                    {
                                        trDetail.Cells.Add(createValueCell(strSuch, TextAlignment.Left));

                                        trDetail.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));

                                        trDetail.Cells.Add(createValueCell(lane.Capacity.ToString("F0"), TextAlignment.Right));

                                        trDetail.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right));

                                        if (lane.Control_type == 4)
                                        {
                                            trDetail.Cells.Add(createValueCell("-", TextAlignment.Right));
                                        }
                                        else
                                        {
                                            trDetail.Cells.Add(createValueCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                        }

                                        trDetail.Cells.Add(createValueCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                        trDetail.Cells.Add(createValueCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                        trDetail.Cells.Add(createValueCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                                        trDetail.Cells.Add(createValueCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
                                    }
                                    else
                                    {
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        trDetail.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    trDetail.Cells.Add(createValueCell((i + 1).ToString(), TextAlignment.Right));

                                    if (outputSet.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
                                    {
                                        if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                        {
                                            strSuchFnMarker = "5";
                                            addFootnote(fnSortedDict, strSuchFnMarker);
                                        }

                                        trDetail.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right));
                                        trDetail.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right));
                                        trDetail.Cells.Add(createSuperscriptCell(strSuchFnMarker, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        hasDensityControl = true;

                                        trDetail.Cells.Add(createValueCell(naTextSuch, TextAlignment.Right));
                                        trDetail.Cells.Add(createValueCell(naTextSuch, TextAlignment.Right));
                                        trDetail.Cells.Add(createSuperscriptCell(strSuchFnMarker, TextAlignment.Left));
                                    }

                                    trDetail.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));
                                }

                                tablerowgroupCoordLanes.Rows.Add(trDetail);
                            }
                        }

                        #endregion // Lane data
                    }

                    #region Platoon dispersion footnote

                    // Decided per site inside the output-set block. Each site with an output set
                    // overwrites runPlatoonDispFootnote2, so the last such site in sorted order
                    // sets the text that is shown.
                    bool platoonFootnotesVisible;

                    // A user report template's flag takes precedence. Otherwise the standard
                    // report settings are used, with ReportID 115 and fragment 11501.
                    if (UserRepTemplateReportFragment != null)
                    {
                        bool? popup = UserRepTemplateReportFragment.FootnotesVisible;
                        platoonFootnotesVisible = popup.Value;
                    }
                    else
                    {
                        StandardReportFragmentSetting settingNA = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 115).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11501).FirstOrDefault();
                        platoonFootnotesVisible = settingNA.FootnotesVisible;
                    }

                    if (platoonFootnotesVisible)
                    {
                        // The "Yes" text needs both this site's platoon mode Yes and platoon
                        // dispersion applied on the network. Any other combination gets the "No"
                        // text.
                        if (outputSet.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes && Network.IsPlatoonDispersionApplied == true)
                        {
                            runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                        }
                        else
                        {
                            runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                        }
                    }
                    else
                    {
                        // Hidden footnotes are blanked rather than left holding text from an
                        // earlier build.
                        runPlatoonDispFootnote2.Text = "";
                    }

                    #endregion // Platoon dispersion footnote
                }
            }


            // Runs after all rows exist, so the padding reaches every row added above.
            applyRowLeftRightPadding(tablerowgroupCoordLanes);

            #region Footnotes

            // Read separately from the platoon footnote flag. Without a template, it comes from
            // fragment 11502 instead of 11501; with a template, one flag serves both.
            bool footnotesVisible;

            if (UserRepTemplateReportFragment != null)
            {
                bool? popup = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = popup.Value;
            }
            else
            {
                StandardReportFragmentSetting setting = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 115).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11502).FirstOrDefault();
                footnotesVisible = setting.FootnotesVisible;
            }

            if (footnotesVisible)
            {
                #region Queue-clearance footnote and exceptions

                // The wording depends on whether any detail row in any site used the not-available
                // text.
                if (hasDensityControl == true)
                {
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClearNA") as string;
                }
                else
                {
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClear") as string;
                }

                #endregion // Queue-clearance footnote and exceptions


                #region Position footnotes

                // Cleared before refilling, so footnotes from a previous build are not duplicated.
                // The listed markers come from the rows of all sites.
                tablerowgroupFootNote1.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote1, fnSortedDict);

                #endregion // Position footnotes
            }
            else
            {
                // Both footnote areas are emptied when footnotes are hidden.
                runNAFootnote2.Text = "";
                tablerowgroupFootNote1.Rows.Clear();
            }

            #endregion // Footnotes
        }


        /// <summary>
        /// Adds a footnote at most once per key, reading its text from the resource
        /// "reportSignalCoordinationFootnote_" plus the key. For example, key "5" reads
        /// "reportSignalCoordinationFootnote_5". Later calls with the same key do nothing, so a
        /// marker flagged on many rows lists one footnote. If the resource is not found, the stored
        /// text is null.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportSignalCoordinationFootnote_{0}", key)) as string);
            }
        }


        #endregion // Create Document Content
    }
}
