/*
 * Rebuilds the network input report, a flow document, from the current Network and, in assignment
 * mode, the AssignScheme. It sets the text of named runs and clears and refills table row groups.
 * It removes block containers whose data is absent and re-inserts them, next to a neighbouring
 * container, when the data is present. Because containers are removed and restored in place, the
 * method can run again on the same document, and each repeat reflects the current data. Helper
 * methods fill the scenario, phasing, timing, offset and analysis tables. They run only after
 * their containers are back in the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        /// <summary>
        /// Populate the output report
        /// </summary>
        private void PopulateReport()
        {
            // In assignment mode the report needs both a Network and an AssignScheme. If either is
            // missing, the method returns before any part of the report is touched.
            if (IsAssignInputReport)
            {
                if (Network == null) return;
                if (AssignScheme == null) return;
            }

            if (!IsAssignInputReport)
            {
                // Outside assignment mode the three assignment-only containers are taken out of
                // the document by name. Nothing in this method puts them back.
                report.Blocks.Remove(FindName("tableExternalAssignmentParameters") as Block);
                report.Blocks.Remove(FindName("tableZoneConnectionsContainer") as Block);
                report.Blocks.Remove(FindName("tableScenariosContainer") as Block);
            }

            // License category status
            updateLicenceCategoryTitle();

            // Update title and modelling of study period (in case of any related changes)
            AddTitleAndType(paragTitleType);

            // Date stamp of the Analysis
            DateTime currentDate = DateTime.Now;
            (FindName("runTimestamp") as Run).Text = string.Format(TryFindResource("reportFooterCreated") as string, currentDate.ToLongDateString() + " " + currentDate.ToLongTimeString());

            // The zone connection and assignment parameter tables are filled only for an
            // assignment input report.
            if (IsAssignInputReport && AssignScheme != null)
            {
                PopulateZoneConnectionsTable();
                PopulateAssignmentParametersTable();
            }

            //
            // Network Site Settings
            //

            if (tableNetworkSiteSettingsRowGroup.Rows.Any()) tableNetworkSiteSettingsRowGroup.Rows.Clear();

            // A network with no sites still gets one row, made of nine dash cells. That count
            // matches the nine cells written for each site below, so the placeholder spans the
            // whole table.
            if (Network.NetworkSites.Any() == false)
            {
                TableRow tableRow = new TableRow();
                tableNetworkSiteSettingsRowGroup.Rows.Add(tableRow);

                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
                tableRow.Cells.Add(createValueCell("-"));
            }
            else
            {
                // One row is written per site, in SortedNetworkSites order, using the Site behind
                // each network site.
                foreach (Site site in Network.SortedNetworkSites.Select(nws => nws.Site))
                {
                    TableRow networkSiteRow = new TableRow();
                    tableNetworkSiteSettingsRowGroup.Rows.Add(networkSiteRow);
                    networkSiteRow.Cells.Add(createValueCell(site.Intersectionid));
                    networkSiteRow.Cells.Add(createValueCellName(site));
                    networkSiteRow.Cells.Add(createValueCell(site.ModelName));
                    // Only user models show a base model. Its name is a string resource keyed by
                    // the base model id: for example, id 3 looks up "base_model_name_3". Other
                    // models show the NA text.
                    networkSiteRow.Cells.Add(createValueCell(site.Model.Usermodel ? AlroVex.SI.Resources.SIResourceManager.GetStringResource(string.Format("base_model_name_{0}", site.Model.Base_model_id)) : TryFindResource("dialogtextNA") as string));
                    networkSiteRow.Cells.Add(createValueCell(site.Driveonleft ? "Left" : "Right"));
                    networkSiteRow.Cells.Add(createValueCell(site.Units == (int)enumUnits.Metric ? "Metric" : "US"));
                    // Hours per year come from the site's model setting when local volumes are
                    // selected. Otherwise they come from the volume bin selected in the site's
                    // selected scenario.
                    networkSiteRow.Cells.Add(createValueCell((site.AreLocalVolumesSelected ? site.ModelSetting.Hours_per_year : site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear).ToString()));
                    networkSiteRow.Cells.Add(createValueCell(site.Costunit));
                    // Only roundabouts show a capacity method, taken from the resource
                    // "enumSIRoundaboutCapacityMethod_" plus Rou_capacity_model. Any other site
                    // type shows the NA string.
                    networkSiteRow.Cells.Add(createValueCell(site.IsRoundabout ? Application.Current.TryFindResource(string.Format("enumSIRoundaboutCapacityMethod_{0}", site.ModelSetting.Rou_capacity_model)) as string : _valueNAString));
                }
            }

            // Network level of service
            runNetworkDataLOSMethod.Text = TryFindResource("enumSINetworkLOSMethods_" + Network.LOSMethod) as string;
            // The LOS method and target are shown by building resource keys from the stored
            // values, such as "enumLOS_Network_" followed by LOSTarget.
            runNetworkDataLOSTarget.Text = TryFindResource("enumLOS_Network_" + Network.LOSTarget) as string;

            // Network properties - for all sites
            (FindName("runDesiredSpeedUnit") as Run).Text = Network.Units == (int)enumUnits.Metric ? "km/h" : "mph";
            // The efficiency rows are rebuilt on every call: the group is emptied, then one row is
            // added per included network movement class.
            TableRowGroup efficiencyRowGroup = FindName("rowGroupEfficiencyParameters") as TableRowGroup;
            efficiencyRowGroup.Rows.Clear();
            foreach (Network_mc network_mc in Network.IncludedNetworkMCs)
            {
                // Vehicle Class: the included classes of the sites that match this row's class;
                // IncludedNetworkMCs holds only classes that some site includes.
                var movementClasses = Network.SortedNetworkSites.SelectMany(tbw => tbw.Site.IncludedMovementClasses).Where(m => m.MC_class == network_mc.MC_class).Distinct();
                // Distinct removes a class that several sites share. First() supplies the display
                // name for the row's first cell.
                TableRow defaultsRow = new TableRow();
                TableCell vehClassCell = createValueCell(movementClasses.First().LongName_ForDisplay, TextAlignment.Left);
                // Each of the three cells in a row gets a left padding of 10. The desired speed
                // shows a dash unless its method is UserInput, in which case the numeric value and
                // its units are shown.
                vehClassCell.Padding = new Thickness(10, 0, 0, 0);
                vehClassCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                defaultsRow.Cells.Add(vehClassCell);

                // Desired speed
                TableCell desiredSpeedCell = network_mc.DesiredSpeedMethod != (int)enumSIDesiredSpeedMethod.UserInput ? createValueCell("-", TextAlignment.Left) : createNumericValueCell(network_mc.DesiredSpeed, "numericdataitem_network_DesiredSpeed");
                desiredSpeedCell.Padding = new Thickness(10, 0, 0, 0);
                defaultsRow.Cells.Add(desiredSpeedCell);

                // Lower limit of speed efficiency
                TableCell lSpeedEfficiencyCell = createNumericValueCell(network_mc.LowerLimitOfSpeedEfficiency, "numericdataitem_network_LowerLimitOfSpeedEfficiency");
                lSpeedEfficiencyCell.Padding = new Thickness(10, 0, 0, 0);
                defaultsRow.Cells.Add(lSpeedEfficiencyCell);
                efficiencyRowGroup.Rows.Add(defaultsRow);
            }

            // Row padding is applied once, after every class row has been added, so it reaches all
            // of them.
            applyRowLeftRightPadding(efficiencyRowGroup);

            // Network model settings
            runNetworkDataApplyPlatoonDispersion.Text = Network.IsPlatoonDispersionApplied ? _valueTrueStr : _valueFalseStr;
            runNetworkDataApplyLaneBlockageModel.Text = Network.IsLaneBlockageModelApplied ? _valueTrueStr : _valueFalseStr;
            // The peak flow period is followed by the units string the Network reports for that
            // numeric data item.
            runNetworkDataPeakFlowPeriod.Text = Network.Peakflowperiod.ToString() + " " + Network.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_period");
            runNetworkDataSiteLOSMethod.Text = TryFindResource("enumSILOSMethods_" + Network.Site_los_method) as string;
            runNetworkDataPerformanceMeasure.Text = TryFindResource("dialogtextAMSComboPerfMeasure_" + Network.Performance_measure) as string;
            runNetworkDataQueueInOutput.Text = TryFindResource("dialogtextAMSPercentileQueue_" + Network.Percentile_queue_option) as string;
            runNetworkDataPercentileQueue.Text = Network.Percentile_queue.ToString() + " %";
            runNetworkDataHoursperyear.Text = Network.HoursPerYear.ToString();
            runNetworkDataCostUnit.Text = Network.CostUnit;
            runNetworkDataExcludeGeometricDelay.Text = Network.Is_geometric_delay_excluded ? _valueTrueStr : _valueFalseStr;
            runNetworkDataHCMDelayFormula.Text = Network.Is_hcm_delay_formula_applied ? _valueTrueStr : _valueFalseStr;
            runNetworkDataHCMQueueFormula.Text = Network.Is_hcm_queue_formula_applied ? _valueTrueStr : _valueFalseStr;

            runNetworkDataIncludeShortLanes.Text = Network.IsShortlaneQueueStorageRatioIncl ? _valueTrueStr : _valueFalseStr;
            // "F0" shows the iteration limit with no decimal places.
            runNetworkDataMaxNumberOfIterations.Text = Network.MaxIterations.ToString("F0");
            runNetworkDataStoppingdxpercent.Text = Network.StoppingDxPercent.ToString() + "%";

            //
            // Speed efficiency level of service
            //

            if (tableNetworkSettingsRowGroup.Rows.Any()) tableNetworkSettingsRowGroup.Rows.Clear();

            // i walks SpeedEfficiencies in step with the LOS letters. Entry i is the upper bound
            // for letter i, and entry i + 1 is its lower bound.
            int i = 0;

            List<string> EfficiencyLOSes = new List<string>() { "A", "B", "C", "D", "E", "F" };
            // Seven bounds serve six letters, so i + 1 stays in range on the last pass: for F, i
            // is 5 and index 6 holds 0.0. The list starts at 1.0 and ends at 0.0 around the stored
            // B to F limits.
            List<float> SpeedEfficiencies = new List<float>() { 1.0F, Network.SpeedEfficiencyLOSUpperLimit_B, Network.SpeedEfficiencyLOSUpperLimit_C, Network.SpeedEfficiencyLOSUpperLimit_D, Network.SpeedEfficiencyLOSUpperLimit_E, Network.SpeedEfficiencyLOSUpperLimit_F, 0.0F };

            foreach (string _los in EfficiencyLOSes)
            {
                TableRow tableRow = new TableRow();
                tableNetworkSettingsRowGroup.Rows.Add(tableRow);

                tableRow.Cells.Add(createValueCell(_los));
                tableRow.Cells.Add(createValueCell(SpeedEfficiencies[i].ToString("F2")));
                // Worked example: if the B limit is 0.85, row A shows 1.00 and "0.85 < Rₑ ≤ 1.00".
                // Row F always shows "0.00 < Rₑ ≤" followed by the F limit.
                tableRow.Cells.Add(createValueCell(string.Format("{0} < Rₑ ≤ {1}", SpeedEfficiencies[i + 1].ToString("F2"), SpeedEfficiencies[i].ToString("F2"))));
                i++;
            }

            runNetworkDataModelName.Text = Network.Model.DisplayName;
            runNetworkDataBaseModelName.Text = Network.Model.Usermodel ? AlroVex.SI.Resources.SIResourceManager.GetStringResource(string.Format("base_model_name_{0}", Network.Model.Base_model_id)) : TryFindResource("dialogtextNA") as string;

            // The drive rule text is one of two resources chosen by DriveOnLeft.
            runNetworkDataModelDefaultsDriveRule.Text = Network.DriveOnLeft ? TryFindResource("boolTextDriveRule_true") as string : TryFindResource("boolTextDriveRule_false") as string;

            // Network properties - Metadata
            runNetworkDataModelDefaultsUnits.Text = Network.Units == (int)enumUnits.Metric ? "Metric" : "US";
            // The site count is taken from NetworkSites, the same collection the empty check above
            // uses.
            runNetworkDataModelDefaultsNoOfSites.Text = Network.NetworkSites.Count().ToString();

            // Audit
            runCreatedDate.Text = Network.Created_date_localtime.ToShortDateString() + "  " + Network.Created_date_localtime.ToLongTimeString();
            runCreatedBy.Text = Network.Created_by;
            runCreatedOrganisation.Text = Network.Created_by_company;
            runCreatedVersion.Text = Network.Created_version;

            // Modified details use the same short-date plus long-time local format as the created
            // details.
            runModifiedDate.Text = Network.Modified_date_localtime.ToShortDateString() + "  " + Network.Modified_date_localtime.ToLongTimeString();
            runModifiedBy.Text = Network.Modified_by;
            runModifiedOrganisation.Text = Network.Modified_by_company;
            runModifiedVersion.Text = Network.Modified_version;

            // The volume scenario tables are filled on every call, whatever the signal state of
            // the network.
            populateVolumeNetworkScenariosDefinitionTable();

            populateVolumeNetworkScenarioSiteScenariosTable();

            //
            // CCGs and Network Timing Data
            //

            if (Network.SortedSignalNetworkSites.Count() == 0)
            {
                // With no signalised sites, all seven signal-related containers are removed,
                // looked up by name.
                report.Blocks.Remove(FindName("tableCCGsContainer") as Block);
                report.Blocks.Remove(FindName("tableSequenceContainer") as Block);
                report.Blocks.Remove(FindName("tablePhasingContainer") as Block);
                report.Blocks.Remove(FindName("tablePhaseMovementContainer") as Block);
                report.Blocks.Remove(FindName("tablePhasingFootNotes") as Block);
                report.Blocks.Remove(FindName("tableNetworkTimingContainer") as Block);
                report.Blocks.Remove(FindName("tableNetworkSignalOffsetsContainer") as Block);
            }
            else
            {
                // Otherwise each missing container is put back after the one before it in the
                // chain. The chain starts at the network properties container. This order matters:
                // each anchor must already be in the document before the next container is
                // inserted after it.
                if (!report.Blocks.Contains(tableCCGsContainer)) report.Blocks.InsertAfter(tableNetworkPropertiesContainer, tableCCGsContainer);
                if (!report.Blocks.Contains(tableSequenceContainer)) report.Blocks.InsertAfter(tableCCGsContainer, tableSequenceContainer);
                if (!report.Blocks.Contains(tablePhasingContainer)) report.Blocks.InsertAfter(tableSequenceContainer, tablePhasingContainer);
                if (!report.Blocks.Contains(tablePhaseMovementContainer)) report.Blocks.InsertAfter(tablePhasingContainer, tablePhaseMovementContainer);
                if (!report.Blocks.Contains(tablePhasingFootNotes)) report.Blocks.InsertAfter(tablePhaseMovementContainer, tablePhasingFootNotes);
                if (!report.Blocks.Contains(tableNetworkTimingContainer)) report.Blocks.InsertAfter(tablePhasingFootNotes, tableNetworkTimingContainer);
                if (!report.Blocks.Contains(tableNetworkSignalOffsetsContainer)) report.Blocks.InsertAfter(tableNetworkTimingContainer, tableNetworkSignalOffsetsContainer);

                tableCCGRowGroup.Rows.Clear();

                // Number of columns in the (fixed) header row
                int ccgLastColumnNo = (FindName("tableCCGs") as Table).Columns.Count;

                // Each CCG gets a row with its id in one cell and its name spanning the remaining
                // columns. For example, with 4 header columns the name spans 3.
                if (Network.SortedNetworkCCGs.Any())
                {
                    foreach (NetworkCCG networkCCG in Network.SortedNetworkCCGs)
                    {
                        TableRow tableRow = new TableRow();
                        tableRow.Cells.Add(createValueCell(networkCCG.NetworkCCGID));
                        tableRow.Cells.Add(createValueCell(networkCCG.Name, ccgLastColumnNo - 1));
                        tableCCGRowGroup.Rows.Add(tableRow);
                    }
                }
                else
                {
                    // With no CCGs, a single dark blue message cell spans every column of the CCG
                    // table.
                    TableRow tableRow = new TableRow();
                    TableCell messageblock1 = new TableCell(createMessageCellTable("No CCGs"));
                    messageblock1.ColumnSpan = ccgLastColumnNo;
                    messageblock1.Style = TryFindResource("outputReportStyleTableCellSum") as Style;
                    tableRow.Cells.Add(messageblock1);
                    tableRow.Foreground = Brushes.DarkBlue;
                    tableCCGRowGroup.Rows.Add(tableRow);
                }

                // The sites-by-CCG table is rebuilt here. Its empty message reuses the CCG table's
                // column count for its span.
                tableSitesCCGsRowGroup.Rows.Clear();

                // Signal-controlled DesignSites
                if (Network.SortedSignalNetworkSitesByCCGs.Any())
                {
                    foreach (NetworkSite networkSite in Network.SortedSignalNetworkSitesByCCGs)
                    {
                        TableRow networkSiteCCGRow = new TableRow();
                        // Each signalised site row shows its CCG id as formatted for the UI, then
                        // the site id, name and intersection type. The type text is a resource
                        // keyed by the integer Sitetype.
                        networkSiteCCGRow.Cells.Add(createValueCell(networkSite.NetworkCCGID_forUI));
                        networkSiteCCGRow.Cells.Add(createValueCell(networkSite.Site.Intersectionid));
                        networkSiteCCGRow.Cells.Add(createValueCell(networkSite.Site.Name));
                        networkSiteCCGRow.Cells.Add(createValueCell(TryFindResource("enumIntersectionType_" + ((int)networkSite.Site.Sitetype)) as string));
                        tableSitesCCGsRowGroup.Rows.Add(networkSiteCCGRow);
                    }
                }
                else
                {
                    TableRow networkSiteCCGRow = new TableRow();
                    TableCell messageblock1 = new TableCell(createMessageCellTable("No Signalised Network Sites"));
                    messageblock1.ColumnSpan = ccgLastColumnNo;
                    messageblock1.Style = TryFindResource("outputReportStyleTableCellSum") as Style;
                    networkSiteCCGRow.Cells.Add(messageblock1);
                    networkSiteCCGRow.Foreground = Brushes.DarkBlue;
                    tableSitesCCGsRowGroup.Rows.Add(networkSiteCCGRow);
                }

                // The sequence, phasing, phase movement and phase timing tables appear only if the
                // network has any CCG. They are restored and then filled when there is a CCG, and
                // removed when there is none. The phase timing container is placed after the
                // phasing foot notes.
                if (Network.NetworkCCGs.Any())
                {
                    if (!report.Blocks.Contains(tableSequenceContainer)) report.Blocks.InsertAfter(tableCCGsContainer, tableSequenceContainer);
                    if (!report.Blocks.Contains(tablePhasingContainer)) report.Blocks.InsertAfter(tableSequenceContainer, tablePhasingContainer);
                    if (!report.Blocks.Contains(tablePhaseMovementContainer)) report.Blocks.InsertAfter(tablePhasingContainer, tablePhaseMovementContainer);
                    if (!report.Blocks.Contains(tablePhaseTimingDataContainer)) report.Blocks.InsertAfter(tablePhasingFootNotes, tablePhaseTimingDataContainer);

                    populateSequenceTable();
                    populatePhasingTable();
                    populatePhaseMovementTable();
                    populatePhaseTimingDataTable();
                }
                else
                {
                    report.Blocks.Remove(tableSequenceContainer);
                    report.Blocks.Remove(tablePhasingContainer);
                    report.Blocks.Remove(tablePhaseMovementContainer);
                    report.Blocks.Remove(tablePhaseTimingDataContainer);
                }

                // The cycle time and phase time table is filled whenever there are signalised
                // sites.
                populateNetworkCycleTimePhaseTimeTable();

                // The offsets container is restored after the timing container if a previous run
                // removed it. Without this, the offsets would stay hidden once the network became
                // coordinated again.
                if (report.Blocks.Contains(tableNetworkTimingContainer) && !report.Blocks.Contains(tableNetworkSignalOffsetsContainer)) report.Blocks.InsertAfter(tableNetworkTimingContainer, tableNetworkSignalOffsetsContainer);

                populateSignalOffsetsTable();

                // When no site or CCG is coordinated, the freshly filled offsets container is
                // removed again, and the cycle time table is refilled in its NA form.
                if (Network.HasNoCoordinatedSiteorCCG)
                {
                    report.Blocks.Remove(tableNetworkSignalOffsetsContainer);
                    populateNetworkCycleTimePhaseTimeTable_NA();
                }

                //
                // Network Signal Offsets
                //

                tableNetworkTimingSignalCoordinationRowGroup.Rows.Clear();

                // CCG sites
                foreach (NetworkCCG networkCCG in Network.SortedValidNetworkCCGs)
                {
                    // One coordination row is written per valid CCG. Its intersection type column
                    // always shows the signals text, and its last column shows the CCG label.
                    TableRow tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(networkCCG.NetworkCCGID));
                    tableRow.Cells.Add(createValueCell(networkCCG.Name));
                    tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextNetworkTimingTabItemNetworkTimingData_Signals") as string));
                    tableRow.Cells.Add(createValueCell(networkCCG.HasOutsideConnection ? _valueTrueStr : _valueFalseStr));
                    // CoordinatedOption 0 shows NA. Any other value shows the resource
                    // "coordinated_option_" plus that value: for example, 1 reads
                    // "coordinated_option_1".
                    tableRow.Cells.Add(createValueCell(networkCCG.CoordinatedOption == 0 ? _valueNAStr : AlroVex.SI.Resources.SIResourceManager.GetStringResource(string.Format("coordinated_option_{0}", networkCCG.CoordinatedOption))));
                    // Options 0 and 2 show NA for both the reference and the offset. A reference
                    // CCG shows offset "0" rather than its stored Offset.
                    tableRow.Cells.Add(createValueCell(networkCCG.CoordinatedOption == 0 || networkCCG.CoordinatedOption == 2 ? _valueNAStr : networkCCG.IsReference ? _valueTrueStr : _valueFalseStr));
                    tableRow.Cells.Add(createValueCell(networkCCG.CoordinatedOption == 0 || networkCCG.CoordinatedOption == 2 ? _valueNAStr : networkCCG.IsReference ? "0" : networkCCG.Offset.ToString()));
                    tableRow.Cells.Add(createValueCell(TryFindResource("stringCommonControlGroupCCG") as string));
                    tableNetworkTimingSignalCoordinationRowGroup.Rows.Add(tableRow);
                }

                // Signal-controlled DesignSites not in a CCG
                foreach (NetworkSite networkSite in Network.SortedSignalNetworkSites_NotInCCG)
                {
                    // Signalised sites outside any CCG follow. They use the same eight columns,
                    // but the connection flag comes from the site's network legs.
                    TableRow tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(networkSite.Site.Intersectionid));
                    tableRow.Cells.Add(createValueCell(networkSite.Site.Name));
                    tableRow.Cells.Add(createValueCell(TryFindResource("enumIntersectionType_" + ((int)networkSite.Site.Sitetype)) as string));
                    tableRow.Cells.Add(createValueCell(networkSite.HasNwLegConnection ? _valueTrueStr : _valueFalseStr));
                    tableRow.Cells.Add(createValueCell(networkSite.CoordinatedOption == 0 ? _valueNAStr : AlroVex.SI.Resources.SIResourceManager.GetStringResource(string.Format("coordinated_option_{0}", networkSite.CoordinatedOption))));
                    tableRow.Cells.Add(createValueCell(networkSite.CoordinatedOption == 0 || networkSite.CoordinatedOption == 2 ? _valueNAStr : networkSite.IsReference ? _valueTrueStr : _valueFalseStr));
                    tableRow.Cells.Add(createValueCell(networkSite.CoordinatedOption == 0 || networkSite.CoordinatedOption == 2 ? _valueNAStr : networkSite.IsReference ? "0" : networkSite.Offset.ToString()));
                    // Remark trace: a site with no network leg connection shows the not-connected
                    // remark. A connected site that is linked to a signal site, or is not itself
                    // signals, shows "-". A connected signals site with no link to a signal site
                    // shows the remark string.
                    tableRow.Cells.Add(createValueCell(!networkSite.HasNwLegConnection || networkSite.IsConnectedToSignalSite || !networkSite.Site.IsSignals ? !networkSite.HasNwLegConnection ? _valueRemarkNotConnectedStr : "-" : _valueRemarkStr));
                    tableNetworkTimingSignalCoordinationRowGroup.Rows.Add(tableRow);
                }
            }

            // The analysis table is filled whether or not the signal tables are present.
            populateAnalysisTable();

            //
            // Route Settings
            //

            if (!Network.SortedRoutes.Any())
            {
                // With no routes, the route settings container is removed. The route connections
                // section near the end is removed for the same reason.
                report.Blocks.Remove(tableNetworkRoutesContainer);
            }
            else
            {
                // When routes exist, the container is put back just before the network connections
                // container.
                if (!report.Blocks.Contains(tableNetworkRoutesContainer)) report.Blocks.InsertBefore(tableNetworkConnectionsContainer, tableNetworkRoutesContainer);

                tableNetworkRouteRowGroup.Rows.Clear();

                // The desired speed unit follows the network units: US uses mph and anything else
                // uses km/h.
                if (Network.Units == (int)enumUnits.US) runRouteDesiredSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
                else runRouteDesiredSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;

                string summaryOutputOption = "";

                // Only summary options 2, for approaches, and 3, for sites, have text. Any other
                // value leaves the run empty.
                if (Network.MultiRoutesSummaryOption == 2) summaryOutputOption = TryFindResource("dialogtextNetworkOuputByRoutesOptions_Approaches") as string;
                else if (Network.MultiRoutesSummaryOption == 3) summaryOutputOption = TryFindResource("dialogtextNetworkOuputByRoutesOptions_Sites") as string;

                runNetworkOutputByRoutesOptions.Text = summaryOutputOption;

                // Route summary options 1, 2 and 3 map to movement class, approaches and sites
                // text respectively.
                string routeSummaryOption = "";

                foreach (SI.Data.Route route in Network.SortedRoutes)
                {
                    TableRow tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(route.RouteID));
                    // An empty route name or title is shown as "NA".
                    tableRow.Cells.Add(createValueCell(route.Name == "" ? "NA" : route.Name));
                    tableRow.Cells.Add(createValueCell(route.Title == "" ? "NA" : route.Title));
                    tableRow.Cells.Add(createValueCell(TryFindResource("enumSIRouteLOSMethods_" + route.LOSMethod) as string));
                    tableRow.Cells.Add(createValueCell(TryFindResource("enumLOS_Network_" + route.LOSTarget) as string));

                    if (route.RouteSummaryOption == 1) routeSummaryOption = TryFindResource("dialogtextRouteDataRouteSummaryMC") as string;
                    else if (route.RouteSummaryOption == 2) routeSummaryOption = TryFindResource("dialogtextRouteDataRouteSummaryApproaches") as string;
                    else if (route.RouteSummaryOption == 3) routeSummaryOption = TryFindResource("dialogtextRouteDataRouteSummarySites") as string;

                    tableRow.Cells.Add(createValueCell(routeSummaryOption, TextAlignment.Center));
                    tableRow.Cells.Add(createValueCell(route.IsIncludedInMultiRoutesSummary ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));

                    // The first movement class is appended to the route's own row. Each later
                    // class starts a new row with seven blank cells, so its class columns line up
                    // under the first. Rows are added inside this loop, so a route with no
                    // included movement classes adds no row.
                    int mcIndex = 1;
                    foreach (Route_mc routeMC in route.IncludedRouteMCs)
                    {
                        if (mcIndex != 1)
                        {
                            tableRow = new TableRow();
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                            tableRow.Cells.Add(createValueCell(""));
                        }

                        tableRow.Cells.Add(createValueCell(TryFindResource("mc_longname_" + routeMC.MC_class) as string, TextAlignment.Center));
                        // A non-zero desired speed method shows the program text instead of the
                        // stored speed.
                        tableRow.Cells.Add(createValueCell(routeMC.DesiredSpeedMethod != 0 ? TryFindResource("dialogtextProgram") as string : routeMC.DesiredSpeed.ToString(), TextAlignment.Center));
                        tableRow.Cells.Add(createValueCell(routeMC.LowerLimitOfSpeedEfficiency.ToString(), TextAlignment.Center));

                        mcIndex++;
                        tableNetworkRouteRowGroup.Rows.Add(tableRow);
                    }
                }
            }

            //
            // (Sites) Network Connections
            //

            rowGroupNetworkConnections.Rows.Clear();

            // The connections table's column count sets the span of the full-width site detail and
            // title cells.
            int connectionsLastColumnNo = tableNetworkConnections.Columns.Count;

            // isAsymmetric becomes true as soon as any connected leg's first connection is a short
            // network section. It decides whether the foot note is written.
            bool isAsymmetric = false;
            foreach (NetworkSite networkSite in Network.SortedNetworkSites)
            {
                // Network site details
                TableRow networkSiteRow = new TableRow();
                // Each site starts with a nested detail table in one cell spanning every column.
                TableCell networkSiteCell = new TableCell(createNetworkSiteDataTable(networkSite));
                networkSiteCell.ColumnSpan = connectionsLastColumnNo;
                networkSiteCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                networkSiteRow.Cells.Add(networkSiteCell);
                rowGroupNetworkConnections.Rows.Add(networkSiteRow);

                // Legs of the site
                TableRow legRow = new TableRow();
                legRow.Cells.Add(createValueCell(TryFindResource("reportNetworkInputLeg") as string));
                // Legs are ordered by Orientation here and again in the connection loop below. The
                // two orders must match so each connected site and leg sits under its own leg
                // column.
                foreach (NetworkLeg networkLeg in networkSite.NetworkLegs.OrderBy(leg => leg.Orientation))
                {
                    legRow.Cells.Add(createValueCell(networkLeg.Orientation.ToString()));
                }
                rowGroupNetworkConnections.Rows.Add(legRow);

                TableRow mainTitleRow = new TableRow();
                TableCell mainTitleCell = new TableCell(createMessageCellTable(TryFindResource("reportNetworkInputConnectedTo") as string));

                // Main title row
                mainTitleCell.ColumnSpan = connectionsLastColumnNo;
                mainTitleCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                mainTitleRow.Cells.Add(mainTitleCell);
                mainTitleRow.Foreground = Brushes.Black;
                rowGroupNetworkConnections.Rows.Add(mainTitleRow);

                // Site label
                TableRow siteLabelRow = new TableRow();
                siteLabelRow.Cells.Add(createValueCell(TryFindResource("reportNetworkInputSiteID") as string));

                // Leg label
                TableRow legLabelRow = new TableRow();
                legLabelRow.Cells.Add(createValueCell(TryFindResource("reportNetworkInputLeg") as string));

                // Populate the connections
                foreach (NetworkLeg networkLeg in networkSite.NetworkLegs.OrderBy(leg => leg.Orientation))
                {
                    // Only the first connected leg is shown. A leg with no connection shows the
                    // external text.
                    siteLabelRow.Cells.Add(createValueCell(networkLeg.ConnectedLegs.Any() ? networkLeg.ConnectedLegs.First().NetworkSite.Site.Intersectionid : TryFindResource("reportNetworkInputExternal") as string));
                    // A short network section adds a superscript "1", which matches the number of
                    // the foot note written below. Unconnected legs show "-" with no superscript.
                    legLabelRow.Cells.Add(createSuperscriptCell(!networkLeg.ConnectedLegs.Any() ? "-" : networkLeg.ConnectedLegs.First().Orientation.ToString(),
                        !networkLeg.ConnectedLegs.Any() ? "" : networkLeg.NetworkLegConnections.FirstOrDefault().IsShortNetworkSection ? "1" : "", TextAlignment.Left));

                    if (networkLeg.ConnectedLegs.Any() && networkLeg.NetworkLegConnections.FirstOrDefault().IsShortNetworkSection) isAsymmetric = true;
                }
                rowGroupNetworkConnections.Rows.Add(siteLabelRow);
                rowGroupNetworkConnections.Rows.Add(legLabelRow);
            }

            // Foot note for short network sections
            rowGroupNetworkConnectionsFootNote.Rows.Clear();

            // The foot note group is cleared first, so the note disappears on a later call when no
            // short section remains.
            if (isAsymmetric)
            {
                TableRow footNoteRow = new TableRow();
                TableCell footNoteNumberCell = createValueCell("1");
                footNoteNumberCell.Padding = new Thickness(0);
                footNoteRow.Cells.Add(footNoteNumberCell);
                TableCell footNoteTextCell = createValueCell("Short Leg Length is applied.");
                footNoteTextCell.Padding = new Thickness(0);
                footNoteRow.Cells.Add(footNoteTextCell);
                rowGroupNetworkConnectionsFootNote.Rows.Add(footNoteRow);
            }

            //
            // Route Approach Connections
            //

            if (!Network.SortedRoutes.Any())
            {
                // With no routes, the route connections container is removed and the method
                // returns. Everything below runs only when routes exist.
                report.Blocks.Remove(tableRouteConnectionsContainer);
                return;
            }

            // The route connections container is restored directly after the network connections
            // container.
            if (!report.Blocks.Contains(tableRouteConnectionsContainer)) report.Blocks.InsertAfter(tableNetworkConnectionsContainer, tableRouteConnectionsContainer);

            rowGroupRouteConnections.Rows.Clear();

            // The column count of the route connections table sets the span of each route's title
            // cell.
            int lastColumnNo = tableRouteConnections.Columns.Count;

            foreach (SI.Data.Route route in Network.SortedRoutes)
            {
                // Route Data Title
                TableRow networkSiteRow = new TableRow();
                // Each route opens with a nested route data table in one cell spanning every
                // column.
                TableCell inputCell = new TableCell(createRouteDataTable(route));
                inputCell.ColumnSpan = lastColumnNo;
                inputCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                networkSiteRow.Cells.Add(inputCell);
                rowGroupRouteConnections.Rows.Add(networkSiteRow);

                // Site label
                TableRow siteLabelRow1 = new TableRow();
                // A grey row of four labels heads each route's site list. It gives the site id,
                // site name, approach and origin-destination movement.
                siteLabelRow1.Cells.Add(createGreyValueCell(TryFindResource("reportNetworkInputSiteID") as string));
                siteLabelRow1.Cells.Add(createGreyValueCell(TryFindResource("reportNetworkInputNetworkTmingSiteName") as string));
                siteLabelRow1.Cells.Add(createGreyValueCell(TryFindResource("reportNetworkInputRouteApproach") as string));
                siteLabelRow1.Cells.Add(createGreyValueCell(TryFindResource("reportNetworkInputRouteODMovement") as string));
                rowGroupRouteConnections.Rows.Add(siteLabelRow1);

                // Populate the connections
                foreach (RouteNwSite routenwSite in route.SortedRouteNwSites)
                {
                    // One row is written per route site, in SortedRouteNwSites order. Its four
                    // cells match the grey labels above: site id, site name cell, origin and turn
                    // name.
                    TableRow networkRouteRow = new TableRow();
                    networkRouteRow.Cells.Add(createValueCell(routenwSite.NetworkSite.Site.Intersectionid));
                    networkRouteRow.Cells.Add(createSiteNameCell(routenwSite.NetworkSite.Site));
                    networkRouteRow.Cells.Add(createValueCell(routenwSite.Origin.ToString()));
                    networkRouteRow.Cells.Add(createValueCell(routenwSite.TurnName));
                    rowGroupRouteConnections.Rows.Add(networkRouteRow);
                }
            }
        }
    }
}
