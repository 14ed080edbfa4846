/*
 * Builds the hourly summary table for one network site as a WPF flow document, and rebuilds it
 * when the data or settings change. The table has a units column, an All MCs column of site
 * vehicle totals, one column per selected movement class, and optional pedestrian and person
 * columns, each of which brings its own unit cell. CreateDocumentContent runs again when the
 * network, the report template fragment or one of several user settings changes. The settings
 * events stay attached only while a network is set. Each build trims the named rows back to their
 * label cell and appends cells section by section, so the nth cell of every row falls under the
 * nth header cell. Footnote keys are collected along the way; at the end unused columns are
 * collapsed and the footnote and method-description rows are regenerated.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteIntersectionSummaryHourlyFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteIntersectionSummaryHourlyFlowDoc : UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent loads the XAML that declares the named tables, row groups, rows,
        /// paragraphs and runs this class fills. Those generated fields are null until it has run,
        /// so nothing that touches them can run earlier.
        /// </summary>
        public NetworkSiteIntersectionSummaryHourlyFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Callback for when the Network property changes
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // first unhook events before a new network is set
            if (args.OldValue != null)
            {
                // The four handlers are detached from the settings events while the old network is
                // still set. Together with the attach block below, a switch from one network to
                // another leaves each handler subscribed once rather than subscribed twice.
                // Clearing the network leaves them detached, so no rebuilds fire for a fragment
                // without a network.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                // Three different settings events share one handler, because each of them needs
                // only a full rebuild of the document.
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                // The leg order event has its own handler, but that handler also just calls
                // CreateDocumentContent.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
            base.NetworkPropertyChanged(args);

            // hook up events after calling the base implementation of NetworkPropertyChanged
            if (args.NewValue != null)
            {
                // The handlers are attached only when there is a new network, so settings changes
                // rebuild the document only while it has data it can show.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                // This mirrors the detach list above one for one. An event added to only one of
                // the two lists would either never detach or never attach.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
        }

        /// <summary>
        /// Callback for when the Pedestrian and Person Output setting changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            // remake the document
            CreateDocumentContent();
        }

        /// <summary>
        /// Callback for when the leg order setting changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // remake the document
            CreateDocumentContent();
        }

        /// <summary>
        /// Callback when a dependency property is changed
        /// </summary>
        /// <param name="args"></param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base implementation runs first, then the whole table is rebuilt. The Network
            // check skips the rebuild while no network is set, and CreateDocumentContent repeats
            // its own null checks for the site and output set.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Populate the document with content
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Callback when a dependency property is changed
        /// </summary>
        /// <param name="args"></param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // After the base handling, only styling is refreshed: trHourly's background and
            // paraHourly's style are taken again from the base helpers for the current site output
            // option. No cells are rebuilt here, so the values stay as they are until the next
            // CreateDocumentContent.
            base.SiteOutputOptionPropertyChanged(args);

            // Reapply extra styling to cater for changes in options, such as MC option changes
            trHourly.Background = GetSiteOutputOptionBrush();
            paraHourly.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #region Create and Refresh the Flow Document Content

        /// <summary>
        /// Rebuilds the hourly table in place. The steps are: trim old cells, resolve unit strings,
        /// work out the movement classes, then write the units column, the All MCs column, the
        /// per-class columns (not for 9.0 output), and the pedestrian and person columns. After
        /// that it sizes the table columns and redoes the footnote and description rows. numColumns
        /// counts the columns filled so far and decides which columns are collapsed at the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without a network, site or output set the method returns before anything is trimmed,
            // so whatever the table showed before stays in place.
            if (Network == null || NetworkSite == null || NetworkSite.SiteOutputset == null)
                return;

            // The site supplies the unit system and the included movement classes used below.
            Site site = NetworkSite.Site;

            string HValue = this.TryFindResource("reportValueNAText") as string;
            // Collects footnote key and text while the columns are written. addFootnote ignores a
            // key it already has, so footnote 11, raised by up to three LOS rows, is listed once.
            SortedDictionary<string, string> footnoteDict = new SortedDictionary<string, string>();

            // remove the results of a previous run
            if (rowTableHeader.Cells.Count > 1)
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);

            // Every hourly row keeps only its first cell, the label. Without this trimming each
            // rebuild would append a second full set of columns after the previous one.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
            }

            // The footer row is trimmed the same way; it receives one cell per column below, like
            // the data rows.
            if (rowHourlyFooter.Cells.Count > 1)
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);

            // The performance measure, units and All MCs columns
            int numColumns = 3;

            // populate with Vehicle output
            Output_site_vehicle outputSiteV = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault<Output_site_vehicle>();
            // populate with Pedestrian output
            Output_site_pedestrian outputSiteP = null;
            // Pedestrian output is read only for signalised sites that have running movement
            // pedestrians and where HasZebraMovementPedsOnly is false. Otherwise outputSiteP stays
            // null, and that null later suppresses both the pedestrian column and the pedestrian
            // LOS checks in the vehicle LOS rows.
            if (NetworkSite.Site.IsSignals && NetworkSite.Site.HasRunningMovementPeds && !NetworkSite.Site.HasZebraMovementPedsOnly)
                outputSiteP = NetworkSite.SiteOutputset.Output_site_pedestrians.FirstOrDefault<Output_site_pedestrian>();
            // populate with Person output
            Output_site_person outputSiteL = NetworkSite.SiteOutputset.Output_site_persons.FirstOrDefault<Output_site_person>();

            // Unit labels are looked up by resource key. TryFindResource gives null for a missing
            // key, and the as-cast gives null for a non-string resource, so a missing label comes
            // through here as null rather than as an exception.
            string unitstring_V = this.TryFindResource("unitstring_Veh") as string;
            string unitstring_PV = this.TryFindResource("unitstring_Per_Veh") as string;
            string unitstring_VpH = this.TryFindResource("unitstring_Veh_H") as string;
            string unitstring_VHpH = this.TryFindResource("unitstring_VehH_H") as string;
            // The distance-based units per hour start as null and are filled in by the unit-system
            // branch below, together with the length, speed and fuel units.
            string unitstring_VKpH = null;
            string unitstring_VpY = this.TryFindResource("unitstring_Veh_Y") as string;
            string unitstring_VHpY = this.TryFindResource("unitstring_VehH_Y") as string;

            string unitstring_P = this.TryFindResource("unitstring_Per_Ped") as string;
            string unitstring_PpH = this.TryFindResource("unitstring_Ped_H") as string;
            string unitstring_PHpH = this.TryFindResource("unitstring_PedH_H") as string;
            string unitstring_PKpH = null;
            string unitstring_PpY = this.TryFindResource("unitstring_Ped_Y") as string;
            string unitstring_PHpY = this.TryFindResource("unitstring_PedH_Y") as string;

            string unitstring_L = this.TryFindResource("unitstring_Per_Pers") as string;
            string unitstring_LpH = this.TryFindResource("unitstring_Pers_H") as string;
            string unitstring_LHpH = this.TryFindResource("unitstring_PersH_H") as string;
            string unitstring_LKpH = null;
            string unitstring_LpY = this.TryFindResource("unitstring_Pers_Y") as string;
            string unitstring_LHpY = this.TryFindResource("unitstring_PersH_Y") as string;

            string unitstring_Sec = this.TryFindResource("unitstring_Sec") as string;
            string unitstring_Pct = this.TryFindResource("unitstring_Percentage") as string;

            string unitstring_Ft = null;
            // The cost units are format strings whose placeholder is filled with Network.CostUnit.
            // Because string.Format rejects a null format, these two resources must exist for the
            // build to get past this point.
            string unitstring_CostpH = string.Format(this.TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitstring_MasspH = this.TryFindResource("unitstring_Kg_H") as string;
            string unitstring_MpH = null;
            string unitstring_FuelVolpH = null;
            string unitstring_CostpY = string.Format(this.TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitstring_MasspY = this.TryFindResource("unitstring_Kg_Y") as string;

            // These are declared without values. Both branches below assign all five, which is
            // what lets the compiler accept their later use.
            string unitstring_MpY, unitstring_FuelVolpY, unitstring_VKpY, unitstring_PKpY, unitstring_LKpY;

            // Site units are compared as an int with the Metric enum value. Any other value, not
            // just an imperial one, takes the else branch with feet, miles and gallons.
            if ((int)AlroVex.SI.Resources.enumSIUnits.Metric == site.Units)
            {
                // In the metric branch unitstring_Ft is set from the metre resource; it labels the
                // back-of-queue distance row.
                unitstring_Ft = this.TryFindResource("unitstring_M") as string;
                unitstring_MpH = this.TryFindResource("unitstring_Km_H") as string;
                unitstring_FuelVolpH = this.TryFindResource("unitstring_L_H") as string;
                unitstring_VKpH = this.TryFindResource("unitstring_VehKm_H") as string;
                unitstring_PKpH = this.TryFindResource("unitstring_PedKm_H") as string;
                unitstring_LKpH = this.TryFindResource("unitstring_PersKm_H") as string;

                unitstring_MpY = this.TryFindResource("unitstring_Km_Y") as string;
                unitstring_FuelVolpY = this.TryFindResource("unitstring_L_Y") as string;
                unitstring_VKpY = this.TryFindResource("unitstring_VehKm_Y") as string;
                unitstring_PKpY = this.TryFindResource("unitstring_PedKm_Y") as string;
                unitstring_LKpY = this.TryFindResource("unitstring_PersKm_Y") as string;
            }
            else
            {
                unitstring_Ft = this.TryFindResource("unitstring_Ft") as string;
                unitstring_MpH = this.TryFindResource("unitstring_Mph") as string;
                unitstring_FuelVolpH = this.TryFindResource("unitstring_Gal_H") as string;
                unitstring_VKpH = this.TryFindResource("unitstring_VehMile_H") as string;
                unitstring_PKpH = this.TryFindResource("unitstring_PedMile_H") as string;
                unitstring_LKpH = this.TryFindResource("unitstring_PersMile_H") as string;

                unitstring_MpY = this.TryFindResource("unitstring_Mi_Y") as string;
                unitstring_FuelVolpY = this.TryFindResource("unitstring_Gal_Y") as string;
                unitstring_VKpY = this.TryFindResource("unitstring_VehMile_Y") as string;
                unitstring_PKpY = this.TryFindResource("unitstring_PedMile_Y") as string;
                unitstring_LKpY = this.TryFindResource("unitstring_PersMile_Y") as string;
            }

            // The site movement classes over which to iterate
            IEnumerable<int> selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 107 && mc.IsSelected)
                .Select(mc => mc.MC_class);
            // The class numbers included at the site, taken from the list that also holds the All
            // MC entry.
            IEnumerable<int> includedMovementClasses = NetworkSite.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class);
            // Intersect keeps the order of the user's selection list and drops duplicates, so the
            // class columns follow that order. For example, selected [3, 1, 3] with included [0,
            // 1, 3] gives 3, 1. The query is deferred, so it runs again each time it is enumerated
            // or Contains is called on it, which happens inside several Any lambdas below.
            IEnumerable<int> siteSelectedMovementClasses = selectedMovementClasses.Intersect(includedMovementClasses);

            // flag the movement classes whose speed efficiency exceeds 1
            foreach (int mc in siteSelectedMovementClasses)
            {
                // The flag is written onto the per-class output object itself, and the later Any
                // checks and the class loop read it back from there. A class with no matching
                // record is skipped. Only values strictly above 1 set the flag: 1.03 is flagged
                // and 1.00 is not.
                Output_site_vehicle_mc outputSiteVMC = outputSiteV.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);
                if (outputSiteVMC != null && outputSiteVMC.SpeedEfficiency > 1f)
                    outputSiteVMC.SpeedEfficiencyFlag = 1;
            }

            #region Vehicle Units

            // Header for the units column, left-aligned, while the value column headers below are
            // right-aligned.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

            // Units column: one unit cell per row, appended before any value, so after trimming
            // each row's second cell holds its unit.
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_MpH));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VKpH));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VHpH));

            // If any selected class at the site uses desired speed method 0, that class's column
            // can carry footnote 3 in this row. The unit cell then gets an empty superscript and
            // the paragraph a top margin of 4 to match; otherwise it gets a plain cell and a zero
            // margin.
            if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                // The top margin of 4 goes with every row that holds superscript cells, and it is
                // reset to 0 when none do. This keeps a rebuild from inheriting the previous
                // build's margin.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstring_MpH));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstring_MpH));
            }

            // Dimensionless measures and separator rows still get an empty unit cell. Without it,
            // their later cells would move one column to the left of every other row.
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Flow rows use vehicles per hour; the heavy-vehicle rows below use the percentage
            // unit.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_VpH));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_VpH));
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Pct));
            rowArrivalPercentHV.Cells.Add(createUnitCell(unitstring_Pct));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(unitstring_Pct));
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(unitstring_VpH));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VHpH));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowIdlingTimeAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowIntersectionLOS.Cells.Add(createUnitCell(""));
            rowWorstMovementLOS.Cells.Add(createUnitCell(""));
            rowWorstLaneLOS.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            // The queue rows take a vehicle count and a length unit; the length is metres or feet,
            // depending on the branch above.
            rowBackQueueVehicles.Cells.Add(createUnitCell(unitstring_V));
            rowBackQueueDistance.Cells.Add(createUnitCell(unitstring_Ft));
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_VpH));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            // Cost uses the per-hour cost unit built with Network.CostUnit; the emissions rows
            // share the mass-per-hour unit.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_CostpH));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_FuelVolpH));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_MasspH));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_MasspH));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_MasspH));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_MasspH));
            // The footer row also gets a blank cell, so its cell count matches the data rows.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #endregion

            // Takes the first three characters of the version that produced the output: "9.0.5"
            // gives "9.0" and "10.1" gives "10.". A version shorter than three characters is kept
            // whole. Only the exact value "9.0" changes the layout below.
            string versionString = outputSiteV.Outputset.GeneratedByVersion.Length >= 3
                ? outputSiteV.Outputset.GeneratedByVersion.Substring(0, 3)
                : outputSiteV.Outputset.GeneratedByVersion;

            // The two back-of-queue captions are formatted with the network's percentile text and
            // replaced on every rebuild. Their label text therefore matches the current network
            // setting even when the mean values are shown.
            string percentBackOfQueue = Network.stringPercentBackOfQueue;
            runPercentileBackQueueVehicles.Text = string.Format(this.TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, percentBackOfQueue);
            runPercentileBackQueueDistance.Text = string.Format(this.TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, percentBackOfQueue);

            #region All MCs results

            // All MCs column: every value in it comes from the site-level vehicle record
            // outputSiteV.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // The F0 to F3 format strings fix the number of decimals for each measure. No format
            // provider is passed, so the current culture decides the decimal separator.
            rowTravelSpeed.Cells.Add(createValueCell(outputSiteV.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputSiteV.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputSiteV.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Both footnote strings start empty. An empty key passed to
            // createValueCellWithSuperScript gives a superscript slot with no number, which is
            // used to line cells up.
            string speedEfficiencyFootnote = "";
            string desiredSpeedFootnote = "";

            // Footnote 3 goes on the All MCs desired speed only when every included class uses
            // method 0; All is also true when the site has no included classes. When only some
            // selected classes use method 0, the value gets an empty superscript to line up with
            // their footnoted columns. Otherwise it is a plain cell.
            if (site.IncludedMovementClasses.All(m => m.DesiredSpeedMethod == 0))
            {
                desiredSpeedFootnote = "3";
                addFootnote(footnoteDict, desiredSpeedFootnote);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(outputSiteV.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
            }
            else if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(outputSiteV.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputSiteV.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // If any selected class was flagged above, the All MCs efficiency keeps its own value
            // but gains an empty superscript. This matches the flagged class columns, which show
            // 1.00 with footnote 1 or 2.
            if (outputSiteV.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(outputSiteV.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputSiteV.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Travel time index and congestion coefficient are ratios with two decimals, and they
            // have empty unit cells.
            rowTravelTimeIndex.Cells.Add(createValueCell(outputSiteV.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputSiteV.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Demand flow is shown as a whole number, which matches the rounding in the arrival
            // flow test below.
            rowDemandFlowsTotal.Cells.Add(createValueCell(outputSiteV.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted only when it differs from demand after rounding to whole
            // vehicles and the user has special-result highlighting on. For example, 1200.4
            // against 1199.6 both round to 1200 and are not highlighted, while 1200 against 1150
            // is.
            if (Math.Round((double)outputSiteV.Flow_total, 0) != Math.Round((double)outputSiteV.Flow_total_capconstr, 0))
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputSiteV.Flow_total_capconstr.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            else
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputSiteV.Flow_total_capconstr.ToString("F0"), false));

            rowPercentHV.Cells.Add(createValueCell(outputSiteV.Flow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowArrivalPercentHV.Cells.Add(createValueCell(outputSiteV.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Degree of saturation is the one site measure shown with three decimals; practical
            // spare capacity goes in the percentage row.
            rowDegSat.Cells.Add(createValueCell(outputSiteV.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(outputSiteV.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(outputSiteV.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Total control delay is in vehicle-hours per hour with two decimals; the average
            // delays below are in seconds.
            rowControlDelayTotal.Cells.Add(createValueCell(outputSiteV.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputSiteV.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // For output from version 9.0, the worst lane and worst movement delays show a dash
            // and those fields are not read.
            if (versionString == "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(outputSiteV.Delay_control_average_worstlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(outputSiteV.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(outputSiteV.Delay_geometric_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(outputSiteV.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowIdlingTimeAverage.Cells.Add(createValueCell(outputSiteV.Idling_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // All three vehicle LOS rows can set this to "11". The value is then passed to
            // addFootnote, which keeps only the first entry.
            string losFootnote = "";

            #region Level of Service

            // Highlighting the site LOS needs both the output's own flag and the user's option.
            // The footnote below depends on the output flag alone.
            bool isSiteLOSHighlighted = outputSiteV.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // The worst of the site movement and lane LOS
            int worstMovLOS = outputSiteV.Outputset.SortedOutput_movement_vehicle_ods_exists.Select(m => m.Level_of_service).Max();
            int worstLaneLOS = outputSiteV.Outputset.SortedOutput_legs.SelectMany(m => m.SortedOutputApproachLanes).Select(m => m.Level_of_service).Max();

            // The first record in sorted order with the worst level supplies the value and the
            // highlight flag. Records with the same level go to whichever comes first in the
            // sorted list.
            Output_movement_vehicle_od outputMovV = outputSiteV.Outputset.SortedOutput_movement_vehicle_ods_exists.FirstOrDefault(m => m.Level_of_service == worstMovLOS);
            Output_lane outputLane = outputSiteV.Outputset.SortedOutput_legs.SelectMany(m => m.SortedOutputApproachLanes).FirstOrDefault(m => m.Level_of_service == worstLaneLOS);

            // As for the site, highlighting the worst movement and the worst lane needs both their
            // own flag and the user's option.
            bool isMovLOSHighlighted = outputMovV.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
            bool isLaneLOSHighlighted = outputLane.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // When the site vehicle LOS is flagged, it gets footnote 11 whether or not
            // highlighting is on. Only the colouring follows isSiteLOSHighlighted.
            if (outputSiteV.Is_LOS_highlighted)
            {
                losFootnote = "11";
                addFootnote(footnoteDict, losFootnote);
                paragraphIntersectionLOS.Margin = new Thickness(0, 4, 0, 0);
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(outputSiteV.Level_of_service), losFootnote, isSiteLOSHighlighted));
            }
            else if (outputSiteP != null && UserSettingsManager.Options_Interface.IsPedOutput && outputSiteP.Is_LOS_highlighted)
            {
                // Here only the pedestrian LOS is flagged and shown. The pedestrian column will
                // carry footnote 12 in this row, so the vehicle cell gets an empty superscript to
                // line up with it.
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(outputSiteV.Level_of_service), "", isSiteLOSHighlighted));
            }
            else
            {
                rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(outputSiteV.Level_of_service), isSiteLOSHighlighted));
            }

            // The worst movement and worst lane rows are footnoted only when they are highlighted,
            // which already includes the user's option. The intersection row above does not
            // include that option.
            if (isMovLOSHighlighted)
            {
                losFootnote = "11";
                addFootnote(footnoteDict, losFootnote);
                paragraphMovementLOS.Margin = new Thickness(0, 4, 0, 0);
                rowWorstMovementLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr(outputMovV.Level_of_service), losFootnote, isMovLOSHighlighted));
            }
            else
            {
                rowWorstMovementLOS.Cells.Add(createValueCell(LOStoStr(outputMovV.Level_of_service), isMovLOSHighlighted));
            }

            // Same rule as the worst movement row, applied to the lane picked above. The footnote
            // key is again "11", so no second footnote entry appears.
            if (isLaneLOSHighlighted)
            {
                losFootnote = "11";
                addFootnote(footnoteDict, losFootnote);
                paragraphLaneLOS.Margin = new Thickness(0, 4, 0, 0);
                rowWorstLaneLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr(outputLane.Level_of_service), losFootnote, isLaneLOSHighlighted));
            }
            else
            {
                rowWorstLaneLOS.Cells.Add(createValueCell(LOStoStr(outputLane.Level_of_service), isLaneLOSHighlighted));
            }

            // The separator row gets a blank value cell so it keeps pace with the other rows.
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Queue Length

            // Percentile_queue_option 2 switches both back-of-queue rows to mean values. Any other
            // value shows the percentile values, whose percentile is named in the captions set
            // above.
            if (Network.Percentile_queue_option == 2)
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(outputSiteV.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(outputSiteV.Queue_dist_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(outputSiteV.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(outputSiteV.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // In the All MCs column the storage ratio is printed as it is. In the class columns,
            // values below -1 become a dash.
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(outputSiteV.Queue_storage_ratio_avg.ToString("F2"), enumSITableCellSuperscript.Superscript));

            #endregion

            #region Effective Stops and Performance

            // Total stops are whole numbers per hour. Stop rate and proportion queued are ratios
            // with two decimals, and the performance index has one decimal.
            rowTotalEffectiveStops.Cells.Add(createValueCell(outputSiteV.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(outputSiteV.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(outputSiteV.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputSiteV.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Economic and Environmental

            // The economic and emission totals use different precisions: cost 2, fuel and CO2 1,
            // hydrocarbons and NOx 3, CO 2. The class columns repeat the same precisions.
            rowOperatingCostTotal.Cells.Add(createValueCell(outputSiteV.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(outputSiteV.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(outputSiteV.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputSiteV.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputSiteV.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputSiteV.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
            // The footer cell closes the All MCs column.
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #endregion

            // Marks values that don't apply in class columns; separator and footer rows use an
            // empty string instead.
            string dash = "-";

            #region Movement Class results

            // Per-class columns are written only when the output is not from version 9.0. For 9.0
            // output the table holds the All MCs column plus any pedestrian and person columns.
            if (versionString != "9.0")
            {
                foreach (int mc in siteSelectedMovementClasses)
                {
                    // Class 0 gets no column of its own in this loop. The All MCs column was
                    // already written from the site totals above.
                    if (mc == 0)
                        continue;

                    // The header text comes from a multi-value converter that is given a
                    // one-element site list and the class number. A new converter and list are
                    // built for each column.
                    MCClassAndSitesToNameConverter converter = new MCClassAndSitesToNameConverter();
                    object[] converterValues = new object[2];
                    List<NetworkSite> networkSites = new List<NetworkSite>();
                    networkSites.Add(NetworkSite);
                    converterValues[0] = networkSites;
                    converterValues[1] = mc;
                    rowTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(converterValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // Reads this class's site output record. The code uses it without a null
                    // check, so it expects a record for every selected class that survives the
                    // intersection.
                    Output_site_vehicle_mc outputSiteVMC = outputSiteV.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);

                    // When demand and arrival flow are both exactly zero, the whole column becomes
                    // dashes, with "0" in both flow rows and blanks in the separators, the footer
                    // and the worst lane LOS. The column still counts toward numColumns, so it is
                    // sized rather than collapsed.
                    if (outputSiteVMC.Flow_total == 0f && outputSiteVMC.Flow_total_capconstr == 0f)
                    {
                        // no flow for this movement class
                        rowTravelSpeed.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // The flow rows show a literal "0" rather than a dash, because zero flow
                        // is the very condition that chose this branch.
                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowPercentHV.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowArrivalPercentHV.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowPracticalSpareCapacity.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowIdlingTimeAverage.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowIntersectionLOS.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowWorstMovementLOS.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        // Worst lane LOS is blank, not a dash, in class columns, in this branch
                        // and in the normal branch alike.
                        rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowBackQueueVehicles.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        numColumns++;
                        continue;
                    }

                    #region General Information

                    // A normal class column starts here; it fills the rows in the same order as
                    // the All MCs column.
                    rowTravelSpeed.Cells.Add(createValueCell(outputSiteVMC.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(outputSiteVMC.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(outputSiteVMC.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Both keys are reset for each class, so one class's footnote number does not
                    // carry over into the next column.
                    speedEfficiencyFootnote = "";
                    desiredSpeedFootnote = "";

                    // The site's entry for this class gives the desired speed method, which
                    // decides the footnotes below.
                    Movement_class movementClass = site.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc);

                    // A flagged class gets footnote 1 with method 0 and footnote 2 with method 1.
                    // With any other method it is still flagged, but the key stays empty and only
                    // a blank superscript appears.
                    if (outputSiteVMC.SpeedEfficiencyFlag == 1 && movementClass.DesiredSpeedMethod == 0)
                    {
                        speedEfficiencyFootnote = "1";
                        addFootnote(footnoteDict, speedEfficiencyFootnote);
                    }
                    else if (outputSiteVMC.SpeedEfficiencyFlag == 1 && movementClass.DesiredSpeedMethod == 1)
                    {
                        speedEfficiencyFootnote = "2";
                        addFootnote(footnoteDict, speedEfficiencyFootnote);
                    }

                    // With method 0 the column shows DesiredSpeed with footnote 3. Otherwise it
                    // shows DesiredSpeedProgram: with an empty superscript when another selected
                    // class uses method 0, to keep the row aligned, or as a plain cell when this
                    // class uses method 1.
                    if (movementClass.DesiredSpeedMethod == 0)
                    {
                        desiredSpeedFootnote = "3";
                        addFootnote(footnoteDict, desiredSpeedFootnote);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(outputSiteVMC.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
                    }
                    else if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(outputSiteVMC.DesiredSpeedProgram.ToString("F1"), "", false));
                    }
                    else if (movementClass.DesiredSpeedMethod == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(outputSiteVMC.DesiredSpeedProgram.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // A flagged class shows a fixed "1.00" instead of its raw efficiency. For
                    // example, 1.07 is displayed as 1.00, with footnote 1 or 2 giving the reason.
                    if (outputSiteVMC.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        // The margin is set again for each column; the last branch taken by any
                        // column, including All MCs, is the one that stays on the paragraph.
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript("1.00", speedEfficiencyFootnote, false));
                    }
                    else if (outputSiteV.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(outputSiteVMC.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputSiteVMC.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    #endregion

                    #region Flow Information

                    rowTravelTimeIndex.Cells.Add(createValueCell(outputSiteVMC.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(outputSiteVMC.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    // Per-class demand flow. Arrival flow below uses the same rounded comparison
                    // as the All MCs column.
                    rowDemandFlowsTotal.Cells.Add(createValueCell(outputSiteVMC.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    if (Math.Round((double)outputSiteVMC.Flow_total, 0) != Math.Round((double)outputSiteVMC.Flow_total_capconstr, 0))
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputSiteVMC.Flow_total_capconstr.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    else
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputSiteVMC.Flow_total_capconstr.ToString("F0"), false));

                    // Heavy-vehicle percentages are left blank in class columns; they appear only
                    // in the All MCs column.
                    rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    // Capacity measures come from the class record, with the same decimals as the
                    // site totals.
                    rowDegSat.Cells.Add(createValueCell(outputSiteVMC.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowPracticalSpareCapacity.Cells.Add(createValueCell(outputSiteVMC.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(outputSiteVMC.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Unlike the All MCs column, the worst lane and worst movement delays are read
                    // directly. The version check already excludes 9.0 output from this loop.
                    rowControlDelayTotal.Cells.Add(createValueCell(outputSiteVMC.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(outputSiteVMC.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstLane.Cells.Add(createValueCell(outputSiteVMC.Delay_control_average_worstlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputSiteVMC.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(outputSiteVMC.Delay_geometric_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(outputSiteVMC.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowIdlingTimeAverage.Cells.Add(createValueCell(outputSiteVMC.Idling_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    #endregion

                    #region Level of Service

                    // The worst level for this class is taken across all existing movement
                    // records, using each record's per-class entries. Max throws if no movement
                    // has an entry for this class.
                    int worstMovMCLOS = outputSiteV.Outputset.SortedOutput_movement_vehicle_ods_exists
                        .SelectMany(m => m.SortedExistingOutputMovVehODMCs)
                        .Where(m => m.MC_class == mc)
                        .Select(m => m.Level_of_service)
                        .Max();

                    // The first per-class entry, in movement order, that has the worst level
                    // supplies the worst movement value shown for the class.
                    Output_movement_vehicle_od_mc outputMovVMC = outputSiteV.Outputset.SortedOutput_movement_vehicle_ods_exists
                        .SelectMany(m => m.SortedExistingOutputMovVehODMCs)
                        .Where(m => m.MC_class == mc)
                        .FirstOrDefault(m => m.Level_of_service == worstMovMCLOS);
                    // Highlighting of the per-class worst movement LOS stays off in these columns.
                    bool isMovMCLOSHighlighted = false;

                    // The class's intersection LOS gets an empty superscript whenever the vehicle
                    // or pedestrian LOS footnote appears in this row, to line it up. It is never
                    // highlighted here.
                    if ((outputSiteP != null && UserSettingsManager.Options_Interface.IsPedOutput && outputSiteP.Is_LOS_highlighted) || outputSiteV.Is_LOS_highlighted)
                        rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(outputSiteVMC.Level_of_service), "", false));
                    else
                        rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(outputSiteVMC.Level_of_service), false));

                    // The worst movement cell shows the level picked above without a footnote. The
                    // worst lane cell stays blank.
                    rowWorstMovementLOS.Cells.Add(createValueCell(LOStoStr(outputMovVMC.Level_of_service), isMovMCLOSHighlighted));
                    rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    #endregion

                    #region Queue Length

                    // Same queue option rule as the All MCs column, read from this class's record.
                    if (Network.Percentile_queue_option == 2)
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(outputSiteVMC.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(outputSiteVMC.Queue_dist_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(outputSiteVMC.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(outputSiteVMC.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // Storage ratios below -1 show as a dash. For example, -2 gives "-", while -1
                    // itself or 0.85 is printed with two decimals.
                    if (outputSiteVMC.Queue_storage_ratio_avg < -1d)
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dash, enumSITableCellSuperscript.Superscript));
                    else
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(outputSiteVMC.Queue_storage_ratio_avg.ToString("F2"), enumSITableCellSuperscript.Superscript));

                    #endregion

                    #region Effective Stops and Performance

                    // The stops and performance values come from the class record, with the same
                    // precisions as the site totals.
                    rowTotalEffectiveStops.Cells.Add(createValueCell(outputSiteVMC.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(outputSiteVMC.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(outputSiteVMC.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputSiteVMC.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    #endregion

                    #region Economic and Environmental

                    // Emission and cost totals for this class, with the same decimals as the All
                    // MCs column.
                    rowOperatingCostTotal.Cells.Add(createValueCell(outputSiteVMC.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowFuelConsumptionTotal.Cells.Add(createValueCell(outputSiteVMC.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowCarbonDioxideTotal.Cells.Add(createValueCell(outputSiteVMC.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(outputSiteVMC.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputSiteVMC.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(outputSiteVMC.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    // The footer cell ends the class column, which keeps the footer in step with
                    // the data rows.
                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    #endregion

                    // Counts the finished class column; zero-flow columns counted themselves
                    // before their continue.
                    numColumns++;

                    // the next MC
                }
            }

            #endregion

            #region Pedestrian Results

            // The pedestrian column needs both a pedestrian record (see the site checks above) and
            // the user's pedestrian output option. Each row gets a value cell followed by its own
            // unit cell, which is why numColumns grows by 2 here.
            if (outputSiteP != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                #region General Information

                // The header cell is made with only the resource text; it takes the defaults of
                // the createTableHeaderCell overload with one argument.
                rowTableHeader.Cells.Add(createTableHeaderCell(this.TryFindResource("reportIntersectionSummaryPedestrians") as string));

                rowTravelSpeed.Cells.Add(createValueCell(outputSiteP.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                // Pedestrian travel speed uses the same speed unit as vehicles. Distance and time
                // use the pedestrian units.
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_MpH));

                rowTravelDistanceTotal.Cells.Add(createValueCell(outputSiteP.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PKpH));

                rowTravelTimeTotal.Cells.Add(createValueCell(outputSiteP.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PHpH));

                #endregion

                #region Flow Information

                // Vehicle-only measures get a blank value and a blank unit, so the pedestrian
                // column keeps both of its slots in every row.
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));

                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));

                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));

                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));

                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));

                // Only demand flow is given for pedestrians; the arrival flow row is left blank.
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputSiteP.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PpH));

                // The rows are independent, so the order in which rows are visited does not matter
                // here. Only the order of cells within each row decides the columns.
                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));

                rowArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(""));

                rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalPercentHV.Cells.Add(createUnitCell(""));

                // Pedestrian degree of saturation has an empty unit cell, like the vehicle one.
                rowDegSat.Cells.Add(createValueCell(outputSiteP.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));

                rowPracticalSpareCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPracticalSpareCapacity.Cells.Add(createUnitCell(""));

                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(""));

                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                // Pedestrian control delay totals use the pedestrian-hours per hour unit; the
                // average uses seconds.
                rowControlDelayTotal.Cells.Add(createValueCell(outputSiteP.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PHpH));

                rowControlDelayAverage.Cells.Add(createValueCell(outputSiteP.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For 9.0 output the worst movement delay is a dash, followed by an empty value
                // cell in the unit slot.
                if (versionString == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputSiteP.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));

                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                #endregion

                #region Level of Service

                string pedLOSFootnote = "";
                // Highlighting the pedestrian LOS follows the same two-part rule as the vehicle
                // LOS: the output flag and the user's option.
                bool isPedLOSHighlighted = outputSiteP.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // When the pedestrian LOS is flagged, the value cell gets an empty superscript and
                // footnote 12 goes into a separate superscript cell in the unit slot. The row's
                // margin is raised as in the vehicle case.
                if (outputSiteP.Is_LOS_highlighted)
                {
                    paragraphIntersectionLOS.Margin = new Thickness(0, 4, 0, 0);
                    pedLOSFootnote = "12";
                    addFootnote(footnoteDict, pedLOSFootnote);
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(outputSiteP.Level_of_service), "", isPedLOSHighlighted));
                    rowIntersectionLOS.Cells.Add(createSuperscriptCell(pedLOSFootnote, TextAlignment.Left));
                }
                else if (outputSiteV.Is_LOS_highlighted)
                {
                    // When only the vehicle LOS is flagged, the pedestrian value also gets an
                    // empty superscript, to line up with the vehicle footnote.
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(outputSiteP.Level_of_service), "", isPedLOSHighlighted));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }
                else
                {
                    rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(outputSiteP.Level_of_service), isPedLOSHighlighted));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }

                // The worst movement and worst lane LOS rows have no pedestrian value.
                rowWorstMovementLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstMovementLOS.Cells.Add(createUnitCell(""));

                rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstLaneLOS.Cells.Add(createUnitCell(""));

                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));

                #endregion

                #region Queue Length

                // Queue rows are blank for pedestrians.
                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));

                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));

                #endregion

                #region Effective Stops and Performance

                // The pedestrian stop totals use pedestrians per hour; the rate and proportion are
                // unitless.
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputSiteP.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_PpH));

                rowEffectiveStopRate.Cells.Add(createValueCell(outputSiteP.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));

                rowProportionQueued.Cells.Add(createValueCell(outputSiteP.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));

                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputSiteP.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                #endregion

                #region Economic and Environmental

                // Operating cost reuses the per-hour cost unit. Fuel and emission rows are blank
                // for pedestrians.
                rowOperatingCostTotal.Cells.Add(createValueCell(outputSiteP.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_CostpH));

                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));

                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));

                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));

                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));

                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNOxTotal.Cells.Add(createUnitCell(""));

                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlyFooter.Cells.Add(createUnitCell(""));

                // Two more columns are counted: the pedestrian value column and the pedestrian
                // unit column.
                numColumns += 2;

                #endregion
            }

            #endregion

            #region Person Results

            // The person column depends only on the user's person output option, not on the site
            // type. It reads outputSiteL directly, so it expects a person record to exist.
            if (UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                #region General Information

                // The person header uses the resource text, in the same way as the pedestrian
                // header.
                rowTableHeader.Cells.Add(createTableHeaderCell(this.TryFindResource("reportIntersectionSummaryPersons") as string));

                // The person values use the person-based distance and time units.
                rowTravelSpeed.Cells.Add(createValueCell(outputSiteL.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_MpH));

                rowTravelDistanceTotal.Cells.Add(createValueCell(outputSiteL.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_LKpH));

                rowTravelTimeTotal.Cells.Add(createValueCell(outputSiteL.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_LHpH));

                #endregion

                #region Flow Information

                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));

                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));

                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));

                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));

                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));

                // Persons show both demand and arrival flow, while pedestrians show only demand.
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputSiteL.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_LpH));

                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputSiteL.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_LpH));

                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));

                rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalPercentHV.Cells.Add(createUnitCell(""));

                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));

                rowPracticalSpareCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPracticalSpareCapacity.Cells.Add(createUnitCell(""));

                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(""));

                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                // Person control delay totals use person-hours per hour; the average uses seconds.
                rowControlDelayTotal.Cells.Add(createValueCell(outputSiteL.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_LHpH));

                rowControlDelayAverage.Cells.Add(createValueCell(outputSiteL.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For 9.0 output the worst movement delay shows a dash.
                if (versionString == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputSiteL.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));

                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                #endregion

                #region Level of Service

                // No LOS values are given for persons; the LOS and queue rows are blank in both
                // slots.
                rowIntersectionLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowIntersectionLOS.Cells.Add(createUnitCell(""));

                rowWorstMovementLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstMovementLOS.Cells.Add(createUnitCell(""));

                rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstLaneLOS.Cells.Add(createUnitCell(""));

                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));

                #endregion

                #region Queue Length

                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));

                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));

                #endregion

                #region Effective Stops and Performance

                // The person stop totals use persons per hour; the rate, proportion and index are
                // unitless.
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputSiteL.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_LpH));

                rowEffectiveStopRate.Cells.Add(createValueCell(outputSiteL.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));

                rowProportionQueued.Cells.Add(createValueCell(outputSiteL.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));

                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputSiteL.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                #endregion

                #region Economic and Environmental

                // Person operating cost uses the same per-hour cost unit as vehicles and
                // pedestrians.
                rowOperatingCostTotal.Cells.Add(createValueCell(outputSiteL.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_CostpH));

                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));

                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));

                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));

                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));

                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNOxTotal.Cells.Add(createUnitCell(""));

                // The footer gets both person slots, keeping it as wide as the data rows.
                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlyFooter.Cells.Add(createUnitCell(""));

                // This is the last change to numColumns before the column sizing that follows. It
                // then equals 3, plus one for each class column written, plus 2 each for the
                // pedestrian and person columns. For example, two class columns plus pedestrians
                // give 3 + 2 + 2 = 7: columns 2 to 6 are auto-sized, 7 to 18 collapse to zero
                // width, and column 19 is set to 5. Columns 0 and 1 are left as they are, and the
                // table needs at least 20 TableColumnEnhanced columns.
                numColumns += 2;

                #endregion
            }

            #endregion

            #region Column Widths

            // Size the used columns to their content
            for (int columnIndex = 2; columnIndex < numColumns; columnIndex++)
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(columnIndex)).PreferredWidth = new GridLength(0, GridUnitType.Auto);

            // Hide unused columns
            for (int columnIndex = numColumns; columnIndex <= 18; columnIndex++)
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(columnIndex)).PreferredWidth = new GridLength(0);

            ((TableColumnEnhanced)tableHourly.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            #endregion

            #region Create NewFootnote table

            // Footnote visibility comes from the user template fragment when one is attached.
            // Otherwise it comes from the settings of standard report 107, fragment 10701; that
            // FirstOrDefault chain expects both entries to exist.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 107)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10701)
                    .FootnotesVisible;
            }

            // When footnotes are on, the method descriptions are regenerated and the footnote rows
            // are rebuilt from the keys collected during this build. When they are off, both row
            // groups are emptied, so nothing from an earlier build remains.
            if (footnotesVisible)
            {
                generateReportDescription();
                // The footnote rows are cleared first because PopulateFootnotes only appends rows.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }

            #endregion
        }

        #endregion

        #region Footnote & Hourly Table Methods

        /// <summary>
        /// This populates footnotes with keys such as "1", "2", etc.
        /// </summary>
        /// <param name="rowgroup"></param>
        /// <param name="fnDict"></param>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // create a new footnotes table
            foreach (var item in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // The two OrderBy calls order the keys by length first. The second sort is stable,
                // so keys of equal length keep the order from the first: {"11", "3", "1", "12"}
                // comes out as 1, 3, 11, 12. Digit-only keys are written in this pass, and an
                // empty key also counts as digit-only.
                if (item.Key.All(char.IsDigit))
                    AddNewFootNoteRow(item, rowgroup);
            }

            // create the text after the footnotes table (keys that are not all digits)
            foreach (var item in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // Keys with any non-digit character are written in a second pass, so they always
                // follow the numbered footnotes.
                if (!item.Key.All(char.IsDigit))
                    AddNewFootNoteRow(item, rowgroup);
            }
        }

        /// <summary>
        /// Appends a two-cell row: the key in the footnote superscript brush, then the text, both
        /// left-aligned.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(kvp.Key))
            {
                Foreground = this.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush,
                TextAlignment = TextAlignment.Left
            }));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left
            }));
            rowgroup.Rows.Add(tableRow);
        }

        #endregion

        /// <summary>
        /// Clears and refills the description rows. The order of the ReportCommon calls is the
        /// order in which their rows appear. If any site in the network has a network leg
        /// connection, iteration details for this site follow.
        /// </summary>
        private void generateReportDescription()
        {
            this.rowgroupLOSMethodDescrip.Rows.Clear();
            /// LOS Method Descriptions.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowLOSMethod(NetworkSite, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowIntersectionSummaryLOS(NetworkSite, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowPedestrianLOS(NetworkSite.Site, this.rowgroupLOSMethodDescrip);
            /// Capacity Method Description.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, this.rowgroupLOSMethodDescrip);
            /// Delay Methods.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowDelayEquationUsed(NetworkSite, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowQueueEquationUsed(NetworkSite, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowArrivalFlowsNote(this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, this.rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, this.rowgroupLOSMethodDescrip);

            // Count(...) > 0 is true as soon as one network site has HasNwLegConnection. The rows
            // added then describe this site's iteration results, taken from its first vehicle
            // output record.
            if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0)
            { // Network level, update iteration count info.
                var iterations = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault<Output_site_vehicle>();

                // Signalised sites report timing iterations; other sites report sub-iterations.
                // Each branch adds up to three rows: count, variability index and accuracy.
                if (NetworkSite.Site.IsSignals)
                { // Signalised, relies on timing iterations.
                    // The count row is left out when no timing iterations ran. Otherwise the
                    // format gets the count and the maximum, for example 4 of a maximum of 10.
                    if (iterations.TimIterationsCount > 0)
                    {
                        Paragraph para = new Paragraph();
                        para.Inlines.Add(new Run(string.Format(
                            (this.TryFindResource("reportSite_NumIterationStrFormat") as string), iterations.TimIterationsCount, iterations.Max_TimIterations)));
                        TableRow tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        this.rowgroupLOSMethodDescrip.Rows.Add(tableRow);
                    }

                    // The variability index row is always added in this branch, even when the
                    // count row was left out.
                    Paragraph para2 = new Paragraph();
                    para2.Inlines.Add(new Run(string.Format(
                        (this.TryFindResource("reportSite_ModelVariabilityIndex") as string), iterations.Model_timing_vari_index)));
                    TableRow tableRow2 = new TableRow();
                    tableRow2.Cells.Add(new TableCell(para2));
                    this.rowgroupLOSMethodDescrip.Rows.Add(tableRow2);

                    // The accuracy row formats three percentages in the order prev2, prev,
                    // current.
                    Paragraph para3 = new Paragraph();
                    para3.Inlines.Add(new Run(string.Format(
                        (this.TryFindResource("reportSite_ModelAccuracyStrFormat") as string),
                        iterations.Max_timit_dx_percent_prev2, iterations.Max_timit_dx_percent_prev, iterations.Max_timit_dx_percent)));
                    TableRow tableRow3 = new TableRow();
                    tableRow3.Cells.Add(new TableCell(para3));
                    this.rowgroupLOSMethodDescrip.Rows.Add(tableRow3);
                }
                else
                { // Relies on sub-iterations.
                    // Same rule for sub-iterations: the count row is left out at zero, and
                    // otherwise it shows the count against the maximum.
                    if (iterations.SubIterationsCount > 0)
                    {
                        Paragraph para = new Paragraph();
                        para.Inlines.Add(new Run(string.Format(
                            (this.TryFindResource("reportSite_NumIterationStrFormat") as string), iterations.SubIterationsCount, iterations.Max_SubIterations)));
                        TableRow tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        this.rowgroupLOSMethodDescrip.Rows.Add(tableRow);
                    }

                    // The flow-capacity variability index is always added here, with its own
                    // format resource.
                    Paragraph para2 = new Paragraph();
                    para2.Inlines.Add(new Run(string.Format(
                        (this.TryFindResource("reportSite_ModelVariabilityIndexFlow") as string), iterations.Model_flowcap_vari_index)));
                    TableRow tableRow2 = new TableRow();
                    tableRow2.Cells.Add(new TableCell(para2));
                    this.rowgroupLOSMethodDescrip.Rows.Add(tableRow2);

                    // The sub-iteration accuracy row uses the same three-value order as the timing
                    // version.
                    Paragraph para3 = new Paragraph();
                    para3.Inlines.Add(new Run(string.Format(
                        (this.TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string),
                        iterations.Max_subit_dx_percent_prev2, iterations.Max_subit_dx_percent_prev, iterations.Max_subit_dx_percent)));
                    TableRow tableRow3 = new TableRow();
                    tableRow3.Cells.Add(new TableCell(para3));
                    this.rowgroupLOSMethodDescrip.Rows.Add(tableRow3);
                }
            }
        }

        /// <summary>
        /// Adds each footnote key once: the first call stores the text, and later calls with the
        /// same key return early. Keys 1 to 3 read the intersection-summary footnote resources, and
        /// any other key (11 and 12 here) reads the lane-summary ones. For example, key "11" looks
        /// up reportLaneSummaryFootnote_11.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            if (key == "1" || key == "2" || key == "3")
                fnDict.Add(key, this.TryFindResource(string.Format("reportIntersectionSummaryFootnote_{0}", key)) as string);
            else
                fnDict.Add(key, this.TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }
    }
}
