/*
 * Builds a WPF flow-document table of yearly totals from a site's most recent output set. It adds
 * one row per output tuple and one column per variable run that is switched on in the user's
 * options. CreateReport does all the work: it picks the title, first column and units from the
 * analysis method, the sequence's cycle time option and the result target, adds header cells per
 * visible column, then orders the tuples by SortField and multiplies each per-hour total by the
 * hours per year. Changes to the template fragment, sort field, sort direction, output set and
 * variable run options all lead to a full rebuild through CreateReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using System.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteVariableRunAnnualFlowDoc.xaml
    /// </summary>
    public partial class SiteVariableRunAnnualFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Constants

        // Variable run columns
        private const int VARIABLERUN_DEMANDFLOW = 10;
        /// <summary>
        /// Like the demand flow id above, each id is used in three ways: it is looked up in the
        /// options list by VariableRun_id, passed to the header cells as the sort field, and handed
        /// back through SortField to GetFieldByVariableIDForSite. Changing a value therefore
        /// changes all three.
        /// </summary>
        private const int VARIABLERUN_COSTTOTALPERSONS = 11;
        private const int VARIABLERUN_FUELTOTALVEHICLES = 12;
        private const int VARIABLERUN_CO2TOTALVEHICLES = 13;
        private const int VARIABLERUN_COTOTALVEHICLES = 14;
        private const int VARIABLERUN_HCTOTALVEHICLES = 15;
        private const int VARIABLERUN_NOXTOTALVEHICLES = 16;
        private const int VARIABLERUN_ARRIVALFLOW = 19;
        private const int VARIABLERUN_DELAYTOTAL = 22;
        private const int VARIABLERUN_EFFECTIVESTOPS = 23;
        private const int VARIABLERUN_TRAVELDISTANCE = 24;
        private const int VARIABLERUN_TRAVELTIME = 25;

        /// <summary>
        /// Lists the twelve ids that get a column. In this class it is read only to count visible
        /// columns for the title and hours-per-year spans, so a new column must also be added to
        /// the header and row code of CreateReport.
        /// </summary>
        private static readonly int[] AnnualVariableRuns =
        {
            VARIABLERUN_DEMANDFLOW,
            VARIABLERUN_COSTTOTALPERSONS,
            VARIABLERUN_FUELTOTALVEHICLES,
            VARIABLERUN_CO2TOTALVEHICLES,
            VARIABLERUN_COTOTALVEHICLES,
            VARIABLERUN_HCTOTALVEHICLES,
            VARIABLERUN_NOXTOTALVEHICLES,
            VARIABLERUN_ARRIVALFLOW,
            VARIABLERUN_DELAYTOTAL,
            VARIABLERUN_EFFECTIVESTOPS,
            VARIABLERUN_TRAVELDISTANCE,
            VARIABLERUN_TRAVELTIME
        };

        // Analysis methods
        private const int ANALYSIS_EXTENSION = 0;
        /// <summary>
        /// These values and the extension value above are matched against
        /// outputset.Analysis_method. A method outside the four gets no title prefix, no
        /// first-column header and no first cell in the rows.
        /// </summary>
        private const int ANALYSIS_SENSITIVITY = 1;
        private const int ANALYSIS_DESIGNLIFE = 2;
        private const int ANALYSIS_FLOWSCALE = 3;

        // Result targets
        private const int RESULTTARGET_VEHICLES = 1;
        /// <summary>
        /// These values are matched against ResultTarget_DemandSensitivity.Option. Pedestrians,
        /// persons and pedestrian movement move the user-group columns off vehicles and hide fuel
        /// and emissions; any value outside 1 to 7 leaves the user-group columns as '-'.
        /// </summary>
        private const int RESULTTARGET_PEDESTRIANS = 2;
        private const int RESULTTARGET_PERSONS = 3;
        private const int RESULTTARGET_LANE = 4;
        private const int RESULTTARGET_VEHICLEMOVEMENT = 5;
        private const int RESULTTARGET_PEDESTRIANMOVEMENT = 6;
        private const int RESULTTARGET_APPROACH = 7;

        /// <summary>
        /// Chooses which per-group field fills the delay, stops, travel distance and travel time
        /// cells; None prints '-' in those four columns.
        /// </summary>
        private enum AnnualUserGroup
        {
            None,
            Vehicles,
            Persons,
            Pedestrians
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sorting starts on field 0, which is the sort id given to the first column's header
        /// cells, in ascending order.
        /// </summary>
        public SiteVariableRunAnnualFlowDoc() : base()
        {
            InitializeComponent();

            // Set sort settings
            SortField = 0;
            SortAscending = true;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Rebuilds when the template fragment changes, but only once a site is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rows are ordered only while CreateReport builds them, so a new sort field or direction
        /// needs a full rebuild.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void CreateDocumentContent()
        {
            CreateReport();
        }

        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// Moves the two subscriptions from the old site to the new one. The options event is
        /// static, so it is removed when an old site existed and added when a new one is set;
        /// swapping sites therefore leaves one handler for this document instead of stacking
        /// another.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;

                (args.OldValue as Site).OutputsetChanged -= Site_OutputsetChanged;
            }

            if (Site != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;

                // Keeps the table in step with the site's output set; the handler below runs the
                // rebuild on the dispatcher.
                Site.OutputsetChanged += Site_OutputsetChanged;
            }
        }

        protected override void Site_OutputsetChanged(object sender, EventArgs e)
        {
            base.Site_OutputsetChanged(sender, e);

            // Dispatcher.Invoke runs the rebuild on the dispatcher's thread, which owns the table
            // elements, and waits until it has finished. Any exception from the invoke, or from
            // CreateReport inside it, is discarded.
            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        CreateReport();
                    }));
            }
            catch
            {
                // Avoid threading errors
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the report
        /// </summary>
        public void ClearReport()
        {
            // Clear current tables
            rowAnnualTableHeader.Cells.Clear();
            // All four collections are emptied together. CreateReport adds one cell per column to
            // each header row, and leftover cells would shift the headers against the data cells.
            rowAnnualTableHeaderUnit.Cells.Clear();
            rowAnnualTableHeaderSort.Cells.Clear();
            // Without this, every rebuild would append another full copy of the data rows.
            tablerowgroupAnnual.Rows.Clear();
            // The footer holds one cell, which is added back at the end of CreateReport.
            rowAnnualFooter.Cells.Clear();
        }

        /// <summary>
        /// Checks whether a variable run column is switched on in the user settings
        /// </summary>
        private static bool isVariableRunVisible(int variableRunId)
        {
            // Reads Visible from the options entry whose VariableRun_id matches. The list must
            // hold an entry for every id passed in: FirstOrDefault gives null for a missing one,
            // and reading Visible from null throws.
            return UserSettingsManager.Options_VariableRuns
                                      .FirstOrDefault(i => i.VariableRun_id == variableRunId)
                                      .Visible;
        }

        /// <summary>
        /// Adds the header, unit and sorting arrow cells of a column
        /// </summary>
        private void addTableHeader(string header, string unit, int sortField, TextAlignment alignment, HorizontalAlignment arrowAlignment)
        {
            // Each call adds exactly one cell to each of the three header rows, which keeps title,
            // unit and sort arrow aligned column by column. All three cells carry the same
            // sortField.
            rowAnnualTableHeader.Cells.Add(
                createSortableTableHeaderCell(header, alignment, sortField, false));

            rowAnnualTableHeaderUnit.Cells.Add(
                createSortableTableHeaderCell(unit, alignment, sortField, true));

            // The arrow cell shows the sort state for this column's sortField.
            rowAnnualTableHeaderSort.Cells.Add(
                createSortingArrowCell(sortField, arrowAlignment));
        }

        /// <summary>
        /// Creates a report for display
        /// </summary>
        public void CreateReport()
        {
            // Returning here, before ClearReport, leaves any earlier table on screen when there is
            // no site or no output set.
            if (Site == null)
                return;

            var outputset = Site.Outputset_Mostrecent;

            if (outputset == null)
                return;

            // Text for variable run description e.g. Geometric design flow
            var sVariableTitle = "";

            // Hours per year
            var HPY = Site.AreLocalVolumesSelected
                      ? Site.ModelSetting.Hours_per_year
                      : Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;

            // HPY scales every per-hour total in the rows. With local volumes it comes from the
            // model settings, otherwise from the selected scenario's selected volume bin. It is
            // shown before the HasOutputset check, so it appears even when no rows follow.
            runHoursPerYear.Text = HPY.ToString();

            // Title and hours per year span the first column and all visible variable run columns
            var visibleColumnCount = UserSettingsManager.Options_VariableRuns
                                                        .Where(i => i.Visible && AnnualVariableRuns.Contains(i.VariableRun_id))
                                                        .Count();

            // Example: with demand flow, delay and fuel switched on, visibleColumnCount is 3, so
            // both cells span 4 columns: the first column plus three. Visible options whose ids
            // are not in AnnualVariableRuns are not counted.
            cellAnnualTableTitle.ColumnSpan = visibleColumnCount + 1;
            cellAnnualHoursPerYear.ColumnSpan = visibleColumnCount + 1;

            // Sequence
            var outputSequence = Site.Outputset_Mostrecent.CurrentOutputSequence;
            // CurrentOutputSequence may be null, which leaves sequence null; every cycle time
            // check below tests sequence first.
            var sequence = outputSequence != null ? outputSequence.Sequence : null;

            // Analysis method
            var AM = outputset.Analysis_method;

            // For the extension method the prefix depends on the cycle time option: 1 and 4 each
            // get their own text, and any other option, or no sequence, leaves it empty. The other
            // three methods each take one fixed text.
            switch (AM)
            {
                case ANALYSIS_EXTENSION:
                    if ((sequence != null) && (sequence.Cycle_time_option == 1))
                        sVariableTitle = TryFindResource("reportVariableRunTitleExtension0a") as string;
                    else if ((sequence != null) && (sequence.Cycle_time_option == 4))
                        sVariableTitle = TryFindResource("reportVariableRunTitleExtension0b") as string;
                    break;

                case ANALYSIS_SENSITIVITY:
                    sVariableTitle = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;

                case ANALYSIS_DESIGNLIFE:
                    sVariableTitle = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;

                case ANALYSIS_FLOWSCALE:
                    sVariableTitle = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // Clearing happens after the title text is chosen and before the HasOutputset check. A
            // site whose HasOutputset is false therefore ends with an empty table rather than
            // stale rows.
            ClearReport();

            // Footnote visibility
            var standardFootnotesVisible = UserSettingsManager.StandardReportSettings
                                                              .FirstOrDefault(s => s.ReportID == 122)
                                                              .StandardReportFragmentSettings
                                                              .FirstOrDefault(s => s.ReportFragmentID == 12202)
                                                              .FootnotesVisible;

            // footnotesVisible is false when there is no template fragment; the cast expects the
            // fragment's FootnotesVisible to hold a value. The choice between this and the
            // standard report setting is made at the end of CreateReport.
            var footnotesVisible = (UserRepTemplateReportFragment != null)
                                   &&
                                   ((bool)UserRepTemplateReportFragment.FootnotesVisible);

            // Has an outputset been created
            if (!Site.HasOutputset)
                return;

            // Result target
            var resultTarget = Site.ResultTarget_DemandSensitivity;

            // Extension titles name no result target. For the other methods the target's text is
            // appended to the method's text, and the combined string fills the table title format
            // below.
            if (AM != ANALYSIS_EXTENSION)
            {
                // An option matching none of these cases adds nothing, so the title keeps only the
                // method text.
                switch (resultTarget.Option)
                {
                    case RESULTTARGET_VEHICLES:
                        sVariableTitle += TryFindResource("reportVariableRunTitleVehicles") as string;
                        break;

                    case RESULTTARGET_PERSONS:
                        sVariableTitle += TryFindResource("reportVariableRunTitlePersons") as string;
                        break;

                    case RESULTTARGET_PEDESTRIANS:
                        sVariableTitle += TryFindResource("reportVariableRunTitlePedestrians") as string;
                        break;

                    case RESULTTARGET_PEDESTRIANMOVEMENT:
                        sVariableTitle += TryFindResource("reportVariableRunTitlePedestrianMovement") as string;
                        break;

                    case RESULTTARGET_APPROACH:
                        sVariableTitle += TryFindResource("reportVariableRunTitleApproach") as string;
                        break;

                    case RESULTTARGET_LANE:
                        sVariableTitle += TryFindResource("reportVariableRunTitleLane") as string;
                        break;

                    case RESULTTARGET_VEHICLEMOVEMENT:
                        sVariableTitle += TryFindResource("reportVariableRunTitleVehicleMovement") as string;
                        break;
                }
            }

            // Annual table title
            (FindName("runAnnualTableTitle") as Run).Text =
                string.Format(TryFindResource("reportVariableRunSiteAnnualVariableTableTitle") as string, sVariableTitle);

            // Units
            var unitVeh_Y = TryFindResource("unitstring_Veh_Y") as string;
            var unitVehH_Y = TryFindResource("unitstring_VehH_Y") as string;
            string unitVehDistance_Y = null;
            var unitPed_Y = TryFindResource("unitstring_Ped_Y") as string;
            var unitPedH_Y = TryFindResource("unitstring_PedH_Y") as string;
            string unitPedDistance_Y = null;
            var unitPers_Y = TryFindResource("unitstring_Pers_Y") as string;
            var unitPersH_Y = TryFindResource("unitstring_PersH_Y") as string;
            string unitPersDistance_Y = null;
            var unitSec = TryFindResource("unitstring_Sec") as string;
            var unitPercentage = TryFindResource("unitstring_Percentage") as string;
            // The cost unit resource is a format string that receives Site.Costunit. Every other
            // unit is a plain resource string.
            var unitDollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Site.Costunit);
            var unitKg_Y = TryFindResource("unitstring_Kg_Y") as string;
            string unitFuel_Y = null;

            // Units value 1 selects imperial fuel and distance units; every other value, including
            // 0, falls through to metric.
            if (Site.Units == 1)
            {
                // Imperial
                unitFuel_Y = TryFindResource("unitstring_Gal_Y") as string;
                unitVehDistance_Y = TryFindResource("unitstring_VehMile_Y") as string;
                unitPedDistance_Y = TryFindResource("unitstring_PedMile_Y") as string;
                unitPersDistance_Y = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                // Metric
                unitFuel_Y = TryFindResource("unitstring_L_Y") as string;
                unitVehDistance_Y = TryFindResource("unitstring_VehKm_Y") as string;
                unitPedDistance_Y = TryFindResource("unitstring_PedKm_Y") as string;
                unitPersDistance_Y = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Cycle time runs of the extension analysis report persons
            var isCycleRun = (AM == ANALYSIS_EXTENSION)
                             &&
                             (sequence != null)
                             &&
                             ((sequence.Cycle_time_option == 1) || (sequence.Cycle_time_option == 4));

            // option is read once here and shared by selectUnit, the user-group switch and
            // isPedestrianOrPersonTarget.
            var option = resultTarget.Option;

            // Unit of a user group column
            string selectUnit(string unitVehicles, string unitPedestrians, string unitPersons, bool byResultTargetForAll)
            {
                // Cycle time runs of the extension method show person units whatever the result
                // target.
                if (isCycleRun)
                    return unitPersons;

                // byResultTargetForAll lets the flow columns follow the result target even for a
                // non-cycle extension run, while delay, stops, distance and time then take vehicle
                // units above their '-' cells. Example: an extension run with no cycle option and
                // option 3 gives the flow columns the persons unit and the delay column the
                // vehicle unit.
                if ((AM != ANALYSIS_EXTENSION) || byResultTargetForAll)
                {
                    if ((option == RESULTTARGET_PEDESTRIANS) || (option == RESULTTARGET_PEDESTRIANMOVEMENT))
                        return unitPedestrians;

                    if (option == RESULTTARGET_PERSONS)
                        return unitPersons;
                }

                // Vehicles, lanes, movements, approaches and unknown options take vehicle units.
                return unitVehicles;
            }

            // User group of the delay, stops, distance and travel time values
            AnnualUserGroup userGroup;

            // Extension runs use persons for cycle time options 1 and 4. Otherwise there is no
            // user group, so delay, stops, distance and time hold '-'.
            if (AM == ANALYSIS_EXTENSION)
            {
                userGroup = isCycleRun ? AnnualUserGroup.Persons : AnnualUserGroup.None;
            }
            else
            {
                // Lanes, vehicle movements and approaches read the vehicle fields, and pedestrian
                // movement reads the pedestrian fields.
                switch (option)
                {
                    case RESULTTARGET_VEHICLES:
                    case RESULTTARGET_LANE:
                    case RESULTTARGET_VEHICLEMOVEMENT:
                    case RESULTTARGET_APPROACH:
                        userGroup = AnnualUserGroup.Vehicles;
                        break;

                    case RESULTTARGET_PERSONS:
                        userGroup = AnnualUserGroup.Persons;
                        break;

                    case RESULTTARGET_PEDESTRIANS:
                    case RESULTTARGET_PEDESTRIANMOVEMENT:
                        userGroup = AnnualUserGroup.Pedestrians;
                        break;

                    default:
                        userGroup = AnnualUserGroup.None;
                        break;
                }
            }

            // Fuel and the emission columns show '-' only for a non-extension run whose target is
            // pedestrians, persons or pedestrian movement; extension runs show their values.
            // showCarbonDioxide uses the same test but drives only the CO2 column.
            var isPedestrianOrPersonTarget = (option == RESULTTARGET_PEDESTRIANS)
                                             ||
                                             (option == RESULTTARGET_PERSONS)
                                             ||
                                             (option == RESULTTARGET_PEDESTRIANMOVEMENT);

            // Emissions and fuel are vehicle values
            var showEmissions = (AM == ANALYSIS_EXTENSION) || !isPedestrianOrPersonTarget;
            var showCarbonDioxide = (AM == ANALYSIS_EXTENSION) || !isPedestrianOrPersonTarget;

            // First column
            switch (AM)
            {
                // The first column header takes sort field 0. Percentage scales use the percentage
                // unit, the design life year has no unit, and the row cells below must follow the
                // same cases so each row keeps the header's column count.
                case ANALYSIS_SENSITIVITY:
                    addTableHeader(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, unitPercentage, 0, TextAlignment.Left, HorizontalAlignment.Left);
                    break;

                case ANALYSIS_DESIGNLIFE:
                    addTableHeader(TryFindResource("reportSiteVariableRunHeaderYear") as string, "", 0, TextAlignment.Left, HorizontalAlignment.Left);
                    break;

                case ANALYSIS_FLOWSCALE:
                    addTableHeader(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, unitPercentage, 0, TextAlignment.Left, HorizontalAlignment.Left);
                    break;

                case ANALYSIS_EXTENSION:
                    // An extension run whose cycle time option is neither 1 nor 4 gets no first
                    // column; option 1 shows cycle time in seconds and option 4 a percentage
                    // scale.
                    if ((sequence != null) && (sequence.Cycle_time_option == 1))
                        addTableHeader(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, unitSec, 0, TextAlignment.Left, HorizontalAlignment.Left);
                    else if ((sequence != null) && (sequence.Cycle_time_option == 4))
                        addTableHeader(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, unitPercentage, 0, TextAlignment.Left, HorizontalAlignment.Left);
                    break;
            }

            // Variable run columns
            var visibleDemandFlow = isVariableRunVisible(VARIABLERUN_DEMANDFLOW);
            // Header order fixes column order. The row cells below are added in the same order
            // under the same visibility flags, so reordering one side without the other puts
            // values under the wrong headers.
            if (visibleDemandFlow)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string,
                               selectUnit(unitVeh_Y, unitPed_Y, unitPers_Y, true),
                               VARIABLERUN_DEMANDFLOW, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleArrivalFlow = isVariableRunVisible(VARIABLERUN_ARRIVALFLOW);
            if (visibleArrivalFlow)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string,
                               selectUnit(unitVeh_Y, unitPed_Y, unitPers_Y, true),
                               VARIABLERUN_ARRIVALFLOW, TextAlignment.Right, HorizontalAlignment.Right);

            // The delay, stops, distance and time units pass false, so for non-cycle extension
            // runs they stay on vehicle units.
            var visibleDelayTotal = isVariableRunVisible(VARIABLERUN_DELAYTOTAL);
            if (visibleDelayTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string,
                               selectUnit(unitVehH_Y, unitPedH_Y, unitPersH_Y, false),
                               VARIABLERUN_DELAYTOTAL, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleEffectiveStops = isVariableRunVisible(VARIABLERUN_EFFECTIVESTOPS);
            if (visibleEffectiveStops)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string,
                               selectUnit(unitVeh_Y, unitPed_Y, unitPers_Y, false),
                               VARIABLERUN_EFFECTIVESTOPS, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleTravelDistance = isVariableRunVisible(VARIABLERUN_TRAVELDISTANCE);
            if (visibleTravelDistance)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string,
                               selectUnit(unitVehDistance_Y, unitPedDistance_Y, unitPersDistance_Y, false),
                               VARIABLERUN_TRAVELDISTANCE, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleTravelTime = isVariableRunVisible(VARIABLERUN_TRAVELTIME);
            if (visibleTravelTime)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string,
                               selectUnit(unitVehH_Y, unitPedH_Y, unitPersH_Y, false),
                               VARIABLERUN_TRAVELTIME, TextAlignment.Right, HorizontalAlignment.Right);

            // The cost column always uses the currency-per-year unit, whatever the user group.
            var visibleCostTotal = isVariableRunVisible(VARIABLERUN_COSTTOTALPERSONS);
            if (visibleCostTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, unitDollar_Y,
                               VARIABLERUN_COSTTOTALPERSONS, TextAlignment.Right, HorizontalAlignment.Right);

            // Fuel uses the gallon or litre unit chosen above. The header appears even when
            // showEmissions is false, and its cells then hold '-'.
            var visibleFuelTotal = isVariableRunVisible(VARIABLERUN_FUELTOTALVEHICLES);
            if (visibleFuelTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, unitFuel_Y,
                               VARIABLERUN_FUELTOTALVEHICLES, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleCO2Total = isVariableRunVisible(VARIABLERUN_CO2TOTALVEHICLES);
            if (visibleCO2Total)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, unitKg_Y,
                               VARIABLERUN_CO2TOTALVEHICLES, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleCOTotal = isVariableRunVisible(VARIABLERUN_COTOTALVEHICLES);
            if (visibleCOTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, unitKg_Y,
                               VARIABLERUN_COTOTALVEHICLES, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleHCTotal = isVariableRunVisible(VARIABLERUN_HCTOTALVEHICLES);
            if (visibleHCTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, unitKg_Y,
                               VARIABLERUN_HCTOTALVEHICLES, TextAlignment.Right, HorizontalAlignment.Right);

            var visibleNOxTotal = isVariableRunVisible(VARIABLERUN_NOXTOTALVEHICLES);
            if (visibleNOxTotal)
                addTableHeader(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, unitKg_Y,
                               VARIABLERUN_NOXTOTALVEHICLES, TextAlignment.Right, HorizontalAlignment.Right);

            // Sort the data sets
            var orderedTuples = SortAscending.GetValueOrDefault()
                                ? outputset.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForSite(SortField))
                                : outputset.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForSite(SortField));

            // Loop through data sets
            foreach (var dr in orderedTuples)
            {
                // New table row
                var rr = new TableRow();

                // First column
                switch (AM)
                {
                    // Rows reach this loop ordered by the field for SortField. A null
                    // SortAscending counts as false through GetValueOrDefault, which gives
                    // descending order. Scales show X_value with one decimal.
                    case ANALYSIS_SENSITIVITY:
                        rr.Cells.Add(createValueCell(dr.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;

                    // Design life years show X_value with no decimals.
                    case ANALYSIS_DESIGNLIFE:
                        rr.Cells.Add(createValueCell(dr.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;

                    case ANALYSIS_FLOWSCALE:
                        rr.Cells.Add(createValueCell(dr.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;

                    // Mirrors the header: option 1 shows whole seconds, option 4 a one-decimal
                    // scale, and any other option adds no first cell.
                    case ANALYSIS_EXTENSION:
                        if ((sequence != null) && (sequence.Cycle_time_option == 1))
                            rr.Cells.Add(createValueCell(dr.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        else if ((sequence != null) && (sequence.Cycle_time_option == 4))
                            rr.Cells.Add(createValueCell(dr.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                // Flows are per-hour totals scaled to a year and printed with group separators.
                // For example, a demand flow total of 1,250 with HPY 300 prints 375,000 in the
                // current culture's format.
                if (visibleDemandFlow)
                    rr.Cells.Add(createValueCell((dr.Demand_flow_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));

                if (visibleArrivalFlow)
                    rr.Cells.Add(createValueCell((dr.Arrival_flow_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));

                // The switch expression picks the field for the user group. With None the cell is
                // still added, holding '-', so the row matches the header. Values print with no
                // decimals and no group separators, unlike the flow and cost columns.
                if (visibleDelayTotal)
                    rr.Cells.Add(createValueCell(userGroup switch
                    {
                        AnnualUserGroup.Vehicles => (dr.Delay_control_total_veh * HPY).ToString("F0"),
                        AnnualUserGroup.Persons => (dr.Delay_control_total_person * HPY).ToString("F0"),
                        AnnualUserGroup.Pedestrians => (dr.Delay_control_total_ped * HPY).ToString("F0"),
                        _ => "-"
                    }, enumSITableCellSuperscript.Superscript));

                if (visibleEffectiveStops)
                    rr.Cells.Add(createValueCell(userGroup switch
                    {
                        AnnualUserGroup.Vehicles => (dr.Total_stops_veh * HPY).ToString("F0"),
                        AnnualUserGroup.Persons => (dr.Total_stops_person * HPY).ToString("F0"),
                        AnnualUserGroup.Pedestrians => (dr.Total_stops_ped * HPY).ToString("F0"),
                        _ => "-"
                    }, enumSITableCellSuperscript.Superscript));

                if (visibleTravelDistance)
                    rr.Cells.Add(createValueCell(userGroup switch
                    {
                        AnnualUserGroup.Vehicles => (dr.Travel_dist_total_veh * HPY).ToString("F0"),
                        AnnualUserGroup.Persons => (dr.Travel_dist_total_person * HPY).ToString("F0"),
                        AnnualUserGroup.Pedestrians => (dr.Travel_dist_total_ped * HPY).ToString("F0"),
                        _ => "-"
                    }, enumSITableCellSuperscript.Superscript));

                if (visibleTravelTime)
                    rr.Cells.Add(createValueCell(userGroup switch
                    {
                        AnnualUserGroup.Vehicles => (dr.Travel_time_total_veh * HPY).ToString("F0"),
                        AnnualUserGroup.Persons => (dr.Travel_time_total_person * HPY).ToString("F0"),
                        AnnualUserGroup.Pedestrians => (dr.Travel_time_total_ped * HPY).ToString("F0"),
                        _ => "-"
                    }, enumSITableCellSuperscript.Superscript));

                // Cost appears for every user group and uses group separators.
                if (visibleCostTotal)
                    rr.Cells.Add(createValueCell((dr.Operating_cost_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));

                if (visibleFuelTotal)
                {
                    // When showEmissions is false the cell holds '-' instead of a value, which
                    // keeps one cell per visible header.
                    if (showEmissions)
                        rr.Cells.Add(createValueCell((dr.Fuel_consumption_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else
                        rr.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (visibleCO2Total)
                {
                    // Only this column reads showCarbonDioxide; CO, HC and NOx follow
                    // showEmissions.
                    if (showCarbonDioxide)
                        rr.Cells.Add(createValueCell((dr.Carbon_dioxide_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else
                        rr.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (visibleCOTotal)
                {
                    if (showEmissions)
                        rr.Cells.Add(createValueCell((dr.Carbon_monoxide_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else
                        rr.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (visibleHCTotal)
                {
                    if (showEmissions)
                        rr.Cells.Add(createValueCell((dr.Hydrocarbons_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else
                        rr.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (visibleNOxTotal)
                {
                    if (showEmissions)
                        rr.Cells.Add(createValueCell((dr.Nox_total * HPY).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else
                        rr.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                // Add row
                tablerowgroupAnnual.Rows.Add(rr);
            }

            // Add footer row
            rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());

            // Show the note when no columns are visible
            var showNoOptions = (UserRepTemplateReportFragment != null)
                                ? footnotesVisible
                                : standardFootnotesVisible;

            // The note paragraph is emptied on every rebuild, so it never keeps a copy from an
            // earlier one.
            paraNoOptions.Inlines.Clear();

            // A header row with at most one cell holds only the first column, or none, so no
            // variable run column was added. For example, with all twelve options off a
            // sensitivity run leaves one cell, and the note shows if footnotes are on.
            // showNoOptions takes the fragment's setting when a template fragment is set and the
            // standard report's otherwise.
            if (showNoOptions
                &&
                (rowAnnualTableHeader.Cells.Count <= 1))
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
        }

        #endregion
    }
}
