using AlroVex.SI.UI.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkSite_SiteOutputComparisonTabItem : NetworkSite_SiteOutputBasedTabItem
    {
        private Style _styleOutputReportParagraphHeader;

        private Style _styleBlockValue;

        private Style _styleBlockUnit;

        /// <summary>
        /// Builds the comparison report tab; the FlowDocument and its tables come from the markup,
        /// so nothing below may touch them before InitializeComponent has run.
        /// </summary>
        public NetworkSite_SiteOutputComparisonTabItem()
        {
            // Must run first: it assigns document and the other named elements, and the MouseDown
            // subscription on the next line would fail on a null document if this were moved down.
            this.InitializeComponent();

            // Clicks inside the FlowDocument are routed to Document_MouseButtonDown so the report
            // takes focus; Dispose removes this same handler, so both sides must name the same
            // method.
            this.document.MouseDown += this.Document_MouseButtonDown;

            // TryFindResource returns null instead of throwing when the key is absent, and the
            // "as" cast yields null for a resource of another type, so this field may hold null.
            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as System.Windows.Style;

            // Same lookup rule as above: a missing or non-Style resource leaves this field null
            // rather than failing construction.
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;

            // Same lookup rule: a missing or non-Style resource leaves this field null.
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

        #region Properties

        /// <summary>
        /// The fields in this region mirror the named elements of the report markup; a rename on
        /// either side must be matched on the other or the element stays unassigned.
        /// </summary>
        internal NetworkSite_SiteOutputComparisonTabItem tabitem;

        internal FlowDocumentScrollViewerEnhanced documentViewer;

        /// <summary>
        /// The Runs here hold single pieces of text inside report paragraphs, such as back-of-queue
        /// percentiles, hours per year and the file name.
        /// </summary>
        internal Run runBackOfQueueFootNote;

        internal Run runPercentileBackQueueVehicles;

        internal Run runPercentileBackQueueDistance;

        internal Run runTimestamp;

        internal Run runProjectsFileName;

        /// <summary>
        /// The hours-per-year Runs come in numbered pairs, one per annual table kind (vehicle,
        /// pedestrian, person), so each annual table shows the figure in two places.
        /// </summary>
        internal Run runHoursPerYear1;

        internal Run runHoursPerYear2;

        internal Run runPedHoursPerYear1;

        internal Run runPedHoursPerYear2;

        internal Run runPersonHoursPerYear1;

        internal Run runPersonHoursPerYear2;

        internal FlowDocument document;

        internal Table tableReportTitle;

        internal TableRowGroup rowgroupReportTitle;

        /// <summary>
        /// Paired with txtBlockLicenseCategory below, which updateLicenceCategoryTitle fills in.
        /// </summary>
        internal TableRow rowUnlicensed;

        internal TextBlock txtBlockLicenseCategory;

        /// <summary>
        /// Two title rows exist so the report can put either the network site or the standalone
        /// site first in its heading.
        /// </summary>
        internal TableRow rowTitle_NetworkSiteFirst;

        internal TableRow rowTitle_SiteFirst;

        internal Section sectionHourlyTable;

        internal Table tableHourly;

        internal TableColumnEnhanced columnPerformanceMeasure;

        internal TableColumnEnhanced columnVehiclesUnits;

        /// <summary>
        /// In each table the Site1 and Site2 columns hold the two results being compared; the
        /// Difference column and the Difference-per-Site1 column are set against them.
        /// </summary>
        internal TableColumnEnhanced columnSite1Vehicles;

        internal TableColumnEnhanced columnSite2Vehicles;

        internal TableColumnEnhanced columnDifference;

        internal TableColumnEnhanced columnDifferencePerSite1;

        internal TableCell cellHourlyTableTitle;

        internal TableRow rowTableHeader;

        internal TableRowGroup tablerowgroupHourly;

        internal TableRow rowOutputVersion;

        internal TableRow rowHourlySeparatorVersion;

        internal TableRow rowCycleTime;

        internal TableRow rowHourlySeparator;

        internal TableRow rowTravelSpeed;

        internal TableRow rowTravelDistanceTotal;

        internal TableRow rowTravelTimeTotal;

        internal TableRow rowHourlySeparator1;

        internal TableRow rowDemandFlowsTotal;

        internal TableRow rowArrivalFlowsTotal;

        internal TableRow rowPercentHV;

        internal TableRow rowArrivalPercentHV;

        internal TableRow rowDegSat;

        internal TableRow rowPracticalSpareCapacity;

        internal TableRow rowEffectiveIntersectionCapacity;

        internal TableRow rowHourlySeparator2;

        internal TableRow rowControlDelayTotal;

        internal TableRow rowControlDelayAverage;

        internal TableRow rowControlDelayWorstLane;

        internal TableRow rowControlDelayWorstMovement;

        internal TableRow rowGeometricDelayAverage;

        internal TableRow rowStoplineDelayAverage;

        internal TableRow rowIdlingTimeAverage;

        internal TableRow rowIntersectionLOS;

        internal TableRow rowHourlySeparator3;

        internal TableRow rowBackQueueVehicles;

        internal TableRow rowBackQueueDistance;

        internal TableRow rowQueueStorageRatioWorstLane;

        internal TableRow rowTotalEffectiveStops;

        internal TableRow rowEffectiveStopRate;

        internal TableRow rowProportionQueued;

        internal TableRow rowSummaryPerformanceIndex;

        internal TableRow rowHourlySeparator4;

        internal TableRow rowOperatingCostTotal;

        internal TableRow rowFuelConsumptionTotal;

        internal TableRow rowCarbonDioxideTotal;

        internal TableRow rowHydrocarbonsTotal;

        internal TableRow rowCarbonMonoxideTotal;

        internal TableRow rowNOxTotal;

        /// <summary>
        /// Each hourly and annual table ends in a footer row, and separator rows split its measures
        /// into groups.
        /// </summary>
        internal TableRow rowHourlyFooter;

        internal TableRowGroup tablerowgroupFootnote;

        internal Section sectionNumberedFootnotes;

        internal Table tableNumberedFootnote;

        internal TableRowGroup tablerowgroupNumberedFootnote;

        internal Section sectionAnnualTable;

        internal Table tableAnnual;

        internal TableColumnEnhanced columnAnnualPerformanceMeasure;

        internal TableColumnEnhanced columnAnnualVehiclesUnits;

        internal TableColumnEnhanced columnAnnualSite1Vehicles;

        internal TableColumnEnhanced columnAnnualSite2Vehicles;

        internal TableColumnEnhanced columnAnnualDifference;

        internal TableColumnEnhanced columnAnnualDifferencePerSite1;

        internal TableCell cellAnnualTableTitle;

        internal TableRowGroup tablerowgroupAnnualHoursPerYear;

        internal TableRow rowAnnualHoursPerYear1;

        internal TableRow rowAnnualHoursPerYear2;

        internal TableRow rowAnnualTableHeader;

        internal TableRowGroup tablerowgroupAnnual;

        internal TableRow rowAnnualDemandFlowsTotal;

        internal TableRow rowAnnualArrivalFlowsTotal;

        internal TableRow rowAnnualDelay;

        internal TableRow rowAnnualEffectiveStops;

        internal TableRow rowAnnualTravelDistance;

        internal TableRow rowAnnualTravelTime;

        internal TableRow rowAnnualSeparator1;

        internal TableRow rowAnnualOperatingCost;

        internal TableRow rowAnnualFuelConsumption;

        internal TableRow rowAnnualCarbonDioxide;

        internal TableRow rowAnnualHydrocarbons;

        internal TableRow rowAnnualCarbonMonoxide;

        internal TableRow rowAnnualNOx;

        internal TableRow rowAnnualFooter;

        internal Section sectionHourlyPedTable;

        internal Table tableHourlyPed;

        internal TableColumnEnhanced columnPedPerformanceMeasure;

        internal TableColumnEnhanced columnPedUnits;

        internal TableColumnEnhanced columnSite1Ped;

        internal TableColumnEnhanced columnSite2Ped;

        internal TableColumnEnhanced columnPedDifference;

        internal TableColumnEnhanced columnPedDifferencePerSite1;

        internal TableCell cellHourlyPedTableTitle;

        internal TableRow rowTableHeaderPed;

        internal TableRowGroup tablerowgroupHourlyPed;

        internal TableRow rowPedTravelSpeed;

        internal TableRow rowPedTravelDistanceTotal;

        internal TableRow rowPedTravelTimeTotal;

        internal TableRow rowHourlyPedSeparator1;

        internal TableRow rowPedDemandFlowsTotal;

        internal TableRow rowPedDegSat;

        internal TableRow rowHourlyPedSeparator2;

        internal TableRow rowPedControlDelayTotal;

        internal TableRow rowPedControlDelayAverage;

        internal TableRow rowPedControlDelayWorstMovement;

        internal TableRow rowPedIntersectionLOS;

        internal TableRow rowHourlyPedSeparator3;

        internal TableRow rowPedTotalEffectiveStops;

        internal TableRow rowPedEffectiveStopRate;

        internal TableRow rowPedProportionQueued;

        internal TableRow rowPedSummaryPerformanceIndex;

        internal TableRow rowHourlyPedSeparator4;

        internal TableRow rowPedOperatingCostTotal;

        internal TableRow rowHourlyPedFooter;

        internal Section sectionAnnualPedTable;

        internal Table tableAnnualPed;

        internal TableColumnEnhanced columnAnnualPedPerformanceMeasure;

        internal TableColumnEnhanced columnAnnualPedVehiclesUnits;

        internal TableColumnEnhanced columnAnnualSite1Ped;

        internal TableColumnEnhanced columnAnnualSite2Ped;

        internal TableColumnEnhanced columnAnnualPedDifference;

        internal TableColumnEnhanced columnAnnualPedDifferencePerSite1;

        internal TableCell cellAnnualPedTableTitle;

        internal TableRowGroup tablerowgroupAnnualPedHoursPerYear;

        internal TableRow rowAnnualPedHoursPerYear1;

        internal TableRow rowAnnualPedHoursPerYear2;

        internal TableRow rowAnnualTableHeaderPed;

        internal TableRowGroup tablerowgroupAnnualPed;

        internal TableRow rowAnnualPedDemandFlowsTotal;

        internal TableRow rowAnnualPedDelay;

        internal TableRow rowAnnualPedEffectiveStops;

        internal TableRow rowAnnualPedTravelDistance;

        internal TableRow rowAnnualPedTravelTime;

        internal TableRow rowAnnualPedSeparator1;

        internal TableRow rowAnnualPedOperatingCost;

        internal TableRow rowAnnualPedFooter;

        internal Section sectionHourlyPersonTable;

        internal Table tableHourlyPerson;

        internal TableColumnEnhanced columnPersonPerformanceMeasure;

        internal TableColumnEnhanced columnPersonUnits;

        internal TableColumnEnhanced columnSite1Person;

        internal TableColumnEnhanced columnSite2Person;

        internal TableColumnEnhanced columnPersonDifference;

        internal TableColumnEnhanced columnPersonDifferencePerSite1;

        internal TableCell cellHourlyPersonTableTitle;

        internal TableRow rowTableHeaderPerson;

        internal TableRowGroup tablerowgroupHourlyPerson;

        internal TableRow rowPersonTravelSpeed;

        internal TableRow rowPersonTravelDistanceTotal;

        internal TableRow rowPersonTravelTimeTotal;

        internal TableRow rowHourlyPersonSeparator1;

        internal TableRow rowPersonDemandFlowsTotal;

        internal TableRow rowPersonControlDelayTotal;

        internal TableRow rowPersonControlDelayAverage;

        internal TableRow rowPersonControlDelayWorstMovement;

        internal TableRow rowPersonTotalEffectiveStops;

        internal TableRow rowPersonEffectiveStopRate;

        internal TableRow rowPersonProportionQueued;

        internal TableRow rowPersonSummaryPerformanceIndex;

        internal TableRow rowHourlyPersonSeparator4;

        internal TableRow rowPersonOperatingCostTotal;

        internal TableRow rowHourlyPersonFooter;

        /// <summary>
        /// A second numbered-footnote section, separate from sectionNumberedFootnotes, placed after
        /// the person hourly table.
        /// </summary>
        internal Section sectionNumberedFootnotes2;

        internal Table tableNumberedFootnote2;

        internal TableRowGroup tablerowgroupNumberedFootnote2;

        internal Section sectionAnnualPersonTable;

        internal Table tableAnnualPerson;

        internal TableColumnEnhanced columnAnnualPersonPerformanceMeasure;

        internal TableColumnEnhanced columnAnnualPersonVehiclesUnits;

        internal TableColumnEnhanced columnAnnualSite1Person;

        internal TableColumnEnhanced columnAnnualSite2Person;

        internal TableColumnEnhanced columnAnnualPersonDifference;

        internal TableColumnEnhanced columnAnnualPersonDifferencePerSite1;

        internal TableCell cellAnnualPersonTableTitle;

        internal TableRowGroup tablerowgroupAnnualPersonHoursPerYear;

        internal TableRow rowAnnualPersonHoursPerYear1;

        internal TableRow rowAnnualPersonHoursPerYear2;

        internal TableRow rowAnnualTableHeaderPerson;

        internal TableRowGroup tablerowgroupAnnualPerson;

        internal TableRow rowAnnualPersonDemandFlowsTotal;

        internal TableRow rowAnnualPersonDelay;

        internal TableRow rowAnnualPersonEffectiveStops;

        internal TableRow rowAnnualPersonTravelDistance;

        internal TableRow rowAnnualPersonTravelTime;

        internal TableRow rowAnnualPersonSeparator1;

        internal TableRow rowAnnualPersonOperatingCost;

        internal TableRow rowAnnualPersonFooter;

        internal Table tableFooterReport;

        /// <summary>
        /// Message text for the site and network results, kept apart so each side can report its
        /// own processing state.
        /// </summary>
        internal TextBlock ProcessMessageSite;

        internal TextBlock ProcessMessageNetwork;

        #endregion


        #region UI

        /// <summary>
        /// Only forwards to the base implementation; any tab-specific handling of a network change
        /// belongs before this call.
        /// </summary>
        protected override void NetworkPropertyChanged(
DependencyPropertyChangedEventArgs args)
        {



            base.NetworkPropertyChanged(args);
        }


        /// <summary>
        /// The base is disposed first and the document handler is removed after; the document field
        /// is not cleared, so the unsubscribe still reaches the same FlowDocument.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.document.MouseDown -= Document_MouseButtonDown;
        }

        /// <summary>
        /// Any mouse button pressed over the report moves focus to the content; the event is not
        /// marked handled, so it keeps routing.
        /// </summary>
        private void Document_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.FocusOnContent();
        }

        /// <summary>
        /// The element is looked up by name at call time rather than through the
        /// txtBlockLicenseCategory field; if the name is missing from the markup, FindName returns
        /// null and that null is passed on.
        /// </summary>
        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }

        #endregion
    }
}
