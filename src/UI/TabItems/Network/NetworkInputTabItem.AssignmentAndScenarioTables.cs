/*
 * Fills the network input report's assignment, flow scale, zone connection and volume scenario
 * tables from the current Network and AssignScheme. It writes either to named Run elements or to
 * TableRowGroups of the flow document. The methods do not call one another and can run in any
 * order. Each one reads the shared Network or AssignScheme state and uses shared cell helpers such
 * as createValueCell. Fields that do not apply to the current settings get a not-applicable
 * placeholder, and row groups are cleared before they are rebuilt so that repeated calls replace
 * rows instead of adding to them.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Interaction logic for NetworkInputTabItem.xaml
    /// </summary>
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        /// <summary>
        /// Locates each Run by its XAML name and overwrites its text, so every call resets all flow
        /// scale fields. The last field, which names what the demand and sensitivity result is for,
        /// is written in both modes. Its resource key is
        /// "dialogtextNetworkDemandAndSensitivityAnalysisFor_" plus the selected option of
        /// Network.NetworkResultTarget_DemandSensitivity.
        /// </summary>
        private void populateFlowScaleAnalysisTable(Flowscale flowscale)
        {
            // Constant-factor mode and range mode are mutually exclusive in the table. Here the
            // objective and the lower and upper bounds show the not-applicable text with blank
            // units. Only the constant factor is shown, formatted and labelled with the units of
            // the utilisation ratio data item. The else branch does the reverse and looks up the
            // objective text under a resource key ending in flowscale.Target.
            if (flowscale.Is_constant_factor_applied)
            {
                (FindName("runFlowScaleAnalysisObjectiveValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleLowerValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleLowerUnit") as Run).Text = "";
                (FindName("runFlowScaleUpperValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleUpperUnit") as Run).Text = "";

                (FindName("runFlowScaleconstfactorValue") as Run).Text = numericDataToString(flowscale.Constant_factor, "numericdataitem_utilisation_ratio");
                (FindName("runFlowScaleconstfactorUnit") as Run).Text = Network.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            }
            else
            {
                (FindName("runFlowScaleAnalysisObjectiveValue") as Run).Text = base.TryFindResource("dialogtextNetworkFlowScaleAnalysisObjective_" + flowscale.Target) as string; 
                (FindName("runFlowScaleLowerValue") as Run).Text = numericDataToString(flowscale.Lower, "numericdataitem_scale_factor_lower");
                (FindName("runFlowScaleLowerUnit") as Run).Text = Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_lower");
                (FindName("runFlowScaleUpperValue") as Run).Text = numericDataToString(flowscale.Upper, "numericdataitem_scale_factor_upper");
                (FindName("runFlowScaleUpperUnit") as Run).Text = Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_upper");
                (FindName("runFlowScaleconstfactorValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleconstfactorUnit") as Run).Text = "";
            }

            (FindName("runFlowScaleResultFor") as Run).Text = base.TryFindResource("dialogtextNetworkDemandAndSensitivityAnalysisFor_" + Network.NetworkResultTarget_DemandSensitivity.Option) as string; 
        }
        /// <summary>
        /// Uses the Run fields generated from the XAML directly rather than FindName. The method
        /// name comes from a resource key built from the enum's integer value; for example, a
        /// method whose value is 2 reads "dialogtextAssignParamMethod_2". If no such resource
        /// exists, the cast with as sets the text to null.
        /// </summary>
        private void PopulateAssignmentParametersTable()
        {
            runAssignmentParametersMethod.Text = TryFindResource("dialogtextAssignParamMethod_" + ((int)AssignScheme.SchemeParameter.AssignmentMethod)) as string;
            // The iteration count is shown only when lane blockage is disabled for initial
            // loading, formatted with two decimals, so a factor of 3 shows as "3.00". Otherwise
            // the flag shows the false text and the count shows not-applicable.
            if (AssignScheme.SchemeParameter.DisableLaneBlockageForInitialLoading)
            {
                runIsDisableLaneBlockageApplied.Text = _valueTrueStr;
                runEnableLaneBlockageAfterNIterations.Text = AssignScheme.SchemeParameter.DisableLaneBlockageForInitialLoadingFactor.ToString("F2");
            }
            else
            {
                runIsDisableLaneBlockageApplied.Text = _valueFalseStr;
                runEnableLaneBlockageAfterNIterations.Text = _valueNAString;
            }

            // Each named case assigns all seventeen loading, UE and SUE runs, so changing the
            // method overwrites every value left by a previous call. Only the rows that apply to
            // the chosen method get real values.
            switch (AssignScheme.SchemeParameter.AssignmentMethod)
            {
                // Proportional loading has no tunable parameters in this table, so every row shows
                // not-applicable.
                case enumSIAssignParamMethod.Proportional_with_Lane_Blocking:
                    runLoadingNumberIncrements.Text = _valueNAString;
                    runLoadingInitialIterations.Text = _valueNAString;
                    runLoadingSUELoadingFactor.Text = _valueNAString;
                    runUEMinNumberIterations.Text = _valueNAString;
                    runUEMaxNumberIterations.Text = _valueNAString;
                    runUEInitialLoad.Text = _valueNAString;
                    runUEFinalLoad.Text = _valueNAString;
                    runUEUnloadingFactor.Text = _valueNAString;
                    runUEConvergenceTolerance.Text = _valueNAString;
                    runSUEMinNumberIterations.Text = _valueNAString;
                    runSUEMaxNumberIterations.Text = _valueNAString;
                    runSUEInitialLoad.Text = _valueNAString;
                    runSUEFinalLoad.Text = _valueNAString;
                    runSUEUnloadingFactor.Text = _valueNAString;
                    runSUEPerceptionFactor.Text = _valueNAString;
                    runSUEMaxRouteNumber.Text = _valueNAString;
                    runSUEConvergenceTolerance.Text = _valueNAString;
                    break;

                // Only the number of increments applies here, printed by F0 with no decimal
                // places.
                case enumSIAssignParamMethod.Incremental_with_Lane_Blocking:
                    runLoadingNumberIncrements.Text = AssignScheme.SchemeParameter.IncrementalNumberIncrements.ToString("F0");
                    runLoadingInitialIterations.Text = _valueNAString;
                    runLoadingSUELoadingFactor.Text = _valueNAString;
                    runUEMinNumberIterations.Text = _valueNAString;
                    runUEMaxNumberIterations.Text = _valueNAString;
                    runUEInitialLoad.Text = _valueNAString;
                    runUEFinalLoad.Text = _valueNAString;
                    runUEUnloadingFactor.Text = _valueNAString;
                    runUEConvergenceTolerance.Text = _valueNAString;
                    runSUEMinNumberIterations.Text = _valueNAString;
                    runSUEMaxNumberIterations.Text = _valueNAString;
                    runSUEInitialLoad.Text = _valueNAString;
                    runSUEFinalLoad.Text = _valueNAString;
                    runSUEUnloadingFactor.Text = _valueNAString;
                    runSUEPerceptionFactor.Text = _valueNAString;
                    runSUEMaxRouteNumber.Text = _valueNAString;
                    runSUEConvergenceTolerance.Text = _valueNAString;
                    break;

                // The generically named UE_A to UE_E values fill the initial iterations, minimum
                // iterations, initial load, final load and unloading factor rows in that order.
                // The fixed decimal counts (F0, F1, F2) set how precisely each value is shown.
                case enumSIAssignParamMethod.Deterministic_User_Optimum:

                    runLoadingNumberIncrements.Text = _valueNAString;
                    runLoadingInitialIterations.Text = AssignScheme.SchemeParameter.UE_A.ToString("F0");
                    runLoadingSUELoadingFactor.Text = _valueNAString;
                    runUEMinNumberIterations.Text = AssignScheme.SchemeParameter.UE_B.ToString("F0");
                    runUEMaxNumberIterations.Text = AssignScheme.SchemeParameter.UEMaxNumberIterations.ToString("F0");
                    runUEInitialLoad.Text = AssignScheme.SchemeParameter.UE_C.ToString("F1");
                    runUEFinalLoad.Text = AssignScheme.SchemeParameter.UE_D.ToString("F1");
                    runUEUnloadingFactor.Text = AssignScheme.SchemeParameter.UE_E.ToString("F2");
                    runUEConvergenceTolerance.Text = AssignScheme.SchemeParameter.UEGapTolerance.ToString("F2");
                    runSUEMinNumberIterations.Text = _valueNAString;
                    runSUEMaxNumberIterations.Text = _valueNAString;
                    runSUEInitialLoad.Text = _valueNAString;
                    runSUEFinalLoad.Text = _valueNAString;
                    runSUEUnloadingFactor.Text = _valueNAString;
                    runSUEPerceptionFactor.Text = _valueNAString;
                    runSUEMaxRouteNumber.Text = _valueNAString;
                    runSUEConvergenceTolerance.Text = _valueNAString;
                    break;
                
                // SUE_A and SUE_B fill the two loading rows, and SUE_C to SUE_F fill the SUE
                // minimum iterations, initial load, final load and unloading factor rows. The
                // perception factor, maximum new routes per iteration and gap tolerance come from
                // named properties.
                case enumSIAssignParamMethod.Stochastic_User_Optimum:
                    runLoadingNumberIncrements.Text = _valueNAString;
                    runLoadingInitialIterations.Text = AssignScheme.SchemeParameter.SUE_A.ToString("F0");
                    runLoadingSUELoadingFactor.Text = AssignScheme.SchemeParameter.SUE_B.ToString("F2");
                    runUEMinNumberIterations.Text = _valueNAString;
                    runUEMaxNumberIterations.Text = _valueNAString;
                    runUEInitialLoad.Text = _valueNAString;
                    runUEFinalLoad.Text = _valueNAString;
                    runUEUnloadingFactor.Text = _valueNAString;
                    runUEConvergenceTolerance.Text = _valueNAString;
                    runSUEMinNumberIterations.Text = AssignScheme.SchemeParameter.SUE_C.ToString("F0");
                    runSUEMaxNumberIterations.Text = AssignScheme.SchemeParameter.SUEMaxNumberIterations.ToString("F0");
                    runSUEInitialLoad.Text = AssignScheme.SchemeParameter.SUE_D.ToString("F1");
                    runSUEFinalLoad.Text = AssignScheme.SchemeParameter.SUE_E.ToString("F2");
                    runSUEUnloadingFactor.Text = AssignScheme.SchemeParameter.SUE_F.ToString("F2");
                    runSUEPerceptionFactor.Text = AssignScheme.SchemeParameter.SUEPerceptionFactor.ToString("F1");
                    runSUEMaxRouteNumber.Text = AssignScheme.SchemeParameter.SUEMaxNewRoutesPerIterations.ToString("F0");
                    runSUEConvergenceTolerance.Text = AssignScheme.SchemeParameter.SUEGapTolerance.ToString("F2");
                    break;

                // For any other method value no run is written, so the texts from the previous
                // call stay visible.
                default:
                    break;
            }
        }
        /// <summary>
        /// Builds four rows per zone in AssignScheme.SchemeZones: a full-width zone data table, a
        /// "connected to" header, a site ID row and a leg row. With no zones the group is left
        /// empty after clearing.
        /// </summary>
        private void PopulateZoneConnectionsTable()
        {
            rowGroupZoneConnections.Rows.Clear();

            // The column count lets the zone data and header cells span the full table width.
            int nColumns = tableZoneConnections.Columns.Count;
  
            foreach (AssignSchemeZone zone in AssignScheme.SchemeZones)
            {
                TableRow rowZone = new TableRow();

                TableCell cellZoneData = new TableCell(createAssignSchemeZoneDataTable(zone));
                cellZoneData.ColumnSpan = nColumns;
                cellZoneData.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowZone.Cells.Add(cellZoneData);

                rowGroupZoneConnections.Rows.Add(rowZone);

                TableRow rowHeader = new TableRow();

                TableCell cellHeader = new TableCell(createMessageCellTable(TryFindResource("reportNetworkInputConnectedTo") as string));
                cellHeader.ColumnSpan = nColumns;
                cellHeader.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowHeader.Cells.Add(cellHeader);

                // The header row's text colour is set to black on the row itself.
                rowHeader.Foreground = Brushes.Black;

                rowGroupZoneConnections.Rows.Add(rowHeader);

                TableRow row1 = new TableRow();

                // Both rows start with a label cell and then gain one cell per connection in the
                // same loop. This keeps each site ID directly above the leg it connects through.
                row1.Cells.Add(createValueCell(TryFindResource("reportNetworkInputSiteID") as string));
                TableRow row2 = new TableRow();
                row2.Cells.Add(createValueCell(TryFindResource("reportNetworkInputLeg") as string));

                // Connections are sorted by leg orientation so the column order does not depend on
                // collection order. OrderBy is a stable sort, so connections with equal
                // orientations keep their original order.
                foreach (AssignSchemeZoneConnection connection in zone.ZoneConnections.OrderBy(i => i.NetworkLeg.Orientation))
                {
                    row1.Cells.Add(createValueCell(connection.NetworkLeg.NetworkSite.Site.Intersectionid));
                    row2.Cells.Add(createSuperscriptCell(connection.NetworkLeg.Orientation.ToString(), "", TextAlignment.Left));
                }

                rowGroupZoneConnections.Rows.Add(row1);
                rowGroupZoneConnections.Rows.Add(row2);
            }
        }
        /// <summary>
        /// Adds one row per network scenario with four cells: the Analyse flag shown as "Yes" or
        /// "No", then the ID, the name and the common site scenario text.
        /// </summary>
        private void populateVolumeNetworkScenariosDefinitionTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupVolumeNetworkScenarios") as TableRowGroup;
            rowGroup.Rows.Clear();

            int nColumns = (FindName("tableVolumesNetworkScenarios") as Table).Columns.Count;

            foreach (NetworkScenario netScenario in Network.Scenarios)
            {
                TableRow row = new TableRow();

                row.Cells.Add(createValueCell(netScenario.Analyse ? "Yes" : "No", TextAlignment.Left));
                row.Cells.Add(createValueCell(netScenario.ID, TextAlignment.Right));
                row.Cells.Add(createValueCell(netScenario.Name, TextAlignment.Right));
                row.Cells.Add(createValueCell(netScenario.CommonSiteScenarioDisplay, TextAlignment.Right)); 

                rowGroup.Rows.Add(row);
            }
            // Padding is applied to the whole group after the loop, once it holds every new row.
            applyRowLeftRightPadding(rowGroup);
        }
        /// <summary>
        /// Lists only the site scenarios of the currently selected network scenario, in the order
        /// given by SortedNetworkSiteScenarios. The third cell joins the site scenario's ID and
        /// name, so ID 2 with name "AM" shows as "2 | AM".
        /// </summary>
        private void populateVolumeNetworkScenarioSiteScenariosTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupVolumeNetworkScenarioForSiteScenarios") as TableRowGroup;
            rowGroup.Rows.Clear();

            int nColumns = (FindName("tableVolumesNetworkScenarioForSiteScenarios") as Table).Columns.Count;

            foreach (NetworkSiteScenario netSiteScenario in Network.SelectedNetworkScenario.SortedNetworkSiteScenarios)
            {
                TableRow row = new TableRow();
                
                row.Cells.Add(createValueCell(netSiteScenario.NetworkSite.Site.Intersectionid, TextAlignment.Left));
                row.Cells.Add(createValueCell(netSiteScenario.NetworkSite.Site.Name, TextAlignment.Right));
                row.Cells.Add(createValueCell(netSiteScenario.SiteScenario.ID + " | " + netSiteScenario.SiteScenario.Name, TextAlignment.Right));
                rowGroup.Rows.Add(row);

            }
            // Padding is applied to the whole group once the loop has added all the rows.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
