/*
 * Builds a report table, as a WPF flow document, that lists the signal coordination results of
 * every network site, and rebuilds it from scratch on each call to CreateDocumentContent. For each
 * site in SortedNetworkSites it adds a header row, then a row for each leg that has approach
 * lanes, then one row per green period of each calculated item under each movement whose Origin
 * matches that leg. Footnote keys are collected in a sorted dictionary while the rows are built.
 * After all sites are done, those footnotes are written out, or cleared when footnotes are hidden.
 * A rebuild is triggered by a change of the template fragment and by the leg order event, which
 * stays subscribed only while a scheme is assigned.
 */
using AlroVex.SI.Resources;
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.CodeDom.Compiler;
    using Data;
    using Resources;

    /// <summary>
    /// User reviewable report Document.
    /// </summary>
    public partial class AssignNetworkSiteCCGSignalCoordinationMovFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format string used for every timing value (stopline travel time, effective
        /// green). It is read once in the constructor, so a later change to the setting only shows
        /// up in a new instance.
        /// </summary>
        private string _formatTimingResults;

        /// <summary>
        /// The format is read before InitializeComponent, so it is already set if loading the
        /// markup leads to a content build.
        /// </summary>
        public AssignNetworkSiteCCGSignalCoordinationMovFlowDoc()
        {
            _formatTimingResults = Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            this.InitializeComponent();
        }

        /// <summary>
        /// Moves the leg order subscription along with the scheme. The old one is removed before
        /// the base handler runs and the new one is added after it, so replacing one scheme with
        /// another keeps exactly one subscription. Clearing the scheme leaves none, so a leg order
        /// change no longer rebuilds a document that has no scheme.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Removing a handler that was never added does nothing for a C# event, so this line is
            // harmless on the first assignment.
            if (args.OldValue != null)
            {
                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

             // The subscription is added after the base handler so that it exists only once the
             // base class has taken in the new scheme.
             if (args.NewValue != null)
             {
                 Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
             }
        }

        /// <summary>
        /// Rebuilds the content after the base handler has stored the new fragment, because the
        /// FootnotesVisible choice in CreateDocumentContent reads UserRepTemplateReportFragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            this.CreateDocumentContent();
        }

        /// <summary>
        /// Attached to Options_LegOrder_Changed in AssignSchemePropertyChanged. Leg order, starting
        /// leg and leg pairing all feed SortedOutput_Legs_User_Settings, so the table is rebuilt
        /// whenever they change.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds every movement row and the footnotes. Each row holds 17 cells: 14 per-movement
        /// columns, which are filled only on the first green period and left empty on later ones,
        /// then the green period number, effective green and green time ratio.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Text from the reportValueNAText resource, shown in the travel distance and time
            // columns when a leg has no connected legs.
            string control = this.TryFindResource("reportValueNAText") as string;
            // Footnote key mapped to footnote text. The keys are single digits, so string order
            // matches numeric order.
            var fnDictCoord = new SortedDictionary<string, string>();
            // Set when any row shows the NA text. It then decides whether the NA footnote text is
            // shown at the end.
            bool naFootnote = false;

            // Clearing first keeps a rebuild from appending a second copy of every row.
            tablerowgroupCoordMov.Rows.Clear();

            foreach (var ns in this.NetworkCCG.SortedNetworkSites)
            {
                var networkSiteRow = new TableRow();
                // The site header spans all columns, so it takes a full row above that site's
                // legs.
                var headerCell = createSiteNameCell(ns.Site);

                headerCell.ColumnSpan = tableCoordMovements.Columns.Count;
                headerCell.Padding = new Thickness(0, 3, 0, 3); // Padding slightly just above/below coordination times table
                networkSiteRow.Cells.Add(headerCell);
                this.tablerowgroupCoordMov.Rows.Add(networkSiteRow);

                var site = ns.Site;

                // A site whose output set is null keeps only its header row and adds nothing to
                // the footnotes.
                var NetworkSiteOutput = AssignScheme.GetNetworkSiteOutputset(ns);

                if (NetworkSiteOutput == null) continue;

                // Picks feet or metres for the stopline distance heading from the site's Units
                // value. The run is set again for each site that has output.
                this.runStoplDistUnit.Text = site.Units == (int)enumUnits.US ? this.TryFindResource("unitstring_Ft") as string : this.TryFindResource("unitstring_M") as string;

                // Legs come in the order chosen in the interface options: leg order, starting leg
                // and whether legs are paired.
                foreach (var pa in NetworkSiteOutput.SortedOutput_Legs_User_Settings(Classes.UserSettingsManager.Options_Interface.LegOrderInReports, Classes.UserSettingsManager.Options_Interface.StartingLegInReports, Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no output approach lanes gets no leg row and no movement rows.
                    if (pa.SortedOutputApproachLanes.Count() < 1) continue;

                    // cell containing leg#
                    var legRow = new TableRow();
                    // Leg rows use the alternate background brush so they stand apart from the
                    // movement rows below them.
                    legRow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // Leg label such as "<orientation text>: <leg name>". The orientation text
                    // comes from the resource named enumLegOrientation_ plus the orientation
                    // value.
                    var c = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", this.TryFindResource("enumLegOrientation_" + pa.Orientation.ToString()), pa.Leg.Name))));
                    c.Padding = new Thickness(0, 3, 0, 3); // Padding slightly just above/below coordination times table
                    c.ColumnSpan = tableCoordMovements.Columns.Count;
                    legRow.Cells.Add(c);
                    this.tablerowgroupCoordMov.Rows.Add(legRow);

                    // Leg Movements OD //

                    int count = NetworkSiteOutput.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == pa.Orientation).Count();
                    // count and index locate the last movement of this leg. With mcCount and
                    // mcIndex below, they mark the final row of the leg, which gets no divider.
                    int index = 0;

                    foreach (var m in NetworkSiteOutput.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == pa.Orientation))
                    {
                        index++;

                        // Materialised only to count the items with Calc_exists. The loop below
                        // runs the same filter and order again, so both walk the same items in
                        // MC_class order.
                        var mc = m.CurrentVersionOutputMovementVehicleODMCs
                            .Where(x => x.Calc_exists).OrderBy(x => x.MC_class).ToList();

                        int mcCount = mc.Count();
                        int mcIndex = 0;

                        foreach (var MC in m.CurrentVersionOutputMovementVehicleODMCs.Where(x => x.Calc_exists).OrderBy(x => x.MC_class))
                        {
                            mcIndex++;

                            // One row per green period. When Green_periods is 0, the item adds no
                            // rows and no footnotes.
                            for (int i = 0; i < MC.Green_periods; i++)
                            {
                                var odRow = new TableRow();

                                // Takes the first network leg whose orientation equals this leg's
                                // orientation. The leg counts as connected if that leg has any
                                // connected legs. Only connected legs show stopline distance and
                                // time, and only they can get footnote 2.
                                bool connected = ns.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == pa.Leg.Orientation).ConnectedLegs.Any();

                                string fnStopline = "";

                                // Footnote 2 marks a stopline travel time entered by the user on a
                                // connected leg.
                                if (connected && MC.MovVehODMC.Stopline_travel_time_user)
                                {
                                    fnStopline = "2";
                                    addFootnote(fnDictCoord, fnStopline);
                                }

                                string fnArrivalType = "";

                                // Arrival type footnote: Signal_coordination 5 or 7 gives key 1
                                // and 6 gives key 3. Otherwise Coordination_type 1 gives key 2 and
                                // 2 gives key 4. No marker in any other case.
                                if (MC.Signal_coordination == 5 || MC.Signal_coordination == 7)
                                {
                                    fnArrivalType = "1";
                                    addFootnote(fnDictCoord, fnArrivalType);
                                }
                                else if (MC.Signal_coordination == 6)
                                {
                                    fnArrivalType = "3";
                                    addFootnote(fnDictCoord, fnArrivalType);
                                }
                                else if (MC.MovVehODMC.Coordination_type == 1)
                                {
                                    fnArrivalType = "2";
                                    addFootnote(fnDictCoord, fnArrivalType);
                                }
                                else if (MC.MovVehODMC.Coordination_type == 2)
                                {
                                    fnArrivalType = "4";
                                    addFootnote(fnDictCoord, fnArrivalType);
                                }

                                string fnPercGreen = "";

                                // Keys 1 and 3 are not added here because the arrival type block
                                // has already added them under the same conditions. Only key 2,
                                // for Coordination_type 2, needs its own addFootnote call.
                                if (MC.Signal_coordination == 5 || MC.Signal_coordination == 7)
                                {
                                    fnPercGreen = "1";
                                }
                                else if (MC.Signal_coordination == 6)
                                {
                                    fnPercGreen = "3";
                                }
                                else if (MC.MovVehODMC.Coordination_type == 2)
                                {
                                    fnPercGreen = "2";
                                    addFootnote(fnDictCoord, fnPercGreen);
                                }

                                string fnPlatoonRatio = "";

                                // Platoon ratio markers reuse keys 1 and 3, which the arrival type
                                // block has already added.
                                if (MC.Signal_coordination == 5 || MC.Signal_coordination == 7)
                                {
                                    fnPlatoonRatio = "1";
                                }
                                else if (MC.Signal_coordination == 6)
                                {
                                    fnPlatoonRatio = "3";
                                }

                                // Divider below the last green period of each movement class, except for the last row of the leg
                                if (i + 1 == MC.Green_periods && !(count == index && mcCount == mcIndex))
                                {
                                    // Only the first green period carries the movement columns.
                                    // Example: a leg with two movements, the first with one item
                                    // of 2 green periods and the second with one item of 1 green
                                    // period. Row 1 has values, row 2 is a divider row (its last
                                    // period, but not the leg's last movement), and row 3 is a
                                    // plain value row because count == index and mcCount ==
                                    // mcIndex.
                                    if (i == 0)
                                    {
                                        odRow.Cells.Add(createDividerCell(m.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell(m.MovVehOD.ODMovName, TextAlignment.Center));
                                        odRow.Cells.Add(createDividerCell(MC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                        // Control text: EQ when non-actuated and the site uses the
                                        // EQ analysis method, NA when non-actuated otherwise, and
                                        // VA when actuated.
                                        odRow.Cells.Add(createDividerCell(MC.Non_actuated ? (site.Signal_analysis_method == enumSISignalAnalysisMethods.EQ ? this.TryFindResource("reportSignalCoordinationControl_EQ") as string : this.TryFindResource("reportSignalCoordinationControl_NA") as string) : this.TryFindResource("reportSignalCoordinationControl_VA") as string, TextAlignment.Center));

                                        // Unconnected legs show the NA text in both travel columns
                                        // and set naFootnote.
                                        if (connected)
                                        {
                                            odRow.Cells.Add(createDividerCell(MC.Travel_distance_stopline_total.ToString("F1"), TextAlignment.Right));
                                            odRow.Cells.Add(createDividerCell(MC.Travel_time_stopline_total.ToString(this._formatTimingResults), TextAlignment.Right));
                                        }
                                        else
                                        {
                                            naFootnote = true;
                                            odRow.Cells.Add(createDividerCell(control, TextAlignment.Right));
                                            odRow.Cells.Add(createDividerCell(control, TextAlignment.Right));
                                        }

                                        odRow.Cells.Add(createSuperscriptWithDividerCell(fnStopline, TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell(this.TryFindResource(string.Format("reportSignalCoordinationCoord_{0}", MC.Signal_coordination)) as string, TextAlignment.Center));
                                        // For Signal_coordination 4, a dash is shown in place of
                                        // Equivalent_AT.
                                        odRow.Cells.Add(createDividerCell(MC.Signal_coordination == 4 ? "-" : MC.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell(fnArrivalType, TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell(MC.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell(fnPercGreen, TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell(MC.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell(fnPlatoonRatio, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        // Fourteen empty cells, the same count as the first-period
                                        // branch, so the green period columns stay in line.
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    }

                                    // Green periods are numbered from 1, so output entries are
                                    // matched on i + 1.
                                    odRow.Cells.Add(createDividerCell((i + 1).ToString(), TextAlignment.Right));

                                    // When no entry has this period number, the row ends after the
                                    // period cell and has no effective green or ratio cells.
                                    var gp = MC.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == i + 1);

                                    if (gp != null)
                                    {
                                        odRow.Cells.Add(createDividerCell(gp.Eff_green.ToString(this._formatTimingResults), TextAlignment.Right));
                                        // The green time ratio is per item, so it is shown on the
                                        // first period only.
                                        odRow.Cells.Add(i == 0 ? createDividerCell(MC.Green_time_ratio.ToString("F3"), TextAlignment.Right) : createDividerCell("", TextAlignment.Right));
                                    }
                                }
                                else
                                {
                                    // Same layout as the divider branch but with plain value
                                    // cells, used for all non-final periods and for the leg's last
                                    // row.
                                    if (i == 0)
                                    {
                                        odRow.Cells.Add(createValueCell(m.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell(m.MovVehOD.ODMovName, TextAlignment.Center));
                                        odRow.Cells.Add(createValueCell(MC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                        odRow.Cells.Add(createDividerCell(MC.Non_actuated ? (site.Signal_analysis_method == enumSISignalAnalysisMethods.EQ ? this.TryFindResource("reportSignalCoordinationControl_EQ") as string : this.TryFindResource("reportSignalCoordinationControl_NA") as string) : this.TryFindResource("reportSignalCoordinationControl_VA") as string, TextAlignment.Center));

                                        if (connected)
                                        {
                                            odRow.Cells.Add(createValueCell(MC.Travel_distance_stopline_total.ToString("F1"), TextAlignment.Right));
                                            odRow.Cells.Add(createValueCell(MC.Travel_time_stopline_total.ToString(this._formatTimingResults), TextAlignment.Right));
                                        }
                                        else
                                        {
                                            naFootnote = true;
                                            odRow.Cells.Add(createValueCell(control, TextAlignment.Right));
                                            odRow.Cells.Add(createValueCell(control, TextAlignment.Right));
                                        }

                                        odRow.Cells.Add(createSuperscriptCell(fnStopline, TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell(this.TryFindResource(string.Format("reportSignalCoordinationCoord_{0}", MC.Signal_coordination)) as string, TextAlignment.Center));
                                        odRow.Cells.Add(createValueCell(MC.Signal_coordination == 4 ? "-" : MC.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptCell(fnArrivalType, TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell(MC.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptCell(fnPercGreen, TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell(MC.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                        odRow.Cells.Add(createSuperscriptCell(fnPlatoonRatio, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        odRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        odRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    }

                                    odRow.Cells.Add(createValueCell((i + 1).ToString(), TextAlignment.Right));

                                    var gp = MC.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == i + 1);

                                    if (gp != null)
                                    {
                                        odRow.Cells.Add(createValueCell(gp.Eff_green.ToString(this._formatTimingResults), TextAlignment.Right));
                                        odRow.Cells.Add(i == 0 ? createValueCell(MC.Green_time_ratio.ToString("F3"), TextAlignment.Right) : createValueCell("", TextAlignment.Right));
                                    }
                                }

                                // Each row is added right after it is built, so table order
                                // follows site, leg, movement, item and period order.
                                this.tablerowgroupCoordMov.Rows.Add(odRow);
                            }
                        }
                    }
                }

                // Platoon dispersion footnote
                bool tempBool = this.UserRepTemplateReportFragment != null
                    ? this.UserRepTemplateReportFragment.FootnotesVisible.Value
                    : Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501).FootnotesVisible;

                // Visibility comes from the template fragment when one is set. Otherwise it comes
                // from the standard settings entry with ReportID 115 and fragment 11501.
                if (tempBool)
                {
                    // The "Yes" text is used only when the site's platoon mode is Yes and the
                    // network applies platoon dispersion. Otherwise the "No" text is used.
                    if (NetworkSiteOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes &&
                        this.Network.IsPlatoonDispersionApplied)
                    {
                        this.runPlatoonDispFootnote.Text = this.TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                    }
                    else
                    {
                        this.runPlatoonDispFootnote.Text = this.TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                    }
                }
                else
                {
                    this.runPlatoonDispFootnote.Text = string.Empty;
                }
            }

            // Padding is applied once, after all sites, so it covers every row added above.
            applyRowLeftRightPadding(tablerowgroupCoordMov);

            // Some footnotes not displayed if footnotes hidden
            bool tempFnBool = this.UserRepTemplateReportFragment != null
                ? this.UserRepTemplateReportFragment.FootnotesVisible.Value
                : Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501).FootnotesVisible;
            
            // Visibility is worked out again in the same way, for the NA footnote and the numbered
            // footnotes.
            if (tempFnBool == false)
            {
                // Clear footnotes if hidden
                this.runNAFootnote.Text = string.Empty;
                tablerowgroupFootNote.Rows.Clear();
            }
            else
            {
                // NA footnote
                this.runNAFootnote.Text = naFootnote == true ? this.TryFindResource("reportSignalCoordinationNAFootnote") as string : string.Empty;

                // Cleared before filling so a rebuild does not repeat footnote rows.
                tablerowgroupFootNote.Rows.Clear();

                // Add footnotes
                PopulateFootnotes(tablerowgroupFootNote, fnDictCoord);
            }
        }

        /// <summary>
        /// Add footnotes to a SortedDictionary (if it doesn't already exist).
        /// </summary>
        /// <param name="fnDict">SortedDictionary of footnotes.</param>
        /// <param name="key">Key of new footnote (numeric string key).</param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Add footnote if it doesn't already exist
            if (!fnDict.ContainsKey(key))
            {
                // Each key looks up its text once, from the resource
                // reportSignalCoordinationFootnote_ plus the key. A later call with the same key
                // changes nothing. If the resource is missing, TryFindResource returns null and
                // null is stored.
                fnDict.Add(key, this.TryFindResource($"reportSignalCoordinationFootnote_{key}") as string);
            }
        }
    }
}
