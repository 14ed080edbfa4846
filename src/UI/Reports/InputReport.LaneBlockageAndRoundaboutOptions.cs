using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Lists the lane blockage calibration factor of each approach lane: a spanning lane
        /// header, then one row per exit lane number with one cell per leg of the site, in the
        /// order of the leg header row. A leg the lane has no movement to shows the
        /// not-applicable value.
        /// </summary>
        private void populateLaneBlockageDataTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupLaneBlockageData") as TableRowGroup;
            // Rows are cleared first so that building the report again does not append them twice.
            rowGroup.Rows.Clear();

            int colNum = (FindName("tableLaneBlockageData") as Table).Columns.Count;

            TableRow headerRow = FindName("RowLaneBlockageDataHeaderLeg") as TableRow;
            headerRow.Cells.Clear();
            headerRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            foreach (Leg leg in Site.SortedLegs)
                headerRow.Cells.Add(createValueCell(leg.OrientationName, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            foreach (Leg leg in Site.SortedLegs)
            foreach (Lane lane in leg.SortedApproachLanes)
            {
                Lane_approach approach = lane.LaneApproach;
                if (approach == null)
                    continue;

                // As many rows as the largest number of exit lanes among the legs this lane
                // serves; a lane with no destination gets no header and no rows.
                int numExitLanes = approach.SortedPossibleLaneApproachMovements_AllMC
                    .Select(m => m.DestinationLeg.NumExitLanes).DefaultIfEmpty(0).Max();
                if (numExitLanes <= 0)
                    continue;

                TableRow laneRow = new TableRow();
                TableCell laneCell = new TableCell(createApproachLaneNameWithFromOriginTable(lane));
                laneCell.ColumnSpan = colNum;
                laneCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                laneRow.Cells.Add(laneCell);
                rowGroup.Rows.Add(laneRow);

                for (int exitLaneNumber = 1; exitLaneNumber < numExitLanes + 1; exitLaneNumber++)
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(createValueCell(TryFindResource("reportInputExitLaneNum") as string + " " + exitLaneNumber, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    foreach (Leg destLeg in Site.SortedLegs)
                    {
                        Lane_movement laneMovement = null;
                        if (approach.SortedPossibleLaneApproachMovements_AllMC.Any(m => m.DestinationLeg == destLeg))
                        {
                            Lane destLane = destLeg.ExitLanes.FirstOrDefault(l => l.Laneno_ForDisplay == exitLaneNumber);
                            laneMovement = destLane != null
                                ? lane.Lane_movements_as_SourceLane.FirstOrDefault(m => m.DestinationLane == destLane)
                                : null;
                        }

                        row.Cells.Add(laneMovement != null
                            ? createNumericValueCell(laneMovement.Lane_blockage_calib_factor, "numericdataitem_lane_mov_blockage_calib_factor")
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    rowGroup.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Lists the roundabout model and delay options of the site, one row each: the capacity
        /// model, the extended HCM 6 option (capacity model 2 only), the LOS method, the delay
        /// model options, the OD pattern effects of the capacity model in use and the FHWA 2000,
        /// HCM 2000 and NAASRA 1986 models.
        /// </summary>
        private void populateRoundaboutOptionsTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupRoundaboutOptions") as TableRowGroup;
            rowGroup.Rows.Clear();

            Site_modelsetting modelSetting = Site.ModelSetting;
            Sitemodelparameter modelParameter = Site.SiteModelParameter;

            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSRoundaboutCapacityModel") as string, null,
                TryFindResource("dialogtextAMSRoundaboutCapacityMethod_" + modelSetting.Rou_capacity_model) as string, ""));
            if (modelSetting.Rou_capacity_model == 2)
                rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSRoundaboutCapacityMethod_2x_CheckBox") as string, null,
                    modelSetting.Is_hcm6_extended_applied ? _valueTrueStr : _valueFalseStr, ""));
            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSLOSMethodRoundabout") as string, null,
                TryFindResource("enumSIRoundaboutLOSMethods_" + modelSetting.Rou_los_method) as string, ""));

            // Delay model options
            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextDelayModelExcludeGeometricDelay") as string, null,
                modelParameter.Is_geometric_delay_excluded ? _valueTrueStr : _valueFalseStr, ""));
            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextDelayModelHCMDelayFormula") as string, null,
                modelParameter.Is_hcm_delay_formula_applied ? _valueTrueStr : _valueFalseStr, ""));

            // The OD pattern setting is kept per capacity model: HCM 2010 for model 1, HCM 2015
            // for model 2.
            if (modelSetting.Rou_capacity_model == 1)
                rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextIncludeODPatternEffects") as string, null,
                    modelSetting.Rou_hcm_2010_od_pattern_effects_included ? _valueTrueStr : _valueFalseStr, ""));
            else if (modelSetting.Rou_capacity_model == 2)
                rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextIncludeODPatternEffects_Hcm2015") as string, null,
                    modelSetting.Rou_hcm_2015_od_pattern_effects_included ? _valueTrueStr : _valueFalseStr, ""));

            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSFHWARoundaboutOptionsHeader") as string, null,
                modelSetting.Rou_fhwa_2000_model_applied ? _valueTrueStr : _valueFalseStr, ""));
            if (modelSetting.Rou_fhwa_2000_model_applied)
                rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSFHWAUseCUR") as string, new Thickness(15, 0, 0, 0),
                    modelSetting.Rou_fhwa_2000_urban_compact_applied ? _valueTrueStr : _valueFalseStr, ""));
            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSHCM2000RoundaboutModel") as string, null,
                modelSetting.Rou_hcm_2000_model_applied ? _valueTrueStr : _valueFalseStr, ""));
            rowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextAMSNAASRA1986RoundaboutModel") as string, null,
                modelSetting.Rou_naasra_1986_model_applied ? _valueTrueStr : _valueFalseStr, ""));
        }
    }
}
