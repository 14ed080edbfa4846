/*
 * Builds a WPF flow-document report of signal offsets along network routes: each route eligible
 * for offset calculation gets a bold description paragraph and a transposed table with one column
 * per route site and one row per measure. CreateDocumentContent is the single entry point. It
 * reruns when the current network raises its offset-data event, marshalled through the Dispatcher,
 * and when the user report template fragment changes. Before drawing any table it checks the
 * network's shape and may show an explanatory note in place of the results section. Footnotes are
 * gathered in a sorted dictionary during the build and written out at the end, with digit-only
 * keys first.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkSignalOffsetsRouteFlowDoc : Controls.BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Display text for the boolean cells of the calculated-offset row.
        /// </summary>
        private string _valueTrueStr;
        private string _valueFalseStr;
        /// <summary>
        /// Superscript placed after the active reference site's ID; the same string is the key of
        /// the reference-site footnote, so the mark and the footnote stay paired.
        /// </summary>
        private string _refSiteSuperscript;
        /// <summary>
        /// When set (and offsets are not user-defined), addFootnote picks the footnote text variant
        /// with the B suffix.
        /// </summary>
        private bool _refSiteNA;
        private bool _showFootnoteX;
        /// <summary>
        /// Number format for timing cells, read once per instance, so a settings change made later
        /// only shows in a newly created document.
        /// </summary>
        private string _formatTimingResults;

        #region Constructors

        public AssignNetworkSignalOffsetsRouteFlowDoc()
        {
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
            _refSiteSuperscript = "1";
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            // InitializeComponent loads the XAML and connects the named elements used below, such
            // as runNote, sectionNote, sectionRouteSignalOffsetsResults,
            // sectionRouteSignalOffsetsTable and tablerowgroupFootnote.
            InitializeComponent();
        }

        #endregion

        #region Control properties

        /// <summary>
        /// Moves the offset-data subscription from the previous scheme's network to the new one, so
        /// a network that is no longer shown stops triggering rebuilds of this document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            var oldScheme = args.OldValue as AssignScheme;
            if (oldScheme != null && oldScheme.Network != null)
            {
                oldScheme.Network.NetworkOutputSignalOffsetDataChanged -= Network_NetworkOutputSignalOffsetDataChanged;
            }
            if (AssignScheme != null && Network != null)
            {
                AssignScheme.Network.NetworkOutputSignalOffsetDataChanged += Network_NetworkOutputSignalOffsetDataChanged;
            }
        }

        /// <summary>
        /// Rebuilds because footnote visibility is read from the template fragment when one is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the document when offset output changes, skipping the rebuild when no network
        /// is available.
        /// </summary>
        protected virtual void Network_NetworkOutputSignalOffsetDataChanged(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the rebuild synchronously on the document's thread, since
                // flow content can only be changed there; any exception it throws is caught and
                // dropped, leaving whatever content was built up to that point.
                Dispatcher.Invoke(DispatcherPriority.Normal, () =>
                {
                    if (Network != null)
                    {
                        CreateDocumentContent();
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds so that the standard report footnote setting is read again.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Control update

        /// <summary>
        /// Rebuilds the whole report: early exits for networks with nothing to coordinate, then one
        /// message paragraph and one table per route, then the footnote rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no output there is nothing to report, and the existing content is left
            // untouched.
            if (Output == null) return;

            var _network = AssignScheme.Network;

            // Footnote superscript key to footnote text; filled during the build and read by
            // PopulateFootnotes at the end.
            SortedDictionary<string, string> footnoteDict = new SortedDictionary<string, string>();

            #region Process tables

            // No site has offset output, so the non-coordinated note is shown and the results
            // section is taken out of the document.
            if (_network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNonCoord") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // A single signal site with no CCG has nothing to be offset against, so only the
            // single-site note is shown.
            if (_network.SortedSignalNetworkSites.Count() == 1 && _network.SortedNetworkCCGs.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleSite") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // The whole network is one CCG with no sites outside it, so only the single-CCG note
            // is shown.
            if (_network.SortedNetworkCCGs.Count() == 1 && _network.SortedSignalNetworkSites_NotInCCG.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteSingleCCG") as string;
                Blocks.Remove(sectionRouteSignalOffsetsResults);
                return;
            }

            // Past the early exits, the note starts empty and is set below only when there are no
            // routes to show.
            runNote.Text = "";
            _network.UpdateNetworkSiteOffsetOrder();
            // The reference-site footnote is added once per build, whatever routes follow.
            addFootnote(footnoteDict, _refSiteSuperscript, _network);

            // No routes defined and routes defined but none eligible get different notes; in both
            // cases the loop below draws no tables. Otherwise the note section is removed.
            if (_network.Routes.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNoRoutesDef") as string;
            }
            else if (_network.SortedRoutesForOffsetsCalc.Count() == 0)
            {
                runNote.Text = TryFindResource("reportNetworkSignalOffsetsNoteNoRoutes") as string;
            }
            else
            {
                Blocks.Remove(sectionNote);
            }

            // This area is stored in Section sectionRouteSignalOffsetsTable

            sectionRouteSignalOffsetsTable.Blocks.Clear();
            // The table section was just cleared, so each rebuild starts empty and adds one
            // paragraph followed by one table per eligible route, in sorted route order.
            using (var enumRoute = _network.SortedRoutesForOffsetsCalc.GetEnumerator())
            {
                while (enumRoute.MoveNext())
                {
                    var rt = enumRoute.Current;

                    // 2. Create and add message paragraph

                    var paragMessage = new Paragraph { TextAlignment = TextAlignment.Left};
                    PopulateRouteMessageParagraph(rt, paragMessage, _network);
                    sectionRouteSignalOffsetsTable.Blocks.Add(paragMessage);

                    // 3. Create and add main table

                    var tableRouteOffsets = new Table { CellSpacing = 0 };
                    tableRouteOffsets.Style = TryFindResource("outputReportStyleTable") as Style;
                    // The footnote flag is passed as false; any change PopulateRouteOffsetTable
                    // makes to it stays local to that call.
                    PopulateRouteOffsetTable(rt, tableRouteOffsets, false, _network);

                    sectionRouteSignalOffsetsTable.Blocks.Add(tableRouteOffsets);
                }
            }

            // Footnote visibility comes from the user template fragment when one is set; otherwise
            // it comes from the standard report settings entry matching these report and fragment
            // IDs.
            bool footnotesVisibleFlag;
            if (UserRepTemplateReportFragment != null)
                footnotesVisibleFlag = this.UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisibleFlag = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 209).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20902).FootnotesVisible;

            // Footnote rows are cleared on both branches so repeated rebuilds never pile up rows;
            // when footnotes are visible they are refilled from the dictionary.
            if (footnotesVisibleFlag)
            {
                GenerateSpecialFootnotes();
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
            }
            else
                tablerowgroupFootnote.Rows.Clear();

            #endregion
        }

        /// <summary>
        /// Fills the route heading paragraph with five lines: route ID, name, priority, offset
        /// method and the movement class used for the calculation, each followed by a line break.
        /// </summary>
        private void PopulateRouteMessageParagraph(Route route, Paragraph paragMessage, Network network)
        {
            var runRouteDescr = new Run();
            // Clearing first lets the same paragraph be refilled without keeping earlier lines.
            paragMessage.Inlines.Clear();
            runRouteDescr.FontWeight = FontWeights.Bold;
            runRouteDescr.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResultsRouteID") as string, route.RouteID);
            paragMessage.Inlines.Add(runRouteDescr);
            paragMessage.Inlines.Add(new LineBreak());
            var runRouteDescr2 = new Run();
            runRouteDescr2.FontWeight = FontWeights.Bold;
            // An empty route name is shown as "NA".
            runRouteDescr2.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResultsRouteName") as string, (route.Name == "" ? "NA" : route.Name));
            paragMessage.Inlines.Add(runRouteDescr2);
            paragMessage.Inlines.Add(new LineBreak());
            var runPriority = new Run();
            // Priority is stored zero-based and shown one-based; a stored 0 prints as "1".
            runPriority.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResultsPriority") as string, (route.SignalOffsetPriority + 1).ToString());
            paragMessage.Inlines.Add(runPriority);
            paragMessage.Inlines.Add(new LineBreak());

            var runOffsetMethod = new Run();
            // Offset option 1 prints the literal method "User"; any other option looks up the
            // route's method through a resource key built from its value, such as
            // signal_offset_method_2 for method 2.
            if (network.SignalOffsetOption == 1)
            {
                runOffsetMethod.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResultsOffsetMethod") as string, "User");
            }
            else
            {
                runOffsetMethod.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResultsOffsetMethod") as string,
                                                     TryFindResource("signal_offset_method_" + route.SignalOffsetMethod));
            }
            paragMessage.Inlines.Add(runOffsetMethod);
            paragMessage.Inlines.Add(new LineBreak());

            var runRouteMetric = new Run();
            // The class name comes from a resource key built from the route's calculation class,
            // in the form mc_name_ followed by the class value.
            runRouteMetric.Text = string.Format(TryFindResource("reportNetworkSignalOffsetsRouteResults_MC") as string,
                                                TryFindResource("mc_name_" + route.SignalOffsetCalMCClass));
            paragMessage.Inlines.Add(runRouteMetric);
            paragMessage.Inlines.Add(new LineBreak());
        }

        /// <summary>
        /// Builds a transposed table: the first column holds row headers, and each route site whose
        /// output is found adds one cell to every row. Values that depend on the previous reported
        /// site (relative offsets, carried travel time and distance) are threaded through the loop
        /// in local state.
        /// </summary>
        private void PopulateRouteOffsetTable(Route route, Table tableRouteOffsets, bool showFootnote, Network network)
        {
            string formatDistanceAndUnits = TryFindResource("reportNetworkSignalOffsetsTimingAndUnitFormat") as string;
            string unitSecondsString = TryFindResource("unitstring_Sec") as string;
            string distanceString;
            // Travel and queue distance headers use metres for metric networks and feet otherwise.
            if (route.Network.Units == (int)enumUnits.Metric)
                distanceString = TryFindResource("unitstring_M") as string;
            else
                distanceString = TryFindResource("unitstring_Ft") as string;

            var defaultCellPadding = new Thickness(3, 0, 0, 0);

            // Clear out existing columns, rows and cells

            tableRouteOffsets.Columns.Clear();
            tableRouteOffsets.RowGroups.Clear();

            // One column per route site plus the header column. Sites skipped in the loop add no
            // cells, so their columns stay empty at the right.
            var numColumns = route.SortedRouteNwSites.Count() + 1;
            var columnWidth = new GridLength(170);
            var columnWidthForUnits = new GridLength(50); // Space for column of "s", or "m" or "ft"

            // Wide routes get narrower columns: 12 sites make 13 columns and switch to a 150-wide
            // header column with auto-width value columns, while 11 sites keep 170 and 50.
            if (numColumns > 12)
            {
                columnWidth = new GridLength(150);
                columnWidthForUnits = new GridLength(1, GridUnitType.Auto);
            }

            tableRouteOffsets.Columns.Add(new TableColumn { Width = columnWidth });
            for (int i = 1; i < numColumns; i++)
            {
                tableRouteOffsets.Columns.Add(new TableColumn { Width = columnWidthForUnits });
            }

            #region Create rows

            // Each row is one measure; its first cell is the header added below, and the loop
            // appends one value cell per reported site in the same order in every row.
            var rowID = new TableRow();
            var rowRefPhase = new TableRow();
            var rowOffset = new TableRow();
            var rowCalcOffset = new TableRow();
            var rowApproach = new TableRow();
            var rowTurn = new TableRow();
            var rowStoplineTravelDist = new TableRow();
            var rowStoplineTravelTime = new TableRow();
            var rowPhase = new TableRow();
            var rowRelOffPhase = new TableRow();
            var rowRelOff = new TableRow();
            var rowPhaseTime = new TableRow();
            var rowDisplayGreenStart = new TableRow();
            var rowDisplayGreenTime = new TableRow();
            var rowEffGreenStart = new TableRow();
            var rowEffGreenTime = new TableRow();
            var rowSplit = new TableRow();
            var rowArrivalGreen = new TableRow();
            var rowPlatoonRatio = new TableRow();
            var rowAT = new TableRow();
            var rowAveDelay = new TableRow();
            var rowQueueDist = new TableRow();
            var rowQueueVeh = new TableRow();
            var rowRate = new TableRow();
            var rowQueued = new TableRow();

            // The header of the ID row uses the superscript cell helper with an empty superscript,
            // so it lines up with the site ID cells that may carry one.
            rowID.Cells.Add(createValueCellWithSuperScript(TryFindResource("reportNetworkSignalOffsetsSiteID") as string, "", TextAlignment.Left, false));
            rowRefPhase.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsRefPhase") as string, defaultCellPadding));
            // Timed and distance headers combine the label and its unit through the shared format
            // resource.
            rowOffset.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsOffset"), unitSecondsString), defaultCellPadding));
            rowCalcOffset.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsCalcOffset") as string, defaultCellPadding));
            rowApproach.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsApproach") as string, defaultCellPadding));
            rowTurn.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsTurn") as string, defaultCellPadding));
            rowStoplineTravelDist.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsStoplineTravelDist"), distanceString), defaultCellPadding));
            rowStoplineTravelTime.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsStoplineTravelTime"), unitSecondsString), defaultCellPadding));
            rowPhase.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsStartPhase") as string, defaultCellPadding));
            rowRelOffPhase.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsRelOffsetPhase"), unitSecondsString), defaultCellPadding));
            rowRelOff.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsRelOffsetMov"), unitSecondsString), defaultCellPadding));
            rowPhaseTime.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsPhaseTime"), unitSecondsString), defaultCellPadding));
            rowDisplayGreenStart.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsDisplayGreenStart"), unitSecondsString), defaultCellPadding));
            rowDisplayGreenTime.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsDisplayGreenTime"), unitSecondsString), defaultCellPadding));
            rowEffGreenStart.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsEffGreenStart"), unitSecondsString), defaultCellPadding));
            rowEffGreenTime.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsEffGreenTime"), unitSecondsString), defaultCellPadding));
            rowSplit.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsGreenTimeRatio") as string, defaultCellPadding));
            rowArrivalGreen.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsArrivGreen") as string, defaultCellPadding));
            rowPlatoonRatio.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsPlatoonRatio") as string, defaultCellPadding));
            rowAT.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsAT") as string, defaultCellPadding));
            rowAveDelay.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsAverDelay"), unitSecondsString), defaultCellPadding));
            rowQueueDist.Cells.Add(createRowHeaderCell(string.Format(formatDistanceAndUnits, TryFindResource("reportNetworkSignalOffsetsBackQueueDist"), distanceString), defaultCellPadding));
            rowQueueVeh.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsBackQueueVeh") as string, defaultCellPadding));
            rowRate.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsEffStopRate") as string, defaultCellPadding));
            rowQueued.Cells.Add(createRowHeaderCell(TryFindResource("reportNetworkSignalOffsetsPropQueued") as string, defaultCellPadding));

            #endregion

            // refIndex counts every site visited, skipped ones included. The last-start values
            // begin at 0, so the first reported site's relative offset equals its own start time.
            // The sums carry travel from skipped sites to the next reported one.
            int refIndex = 0;
            int lastEffGreenStart = 0;
            int lastPhaseStart = 0;
            int relOffsetPhase = 0;
            int relOffsetMov = 0;
            float currentTimeSum = 0.0f;
            float currentDistSum = 0;


            NetworkSite currentSite = null; // tracking current site in routeOffset.SortedRouteNwSites
            RouteNwSite currentRnwSite = null; // record here for calculating relative offsets

            #region Loop for each site (the columns, represented by rows)

            foreach (var rnwSite in route.SortedRouteNwSites)
            {
                // Incremented before any skip, so refIndex is the site's 1-based position in the
                // route list.
                refIndex++;

                var nwSite = rnwSite.NetworkSite;

                var output_set = AssignScheme.GetNetworkSiteOutputset(nwSite);
                Output_movement_vehicle_od_mc_gp mv_odmc_gp = null;

                // Finds the output movement for this route leg by origin and destination; when
                // there is none, the null-conditional below gives a null class result.
                var mv = output_set.Output_movement_vehicle_ods_exists
                    .FirstOrDefault(m => m.Origin == rnwSite.Origin && m.Destination == rnwSite.Destination);
                var movVehOD = mv?.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(c => c.MC_class == route.SignalOffsetCalMCClass);

                // A site with no result for the route's calculation class adds no cells and passes
                // no travel time or distance on to the next site.
                if (movVehOD == null)
                    continue;

                // When the site occurs more than once in the route, every visit except one at the
                // first route position takes the first group. For example, a site listed at
                // positions 2 and 4 uses the first group both times, while the same site at
                // position 1 would use the group where the coordinated movement runs.
                if (route.SortedRouteNwSites.Count(s => s.NetworkSite == nwSite) > 1 && refIndex > 1)
                    mv_odmc_gp = movVehOD.Output_movement_vehicle_od_mc_gps.FirstOrDefault();
                else
                    mv_odmc_gp = movVehOD.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Coord_mov_runs);

                // Output for this route at this site; without it the site gets no column.
                var osr = output_set.Output_site_routes.Where(r => r.Route_id == route.Route_id).FirstOrDefault();

                if (osr == null)
                {
                    // Site not part of the route output - carry its travel time and distance on to the next site
                    if (nwSite.Site.IsSignControlled || movVehOD.Effective_control == (int)Output_movement_vehicle_od_mc.enumMovementControlType.UNCONTROLLED)
                    {
                        currentTimeSum += movVehOD.Travel_time_stopline_total;
                        currentDistSum += movVehOD.Travel_distance_stopline_total;
                    }
                    continue;
                }

                var movement_vehicle_od = nwSite.Site.SortedExistingMovVehODs.Where(m => m.Origin == rnwSite.Origin && m.Destination == rnwSite.Destination).FirstOrDefault();
                var movement_vehicle_od_mc = movement_vehicle_od.ExistingMovVehODMCs.Where(c => c.MC_class == route.SignalOffsetCalMCClass).FirstOrDefault();
                if (movement_vehicle_od_mc.Coordination_type != Movement_vehicle_od.StoplineCoordMethod.SCM_Manual)
                    showFootnote = true;

                // The column is labelled with the site's intersection ID, with the reference
                // superscript added when the site is the active reference.
                var intId = nwSite.Site.Intersectionid;

                // Site ID

                if (nwSite.IsReference_active)
                    rowID.Cells.Add(createValueCellWithSuperScript(intId, _refSiteSuperscript, TextAlignment.Center, true));
                else
                    rowID.Cells.Add(createValueCellWithSuperScript(intId, "", TextAlignment.Center, true));

                // Reference phase

                rowRefPhase.Cells.Add(createBorderedValueCell(output_set.CurrentOutputSequence.SortedOutputPhases.Where(ph => ph.IsReferencePhase).FirstOrDefault().Phase.Name));

                // Offset

                rowOffset.Cells.Add(createBorderedValueCell(output_set.NwSiteOffset.ToString("F0")));

                // Calc offset

                if (Network.SignalOffsetOption == 1)
                {
                    // With user-defined offsets the calculated-offset row always shows the false
                    // text.
                    rowCalcOffset.Cells.Add(createBorderedValueCell(_valueFalseStr));
                }
                else
                {
                    // A site whose flag is still clear shows the true text and is then flagged, so
                    // any later route reaching the same site shows the false text. The order of
                    // routes therefore decides which one is credited with the calculation.
                    rowCalcOffset.Cells.Add(createBorderedValueCell(nwSite.IsOffsetCalculated ? _valueFalseStr : _valueTrueStr));
                    if (!nwSite.IsOffsetCalculated)
                        nwSite.IsOffsetCalculated = true;
                }

                // Approach

                rowApproach.Cells.Add(createBorderedValueCell(TryFindResource($"enumLegOrientationsShort_{rnwSite.Origin}") as string));

                // Turn

                rowTurn.Cells.Add(createBorderedValueCell(rnwSite.TurnName));

                // Stopline travel distance - shows cumulative distance on next site.

                rowStoplineTravelDist.Cells.Add(createBorderedValueCell((movVehOD.Travel_distance_stopline_total+currentDistSum).ToString("F1")));
                // Reset after use, so carried distance only adds to the next reported site.
                currentDistSum = 0;

                // Stopline travel time - shows cumulative time on next site.

                rowStoplineTravelTime.Cells.Add(createBorderedValueCell((movVehOD.Travel_time_stopline_total+ currentTimeSum).ToString(_formatTimingResults)));
                // Reset after use, so carried time only adds to the next reported site.
                currentTimeSum = 0;

                // Start phase

                if (mv_odmc_gp != null)
                    rowPhase.Cells.Add(createBorderedValueCell(output_set.CurrentOutputSequence.Sequence.SortedPhases.FirstOrDefault(p => p.Position == mv_odmc_gp.Start_phase).Name));

                // Relative offsets are counted from the previous site, unless it is in the same CCG

                bool sameCCGAsPrevious = currentSite != null && currentSite.NetworkCCG != null && currentSite.NetworkCCG == nwSite.NetworkCCG;

                // Relative offset phase

                if (!sameCCGAsPrevious)
                {
                    // Measured from the start-phase change time or from the displayed green start,
                    // depending on the network's offset definition, minus the same value at the
                    // previous site. Inside the same CCG the value from the previous column is
                    // kept.
                    if (network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase)
                        relOffsetPhase = (int)Math.Round((double)output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == mv_odmc_gp.Start_phase).Change_time) - lastPhaseStart;
                    else
                        relOffsetPhase = (int)Math.Round((double)mv_odmc_gp.Displayed_start_time) - lastPhaseStart;
                }
                // Negative differences wrap by the cycle: previous 70, this site 20 and cycle 90
                // give -50 + 90 = 40.
                if (relOffsetPhase < 0)
                    relOffsetPhase = (int)Math.Round((double)output_set.CurrentOutputSequence.Cycle_time) + relOffsetPhase;

                // The site at route position 0 always shows 0.
                rowRelOffPhase.Cells.Add(createBorderedValueCell(rnwSite.Position == 0 ? "0" : relOffsetPhase.ToString("F0")));

                // Rel offset mv

                if (!sameCCGAsPrevious)
                    relOffsetMov = (int)Math.Round((double)mv_odmc_gp.Eff_start_time) - lastEffGreenStart;
                // The same wrap is applied to the difference in effective green start.
                if (relOffsetMov < 0)
                    relOffsetMov = (int)Math.Round((double)output_set.CurrentOutputSequence.Cycle_time) + relOffsetMov;

                // A site in the same CCG as a position-0 predecessor shows 0; otherwise position 0
                // shows 0 and other sites show the value computed or carried above.
                if (sameCCGAsPrevious && currentRnwSite.Position == 0)
                    rowRelOff.Cells.Add(createBorderedValueCell("0"));
                else
                    rowRelOff.Cells.Add(createBorderedValueCell(rnwSite.Position == 0 ? "0" : relOffsetMov.ToString("F0")));

                // Phase and green times

                if (mv_odmc_gp != null)
                {
                    // Phase time is the change time of the movement group's start phase in the
                    // current output sequence.
                    rowPhaseTime.Cells.Add(createBorderedValueCell(output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == mv_odmc_gp.Start_phase).Change_time.ToString(_formatTimingResults)));
                    rowDisplayGreenStart.Cells.Add(createBorderedValueCell((mv_odmc_gp.Displayed_start_time).ToString(_formatTimingResults)));

                    // Green that runs past the end of the cycle wraps: start 80, end 10 and cycle
                    // 90 give 90 - 80 + 10 = 20.
                    if (mv_odmc_gp.Displayed_end_time < mv_odmc_gp.Displayed_start_time)
                        rowDisplayGreenTime.Cells.Add(createBorderedValueCell((output_set.CurrentOutputSequence.Cycle_time - mv_odmc_gp.Displayed_start_time + mv_odmc_gp.Displayed_end_time).ToString(_formatTimingResults)));
                    else
                        rowDisplayGreenTime.Cells.Add(createBorderedValueCell((mv_odmc_gp.Displayed_end_time - mv_odmc_gp.Displayed_start_time).ToString(_formatTimingResults)));

                    rowEffGreenStart.Cells.Add(createBorderedValueCell((mv_odmc_gp.Eff_start_time).ToString(_formatTimingResults)));
                    rowEffGreenTime.Cells.Add(createBorderedValueCell((mv_odmc_gp.Eff_green).ToString(_formatTimingResults)));
                }

                // Ratios use three decimals and the arriving-on-green percentage uses one.
                rowSplit.Cells.Add(createBorderedValueCell((movVehOD.Green_time_ratio).ToString("F3")));
                rowArrivalGreen.Cells.Add(createBorderedValueCell((movVehOD.Perc_arriving_during_green).ToString("F1")));
                rowPlatoonRatio.Cells.Add(createBorderedValueCell((movVehOD.Platoon_ratio).ToString("F3")));

                // AT

                if (movVehOD.Effective_control != (int)Output_movement_vehicle_od_mc.enumMovementControlType.UNCONTROLLED)
                    rowAT.Cells.Add(createBorderedValueCell(movVehOD.Equivalent_AT.ToString("F0")));
                else
                    rowAT.Cells.Add(createBorderedValueCell("-"));
                // Average control delay with one decimal.
                rowAveDelay.Cells.Add(createBorderedValueCell(movVehOD.Delay_control_average.ToString("F1")));

                // Queues

                if (route.Network.Percentile_queue_option == 2)
                {
                    // Queue option 2 shows mean back-of-queue values; any other option shows the
                    // percentile values.
                    rowQueueDist.Cells.Add(createBorderedValueCell(movVehOD.Queue_dist_maxback_mean.ToString("F1"))); // Back of queue distance
                    rowQueueVeh.Cells.Add(createBorderedValueCell(movVehOD.Queue_maxback_mean.ToString("F1")));
                }
                else
                {
                    rowQueueDist.Cells.Add(createBorderedValueCell(movVehOD.Queue_dist_maxback_percentile.ToString("F1"))); // Back of queue distance
                    rowQueueVeh.Cells.Add(createBorderedValueCell(movVehOD.Queue_maxback_percentile.ToString("F1")));
                }
                // Stop rate and proportion queued use two decimals.
                rowRate.Cells.Add(createBorderedValueCell((movVehOD.Stop_rate).ToString("F2")));
                rowQueued.Cells.Add(createBorderedValueCell((movVehOD.Proportion_queued).ToString("F2"))); // Proportion queued

                // Record this site as the start point for the next one

                if (network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase)
                    lastPhaseStart = (int)Math.Round((double)output_set.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == mv_odmc_gp.Start_phase).Change_time);
                else
                    lastPhaseStart = (int)Math.Round((double)mv_odmc_gp.Displayed_start_time);
                // The values stored here are those the next reported site measures its relative
                // offsets from, using the same offset definition as above.
                lastEffGreenStart = (int)Math.Round((double)mv_odmc_gp.Eff_start_time);
                // currentSite drives the same-CCG test and currentRnwSite drives the position-0
                // check for the next column.
                currentSite = nwSite;
                currentRnwSite = rnwSite;
            }
            #endregion

            // Rows are added in a fixed order that sets the top-to-bottom layout of the table.
            tableRouteOffsets.RowGroups.Add(
                new TableRowGroup {Rows =
                       {rowID, rowRefPhase, rowOffset, rowCalcOffset, rowApproach, rowTurn,
                        rowStoplineTravelDist, rowStoplineTravelTime, rowPhase, rowRelOffPhase, rowRelOff, rowPhaseTime,
                        rowDisplayGreenStart, rowDisplayGreenTime, rowEffGreenStart, rowEffGreenTime, rowSplit, rowArrivalGreen, rowPlatoonRatio, rowAT,
                        rowAveDelay, rowQueueDist, rowQueueVeh, rowRate, rowQueued}});
        }

        /// <summary>
        /// Writes the footnote rows in two passes: keys made only of digits first, then all other
        /// keys. Within each pass the order is by key length, with ties in key order, since the
        /// second OrderBy is a stable sort. Keys "1", "10", "2", "a" come out as 1, 2, 10, a. An
        /// empty key counts as all-digit.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (kvp.Key.All(Char.IsDigit))
                    AddNewFootNoteRow(kvp, rowgroup);
            }
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (!(kvp.Key.All(Char.IsDigit)))
                    AddNewFootNoteRow(kvp, rowgroup);
            }
        }

        /// <summary>
        /// One row per footnote: the key in the superscript footnote brush, then its text, both
        /// left-aligned.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            var rowF = new TableRow();
            Paragraph paragFN = new Paragraph(new Run(kvp.Key))
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush,
                TextAlignment = TextAlignment.Left,
            };
            rowF.Cells.Add(new TableCell(paragFN));
            Paragraph paragFNrtxt = new Paragraph(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left
            };
            rowF.Cells.Add(new TableCell(paragFNrtxt));
            rowgroup.Rows.Add(rowF);
        }

        /// <summary>
        /// Adds a footnote once per key; the text variant depends on the offset option. For key
        /// "1", option 1 looks up reportNetworkSignalOffsetsFootnote_1C; otherwise the B suffix is
        /// used when _refSiteNA is set, and no suffix in all other cases.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, Network network)
        {
            if (fnDict.ContainsKey(key))
                return;

            if (network.SignalOffsetOption == 1)
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}C") as string);
            else if (_refSiteNA)
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}B") as string);
            else
                fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}") as string);
        }

        /// <summary>
        /// Runs before the footnote rows are rebuilt when footnotes are visible; as written it
        /// changes no state.
        /// </summary>
        private void GenerateSpecialFootnotes()
        {
        }

        #endregion
    }
}
