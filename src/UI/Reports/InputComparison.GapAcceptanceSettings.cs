/*
 * Builds the gap acceptance part of a comparison report between two sites by filling four named
 * sections of the flow document in turn: the gap acceptance capacity choice, the departures and
 * unit labels, the per-type gap acceptance data, and the per-movement-class merge analysis
 * parameters. Each table section clears its row group and builds a pair of rows, one for _site1
 * and one for _site2, laid out as site name, label, then values. A pair is attached only when the
 * values differ, and for the data and merge sections it is followed by a line row. When nothing
 * differs, a footer run reads "No Difference". For the data and merge sections, the difference
 * test is the true result of CreateRowWithProperties, which appends cells for named properties.
 * _compareUnderlyingModel changes which records are read and which are skipped.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Rebuilds every section from scratch on each call, because each row group is cleared
        /// before it is filled; the casts on FindName results expect each named element to be
        /// present in the document.
        /// </summary>
        private void populateGapAccpSettingsTable()
        {
            // Set once any gap acceptance data pair is attached; it decides the data footer text.
            bool gapDataDifferenced = false;
            // Set once any movement class attaches at least one merge analysis pair; it decides
            // the merge footer text.
            bool mergeAnalysisDifferenced = false;

            // Clearing first keeps a repeated call from stacking new rows under earlier output.
            var trgGapAccp = (TableRowGroup)FindName("rowGroupGapAcceptanceCapacity");
            trgGapAccp.Rows.Clear();

            // Gap acceptance capacity

            var row1gl = new TableRow();
            // Both rows follow the same layout of site name, label and value, so the two sites
            // line up column by column.
            var row2gl = new TableRow();
            row1gl.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            row2gl.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
            row1gl.Cells.Add(createValueCell($"{TryFindResource("dialogtextAMSGapAcceptanceCapacity") as string}: ", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            row2gl.Cells.Add(createValueCell($"{TryFindResource("dialogtextAMSGapAcceptanceCapacity") as string}: ", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            // Each site keeps _valueNAStr when it is a roundabout using capacity model 1 or 2,
            // because its gap acceptance capacity setting is not looked up in that case.
            string glStr1 = _valueNAStr;
            string glStr2 = _valueNAStr;

            // Example: a roundabout with Rou_capacity_model 2 keeps _valueNAStr, while a
            // non-roundabout, or a roundabout with model 0 or 3, gets the resource text for its
            // setting, such as dialogtextAMSComboGapAcceptCapacity_1 for a value of 1.
            if (!(_site1.IsRoundabout && (_site1.ModelSetting.Rou_capacity_model == 1 || _site1.ModelSetting.Rou_capacity_model == 2)))
            {
                glStr1 = TryFindResource($"dialogtextAMSComboGapAcceptCapacity_{_site1.ModelSetting.Gap_acceptance_capacity}") as string;
            }

            if (!(_site2.IsRoundabout && (_site2.ModelSetting.Rou_capacity_model == 1 || _site2.ModelSetting.Rou_capacity_model == 2)))
            {
                glStr2 = TryFindResource($"dialogtextAMSComboGapAcceptCapacity_{_site2.ModelSetting.Gap_acceptance_capacity}") as string;
            }

            // The comparison uses the displayed text, not the raw setting, so two sites that both
            // show _valueNAStr count as equal even when their Gap_acceptance_capacity values
            // differ.
            if (!glStr1.Equals(glStr2))
            {
                // The rows are attached only when the texts differ, with site 1's value
                // highlighted in red and site 2's in blue.
                row1gl.Cells.Add(createHighLightedCell(glStr1, TextAlignment.Left, Brushes.Red, true));
                row2gl.Cells.Add(createHighLightedCell(glStr2, TextAlignment.Left, Brushes.Blue, true));
                trgGapAccp.Rows.Add(row1gl);
                trgGapAccp.Rows.Add(row2gl);
                (FindName("runGapAcceptOptionsFooter") as Run).Text = "";
            }
            else
            {
                (FindName("runGapAcceptOptionsFooter") as Run).Text = "No Difference";
            }

            // Departures
            if (_site1.IsSignals || _site2.IsSignals)
            {
                (FindName("runGapAccpDepartures") as Run).Text = TryFindResource("reportInputEndDepartures") as string;
                (FindName("runGapAccpDepartureUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_departures");
            }
            else
            {
                (FindName("runGapAccpDepartures") as Run).Text = TryFindResource("reportInputMinDepartures") as string;
                // If either site is signalised, the end departures label and units are used;
                // otherwise the minimum departures units are used. Only the minimum departures
                // units fall back to "veh/min" when the units string is null or empty.
                string minDeparturesUnits = Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
                (FindName("runGapAccpDepartureUnitSettings") as Run).Text = string.IsNullOrEmpty(minDeparturesUnits) ? "veh/min" : minDeparturesUnits;
            }

            // Gap acceptance data
            {
                ((Run)FindName("runGapAccpCriticalGapUnitSettings")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
                ((Run)FindName("runGapAccpFollowupHeadwayUnitSettings")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
                ((Run)FindName("runGapAccpExitingFlowEffectUnitSettings")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
                ((Run)FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSettings")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

                // The unit runs above are set from Site's unit strings whether or not any data
                // rows follow.
                var trgVMov = (TableRowGroup)FindName("rowGroupGapAcceptanceData");
                trgVMov.Rows.Clear();

                // The column count lets each separator line span the full table width.
                int tblcolsGA = ((Table)FindName("tableGapAcceptanceData")).Columns.Count;

                // Types 1 to 4 are checked in order and matched by Type in each site's sorted
                // list; FirstOrDefault takes only the first record of each type.
                for (int type = 1; type < 5; type++)
                {
                    Gapacceptance_specific_app ga1 = _site1.SortedGapacceptance_specific_apps.FirstOrDefault(x => x.Type == type);
                    Gapacceptance_specific_app ga2 = _site2.SortedGapacceptance_specific_apps.FirstOrDefault(y => y.Type == type);

                    // Example of the skip rules: if site 1 is unsignalised with only type 2, and
                    // site 2 has types 1 and 2, then type 1 is skipped by the signals rule, types
                    // 3 and 4 have no records, and only type 2 is compared.
                    if (ga1 == null && ga2 == null) continue;
                    if (_compareUnderlyingModel && ga1 == null) continue;
                    if (!_site1.IsSignals && ga2 != null && ga2.Type == 1) continue;
                    // Any type 4 record in site 2 drops that type, even when site 1 has one.
                    if (ga2 != null && ga2.Type == 4) continue;

                    var row1gm = new TableRow();
                    var row2gm = new TableRow();

                    row1gm.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2gm.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // A missing record still gets an empty label cell, so the value cells that
                    // follow stay in the same columns as the other site's row.
                    if (ga1 != null)
                    {
                        row1gm.Cells.Add(createValueCell(TryFindResource($"enumGapAccSpecAppsType_{ga1.Type}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row1gm.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    if (ga2 != null)
                    {
                        row2gm.Cells.Add(createValueCell(TryFindResource($"enumGapAccSpecAppsType_{ga2.Type}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row2gm.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // These are the properties read from each record, in column order.
                    var lstMA = new List<string> { "Critical_gap", "Followup_headway", "End_departures", "Exit_flow_effect", "Percent_opposed_by_nearest" };

                    // Both rows are built in full either way, but they are attached, with a
                    // separator row after them, only when the call returns true.
                    if (CreateRowWithProperties(ga1, ga2, row1gm, row2gm, lstMA.ToArray()))
                    {
                        gapDataDifferenced = true;

                        trgVMov.Rows.Add(row1gm);
                        trgVMov.Rows.Add(row2gm);

                        var row3 = new TableRow();
                        row3.Cells.Add(createLineCell(tblcolsGA));
                        trgVMov.Rows.Add(row3);
                    }
                }

                (FindName("runGapAcceptDataFooter") as Run).Text = gapDataDifferenced ? "" : "No Difference";
                // Padding is applied after all rows are in, so it reaches every attached row.
                applyRowLeftRightPadding(trgVMov);
            }

            // Merge Analysis
            {
                var trgMA = (TableRowGroup)FindName("rowGroupMergeAnalysisParameters");
                trgMA.Rows.Clear();

                int tblcolsGA = ((Table)FindName("tableMergeAnalysisParameters")).Columns.Count;

                // Movement class IDs 1 to 12 are checked one by one, and each may attach up to
                // three row pairs, one per factor.
                for (int id = 1; id <= 12; id++)
                {
                    bool bGapFactorDiff = false;
                    bool bOppVehDiff = false;
                    bool bContLaneDiff = false;

                    var mc1 = _site1.IncludedMovementClasses.FirstOrDefault(x => x.ID == id);
                    // When comparing the underlying model, site 2 is read from
                    // CurrentVersionMovementClasses instead of IncludedMovementClasses, and
                    // classes that site 1 lacks are skipped below.
                    var mc2 = _compareUnderlyingModel
                        ? _site2.CurrentVersionMovementClasses.FirstOrDefault(y => y.ID == id)
                        : _site2.IncludedMovementClasses.FirstOrDefault(y => y.ID == id);

                    if (mc1 == null && mc2 == null) continue;
                    if (_compareUnderlyingModel && mc1 == null) continue;

                    // Gap acceptance factor
                    var row1gm = new TableRow();
                    var row2gm = new TableRow();

                    row1gm.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2gm.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // The display name is part of the difference test, so a renamed class is shown
                    // even when its factors match.
                    if (CreateRowWithProperties(mc1, mc2, row1gm, row2gm, new string[] { "LongName_ForDisplay" }))
                    {
                        bGapFactorDiff = true;
                    }

                    // The factor label is the same on both rows and takes no part in the
                    // difference test.
                    row1gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_GapAcceptanceFactor") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row2gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_GapAcceptanceFactor") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    var lstAdv = new List<string> { "Gap_acceptance_factor_sliplane_zebra", "Gap_acceptance_factor_midblock_zebra" };
                    var lstHCM = new List<string> { "Gap_acceptance_factor_shortlane", "Gap_acceptance_factor_mergelane" };

                    // Two properties come from the movement class itself and two from its
                    // MCMergeParam. A null class passes null for MCMergeParam too, so a missing
                    // side goes through the same call.
                    if (CreateRowWithProperties(mc1, mc2, row1gm, row2gm, lstAdv.ToArray()))
                    {
                        bGapFactorDiff = true;
                    }

                    if (CreateRowWithProperties(mc1 != null ? mc1.MCMergeParam : null, mc2 != null ? mc2.MCMergeParam : null, row1gm, row2gm, lstHCM.ToArray()))
                    {
                        bGapFactorDiff = true;
                    }

                    // Each factor pair is attached only when its own flag is set, so a class can
                    // show one, two or all three factors.
                    if (bGapFactorDiff)
                    {
                        trgMA.Rows.Add(row1gm);
                        trgMA.Rows.Add(row2gm);

                        var row3 = new TableRow();
                        row3.Cells.Add(createLineCell(tblcolsGA));
                        trgMA.Rows.Add(row3);
                    }

                    // Opposing vehicle factor
                    row1gm = new TableRow();
                    row2gm = new TableRow();

                    row1gm.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2gm.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    if (CreateRowWithProperties(mc1, mc2, row1gm, row2gm, new string[] { "LongName_ForDisplay" }))
                    {
                        bOppVehDiff = true;
                    }

                    row1gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_OpposingVehicleFactor") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row2gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_OpposingVehicleFactor") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // The "-" names, with null sources on both sides, take the two columns that
                    // the gap acceptance factor fills from the class itself; their result still
                    // feeds the flag.
                    lstAdv = new List<string> { "-", "-" };
                    lstHCM = new List<string> { "Opposing_veh_factor_shortlane", "Opposing_veh_factor_mergelane" };

                    if (CreateRowWithProperties(null, null, row1gm, row2gm, lstAdv.ToArray()))
                    {
                        bOppVehDiff = true;
                    }

                    if (CreateRowWithProperties(mc1 != null ? mc1.MCMergeParam : null, mc2 != null ? mc2.MCMergeParam : null, row1gm, row2gm, lstHCM.ToArray()))
                    {
                        bOppVehDiff = true;
                    }

                    if (bOppVehDiff)
                    {
                        trgMA.Rows.Add(row1gm);
                        trgMA.Rows.Add(row2gm);

                        var row3 = new TableRow();
                        row3.Cells.Add(createLineCell(tblcolsGA));
                        trgMA.Rows.Add(row3);
                    }

                    // Continuous lane capacity
                    row1gm = new TableRow();
                    row2gm = new TableRow();

                    row1gm.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2gm.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    if (CreateRowWithProperties(mc1, mc2, row1gm, row2gm, new string[] { "LongName_ForDisplay" }))
                    {
                        bContLaneDiff = true;
                    }

                    row1gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_ContinuousLaneCapacity") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row2gm.Cells.Add(createValueCell(TryFindResource("dialogVehMovDataTabItemGapAcceptance_ContinuousLaneCapacity") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    lstAdv = new List<string> { "-", "-" };
                    // Only Contlane_cap_mergelane is read here; the first merge-parameter column
                    // gets "-".
                    lstHCM = new List<string> { "-", "Contlane_cap_mergelane" };

                    if (CreateRowWithProperties(null, null, row1gm, row2gm, lstAdv.ToArray()))
                    {
                        bContLaneDiff = true;
                    }

                    if (CreateRowWithProperties(mc1 != null ? mc1.MCMergeParam : null, mc2 != null ? mc2.MCMergeParam : null, row1gm, row2gm, lstHCM.ToArray()))
                    {
                        bContLaneDiff = true;
                    }

                    if (bContLaneDiff)
                    {
                        trgMA.Rows.Add(row1gm);
                        trgMA.Rows.Add(row2gm);

                        var row3 = new TableRow();
                        row3.Cells.Add(createLineCell(tblcolsGA));
                        trgMA.Rows.Add(row3);
                    }

                    // A difference in any of the three factors counts toward the section footer.
                    if (bGapFactorDiff || bOppVehDiff || bContLaneDiff)
                    {
                        mergeAnalysisDifferenced = true;
                    }
                }

                (FindName("runMergeAnalysisParametersFooter") as Run).Text = mergeAnalysisDifferenced ? "" : "No Difference";
                // Padding is applied once, after all twelve IDs have been processed.
                applyRowLeftRightPadding(trgMA);
            }
        }
    }
}
