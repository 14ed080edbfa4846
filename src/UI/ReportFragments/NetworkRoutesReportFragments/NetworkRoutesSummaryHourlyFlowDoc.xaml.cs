/*
 * Builds the hourly multi-route network summary as WPF flow document tables: an All MCs vehicle
 * column, one column for each selected movement class, and optional pedestrian and person blocks.
 * CreateDocumentContent does all of this work. It runs when the report template fragment changes
 * while a network is set, and whenever any of four user-setting events fires;
 * NetworkPropertyChanged moves those subscriptions along with the Network property. Each run trims
 * the rows defined in markup back to their first cell and appends unit and value cells in column
 * order. Along the way it gathers footnote symbols through addFootnote and then sizes the table
 * columns from the count it filled. When footnotes are visible, generateReportDescription and
 * PopulateFootnotes rebuild the method description and footnote row groups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesSummaryHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// These five styles are resolved once in the constructor with TryFindResource and an
        /// as-cast, so each one is null when its key is not found or holds something other than a
        /// Style; later rebuilds do not look them up again.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;      
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;
        private Style _styleBlockRowHeader;

        /// <summary>
        /// Gives the multi-route results of the current network. It is null when Network is null or
        /// carries no such output, and CreateDocumentContent then returns at once, leaving the
        /// table exactly as the previous run left it.
        /// </summary>
        public NetworkOutput MultiRoutesOutput
        {
            get
            {
                // The null-conditional operator turns a missing network into a null result instead
                // of an exception, so callers only need the single null test.
                return Network?.NetworkMultiRoutesOutput;
            }
        }

        public NetworkRoutesSummaryHourlyFlowDoc()
        {
            // InitializeComponent runs before the lookups below so that they can reach any
            // resources the markup attaches to this document.
            InitializeComponent();

            // Each lookup searches this element's resources and then outward, and the as-cast
            // turns a missing or mistyped resource into null rather than an exception.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _styleBlockRowHeader = TryFindResource("styleBlockRowHeader") as Style;
        }

        /// <summary>
        /// Moves the four setting subscriptions from the old network to the new one. Detaching only
        /// when an old value exists and attaching only when a new value exists keeps the handler
        /// attached at most once: going from network A to B detaches and then reattaches, and
        /// setting Network to null leaves it detached.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old value is tested rather than the current state, so the first assignment from
            // null skips the detach step, because nothing was attached yet.
            if (args.OldValue != null)
            {
                // All four events share one handler, and each of them triggers the same full
                // rebuild of the document.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed         -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed         -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed          -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            // Subscriptions are added only for a real network, so a document with no network never
            // rebuilds on setting changes.
            if (args.NewValue != null)
            {
                // The attach lines mirror the detach lines above event for event; adding an event
                // to one block without the other would leave a handler attached twice or never
                // removed.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed         += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed         += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed          += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Rebuilds when the template fragment changes, because the fragment's footnote setting
        /// decides whether the footnote and description groups are filled.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The guard skips the rebuild without a network; CreateDocumentContent would find
            // MultiRoutesOutput null in that case and return anyway.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        ///     Event handler for changes of the user settings that affect this output.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            // Any of the four subscribed setting changes rebuilds the whole table from scratch; no
            // single cell is updated in place.
            CreateDocumentContent();
        }

        /// <summary>
        /// Populates the output in the FlowDocument.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without multi-route output nothing is cleared or rebuilt, so cells left by a
            // previous run stay on screen until output exists again.
            if (MultiRoutesOutput == null)
            {
                return;
            }

            // Maps footnote symbols to their text. SortedDictionary orders entries by key with the
            // default string comparer, so PopulateFootnotes prints them in key order rather than
            // the order in which addFootnote met them, and a symbol raised many times appears
            // once.
            SortedDictionary<string, string> FN = new SortedDictionary<string, string>();
            // Set when any summary site uses a cost unit other than the network's; it drives the
            // '*' marker written to the hourly cost note at the end.
            bool hasDifferentCostUnit = false;

            // Scans every site of every route included in the summary; routes outside the summary
            // are never looked at.
            foreach (RouteNwSite routeNwSite in Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(i => i.RouteNwSites))
            {
                // A single mismatching site is enough. The loop keeps going after a match, and the
                // repeated footnote adds do nothing because addFootnote ignores keys already
                // present.
                if (routeNwSite.NetworkSite.Site.Costunit != Network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(FN, "*");
                }
            }

            // The first cell of each row is kept and everything after it is removed, so a rebuild
            // starts from the bare row labels and columns never pile up across runs. A header
            // holding five cells from the last run goes back to one through RemoveRange(1, 4).
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }

            // Clears every row of the hourly row group the same way; the header row above and the
            // footer row below are trimmed separately.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // Counts the table columns in use. The starting value 3 covers the kept label cell,
            // the vehicle unit column and the All MCs column. Each class column adds 1, and the
            // pedestrian and person blocks add 2 each. The sizing loops at the end use this count
            // to decide which columns auto-size and which collapse.
            int colIdx = 3;

            // Unit labels come from resources. A direct (string) cast yields null for a missing
            // key but throws InvalidCastException if the key holds a value that is not a string.
            // Labels declared null here receive their value in the unit-system branch below.
            string unitstring_Veh                        = (string)TryFindResource("unitstring_Veh");
            string unitstring_PerVeh                     = (string)TryFindResource("unitstring_Per_Veh");
            string unitstring_VehH                       = (string)TryFindResource("unitstring_Veh_H");
            string unitstring_VehHH                      = (string)TryFindResource("unitstring_VehH_H");
            string unitstring_VehDistH                   = null;
            string unitstring_FuelEconomy                = null;
            string unitstring_VehY                       = (string)TryFindResource("unitstring_Veh_Y");
            string unitstring_VehHY                      = (string)TryFindResource("unitstring_VehH_Y");
            string unitstring_PerPed                     = (string)TryFindResource("unitstring_Per_Ped");
            string unitstring_PedH                       = (string)TryFindResource("unitstring_Ped_H");
            string unitstring_PedHH                      = (string)TryFindResource("unitstring_PedH_H");
            string unitstring_PedDistH                   = null;
            string unitstring_PedY                       = (string)TryFindResource("unitstring_Ped_Y");
            string unitstring_PedHY                      = (string)TryFindResource("unitstring_PedH_Y");
            string unitstring_PerPers                    = (string)TryFindResource("unitstring_Per_Pers");
            string unitstring_PersH                      = (string)TryFindResource("unitstring_Pers_H");
            string unitstring_PersHH                     = (string)TryFindResource("unitstring_PersH_H");
            string unitstring_PersDistH                  = null;
            string unitstring_PersY                      = (string)TryFindResource("unitstring_Pers_Y");
            string unitstring_PersHY                     = (string)TryFindResource("unitstring_PersH_Y");
            string unitstring_Sec                        = (string)TryFindResource("unitstring_Sec");
            string unitstring_Percentage                 = (string)TryFindResource("unitstring_Percentage");
            // The cost labels are format strings that receive Network.CostUnit as their argument.
            // If the resource is missing, the as-cast yields a null format and string.Format
            // throws ArgumentNullException.
            string unitstring_DollarH                    = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitstring_KgH                        = (string)TryFindResource("unitstring_Kg_H");
            string unitstring_Speed                      = null;
            string unitstring_FuelH                      = null;
            string unitstring_DollarY                    = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitstring_KgY                        = (string)TryFindResource("unitstring_Kg_Y");

            // Declared without values because each branch of the unit-system test assigns every
            // one of them, which satisfies the compiler's definite-assignment rule.
            string unitstring_Length;
            string unitstring_DistY;
            string unitstring_FuelY;
            string unitstring_VehDistY;
            string unitstring_PedDistY;
            string unitstring_PersDistY;
            string unitstring_SecDist;
            string unitstring_PerDist;
            string unitstring_DollarDist;
            string unitstring_FuelDist;
            string unitstring_GramDist;

            // Only the US setting selects the US labels. Every other value of Network.Units falls
            // to the metric branch, including any value outside enumUnits.
            if (Network.Units == (int)enumUnits.US)
            {
                // Speed, hourly distance and fuel economy labels set in this branch replace the
                // nulls declared above, so the unit cells for speed and distance show US labels.
                unitstring_Length                        = (string)TryFindResource("unitstring_Ft");
                unitstring_Speed                         = (string)TryFindResource("unitstring_Mph");
                unitstring_FuelH                         = (string)TryFindResource("unitstring_Gal_H");
                unitstring_VehDistH                      = (string)TryFindResource("unitstring_VehMile_H");
                unitstring_PedDistH                      = (string)TryFindResource("unitstring_PedMile_H");
                unitstring_PersDistH                     = (string)TryFindResource("unitstring_PersMile_H");
                unitstring_FuelEconomy                   = (string)TryFindResource("unitstring_FuelEconomy_us");
                unitstring_DistY                         = (string)TryFindResource("unitstring_Mi_Y");
                unitstring_FuelY                         = (string)TryFindResource("unitstring_Gal_Y");
                unitstring_VehDistY                      = (string)TryFindResource("unitstring_VehMile_Y");
                unitstring_PedDistY                      = (string)TryFindResource("unitstring_PedMile_Y");
                unitstring_PersDistY                     = (string)TryFindResource("unitstring_PersMile_Y");
                unitstring_SecDist                       = (string)TryFindResource("unitstring_sec_mi");
                unitstring_PerDist                       = (string)TryFindResource("unitstring_pMi");
                unitstring_DollarDist                    = string.Format(TryFindResource("unitstring_dollar_mi") as string, Network.CostUnit);
                unitstring_FuelDist                      = (string)TryFindResource("unitstring_gal_mi");
                unitstring_GramDist                      = (string)TryFindResource("unitstring_g_mi");
            }
            else
            {
                // The metric counterparts of the US labels, read from their own resource keys; the
                // same variables are filled, so the cell-building code below needs no unit test of
                // its own.
                unitstring_Length                        = (string)TryFindResource("unitstring_M");
                unitstring_Speed                         = (string)TryFindResource("unitstring_Km_H");
                unitstring_FuelH                         = (string)TryFindResource("unitstring_L_H");
                unitstring_VehDistH                      = (string)TryFindResource("unitstring_VehKm_H");
                unitstring_PedDistH                      = (string)TryFindResource("unitstring_PedKm_H");
                unitstring_PersDistH                     = (string)TryFindResource("unitstring_PersKm_H");
                unitstring_FuelEconomy                   = (string)TryFindResource("unitstring_FuelEconomy_metric");
                unitstring_DistY                         = (string)TryFindResource("unitstring_Km_Y");
                unitstring_FuelY                         = (string)TryFindResource("unitstring_L_Y");
                unitstring_VehDistY                      = (string)TryFindResource("unitstring_VehKm_Y");
                unitstring_PedDistY                      = (string)TryFindResource("unitstring_PedKm_Y");
                unitstring_PersDistY                     = (string)TryFindResource("unitstring_PersKm_Y");
                unitstring_SecDist                       = (string)TryFindResource("unitstring_sec_km");
                unitstring_PerDist                       = (string)TryFindResource("unitstring_pKm");
                unitstring_DollarDist                    = string.Format(TryFindResource("unitstring_dollar_km") as string, Network.CostUnit);
                unitstring_FuelDist                      = (string)TryFindResource("unitstring_mL_km");
                unitstring_GramDist                      = (string)TryFindResource("unitstring_g_km");
            }

            // True when at least one summary route lacks external approaches. A route with
            // external approaches returns false before its summary flag is read, and a route
            // outside the summary returns false through that flag. When the result is true, the
            // class columns show 'NA' for the entry and midblock totals.
            bool hasRouteWithoutExternalApproaches = Network.Routes.Any(r =>
                                                                      {
                                                                          if (r.HasExternalApproaches())
                                                                          {
                                                                              return false;
                                                                          }

                                                                          return r.IsIncludedInMultiRoutesSummary;
                                                                      });

            // All MCs flow totals for the entry and midblock rows, computed once before any cell
            // is added and used only by the All MCs column.
            float demandFlowEntryTotal = Output.CalculateDemandFlowEntryTotalByRoutes_Veh();
            float midblockInflowTotal  = Output.CalculateMidblockInflowTotalByRoutes_Veh();
            float midblockOutflowTotal = Output.CalculateMidblockOutflowTotalByRoutes_Veh();
            Output.CalculateDemandFlowEntryTotalByRoutes_Pers();

            // The classes ticked for this report in the user options. The query is deferred, so
            // Intersect and each Contains call below run it again against the current option list.
            IEnumerable<int> selectedReportMCs = UserSettingsManager.Options_StandardReportMCs
                                                                    .Where(mc => mc.ReportID == 202 && mc.IsSelected)
                                                                    .Select(mc => mc.MC_class);

            // The default class set is the distinct classes of all summary routes; the query stays
            // deferred like the one above.
            IEnumerable<int> routesMCs = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                                                .SelectMany(r => r.IncludedMCClasses)
                                                .Distinct();

            // Summary options 2 and 3 replace the route-derived set with network-level lists; any
            // other option value keeps the default set.
            if (Network.MultiRoutesSummaryOption == 2)
            {
                routesMCs = Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach;
            }
            else if (Network.MultiRoutesSummaryOption == 3)
            {
                routesMCs = Network.IncludedMCClasses_MultiRoutes_OutputOptionSite;
            }

            // Only selected classes that also appear in the chosen set survive, in selection order
            // and without duplicates. For example, selected [0, 2, 5] with route classes [2, 3]
            // gives [2], and the check below appends 0 to give [2, 0].
            List<int> selectedRoutesMovementClasses = selectedReportMCs.Intersect(routesMCs).ToList();

            // Class 0 is kept whenever it is selected, even if the routes do not list it, because
            // it takes part in the Contains checks below. The class column loop skips every 0,
            // including a second 0 if Intersect already kept one.
            if (selectedReportMCs.Contains(0))
            {
                selectedRoutesMovementClasses.Add(0);
            }

            // Column 1 holds the vehicle unit cells, with the header naming the block. Rows
            // without a unit still get an empty cell, so every row has the same cell count before
            // the value columns begin.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Travel speed, distance and time use the unit-system labels chosen above.
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistH));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehHH));

            // Chooses the form of the desired speed unit cell. The inner FirstOrDefault ignores
            // its element, so it is non-null when the class is not 0 and the first vehicle record
            // has at least one class entry. If any selected class with desired speed method 0
            // passes, the unit cell gets an empty superscript and the paragraph a top margin of 4.
            if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0
                                                    && selectedRoutesMovementClasses.Contains(m.MC_class)
                                                    && MultiRoutesOutput.Output_network_vehicles.FirstOrDefault()
                                                                        .CurrentVersionOutputNetworkVehicleMCs
                                                                        .FirstOrDefault(o => m.MC_class != 0) != null))
            {
                // This margin is assigned again by the All MCs and class branches below, so the
                // value left by the last branch that runs is the one shown.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstring_Speed));
            }
            else
            {
                // With no qualifying class, the paragraph has no extra top margin and the unit
                // cell uses the plain form.
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            }

            // The remaining unit cells follow the table's row order one for one; separators and
            // ratio rows receive empty units so that the column count stays even.
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitstring_Percentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VehHH));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_VehH));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            // Operating cost uses the hourly cost label formatted with the network's cost unit;
            // the fuel rows use the unit-system labels.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_DollarH));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_FuelH));
            rowFuelEconomy.Cells.Add(createUnitCell(unitstring_FuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_KgH));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_KgH));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_KgH));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_KgH));
            // The footer row also gets its unit cell, so it stays column-aligned with the data
            // rows.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Every All MCs value comes from the first vehicle record of the multi-route output,
            // and the class columns look up their records inside it.
            Output_network_vehicle outputNwVeh = MultiRoutesOutput.Output_network_vehicles.FirstOrDefault();

            // Becomes "1" only when LOS is highlighted. The class loop reads it to decide whether
            // class LOS cells take the empty-superscript form.
            string superscript = "";

            // The All MCs header cell sits in column 2, right-aligned like the class headers that
            // follow it.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // Keeps only the first three characters of the generator version for the "9.0" tests
            // below. Any value whose first three characters are "9.0" matches, and a value shorter
            // than three characters is compared whole.
            string generatedByVersion = outputNwVeh.NetworkOutput.GeneratedByVersion;
            string version = generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;

            string superscriptSpeedEfficiency = "";
            string superscriptDesiredSpeed    = "";

            // Highlighting needs both the output flag and the user option. The footnote below
            // depends on the flag alone, so it still appears when highlighting is turned off.
            bool isHighlight = outputNwVeh.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            if (outputNwVeh.Is_LOS_highlighted)
            {
                // Footnote 1 is raised once for the All MCs LOS cell; the class cells reuse the
                // marker state through the superscript variable and add no footnote of their own.
                superscript = "1";
                addFootnote(FN, superscript);
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                // The LOS text comes from the numbered LOS resource, and isHighlight decides
                // whether the cell is highlighted as well as marked.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), superscript, isHighlight));
            }
            else
            {
                // Without the LOS flag the cell uses the plain form, with no superscript and no
                // highlight.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), false));
            }

            // Checks whether any selected class has speed efficiency flag 1 in the vehicle output.
            // If so, the All MCs cell uses the empty-superscript form with a top margin of 4;
            // otherwise it uses the plain superscript-enum form with margin 0. The class loop may
            // assign this margin again.
            if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedRoutesMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // The remaining All MCs cells use fixed decimal counts per row, for example two for
            // these ratios and one for speed, distance and time totals, formatted with the current
            // culture.
            rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            // Separator rows receive an empty value cell so that they keep the same column count
            // as the data rows.
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowTravelSpeed.Cells.Add(createValueCell(outputNwVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVeh.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVeh.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // All on an empty class list is true, so a network with no included classes also takes
            // this branch and gets footnote 5. Otherwise the cell uses the empty-superscript form
            // if a selected class with method 0 passes the same test as the unit cell, and the
            // plain form if none does.
            if (Network.IncludedNetworkMCs.All(m => m.DesiredSpeedMethod == 0))
            {
                superscriptDesiredSpeed = "5";
                addFootnote(FN, superscriptDesiredSpeed);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                // This cell shows the desired speed from the vehicle output, marked with
                // superscript 5.
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), superscriptDesiredSpeed, false));
            }
            else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0
                                                         && selectedRoutesMovementClasses.Contains(m.MC_class)
                                                         && outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Flow totals are shown with no decimals.
            rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVeh.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted only when it differs from demand after rounding to whole
            // numbers, and only if the user enables special-result highlighting. Math.Round rounds
            // halves to even: 1200.4 and 1199.6 both give 1200, so no highlight; 1200.5 and 1201.5
            // give 1200 and 1202, so the cell is highlighted.
            if (Math.Round(outputNwVeh.DemandFlowTotal, 0) != Math.Round(outputNwVeh.ArrivalFlowTotal, 0))
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                // Equal rounded flows always give an unhighlighted arrival cell, whatever the user
                // option says.
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), false));
            }

            // The All MCs entry and midblock rows always show the totals computed earlier; only
            // the class columns can switch to 'NA'.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(demandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(midblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(midblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            // Heavy vehicle percentages appear only in this column; the class columns add no cell
            // to these two rows.
            rowPercentHV.Cells.Add(createValueCell(outputNwVeh.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(outputNwVeh.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowDegSat.Cells.Add(createValueCell(outputNwVeh.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(outputNwVeh.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Output generated by 9.0 gets dashes in both worst delay rows of this column, and
            // further down the class columns are skipped entirely for 9.0.
            if (version == "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // For other versions both worst delay values come from the vehicle record with one
                // decimal.
                rowControlDelayWorstLane.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // In this column the maximum queue storage ratio is printed as is; the dash for values
            // of -1 or below applies only to class columns.
            rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNwVeh.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwVeh.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(outputNwVeh.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(outputNwVeh.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwVeh.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowOperatingCostTotal.Cells.Add(createValueCell(outputNwVeh.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNwVeh.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowFuelEconomy.Cells.Add(createValueCell(outputNwVeh.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVeh.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputNwVeh.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            // Footer cell for the All MCs column, which keeps the footer row as wide as the data
            // rows.
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Dash shown in most cells of a class whose demand and arrival flows are both zero.
            string notApplicable = "-";

            // Class columns exist only for output that was not generated by 9.0. With 9.0 the
            // table goes straight from All MCs to any pedestrian and person blocks, and colIdx is
            // still 3 when they start.
            if (version != "9.0")
            {
                // Adds one column for each selected class, in list order. Each pass adds one
                // header cell, fills the rows it handles and then raises colIdx by one.
                foreach (int mc in selectedRoutesMovementClasses)
                {
                    // Class 0 gets no column of its own; it only takes part in the selection
                    // checks.
                    if (mc == 0)
                    {
                        continue;
                    }

                    // Looks up this class's record inside the first vehicle record; the zero-flow
                    // test below reads it directly.
                    Output_network_vehicle_mc multiRoutesOutput = outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // The header text comes from the converter, which is given the summary routes
                    // and the class with true as its parameter; a new converter is created for
                    // each class.
                    MCClassAndSitesToNameConverter converter = new MCClassAndSitesToNameConverter();
                    object[] converterValues = new object[2];
                    converterValues[0] = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);
                    // The converter receives the class number as the second value, after the
                    // filtered route sequence.
                    converterValues[1] = mc;

                    // A class with zero demand and zero arrival gets dashes, and "0" for the two
                    // flow rows. Like the branch below, it adds an empty worst lane cell and no
                    // cells to the % heavy vehicle rows.
                    if (multiRoutesOutput.DemandFlowTotal == 0 && multiRoutesOutput.ArrivalFlowTotal == 0)
                    {
                        // The zero-flow column still gets its converted header text, so the class
                        // stays named even though its figures are dashes.
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(converterValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                        rowNetworkLOS.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowTravelSpeed.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Demand and arrival show "0" instead of a dash, since both are exactly
                        // zero by the branch test.
                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        // Entry and midblock rows show dashes here rather than 'NA', whatever
                        // hasRouteWithoutExternalApproaches says.
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        // Worst lane is blank rather than a dash, the same as in non-zero class
                        // columns.
                        rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Reset for each class so that a superscript chosen for one class never
                        // carries over into the next column.
                        superscriptSpeedEfficiency = "";
                        superscriptDesiredSpeed    = "";

                        // The class totals are computed even when the 'NA' flag will hide them in
                        // the cells below.
                        float demandFlowEntryTotalMC = Output.CalculateDemandFlowEntryTotalByRoutes_VehMC(mc);
                        float midblockInflowTotalMC  = Output.CalculateMidblockInflowTotalByRoutes_VehMC(mc);
                        float midblockOutflowTotalMC = Output.CalculateMidblockOutflowTotalByRoutes_VehMC(mc);

                        // Same header text source as in the zero-flow branch: the converter given
                        // the summary routes and this class.
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(converterValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                        // When the All MCs LOS cell carries footnote 1, class LOS cells use the
                        // empty-superscript form; otherwise they use the plain form without
                        // highlight.
                        if (superscript == "1")
                        {
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(multiRoutesOutput.LevelOfService), "", false));
                        }
                        else
                        {
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(multiRoutesOutput.LevelOfService), false));
                        }

                        // Only flagged classes get a speed efficiency mark: desired speed method 0
                        // gives "3", method 1 gives "4", and any other method leaves the mark
                        // empty. Each test looks the class up in Network.IncludedNetworkMCs.
                        if (multiRoutesOutput.SpeedEfficiencyFlag == 1)
                        {
                            if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                            {
                                superscriptSpeedEfficiency = "3";
                                // Footnote 3 is added once however many classes raise it, because
                                // addFootnote skips keys already present.
                                addFootnote(FN, superscriptSpeedEfficiency);
                            }
                            else if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                            {
                                superscriptSpeedEfficiency = "4";
                                addFootnote(FN, superscriptSpeedEfficiency);
                            }
                        }

                        // A flagged class shows its own mark with a top margin of 4. An unflagged
                        // class still uses the empty-superscript form when any selected class is
                        // flagged, and the plain form with margin 0 when none is.
                        if (multiRoutesOutput.SpeedEfficiencyFlag == 1)
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(multiRoutesOutput.SpeedEfficiency.ToString("F2"), superscriptSpeedEfficiency, false));
                        }
                        else if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedRoutesMovementClasses.Contains(o.MC_class)))
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            // The paragraph margin follows the last class processed, so the final
                            // column decides the row's top margin.
                            rowSpeedEfficiency.Cells.Add(createValueCell(multiRoutesOutput.SpeedEfficiency.ToString("F2"), "", false));
                        }
                        else
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(multiRoutesOutput.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }

                        rowTravelTimeIndex.Cells.Add(createValueCell(multiRoutesOutput.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(multiRoutesOutput.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Speed, distance and time for the class come from its own record, using
                        // the same decimal counts as the All MCs column.
                        rowTravelSpeed.Cells.Add(createValueCell(multiRoutesOutput.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(multiRoutesOutput.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(multiRoutesOutput.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // For method 0 the cell shows the desired speed set on the class in the
                        // network rather than the output value, marked with footnote 5.
                        if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                        {
                            superscriptDesiredSpeed = "5";
                            addFootnote(FN, superscriptDesiredSpeed);
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeed.ToString("F1"), superscriptDesiredSpeed, false));
                        }
                        else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedRoutesMovementClasses.Contains(m.MC_class)))
                        {
                            // When some selected class uses method 0, this class shows its output
                            // desired speed with an empty superscript and a top margin of 4.
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(multiRoutesOutput.DesiredSpeed.ToString("F1"), "", false));
                        }
                        else if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                        {
                            // A method 1 class with no method 0 class among the selected ones uses
                            // the plain form and margin 0.
                            paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(multiRoutesOutput.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }

                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowsTotal.Cells.Add(createValueCell(multiRoutesOutput.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

                        // Same highlighting rule as the All MCs arrival cell: rounded values are
                        // compared, and the user option must be on.
                        if (Math.Round(multiRoutesOutput.DemandFlowTotal, 0) != Math.Round(multiRoutesOutput.ArrivalFlowTotal, 0))
                        {
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(multiRoutesOutput.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        }
                        else
                        {
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(multiRoutesOutput.ArrivalFlowTotal.ToString("F0"), false));
                        }

                        // 'NA' replaces the class entry and midblock totals whenever any summary
                        // route lacks external approaches; otherwise the per-class totals computed
                        // above are shown with no decimals.
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(hasRouteWithoutExternalApproaches ? "NA" : demandFlowEntryTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(hasRouteWithoutExternalApproaches ? "NA" : midblockInflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(hasRouteWithoutExternalApproaches ? "NA" : midblockOutflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(multiRoutesOutput.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(multiRoutesOutput.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(multiRoutesOutput.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        // Worst lane stays blank in class columns; only the All MCs column fills
                        // it for versions other than 9.0.
                        rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Worst movement delay is shown for each class, with one decimal.
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(multiRoutesOutput.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(multiRoutesOutput.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(multiRoutesOutput.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // A queue storage ratio of -1 or lower shows a dash. For example, -1 gives
                        // "-" and 0 gives "0.00".
                        if (multiRoutesOutput.QueueStorageRatioMaximum > -1)
                        {
                            rowQueueStorageRatioMax.Cells.Add(createValueCell(multiRoutesOutput.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }

                        rowTotalEffectiveStops.Cells.Add(createValueCell(multiRoutesOutput.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(multiRoutesOutput.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(multiRoutesOutput.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(multiRoutesOutput.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Cost, fuel and emission cells use the same decimal counts as the All MCs
                        // column, so values line up across columns.
                        rowOperatingCostTotal.Cells.Add(createValueCell(multiRoutesOutput.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(multiRoutesOutput.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(multiRoutesOutput.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(multiRoutesOutput.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(multiRoutesOutput.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(multiRoutesOutput.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(multiRoutesOutput.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // One column has now been filled for this class, in either branch.
                    colIdx++;
                }
            }

            // Stays null unless the site check below finds pedestrian activity, and a null record
            // means no pedestrian block is built.
            Output_network_pedestrian outputNwPed = null;

            // The pedestrian record is fetched only when a signalised site on a summary route has
            // running movement pedestrians.
            if (Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                       .SelectMany(i => i.RouteNwSites)
                       .Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                outputNwPed = MultiRoutesOutput.Output_network_pedestrians.FirstOrDefault();
            }

            // The pedestrian block needs both that record and the user's pedestrian option. Data
            // rows receive a value cell followed by their own unit cell, so the block takes two
            // columns, and rows with no pedestrian figure get two empty cells.
            if (outputNwPed != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // The pedestrian header adds only one cell to the header row.
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));
                rowNetworkLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                      rowNetworkLOS.Cells.Add(createUnitCell(""));
                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                 rowTravelTimeIndex.Cells.Add(createUnitCell(""));
                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                 rowSpeedEfficiency.Cells.Add(createUnitCell(""));
                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowCongestionCoefficient.Cells.Add(createUnitCell(""));
                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator1.Cells.Add(createUnitCell(""));
                // Speed uses the same label as the vehicle rows, while distance and time use
                // pedestrian labels.
                rowTravelSpeed.Cells.Add(createValueCell(outputNwPed.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));                 rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwPed.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PedDistH));
                rowTravelTimeTotal.Cells.Add(createValueCell(outputNwPed.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));         rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PedHH));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                    rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwPed.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));        rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PedH));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwPed.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));      rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_PedH));
                rowDemandFlowEntryTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(""));
                rowMidblockInflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));             rowMidblockInflowTotal.Cells.Add(createUnitCell(""));
                rowMidblockOutflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowMidblockOutflowTotal.Cells.Add(createUnitCell(""));
                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                       rowPercentHV.Cells.Add(createUnitCell(""));
                rowPercentHV_Arrival.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));               rowPercentHV_Arrival.Cells.Add(createUnitCell(""));
                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                          rowDegSat.Cells.Add(createUnitCell(""));
                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowControlDelayTotal.Cells.Add(createValueCell(outputNwPed.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));     rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PedHH));
                rowControlDelayAverage.Cells.Add(createValueCell(outputNwPed.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For 9.0 output the worst movement value is a dash, followed by a blank cell
                // where the unit would go.
                if (version == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwPed.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Stops, rates and the performance index come from the pedestrian record; fuel and
                // emission rows stay empty.
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwPed.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));          rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_PedH));
                rowEffectiveStopRate.Cells.Add(createValueCell(outputNwPed.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));             rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(outputNwPed.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));       rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwPed.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                // Operating cost reuses the hourly cost label built with the network's cost unit.
                rowOperatingCostTotal.Cells.Add(createValueCell(outputNwPed.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));   rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_DollarH));
                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));
                rowFuelEconomy.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                     rowFuelEconomy.Cells.Add(createUnitCell(""));
                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));              rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));
                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));               rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));
                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));             rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));
                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                        rowNOxTotal.Cells.Add(createUnitCell(""));
                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                    rowHourlyFooter.Cells.Add(createUnitCell(""));

                // The pedestrian block adds two columns, value and unit.
                colIdx += 2;
            }

            // The person column needs both person output and the user option.
            Output_network_person outputNwPers = MultiRoutesOutput.Output_network_persons.FirstOrDefault();

            // The person record is the first person entry, read whatever the route sites contain.
            // Its rows receive a value cell followed by a unit cell, as in the pedestrian block,
            // with one header cell.
            if (outputNwPers != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));
                rowNetworkLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                      rowNetworkLOS.Cells.Add(createUnitCell(""));
                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                 rowTravelTimeIndex.Cells.Add(createUnitCell(""));
                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                 rowSpeedEfficiency.Cells.Add(createUnitCell(""));
                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowCongestionCoefficient.Cells.Add(createUnitCell(""));
                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator1.Cells.Add(createUnitCell(""));
                // Person distance, time and flows use the person labels; speed again shares the
                // vehicle speed label.
                rowTravelSpeed.Cells.Add(createValueCell(outputNwPers.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));                 rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwPers.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PersDistH));
                rowTravelTimeTotal.Cells.Add(createValueCell(outputNwPers.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));         rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PersHH));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                    rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwPers.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));        rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PersH));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwPers.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));      rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_PersH));
                rowDemandFlowEntryTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(""));
                rowMidblockInflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));             rowMidblockInflowTotal.Cells.Add(createUnitCell(""));
                rowMidblockOutflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowMidblockOutflowTotal.Cells.Add(createUnitCell(""));
                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                       rowPercentHV.Cells.Add(createUnitCell(""));
                rowPercentHV_Arrival.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));               rowPercentHV_Arrival.Cells.Add(createUnitCell(""));
                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                          rowDegSat.Cells.Add(createUnitCell(""));
                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowControlDelayTotal.Cells.Add(createValueCell(outputNwPers.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));     rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PersHH));
                rowControlDelayAverage.Cells.Add(createValueCell(outputNwPers.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For 9.0 output the worst movement row gets a dash here.
                if (version == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwPers.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));           rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwPers.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));          rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_PersH));
                rowEffectiveStopRate.Cells.Add(createValueCell(outputNwPers.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));             rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(outputNwPers.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));       rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwPers.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript)); rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(createValueCell(outputNwPers.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));   rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_DollarH));
                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));            rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));
                rowFuelEconomy.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                     rowFuelEconomy.Cells.Add(createUnitCell(""));
                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));              rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));
                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));               rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));
                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));             rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));
                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                        rowNOxTotal.Cells.Add(createUnitCell(""));
                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));                    rowHourlyFooter.Cells.Add(createUnitCell(""));

                // The person block also adds two columns.
                colIdx += 2;
            }

            // Columns 2 up to colIdx - 1 size to their content. For example, two classes and no
            // pedestrian or person block give colIdx 5, so columns 2, 3 and 4 auto-size and
            // columns 5 to 18 collapse to zero width. Each column is cast to TableColumnEnhanced,
            // so the markup must declare them with that type.
            for (int i = 2; i < colIdx; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns[i]).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns colIdx through 18 collapse to zero width, and this loop does nothing once
            // colIdx is past 18. Column 19 is then set to a fixed width of 5, so the markup must
            // define at least 20 columns.
            for (int i = colIdx; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns[i]).PreferredWidth = new GridLength(0);
            }

            ((TableColumnEnhanced)tableHourly.Columns[19]).PreferredWidth = new GridLength(5);

            // Decides whether the method description and footnotes are filled or emptied on this
            // run.
            bool footnotesVisible;

            // A template fragment's own footnote setting takes precedence, and .Value requires it
            // to be set.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Without a template fragment, the standard settings entry for report 202,
                // fragment 20201 is read, and both FirstOrDefault lookups must find an entry.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                                                      .FirstOrDefault(s => s.ReportID == 202)
                                                      .StandardReportFragmentSettings
                                                      .FirstOrDefault(s => s.ReportFragmentID == 20201)
                                                      .FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // The description is rebuilt only when footnotes are visible.
                generateReportDescription();

                // The footnote group is cleared first because PopulateFootnotes only appends rows.
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, FN);
            }
            else
            {
                // Hiding footnotes also hides the method description, and both groups are emptied
                // rather than left over from an earlier run.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
            }

            // "*" marks the hourly cost note when some summary site uses a different cost unit;
            // the empty string clears any marker left by an earlier rebuild.
            RunHourlyUnitCostNote.Text = hasDifferentCostUnit ? "*" : "";
        }

        /// <summary>
        /// Looks up the LOS label by number; for example, los 3 reads the key "enumLOS_Network_3".
        /// A missing key gives null, and the value cell receives that null as its text.
        /// </summary>
        private string LOStoStr_Network(int los)
        {
            return TryFindResource(string.Format("enumLOS_Network_{0}", los)) as string;
        }

        /// <summary>
        ///     Generate the method and model descriptions, divided into phrases.
        /// </summary>
        private void generateReportDescription()
        {
            // Clears first so that repeated calls do not stack rows. The network model row always
            // comes first, and the LOS method and arrival flows notes always come last.
            rowgroupLOSMethodDescrip.Rows.Clear();

            ReportCommon.AddRowNetworkModel(Network, rowgroupLOSMethodDescrip);

            // Convergence rows appear only when some site has a network leg connection; Count(...)
            // > 0 gives the same result as Any.
            if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0)
            {
                Paragraph paragraph;
                TableRow row;
                // The convergence method chooses which format strings and which network limits the
                // rows below use.
                bool isSingleLoop = Network.ConvergenceMethod == enumSINetworkConvergenceMethods.SingleLoop;

                // The iterations row appears only when at least one iteration ran. It shows the
                // count against MaxIterations for a single loop and against
                // TwoLoops_OuterMaxIterations otherwise.
                if (Output.IterationsCount > 0)
                {
                    Paragraph paragraphIterations = new Paragraph();

                    if (isSingleLoop)
                    {
                        paragraphIterations.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumIterationStrFormat") as string, Output.IterationsCount, Network.MaxIterations)));
                    }
                    else
                    {
                        paragraphIterations.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string, Output.IterationsCount, Network.TwoLoops_OuterMaxIterations)));
                    }

                    // Each description line is a one-cell row appended to the description group in
                    // the order built here.
                    TableRow rowIterations = new TableRow();
                    rowIterations.Cells.Add(new TableCell(paragraphIterations));
                    rowgroupLOSMethodDescrip.Rows.Add(rowIterations);
                }

                paragraph = new Paragraph();
                // The stopping percentage comes from TwoLoops_StoppingPercent for two loops and
                // from StoppingDxPercent for a single loop. ToString uses the current culture, so
                // the decimal separator follows the user's locale.
                paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string,
                                                            !isSingleLoop ? Network.TwoLoops_StoppingPercent.ToString() : Network.StoppingDxPercent.ToString())));
                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // These convergence figures come from Output.OutputNetworkVehicle, not from the
                // multi-route record used by the table.
                Output_network_vehicle outputNwVeh = Output.OutputNetworkVehicle;
                bool? applyFinalRun;

                // Model accuracy
                paragraph = new Paragraph();

                if (isSingleLoop)
                {
                    // ApplyFinalRun is a nullable bool, and only an explicit false takes the
                    // three-value format below. Both null and true print four values, including
                    // the final-run figure.
                    applyFinalRun = Network.ApplyFinalRun;

                    if (applyFinalRun == false)
                    {
                        // The three values are the accuracy figures for the two previous
                        // iterations and the last one, in that order.
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string,
                                                                    outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string,
                                                                    outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent, outputNwVeh.Max_dx_percent_final)));
                    }
                }
                else
                {
                    // The outer-loop format always takes three values; there is no final-run
                    // variant for two loops.
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string,
                                                                outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Control delay change
                paragraph = new Paragraph();

                if (isSingleLoop)
                {
                    // The same nullable rule applies: only false drops the final-run figure from
                    // the control delay change line.
                    applyFinalRun = Network.ApplyFinalRun;

                    if (applyFinalRun == false)
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string,
                                                                    outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string,
                                                                    outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct, outputNwVeh.DiffDelayControlAveragePctFinal)));
                    }
                }
                else
                {
                    // Outer-loop control delay change, with three values like the accuracy line.
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string,
                                                                outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Speed efficiency change
                paragraph = new Paragraph();

                if (isSingleLoop)
                {
                    // Speed efficiency change follows the same pattern: null or true gives four
                    // values, false gives three.
                    applyFinalRun = Network.ApplyFinalRun;

                    if (applyFinalRun == false)
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string,
                                                                    outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string,
                                                                    outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct, outputNwVeh.DiffSpeedEfficiencyPctFinal)));
                    }
                }
                else
                {
                    // Outer-loop speed efficiency change, again with three values.
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string,
                                                                outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Model variability index
                paragraph = new Paragraph();

                // Both branches pass the same variability index; only the format string changes
                // with the loop type.
                if (isSingleLoop)
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelVariabilityIndex") as string, outputNwVeh.NwModel_vari_index)));
                }
                else
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string, outputNwVeh.NwModel_vari_index)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);
            }

            // The LOS method row and the arrival flows note are added whether or not any
            // convergence rows were added.
            ReportCommon.AddRowNetworkLOSMethod(Network, rowgroupLOSMethodDescrip);

            ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        ///     Adds footnote to footnotes dictionary.
        /// </summary>
        /// <param name="fnDict">
        ///     Footnote dictionary.
        /// </param>
        /// <param name="key">
        ///     Dictionary key (string).
        /// </param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Ignores a key that is already present, so each symbol's text is looked up once per
            // rebuild. Only "*" and "1" to "5" are recognised, and any other key adds nothing.
            if (!fnDict.ContainsKey(key))
            {
                switch (key)
                {
                    case "*":
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                        // The text comes from the key "reportNetworkSummaryFootnote_" followed by
                        // the symbol; a missing resource stores null as that footnote's text.
                        fnDict.Add(key, TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
                        break;
                }
            }
        }

        /// <summary>
        ///     Populates special footnotes at the end of the output.
        /// </summary>
        /// <param name="rowgroup">
        ///     Table row group (container).
        /// </param>
        /// <param name="fnDict">
        ///     Footnote dictionary.
        /// </param>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // Appends one two-cell row per entry, in sorted key order: the symbol first, then its
            // text. Existing rows are kept, so callers clear the group before calling.
            foreach (KeyValuePair<string, string> keyValuePair in fnDict)
            {
                TableRow row = new TableRow();

                // The symbol takes the superscript footnote brush; the as-cast gives null when
                // that resource is missing or is not a Brush.
                Paragraph paragraph1 = new Paragraph(new Run(keyValuePair.Key)) { Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush };

                paragraph1.TextAlignment = TextAlignment.Left;

                row.Cells.Add(new TableCell(paragraph1));

                // The text cell holds the footnote text found by addFootnote, which may be null if
                // the resource was missing.
                Paragraph paragraph2 = new Paragraph(new Run(keyValuePair.Value));

                paragraph2.TextAlignment = TextAlignment.Left;
                
                row.Cells.Add(new TableCell(paragraph2));
           
                // Rows go in one after another, so the printed order matches the dictionary's key
                // order.
                rowgroup.Rows.Add(row);
            }
        }
    }
}
