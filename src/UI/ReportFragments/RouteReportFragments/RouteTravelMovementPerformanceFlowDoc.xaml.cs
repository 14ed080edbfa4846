/*
 * Builds a WPF flow-document report of vehicle travel and movement performance along a route, one
 * block of table rows per route site. Setting a route subscribes two settings events, and they,
 * like a changed report template fragment, call CreateDocumentContent, which hides the table
 * sections or calls PopulateTable. PopulateTable fills the table per site with a header row, an
 * approach row, a flow-weighted "All MCs" row and, unless the output's version starts with "9.0",
 * one row per selected movement class. After that, footnotes are rebuilt only when the template or
 * the standard report settings make them visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    public partial class RouteTravelMovementPerformanceFlowDoc
        :
            BaseRouteOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        /// <summary>
        /// Picks the "1B" variant of the signal offsets footnote in addFootnote when the network's
        /// offset option is not 1.
        /// </summary>
        private bool _refSiteNA;
        /// <summary>
        /// Footnote key that addFootnote treats as the signal offsets footnote instead of a network
        /// summary footnote.
        /// </summary>
        private string _refSiteSuperscript;

        #region Constructor

        public RouteTravelMovementPerformanceFlowDoc()
        {
            // Set before InitializeComponent so the key is ready before any content is built.
            _refSiteSuperscript = "4";

            InitializeComponent();
        }

        #endregion

        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaches from the previous route first, so switching routes doesn't leave two
            // subscriptions that would each rebuild the document.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.RoutePropertyChanged(args);

            // A cleared route leaves the handlers detached, so later settings changes don't
            // rebuild a report with no route.
            if (args.NewValue == null) return;

            // Both settings events share one handler because either change needs only a full
            // rebuild.
            UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The template fragment can be set before the route, and building content needs a
            // route.
            if (Route == null) return;

            CreateDocumentContent();
        }

        #region Event handler

        /// <summary>
        /// Rebuilds the whole document when pedestrian output options or the report's selected
        /// movement classes change.
        /// </summary>
        void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document when standard report fragment settings change.
        /// </summary>
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        protected override void CreateDocumentContent()
        {
            if (Route == null) return;

            if (Output is null) return;

            // Takes the first three characters of the generating version, so "9.0.2" gives "9.0"
            // and "10.1" gives "10."; shorter strings are kept as they are.
            var result = Output.GeneratedByVersion.Count() >= 3
                ? Output.GeneratedByVersion.Substring(0, 3)
                : Output.GeneratedByVersion;

            // With no movement classes shared by all route paths, or with output made by a "9.0"
            // version, the vehicle table and its footnote sections are taken out of the document
            // and nothing is filled.
            if (!Route.MCClasses_ExistInAllPath.Any() || result == "9.0")
            {
                // After the first removal these sections are no longer in Blocks, so later calls
                // return here without removing anything again.
                if (!Blocks.Contains(sectionVehTable)) return;
                if (!Blocks.Contains(sectionVehMovFootNote)) return;

                Blocks.Remove(sectionVehTable);
                Blocks.Remove(sectionFixedFootnotes);
                Blocks.Remove(sectionVehMovFootNote);
                return;
            }

            PopulateTable();
        }

        private void PopulateTable()
        {
            if (Output is null) return;

            // SortedDictionary keeps footnotes ordered by key and lets addFootnote drop duplicate
            // keys.
            var footnotes = new SortedDictionary<string, string>();
            var naText = TryFindResource("reportValueNAText") as string;

            foreach (var rNsite in Route.RouteNwSites)
            {
                // One "*" footnote is added if any site's cost unit differs from the network's;
                // addFootnote ignores the later duplicates.
                if (rNsite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                    addFootnote(footnotes, "*");
            }

            // Seconds per hour; turns hourly totals into per-vehicle seconds and sets the speed
            // scale.
            const float hr_s = 3600; // s
            const float m_km = 1000; // m
            // Feet per mile, used in place of metres per kilometre when the network uses US
            // customary units.
            const float mi_ft = 5_280; // ft
            const string noValueText = "-";

            // The unit labels in the table header are set here, before any rows are built.
            var usCustomaryUnits = Route.Network.Units == (int)enumUnits.US;
            var unit_distance = usCustomaryUnits ? mi_ft : m_km;

            var outputRouteMovementBasedVehicle = Output.OutputRouteMovementBasedVehicle;

            //check the unit here, as the label will be formatted in tableheader.
            if (usCustomaryUnits)
            {
                runTravelDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
            }
            else
            {
                runTravelDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
            }
            runDemFlowRateUnit.Text = TryFindResource("unitstring_Veh_H") as string;
            runArvFlowRateUnit.Text = TryFindResource("unitstring_Veh_H") as string;

            var routeMovementClasses = Route.MCClasses_ExistInAllPath;
            // Keeps only the classes selected for report 303 that also exist in all route paths;
            // Intersect also drops duplicates and keeps the order of the settings list.
            var reportMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 303 && mc.IsSelected)
                .Select(mc => mc.MC_class)
                .Intersect(routeMovementClasses);

            // reset all output data value tables
            tablerowgroupVehicles.Rows.Clear();

            // Header and approach rows span every column, so both use this count.
            var columnCount = tableVehicleMovements.Columns.Count;

            foreach (var rNsite in Route.SortedRouteNwSites)
            {
                #region Row to show site description
                var siteRow = new TableRow();
                var siteCell = new TableCell(createNetworkSiteDataTable(rNsite))
                {
                    ColumnSpan = columnCount,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                siteRow.Cells.Add(siteCell);
                tablerowgroupVehicles.Rows.Add(siteRow);
                #endregion

                var rSite = rNsite.NetworkSite.Site;

                // Picks the site's OD output whose origin and destination match the route's pass
                // through this site.
                var outputRouteMovVeh = rNsite
                    .NetworkSite
                    .SiteOutputset
                    .Output_movement_vehicle_ods
                    .FirstOrDefault(o => o.Origin == rNsite.Origin && o.Destination == rNsite.Destination);

                #region Row to show leg description and orientation
                var rowMergeCellEW = new TableRow();
                rowMergeCellEW.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The label comes from the enumLegOrientation_ resource for the origin leg,
                // followed by " Approach".
                rowMergeCellEW.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{rNsite.Origin}")} Approach"))) { ColumnSpan = this.tableVehicleMovements.Columns.Count });
                tablerowgroupVehicles.Rows.Add(rowMergeCellEW);
                #endregion

                #region Row for "All MCs" data cells
                var legDataRow = new TableRow();
                // The first two cells hold the OD ID and movement name; movement class rows leave
                // these two columns blank.
                legDataRow.Cells.Add(createValueCell(outputRouteMovVeh.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                legDataRow.Cells.Add(createValueCell(outputRouteMovVeh.MovVehOD.ODMovName, TextAlignment.Center, false));

                var totalDelayControl = 0f;
                var totalStops = 0f;
                var totalTravDistance = 0f;
                var totalMidblockDelay = 0d;
                var totalTravTime = 0f;
                var totalMovclassProportionQueuedFlow = 0f;
                var totalMovclassAvgNumCycles = 0f;
                var totalOutputcapconstrFlow = 0f;
                var totalOutputcapconstrFlownoinitial = 0f;
                var totalOutputFlow = 0f;

                foreach (var od in outputRouteMovVeh.SortedExistingOutputMovVehODMCs)
                {
                    // Only classes that were calculated and exist on all route paths feed the "All
                    // MCs" totals.
                    if (!od.Calc_exists) continue;
                    if (!routeMovementClasses.Contains(od.MovVehODMC.MC_class)) continue;

                    totalTravDistance += od.Travel_distance_total;
                    // Midblock delay is weighted by capacity-constrained flow, so dividing by the
                    // flow total later gives a flow-weighted mean.
                    totalMidblockDelay += od.MovVehODMC.Has_extra_midblock_delay ? od.MovVehODMC.Extra_midblock_delay * od.Flow_capconstr : 0d;
                    totalTravTime += od.Travel_time_total;
                    totalDelayControl += od.Delay_control_total_veh;
                    totalStops += od.Stops_total;
                    // Proportion queued and cycles to depart are also weighted by flow; for
                    // example 0.5 at 300 veh/h plus 0.2 at 100 veh/h gives (150 + 20) / 400 =
                    // 0.425.
                    totalMovclassProportionQueuedFlow += od.Proportion_queued * od.Flow_capconstr;
                    totalMovclassAvgNumCycles += od.Avg_num_of_cycles_to_depart * od.Flow_capconstr;
                    totalOutputcapconstrFlow += od.Flow_capconstr;
                    totalOutputcapconstrFlownoinitial += od.Flow_capconstr_no_initial;
                    totalOutputFlow += od.Flow;
                }

                // Each average falls back to 0 when its flow total is 0, so a leg with no flow
                // shows zeros instead of dividing by zero.
                var avgTravDist = totalOutputcapconstrFlownoinitial == 0 ? 0 : totalTravDistance * unit_distance / totalOutputcapconstrFlownoinitial;
                var avgMidblockDelay = totalOutputcapconstrFlow == 0 ? 0 : totalMidblockDelay / totalOutputcapconstrFlow;
                // Distance and time divide by flow that excludes the initial share, while delay,
                // queue and cycle averages divide by full capacity-constrained flow.
                var avgTravTime = totalOutputcapconstrFlownoinitial == 0 ? 0 : totalTravTime * hr_s / totalOutputcapconstrFlownoinitial;
                var avgDelayControl = totalOutputcapconstrFlownoinitial == 0 ? 0 : totalDelayControl * hr_s / totalOutputcapconstrFlownoinitial;
                var avgStopRate = totalOutputcapconstrFlownoinitial == 0 ? 0 : totalStops / totalOutputcapconstrFlownoinitial;
                var propQueued = totalOutputcapconstrFlow == 0 ? 0 : totalMovclassProportionQueuedFlow / totalOutputcapconstrFlow;
                var avgCycles = totalOutputcapconstrFlow == 0 ? 0 : totalMovclassAvgNumCycles / totalOutputcapconstrFlow;
                // Speed comes from the converted averages: with 12 km and 2 h totals over 400
                // veh/h, distance is 12 * 1000 / 400 = 30 m, time is 2 * 3600 / 400 = 18 s, and
                // speed is 3.6 * 30 / 18 = 6 km/h; with feet and seconds the factor 3600 / 5280
                // gives mph.
                var avgSpeed = avgTravTime == 0 ? 0 : hr_s / unit_distance * avgTravDist / avgTravTime;

                legDataRow.Cells.Add(createValueCell("All MCs", TextAlignment.Left, false));
                legDataRow.Cells.Add(createValueCell(avgTravDist.ToString("F1"), false));
                legDataRow.Cells.Add(createValueCell(avgMidblockDelay.ToString("F1"), false));
                legDataRow.Cells.Add(createValueCell(avgTravTime.ToString("F1"), false));
                legDataRow.Cells.Add(createValueCell(avgSpeed.ToString("F1"), false));
                legDataRow.Cells.Add(createValueCell(avgDelayControl.ToString("F1"), false));
                legDataRow.Cells.Add(createValueCell(propQueued.ToString("F2"), false));
                legDataRow.Cells.Add(createValueCell(avgStopRate.ToString("F2"), false));
                legDataRow.Cells.Add(createValueCell(avgCycles.ToString("F2"), false));
                legDataRow.Cells.Add(createValueCell(totalOutputFlow.ToString("F0"), false));
                legDataRow.Cells.Add(createValueCell(totalOutputcapconstrFlow.ToString("F0"), false));

                // Degree of saturation isn't averaged: the approach shows the highest value of any
                // route class.
                var approachDeg_satn = outputRouteMovVeh.ExistingOutputMovVehODMCs
                    .Where(o => routeMovementClasses.Contains(o.MC_class))
                    .Max(o => o.Deg_satn);
                legDataRow.Cells.Add(createValueCell(approachDeg_satn.ToString("F3"), false));

                tablerowgroupVehicles.Rows.Add(legDataRow);
                #endregion

                var generatedByVersion = outputRouteMovementBasedVehicle.NetworkOutput.GeneratedByVersion;
                var version = generatedByVersion.Count() >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;

                // Output from a "9.0" version shows only the "All MCs" row for each site.
                if (version == "9.0") continue;

                #region Row for Movement class data cells
                foreach (var mc in reportMovementClasses)
                {
                    var mcconverter = new MCClassAndSitesToNameConverter();
                    // Converter parameters are the list holding this site and the movement class,
                    // which the converter turns into the class name.
                    var p = new object[] { new List<Site>() { rSite }, mc };
                    var odmc = outputRouteMovVeh.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == mc);

                    var extraMidblockDelay = odmc.MovVehODMC.Has_extra_midblock_delay ? odmc.MovVehODMC.Extra_midblock_delay : 0d;

                    /* initialise the movement row with blank cells at the start */
                    var rowOutputRouteMovVehODMC = new TableRow();
                    // Two blank cells put the class name under the "All MCs" column, so the row
                    // keeps the same 14 columns as the leg row.
                    rowOutputRouteMovVehODMC.Cells.Add(createValueCell("", false));
                    rowOutputRouteMovVehODMC.Cells.Add(createValueCell("", false));

                    var movSiteVolume = Route.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(rNsite.NetworkSite).SelectedVolumeBin;

                    // Volume comes from the scenario's selected volume bin for this site when
                    // there is one, otherwise from the movement class's own volume.
                    var noVolume = movSiteVolume == null
                        ? odmc.MovVehODMC.Volume == 0d
                        : odmc.RetrieveSiteVolumeMovVehODMCFromVolumeBin(movSiteVolume).Volume == 0d;

                    var mcName = mcconverter.Convert(p, typeof(string), false, CultureInfo.CurrentCulture) as string;

                    // A class with zero volume gets dashes in all eleven value columns.
                    if (noVolume)
                    {
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(mcName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(noValueText, false));
                    }
                    else
                    {
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(mcName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Travel_distance_average.ToString("F1"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(extraMidblockDelay.ToString("F1"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Travel_time_average.ToString("F1"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Travel_speed.ToString("F1"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Delay_control_average.ToString("F1"), false));
                        // Proportion queued, stop rate and cycles to depart show the NA text for
                        // single classes; only the "All MCs" row has values for them.
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(naText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(naText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(naText, false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Flow.ToString("F0"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Flow_capconstr.ToString("F0"), false));
                        rowOutputRouteMovVehODMC.Cells.Add(createValueCell(odmc.Deg_satn.ToString("F3"), false));
                    }

                    tablerowgroupVehicles.Rows.Add(rowOutputRouteMovVehODMC);
                }
                #endregion
            }

            // Padding goes on once all rows exist, so it reaches every row built above.
            applyRowLeftRightPadding(tablerowgroupVehicles);

            // A user report template decides footnote visibility when set; otherwise fragment
            // 30302 of standard report 303 decides it.
            var footnoteDet = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 303)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 30302)
                    .FootnotesVisible;

            // Footnote rows are cleared before the visibility check, so hidden footnotes don't
            // stay from an earlier build.
            rowgroupFixedFootnotes.Rows.Clear();
            tablerowgroupFootNote.Rows.Clear();

            if (!footnoteDet) return;

            PopulateFixedFootnotes();
            PopulateFootnotes(tablerowgroupFootNote, footnotes);
        }

        #region create Network Site Data Table
        /// <summary>
        /// Builds a nested one-cell table on the header background in white text, with the site ID
        /// on one line and the site name below; an empty name shows as "NA".
        /// </summary>
        private Table createNetworkSiteDataTable(RouteNwSite site)
        {
            var intersectionTitle = new Paragraph();
            intersectionTitle.Padding = new Thickness(left: 0, top: 0, right: 0, bottom: 0);
            intersectionTitle.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteIDColon") as string));
            intersectionTitle.Inlines.Add(new Run(site.NetworkSite.Site.Intersectionid));
            intersectionTitle.Inlines.Add(new LineBreak());
            intersectionTitle.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteName") as string));
            intersectionTitle.Inlines.Add(new Run(site.NetworkSite.Site.Name == "" ? "NA" : site.NetworkSite.Site.Name));
            var innerTable = new Table()
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                Foreground = Brushes.White
            };

            var innerTableColumn = new TableColumn();
            innerTable.Columns.Add(innerTableColumn);

            var innerTableRowGroup = new TableRowGroup();

            var innerTableRow = new TableRow();

            var innerTableCell = new TableCell(intersectionTitle);
            innerTableRow.Cells.Add(innerTableCell);
            innerTableRowGroup.Rows.Add(innerTableRow);

            innerTable.RowGroups.Add(innerTableRowGroup);

            return innerTable;
        }
        #endregion

        #region PopulateFootnotes
        /// <summary>
        /// Adds each key at most once, so calling it once per site still leaves one footnote per
        /// key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            #region v8.0

            else
            {
                // The signal offsets footnote has three texts: "1C" when the network's offset
                // option is 1, else "1B" when _refSiteNA is set, else "1".
                if (key.Equals(_refSiteSuperscript))
                {
                    if (Route.Network.SignalOffsetOption == 1)
                    {
                        // These format strings have no placeholder, so the key doesn't change
                        // which resource is looked up.
                        fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1C", key)) as string);
                    }
                    else if (_refSiteNA)
                    {
                        fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1B", key)) as string);
                    }
                    else
                    {
                        fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1", key)) as string);
                    }
                }
                else
                {
                    // Other keys map to the reportNetworkSummaryFootnote_ resource with that key
                    // as suffix, so "*" looks up reportNetworkSummaryFootnote_*.
                    fnDict.Add(key, TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
                }
            }

            #endregion
        }

        #endregion

        #region PopulateFixedFootnotes

        /// <summary>
        /// Adds the one arrival flows note row; PopulateTable clears this row group first, so
        /// repeated builds don't stack copies.
        /// </summary>
        private void PopulateFixedFootnotes()
        {
            var footnoteRow = new TableRow();

            var footnote = new Paragraph();
            footnote.Inlines.Add(new Run(TryFindResource("reportArrivalFlowsNote") as string));

            var footnoteCell = new TableCell(footnote);
            footnoteRow.Cells.Add(footnoteCell);

            rowgroupFixedFootnotes.Rows.Add(footnoteRow);
        }

        #endregion

    }
}
