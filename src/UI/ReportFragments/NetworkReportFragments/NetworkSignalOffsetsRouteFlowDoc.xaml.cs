/*
 * Builds a flow-document report of signal offsets along routes. For each route the network sorts
 * for offset calculation, it writes a heading paragraph and a table. The table's first column
 * holds row labels and each later column holds one site on the route. CreateDocumentContent
 * rebuilds everything when the network raises its offset-data event or when the report template
 * fragment changes. Each table is filled site by site in route order, and running values such as
 * previous start times and carried stop-line travel pass from one site to the next. Footnotes
 * collect in a sorted dictionary and are written after the tables, with numeric keys first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Utilities;
using SW = System.Windows.Controls;
using SWD = System.Windows.Documents;
using SWM = System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkSignalOffsetsRouteFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// These are the texts for the calculated-offset row. A site shows _valueTrueStr the first
        /// time it is met and _valueFalseStr once its IsOffsetCalculated flag is set.
        /// </summary>
        private string _valueTrueStr;
        private string _valueFalseStr;
        /// <summary>
        /// This is the footnote key. It appears as a superscript beside the active reference site's
        /// ID and is also the key of the footnote that CreateDocumentContent always adds.
        /// </summary>
        private string _refSiteSuperscript;
        /// <summary>
        /// When this is true, addFootnote picks the footnote resource with suffix B, unless
        /// SignalOffsetOption is 1. The constructor leaves it false.
        /// </summary>
        private bool _refSiteNA;
        private bool _showFootnoteX;
        /// <summary>
        /// This is the number format for timing values. It is read once from user settings in the
        /// constructor, so this instance does not see later changes to that setting.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSignalOffsetsRouteFlowDoc()
        {
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
            _refSiteSuperscript = "1";
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// Moves the offset-data subscription from the old network to the new one, so the document
        /// only rebuilds for the network it currently shows. Without the unsubscribe, the old
        /// network would keep invoking the handler.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
                (args.OldValue as Network).NetworkOutputSignalOffsetDataChanged -= Network_NetworkOutputSignalOffsetDataChanged;

            if (Network != null)
                Network.NetworkOutputSignalOffsetDataChanged += Network_NetworkOutputSignalOffsetDataChanged;
        }

        /// <summary>
        /// Rebuilds when the template fragment changes, because footnote visibility is read from
        /// that fragment. Nothing is built until a network is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network == null)
                return;

            CreateDocumentContent();
        }

        /// <summary>
        /// The rebuild runs through Dispatcher.Invoke, so flow-document elements are touched on
        /// their owning thread and the caller waits until the rebuild finishes. Network is checked
        /// again inside the delegate because it may have been cleared by then. An exception from
        /// the rebuild does not reach the network that raised the event.
        /// </summary>
        protected virtual void Network_NetworkOutputSignalOffsetDataChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (Network == null)
                        return;
                    CreateDocumentContent();
                }));
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds when the standard report fragment settings change. Those settings supply
        /// footnote visibility when no template fragment is attached.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Nothing is built until output exists. Callers check Network, and this method checks
            // Output.
            if (Output == null)
                return;

            // Footnotes for this build, keyed by marker. addFootnote ignores a key that is already
            // present.
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            // Checks run in order, and the first match wins. Each of the three early cases shows a
            // note in place of the results section and returns before any table is built.
            if (Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNonCoord") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // This runs only after the empty case, so there is at least one site in the offset
            // output. One site in total with no CCGs gives the single-site note.
            if ((Network.SortedSignalNetworkSites.Count() == 1) && (Network.SortedNetworkCCGs.Count() == 0))
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleSite") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // One CCG with no sites outside any CCG means every site is in that group, which gives
            // the single-CCG note.
            if ((Network.SortedNetworkCCGs.Count() == 1) && (Network.SortedSignalNetworkSites_NotInCCG.Count() == 0))
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleCCG") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // The note is cleared before the route checks below, which may set it again.
            runNote.Text = "";
            // The network's site offset order is updated before any route table reads the sites.
            Network.UpdateNetworkSiteOffsetOrder();
            // The reference-site footnote is added for every build that gets this far, whether or
            // not a reference site appears in a table.
            addFootnote(footnotes, _refSiteSuperscript);

            // Check if routes are defined
            if (Network.Routes.Count() == 0)
            {
                // "No routes defined" and "routes exist but none are sorted for offset
                // calculation" give different notes. In both cases the loop below adds no tables.
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNoRoutesDef") as string;
            }
            else if (Network.SortedRoutesForOffsetsCalc.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNoRoutes") as string;
            }
            else
            {
                // When there are routes to show, the note section is removed so only the tables
                // remain.
                Blocks.Remove(sectionNote);
            }

            // Earlier headings and tables are cleared, so repeated rebuilds do not stack copies.
            sectionRouteSignalOffsetsTable.Blocks.Clear();
            // Each route adds a heading paragraph followed by its table, in the network's sorted
            // route order.
            foreach (var route in Network.SortedRoutesForOffsetsCalc)
            {
                Paragraph paragMessage = new Paragraph() { TextAlignment = TextAlignment.Left };
                PopulateRouteMessageParagraph(route, paragMessage);
                sectionRouteSignalOffsetsTable.Blocks.Add(paragMessage);

                Table tableRouteOffsets = new Table() { CellSpacing = 0 };
                tableRouteOffsets.Style = TryFindResource("outputReportStyleTable") as Style;
                PopulateRouteOffsetTable(route, tableRouteOffsets, false);
                sectionRouteSignalOffsetsTable.Blocks.Add(tableRouteOffsets);
            }

            bool footnotesVisible;
            // Visibility comes from the attached template fragment when there is one. Otherwise it
            // comes from the standard report settings entry with report ID 209 and fragment ID
            // 20902.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 209).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20902).FootnotesVisible;

            if (footnotesVisible)
            {
                // Rows are cleared before refilling so rebuilds do not duplicate footnotes. When
                // footnotes are hidden, the rows are only cleared.
                GenerateSpecialFootnotes();

                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
                tablerowgroupFootnote.Rows.Clear();
        }

        /// <summary>
        /// Writes the route heading: ID and name in bold, then priority, offset method and MC
        /// class, each on its own line.
        /// </summary>
        private void PopulateRouteMessageParagraph(Route route, Paragraph paragMessage)
        {
            // Cleared first so the same paragraph can be refilled.
            paragMessage.Inlines.Clear();

            Run routeIDRun = new Run() { FontWeight = FontWeights.Bold };
            routeIDRun.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResultsRouteID"), route.RouteID);
            paragMessage.Inlines.Add(routeIDRun);
            paragMessage.Inlines.Add(new LineBreak());

            Run routeNameRun = new Run() { FontWeight = FontWeights.Bold };
            // Only an empty name is replaced by NA.
            routeNameRun.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResultsRouteName"), (route.Name == "" ? "NA" : route.Name));
            paragMessage.Inlines.Add(routeNameRun);
            paragMessage.Inlines.Add(new LineBreak());

            Run routinePriorityRun = new Run();
            // SignalOffsetPriority is shown one-based, so a stored 0 prints as 1.
            routinePriorityRun.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResultsPriority"), (route.SignalOffsetPriority + 1).ToString());
            paragMessage.Inlines.Add(routinePriorityRun);
            paragMessage.Inlines.Add(new LineBreak());

            Run OptionRun = new Run();
            // With SignalOffsetOption 1 the method reads the literal User. Any other value looks
            // up signal_offset_method_ plus the route's method; for example, method 2 looks up
            // signal_offset_method_2.
            switch (Network.SignalOffsetOption)
            {
                case 1:
                    OptionRun.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResultsOffsetMethod"), "User");
                    break;
                default:
                    OptionRun.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResultsOffsetMethod"), TryFindResource("signal_offset_method_" + route.SignalOffsetMethod));
                    break;
            }
            paragMessage.Inlines.Add(OptionRun);
            paragMessage.Inlines.Add(new LineBreak());

            Run MCOption = new Run();
            // The MC class name is found the same way, through mc_name_ plus the route's class.
            MCOption.Text = string.Format((string)TryFindResource("reportNetworkSignalOffsetsRouteResults_MC"), TryFindResource("mc_name_" + route.SignalOffsetCalMCClass));
            paragMessage.Inlines.Add(MCOption);
            paragMessage.Inlines.Add(new LineBreak());
        }

        /// <summary>
        /// Builds one route's table. All rows are created up front, one cell per shown site is
        /// appended to each row, and the rows join the table only at the end. Columns and row
        /// groups are cleared first, so a table can be refilled.
        /// </summary>
        private void PopulateRouteOffsetTable(Route route, Table tableRouteOffsets, bool showFootnote)
        {
            string unitFormat = (string)TryFindResource("reportNetworkSignalOffsetsTimingAndUnitFormat");
            string timeUnit = (string)TryFindResource("unitstring_Sec");
            string distUnit;
            // Units 0 selects the meter label, and any other value selects feet. The distance
            // label is used for the travel-distance and queue-distance rows.
            switch (route.Network.Units)
            {
                case 0:
                    distUnit = (string)TryFindResource("unitstring_M");
                    break;
                default:
                    distUnit = (string)TryFindResource("unitstring_Ft");
                    break;
            }

            Thickness inset = new Thickness(3, 0, 0, 0);

            tableRouteOffsets.Columns.Clear();
            tableRouteOffsets.RowGroups.Clear();

            // The table has one column per route site plus the label column. Up to 12 columns use
            // fixed widths; for example, 11 sites give 12 columns, 170 wide for labels and 50 for
            // each value. Above 12, value columns size to their content and the label column
            // narrows to 150.
            int numberofColumns = route.SortedRouteNwSites.Count() + 1;
            GridLength headerWidth;
            GridLength valueWidth;
            if (numberofColumns <= 12)
            {
                headerWidth = new GridLength(170);
                valueWidth = new GridLength(50);
            }
            else
            {
                headerWidth = new GridLength(150);
                valueWidth = new GridLength(1.0, GridUnitType.Auto);
            }

            tableRouteOffsets.Columns.Add(new TableColumn() { Width = headerWidth });
            for (int i = 1; i < numberofColumns; i++)
            {
                tableRouteOffsets.Columns.Add(new TableColumn() { Width = valueWidth });
            }

            // Each row collects one quantity across all sites. The order in which the rows are
            // added to the row group at the end sets the display order.
            TableRow tableRow_Intersection = new TableRow();
            TableRow tableRow_RefPhase = new TableRow();
            TableRow tableRow_Offset = new TableRow();
            TableRow tableRow_CalOffset = new TableRow();
            TableRow tableRow_Approach = new TableRow();
            TableRow tableRow_Turn = new TableRow();
            TableRow tableRow_StoplineTravelDist = new TableRow();
            TableRow tableRow_StoplineTravelTime = new TableRow();
            TableRow tableRow_StartPhase = new TableRow();
            TableRow tableRow_RelOffsetPhase = new TableRow();
            TableRow tableRow_RelOffsetMovement = new TableRow();
            TableRow tableRow_PhaseTime = new TableRow();
            TableRow tableRow_DGreenStartTime = new TableRow();
            TableRow tableRow_DGreenTime = new TableRow();
            TableRow tableRow_EGreenStartTime = new TableRow();
            TableRow tableRow_EGreenTime = new TableRow();
            TableRow tableRow_GreenTimeRatio = new TableRow();
            TableRow tableRow_ArrivalGreen = new TableRow();
            TableRow tableRow_PlatoonRatio = new TableRow();
            TableRow tableRow_AT = new TableRow();
            TableRow tableRow_AverDelay = new TableRow();
            TableRow tableRow_BackQueueDist = new TableRow();
            TableRow tableRow_BackQueueVeh = new TableRow();
            TableRow tableRow_Stops = new TableRow();
            TableRow tableRow_PropQueued = new TableRow();

            // The site ID row is headed with the same superscript cell factory as its values, with
            // an empty superscript. The other rows use the row-header cell with the left inset.
            tableRow_Intersection.Cells.Add(createValueCellWithSuperScript((string)TryFindResource("reportNetworkSignalOffsetsSiteID"), "", TextAlignment.Left, false));
            tableRow_RefPhase.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsRefPhase"), inset));
            // Rows that carry a unit build their label through unitFormat, with the time or
            // distance unit resolved above.
            tableRow_Offset.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsOffset"), timeUnit), inset));
            tableRow_CalOffset.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsCalcOffset"), inset));
            tableRow_Approach.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsApproach"), inset));
            tableRow_Turn.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsTurn"), inset));
            tableRow_StoplineTravelDist.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsStoplineTravelDist"), distUnit), inset));
            tableRow_StoplineTravelTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsStoplineTravelTime"), timeUnit), inset));
            tableRow_StartPhase.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsStartPhase"), inset));
            tableRow_RelOffsetPhase.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsRelOffsetPhase"), timeUnit), inset));
            tableRow_RelOffsetMovement.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsRelOffsetMov"), timeUnit), inset));
            tableRow_PhaseTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsPhaseTime"), timeUnit), inset));
            tableRow_DGreenStartTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsDisplayGreenStart"), timeUnit), inset));
            tableRow_DGreenTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsDisplayGreenTime"), timeUnit), inset));
            tableRow_EGreenStartTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsEffGreenStart"), timeUnit), inset));
            tableRow_EGreenTime.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsEffGreenTime"), timeUnit), inset));
            tableRow_GreenTimeRatio.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsGreenTimeRatio"), inset));
            tableRow_ArrivalGreen.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsArrivGreen"), inset));
            tableRow_PlatoonRatio.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsPlatoonRatio"), inset));
            tableRow_AT.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsAT"), inset));
            tableRow_AverDelay.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsAverDelay"), timeUnit), inset));
            tableRow_BackQueueDist.Cells.Add(createRowHeaderCell(string.Format(unitFormat, (string)TryFindResource("reportNetworkSignalOffsetsBackQueueDist"), distUnit), inset));
            tableRow_BackQueueVeh.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsBackQueueVeh"), inset));
            tableRow_Stops.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsEffStopRate"), inset));
            tableRow_PropQueued.Cells.Add(createRowHeaderCell((string)TryFindResource("reportNetworkSignalOffsetsPropQueued"), inset));

            // Running state for the walk. siteid counts every iterated site, including skipped
            // ones. prevphasetime and preveffstarttime hold the last shown site's rounded start
            // times. The reloffset values persist, so a site in the same CCG reuses the last
            // computed value.
            int siteid = 0;
            int preveffstarttime = 0;
            int prevphasetime = 0;
            int reloffsetphase = 0;
            int reloffsetmovement = 0;
            // Stop-line travel time and distance accumulated from sites that get no column. These
            // totals are added into the next shown site's values.
            float stoplinetrvtime = 0;
            float stoplinetrvdist = 0;

            NetworkSite prevNwSite = null;
            RouteNwSite prevRnwSite = null;
            foreach (var rnwSite in route.SortedRouteNwSites)
            {
                siteid++;
                var nwSite = rnwSite.NetworkSite;
                var output_set = nwSite.SiteOutputset;
                Output_movement_vehicle_od_mc_gp output_odmcgp = null;

                // Finds the output record for this site's origin and destination, then its entry
                // for the route's MC class. A site with no entry for that class is skipped, and
                // its travel is not added to the carried totals.
                var output_movement_vehicle_od_mcs = output_set.Output_movement_vehicle_ods_exists.Where(r => ((r.Origin == rnwSite.Origin) && (r.Destination == rnwSite.Destination))).FirstOrDefault().CurrentVersionOutputMovementVehicleODMCs.Where(c => c.MC_class == route.SignalOffsetCalMCClass).FirstOrDefault();
                if (output_movement_vehicle_od_mcs == null)
                    continue;

                // The choice of group depends on repeats. For example, if a network site appears
                // at iterations 2 and 3, both visits take the first group. If it appears at
                // iterations 1 and 3, the first visit takes the group flagged Coord_mov_runs and
                // the second takes the first group.
                if ((route.SortedRouteNwSites.Count(s => (s.NetworkSite == nwSite)) > 1) && (siteid > 1))
                    output_odmcgp = output_movement_vehicle_od_mcs.Output_movement_vehicle_od_mc_gps.FirstOrDefault();
                else
                    output_odmcgp = output_movement_vehicle_od_mcs.Output_movement_vehicle_od_mc_gps.Where(g => g.Coord_mov_runs).FirstOrDefault();

                // A site with no output record for this route gets no column.
                var output_site_route = output_set.Output_site_routes.Where(r => r.Route_id == route.Route_id).FirstOrDefault();
                if (output_site_route == null)
                {
                    // Sites not on the route output carry their travel time and distance over to the next site
                    if (nwSite.Site.IsSignControlled || (output_movement_vehicle_od_mcs.Effective_control == 4))
                    {
                        // Only sign-controlled sites, or movements with Effective_control 4, carry
                        // their travel forward. Other sites off the route output add nothing.
                        stoplinetrvtime += output_movement_vehicle_od_mcs.Travel_time_stopline_total;
                        stoplinetrvdist += output_movement_vehicle_od_mcs.Travel_distance_stopline_total;
                    }
                    continue;
                }

                // This is the input movement with the same origin, destination and MC class. Its
                // Coordination_type sets the footnote flag.
                var movement = nwSite.Site.SortedExistingMovVehODs.Where(m => (m.Origin == rnwSite.Origin && m.Destination == rnwSite.Destination)).FirstOrDefault().ExistingMovVehODMCs.Where(c => c.MC_class == route.SignalOffsetCalMCClass).FirstOrDefault();

                if (movement.Coordination_type != 3)
                {
                    showFootnote = true;
                }

                // Only the active reference site gets the superscript marker that matches the
                // reference-site footnote.
                if (nwSite.IsReference_active)
                {
                    tableRow_Intersection.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, _refSiteSuperscript, TextAlignment.Center, true));
                }
                else
                {
                    tableRow_Intersection.Cells.Add(createValueCellWithSuperScript(nwSite.Site.Intersectionid, "", TextAlignment.Center, true));
                }

                // The reference phase name comes from the first output phase flagged as the
                // reference phase.
                tableRow_RefPhase.Cells.Add(createBorderedValueCell(output_set.CurrentOutputSequence.SortedOutputPhases.Where(ph => ph.IsReferencePhase).FirstOrDefault().Phase.Name));
                tableRow_Offset.Cells.Add(createBorderedValueCell(output_set.NwSiteOffset.ToString("F0")));

                // With SignalOffsetOption 1, every site shows No and the flags are left alone.
                // Otherwise a site shows Yes the first time it is met and is then flagged. Later
                // appearances show No, whether in this route or a later route's table, so route
                // order decides which table shows Yes.
                if (Network.SignalOffsetOption == 1)
                {
                    tableRow_CalOffset.Cells.Add(createBorderedValueCell(_valueFalseStr));
                }
                else
                {
                    tableRow_CalOffset.Cells.Add(createBorderedValueCell(nwSite.IsOffsetCalculated ? _valueFalseStr : _valueTrueStr));
                    if (!nwSite.IsOffsetCalculated)
                        nwSite.IsOffsetCalculated = true;
                }

                // The approach label comes from the resource enumLegOrientationsShort_ plus the
                // origin value.
                tableRow_Approach.Cells.Add(createBorderedValueCell(TryFindResource("enumLegOrientationsShort_" + rnwSite.Origin) as string));
                tableRow_Turn.Cells.Add(createBorderedValueCell(rnwSite.TurnName));
                // The shown value includes any carried travel. For example, 120.0 here plus 80.0
                // carried prints 200.0. The carry is reset right after use.
                tableRow_StoplineTravelDist.Cells.Add(createBorderedValueCell((output_movement_vehicle_od_mcs.Travel_distance_stopline_total + stoplinetrvdist).ToString("F1")));
                stoplinetrvdist = 0;
                tableRow_StoplineTravelTime.Cells.Add(createBorderedValueCell((output_movement_vehicle_od_mcs.Travel_time_stopline_total + stoplinetrvtime).ToString(_formatTimingResults)));
                stoplinetrvtime = 0;

                if (output_odmcgp != null)
                {
                    tableRow_StartPhase.Cells.Add(createBorderedValueCell(nwSite.SiteOutputset.CurrentOutputSequence.Sequence.SortedPhases.FirstOrDefault(p => p.Position == output_odmcgp.Start_phase).Name));
                }

                // Two consecutive shown sites count as being in the same CCG only when both belong
                // to one non-null CCG.
                bool sameCCG = (prevNwSite != null) && (prevNwSite.NetworkCCG != null) && (prevNwSite.NetworkCCG == nwSite.NetworkCCG);

                // Across CCGs, the phase offset is this site's rounded start minus the previous
                // site's. The start is the displayed green start, or the start phase's Change_time
                // when offsets are defined at start of phase. Within a CCG, the last value is
                // kept.
                if (!sameCCG)
                {
                    if (Network.OffsetDefinition != (int)Network.enumOffsetDefinition.StartOfPhase)
                        reloffsetphase = (int)Math.Round((double)output_odmcgp.Displayed_start_time) - prevphasetime;
                    else
                        reloffsetphase = (int)Math.Round((double)output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == output_odmcgp.Start_phase).Change_time) - prevphasetime;
                }

                // A negative difference wraps by this site's cycle. For example, start 10,
                // previous 70 and cycle 90 give -60, then 30.
                if (reloffsetphase < 0)
                {
                    reloffsetphase = (int)Math.Round((double)output_set.CurrentOutputSequence.Cycle_time) + reloffsetphase;
                }

                // The site at route position 0 always shows 0.
                tableRow_RelOffsetPhase.Cells.Add(createBorderedValueCell(rnwSite.Position == 0 ? "0" : reloffsetphase.ToString("F0")));

                if (!sameCCG)
                {
                    // The movement offset follows the same rule, using the effective green start.
                    reloffsetmovement = (int)Math.Round((double)output_odmcgp.Eff_start_time) - preveffstarttime;
                }

                if (reloffsetmovement < 0)
                {
                    reloffsetmovement = (int)Math.Round((double)output_set.CurrentOutputSequence.Cycle_time) + reloffsetmovement;
                }

                // A site in the same CCG as a preceding position-0 site also shows 0, since the
                // carried value belongs to that site.
                if (sameCCG && (prevRnwSite != null) && (prevRnwSite.Position == 0))
                {
                    tableRow_RelOffsetMovement.Cells.Add(createBorderedValueCell("0"));
                }
                else
                {
                    tableRow_RelOffsetMovement.Cells.Add(createBorderedValueCell(rnwSite.Position == 0 ? "0" : reloffsetmovement.ToString("F0")));
                }

                // The start-phase, phase-time and green rows get a cell only when a group was
                // found.
                if (output_odmcgp != null)
                {
                    // Green time
                    tableRow_PhaseTime.Cells.Add(createBorderedValueCell(output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == output_odmcgp.Start_phase).Change_time.ToString(_formatTimingResults)));

                    // Display Green Start
                    tableRow_DGreenStartTime.Cells.Add(createBorderedValueCell(output_odmcgp.Displayed_start_time.ToString(_formatTimingResults)));

                    // Displayed green that runs past the cycle end wraps. For example, start 80,
                    // end 15 and cycle 90 give 90 - 80 + 15 = 25.
                    if (output_odmcgp.Displayed_end_time >= output_odmcgp.Displayed_start_time)
                        tableRow_DGreenTime.Cells.Add(createBorderedValueCell((output_odmcgp.Displayed_end_time - output_odmcgp.Displayed_start_time).ToString(_formatTimingResults)));
                    else
                        tableRow_DGreenTime.Cells.Add(createBorderedValueCell((output_set.CurrentOutputSequence.Cycle_time - output_odmcgp.Displayed_start_time + output_odmcgp.Displayed_end_time).ToString(_formatTimingResults)));

                    // Effective Green Start
                    tableRow_EGreenStartTime.Cells.Add(createBorderedValueCell(output_odmcgp.Eff_start_time.ToString(_formatTimingResults)));
                    tableRow_EGreenTime.Cells.Add(createBorderedValueCell(output_odmcgp.Eff_green.ToString(_formatTimingResults)));
                }

                tableRow_GreenTimeRatio.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Green_time_ratio.ToString("F3")));
                tableRow_ArrivalGreen.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Perc_arriving_during_green.ToString("F1")));
                tableRow_PlatoonRatio.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Platoon_ratio.ToString("F3")));

                // For Effective_control 4, the AT cell shows a dash.
                if (output_movement_vehicle_od_mcs.Effective_control != 4)
                {
                    tableRow_AT.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Equivalent_AT.ToString("F0")));
                }
                else
                {
                    tableRow_AT.Cells.Add(createBorderedValueCell("-"));
                }

                tableRow_AverDelay.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Delay_control_average.ToString("F1")));

                // Percentile_queue_option 2 switches both queue rows to mean values. Every other
                // option uses percentile values.
                if (route.Network.Percentile_queue_option != 2)
                {
                    tableRow_BackQueueDist.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Queue_dist_maxback_percentile.ToString("F1")));
                    tableRow_BackQueueVeh.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Queue_maxback_percentile.ToString("F1")));
                }
                else
                {
                    tableRow_BackQueueDist.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Queue_dist_maxback_mean.ToString("F1")));
                    tableRow_BackQueueVeh.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Queue_maxback_mean.ToString("F1")));
                }

                tableRow_Stops.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Stop_rate.ToString("F2")));
                tableRow_PropQueued.Cells.Add(createBorderedValueCell(output_movement_vehicle_od_mcs.Proportion_queued.ToString("F2")));

                // The previous-site values for the next iteration use the same start definition as
                // the difference above, so the next difference compares like with like.
                if (Network.OffsetDefinition != (int)Network.enumOffsetDefinition.StartOfPhase)
                    prevphasetime = (int)Math.Round((double)output_odmcgp.Displayed_start_time);
                else
                    prevphasetime = (int)Math.Round((double)output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == output_odmcgp.Start_phase).Change_time);

                // This is the rounded effective green start, used for the next site's movement
                // offset.
                preveffstarttime = (int)Math.Round((double)output_odmcgp.Eff_start_time);

                prevNwSite = nwSite;
                prevRnwSite = rnwSite;
                // The carried travel is zeroed again because this site has consumed it.
                stoplinetrvtime = 0;
                stoplinetrvdist = 0;
            }

            // All rows go into a single group, and the order of these adds is the display order.
            TableRowGroup rowgroup = new TableRowGroup();
            rowgroup.Rows.Add(tableRow_Intersection);
            rowgroup.Rows.Add(tableRow_RefPhase);
            rowgroup.Rows.Add(tableRow_Offset);
            rowgroup.Rows.Add(tableRow_CalOffset);
            rowgroup.Rows.Add(tableRow_Approach);
            rowgroup.Rows.Add(tableRow_Turn);
            rowgroup.Rows.Add(tableRow_StoplineTravelDist);
            rowgroup.Rows.Add(tableRow_StoplineTravelTime);
            rowgroup.Rows.Add(tableRow_StartPhase);
            rowgroup.Rows.Add(tableRow_RelOffsetPhase);
            rowgroup.Rows.Add(tableRow_RelOffsetMovement);
            rowgroup.Rows.Add(tableRow_PhaseTime);
            rowgroup.Rows.Add(tableRow_DGreenStartTime);
            rowgroup.Rows.Add(tableRow_DGreenTime);
            rowgroup.Rows.Add(tableRow_EGreenStartTime);
            rowgroup.Rows.Add(tableRow_EGreenTime);
            rowgroup.Rows.Add(tableRow_GreenTimeRatio);
            rowgroup.Rows.Add(tableRow_ArrivalGreen);
            rowgroup.Rows.Add(tableRow_PlatoonRatio);
            rowgroup.Rows.Add(tableRow_AT);
            rowgroup.Rows.Add(tableRow_AverDelay);
            rowgroup.Rows.Add(tableRow_BackQueueDist);
            rowgroup.Rows.Add(tableRow_BackQueueVeh);
            rowgroup.Rows.Add(tableRow_Stops);
            rowgroup.Rows.Add(tableRow_PropQueued);
            tableRouteOffsets.RowGroups.Add(rowgroup);
        }

        /// <summary>
        /// Writes footnotes in two passes: keys made only of digits first, then all others. Within
        /// each pass, keys are ordered by length and, because OrderBy is stable, by key within
        /// equal length. For example, the numeric keys print as 1, 2, 10 rather than 1, 10, 2.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // numbered footnotes first
                if (!kvp.Key.All(char.IsDigit))
                {
                    continue;
                }

                AddNewFootNoteRow(kvp, rowgroup);

            }

            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // then the remaining footnotes
                if (kvp.Key.All(char.IsDigit))
                {
                    continue;
                }

                AddNewFootNoteRow(kvp, rowgroup);

            }

        }

        /// <summary>
        /// Adds a two-cell row: the key drawn with the footnote superscript brush, and the footnote
        /// text beside it.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            TableRow trFootnote = new TableRow();
            TableCell tcFootnoteKey = new TableCell();
            TableCell tcFootnoteValue = new TableCell();
            tcFootnoteKey.Blocks.Add(new Paragraph(new Run(kvp.Key)) { Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as SWM.Brush, TextAlignment = TextAlignment.Left });
            tcFootnoteValue.Blocks.Add(new Paragraph(new Run(kvp.Value)) { TextAlignment = TextAlignment.Left });
            trFootnote.Cells.Add(tcFootnoteKey);
            trFootnote.Cells.Add(tcFootnoteValue);
            rowgroup.Rows.Add(trFootnote);
        }

        /// <summary>
        /// Adds each key once. The text resource is the base name plus the key, with suffix C when
        /// SignalOffsetOption is 1, otherwise suffix B when _refSiteNA is set, otherwise no suffix.
        /// For example, key 1 with option 1 looks up reportNetworkSignalOffsetsFootnote_1C.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            if (Network.SignalOffsetOption == 1)
            {
                fnDict.Add(key, (string)TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}C", key)));
                return;
            }

            if (_refSiteNA)
            {
                fnDict.Add(key, (string)TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}B", key)));
                return;
            }

            fnDict.Add(key, (string)TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_{0}", key)));
        }

        private void GenerateSpecialFootnotes()
        {
        }
    }
}
