/*
 * Fills a report's flow document with the flow-scale analysis, demand-sensitivity target, advanced
 * model settings and model parameters of the current Site. Each method finds a named element with
 * FindName, casts it with "as" and writes into it. Labels come from TryFindResource, with keys
 * built by appending an enum or integer value to a fixed prefix. Numbers come from
 * numericDataToString and units from Site.GetNumericDataItemsUnitsString. The methods share only
 * Site and the _valueNAStr, _valueTrueStr and _valueFalseStr strings, so their order does not
 * matter. Every named element must exist with the expected type, because a failed "as" cast gives
 * null and the following .Text or .Rows access then throws.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : Controls.BaseSiteFlowDocument
    {
        /// <summary>
        /// Fills two groups of runs. The first group holds either the constant factor or the
        /// lower/upper range, depending on the flowscale mode. The second is the "result for"
        /// caption, which describes the selected demand-sensitivity target.
        /// </summary>
        private void populateFlowScaleAnalysisTable(AlroVex.SI.Data.Flowscale flowscale)
        {
            // Every branch of the switch below assigns this, so the empty start value never
            // reaches the run.
            string analysisObjectiveStr = ""; 
            // The two modes are exclusive. Whichever fields do not apply show _valueNAStr, and
            // their unit runs are blanked so no stray unit appears next to "N/A".
            if (flowscale.Is_constant_factor_applied)
            {
                (FindName("runFlowScaleAnalysisObjectiveValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleLowerValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleLowerUnit") as Run).Text = "";
                (FindName("runFlowScaleUpperValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleUpperUnit") as Run).Text = "";
                (FindName("runFlowScaleconstfactorValue") as Run).Text =
                    numericDataToString(flowscale.Constant_factor, "numericdataitem_scale_factor_constant");
                (FindName("runFlowScaleconstfactorUnit") as Run).Text =
                    Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_constant");
            }
            else
            {
                (FindName("runFlowScaleAnalysisObjectiveValue") as Run).Text =
                    TryFindResource("dialogtextFlowScaleAnalysisObjective_" + flowscale.Target) as string;
                (FindName("runFlowScaleLowerValue") as Run).Text =
                    numericDataToString(flowscale.Lower, "numericdataitem_scale_factor_lower");
                (FindName("runFlowScaleLowerUnit") as Run).Text =
                    Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_lower");
                (FindName("runFlowScaleUpperValue") as Run).Text = 
                    numericDataToString(flowscale.Upper, "numericdataitem_scale_factor_upper");
                (FindName("runFlowScaleUpperUnit") as Run).Text =
                    Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_upper");
                (FindName("runFlowScaleconstfactorValue") as Run).Text = _valueNAStr;
                (FindName("runFlowScaleconstfactorUnit") as Run).Text = "";
            }

            // Option selects the kind of result target, and the same number suffixes the caption
            // key. For example, Option 7 looks up "dialogtextDemandAndSensitivityAnalysisFor_7"
            // and adds the approach in brackets.
            switch (Site.ResultTarget_DemandSensitivity.Option)
            {
                // Laneno is shown one-based. The parentheses force numeric addition before
                // concatenation: Laneno 0 shows "Lane: 1", whereas without them the text would
                // read "Lane: 01".
                case 4: // lane capacity
                    analysisObjectiveStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                        Site.ResultTarget_DemandSensitivity.Option) as string +
                        " (Approach: " +
                        TryFindResource("enumOrientationLowerCase_" +
                        Site.ResultTarget_DemandSensitivity.Lane_origin) +
                        " - Lane: " +
                        (Site.ResultTarget_DemandSensitivity.Laneno + 1) +
                        ")";
                    break;

                // Identifies the movement by origin, destination and movement-class name. Each
                // part is resolved through its own resource prefix.
                case 5:
                    // if a vehicle movement
                    analysisObjectiveStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                        Site.ResultTarget_DemandSensitivity.Option) as string +
                        " (From: " +
                        TryFindResource("enumOrientationLowerCase_" +
                        Site.ResultTarget_DemandSensitivity.Vehmov_origin) +
                        " - To: " +
                        TryFindResource("enumOrientationLowerCase_" +
                        Site.ResultTarget_DemandSensitivity.Vehmov_dest) +
                        " - MC: " +
                        TryFindResource("mc_name_" + Site.ResultTarget_DemandSensitivity.MC_class) +
                        ")";
                    break;

                case 6: 
                    // Only option 1 is treated as a normal crossing; any other value falls to the
                    // diagonal caption. The movement type text is read from
                    // Site.AnalysisData.SelectedResultPedMov, not from
                    // ResultTarget_DemandSensitivity.
                    if (Site.ResultTarget_DemandSensitivity.Pedmov_option == 1)
                    {
                        // if a ped crossing and not diagonal
                        analysisObjectiveStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                            Site.ResultTarget_DemandSensitivity.Option) as string +
                            " (" +
                            TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_ApproachMovement") +
                            " " +
                            TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Pedmov_origin) +
                            " - Movement: " +
                            Site.AnalysisData.SelectedResultPedMov.TypeString +
                            ")";
                    }

                    else
                    {
                        // if diagonal ped crossing
                        analysisObjectiveStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                            Site.ResultTarget_DemandSensitivity.Option) as string +
                            " (" +
                            TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_DiagonalCrossing") +
                            ")";
                    }
                    break;

                // Names only the origin leg, with no lane or destination.
                case 7:
                    analysisObjectiveStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                        Site.ResultTarget_DemandSensitivity.Option) as string +
                        " (Approach: " +
                        TryFindResource("enumOrientationLowerCase_" +
                        Site.ResultTarget_DemandSensitivity.Leg_origin) +
                        ")";
                    break;

                // Any other option gets the bare caption with no bracketed detail. If its resource
                // is missing, "as string" yields null.
                default:
                    analysisObjectiveStr =  TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" +
                        Site.ResultTarget_DemandSensitivity.Option) as string;
                    break;
            }

            (FindName("runFlowScaleResultFor") as Run).Text = analysisObjectiveStr;
        }

        /// <summary>
        /// Runs only when both ModelSetting and SiteModelParameter exist, although only
        /// ModelSetting fields are read. If either is null, every run keeps the text it already
        /// had.
        /// </summary>
        private void populateAdvancedModelSettingsTable()
        {
            var ms = Site.ModelSetting;
            var msp = Site.SiteModelParameter;

            if (ms != null && msp != null)
            {
                (FindName("runAMSLOSMethodValue") as Run).Text =
                    TryFindResource("enumSILOSMethods_" + ms.Los_method) as string;

                (FindName("runAMSLOSTargetValue") as Run).Text =
                    TryFindResource("dialogtextAMSComboLOSTarget_" + ms.Los_target) as string;

                (FindName("runPedLOSTargetValue") as Run).Text =
                    TryFindResource("dialogtextAMSComboLOSTarget_" + ms.Ped_los_target) as string;

                (FindName("runAMSPerformanceMeasureValue") as Run).Text =
                    TryFindResource("dialogtextAMSComboPerfMeasure_" + ms.Performance_measure) as string;

                // Booleans are shown through the shared true/false display strings rather than
                // bool.ToString().
                if (ms.Shortlane_queue_storage_ratio_incl)
                {
                    (FindName("runAMSIncludeShortLanesCheckboxValue") as Run).Text = _valueTrueStr;
                }
                else
                {
                    (FindName("runAMSIncludeShortLanesCheckboxValue") as Run).Text = _valueFalseStr;
                }

                (FindName("runAMSPercentileQueueValue") as Run).Text =
                    numericDataToString(ms.Percentile_queue, "numericdataitem_percentile_queue") +
                    Site.GetNumericDataItemsUnitsString("numericdataitem_percentile_queue");

                // Option 1 reads resource suffix _2 and option 2 reads suffix _1, so the key
                // number is not the option number. Any other value leaves the run's text
                // unchanged.
                if (ms.Percentile_queue_option == 1)
                {
                    (FindName("runQueueInOutputValue") as Run).Text =
                        TryFindResource("dialogtextAMSPercentileQueue_2") as string;
                }
                else if (ms.Percentile_queue_option == 2)
                {
                    (FindName("runQueueInOutputValue") as Run).Text =
                        TryFindResource("dialogtextAMSPercentileQueue_1") as string;
                }

                (FindName("runAMSHoursPerYearValue") as Run).Text =
                    numericDataToString(ms.Hours_per_year, "numericdataitem_hours_per_year");

                (FindName("runAMSHoursPerYearUnit") as Run).Text =
                    Site.GetNumericDataItemsUnitsString("numericdataitem_hours_per_year");
            }
        }

        /// <summary>
        /// Uses the same null guard as the settings table, and the guard is repeated for the
        /// passenger-car-equivalent section. Minimum blockage probability uses plain ToString, so
        /// it shows as many digits as the value needs. Detection zone length is fixed to one
        /// decimal, for example 12.34 shows as "12.3".
        /// </summary>
        private void populateAdvancedModelParametersTable()
        {
            var ms = Site.ModelSetting;
            var msp = Site.SiteModelParameter;

            if (ms != null && msp != null)
            {
                // Each of the three HCM/geometry flags maps to the shared true/false strings.
                if (msp.Is_geometric_delay_excluded)
                {
                    (FindName("runExcludeGeometryDelay") as Run).Text = _valueTrueStr;
                }
                else
                {
                    (FindName("runExcludeGeometryDelay") as Run).Text = _valueFalseStr;
                }

                if (msp.Is_hcm_delay_formula_applied)
                {
                    (FindName("runHCMDelayFormula") as Run).Text = _valueTrueStr;
                }
                else
                {
                    (FindName("runHCMDelayFormula") as Run).Text = _valueFalseStr;
                }

                (FindName("runMinProbabilityBlockage") as Run).Text = msp.Min_prob_blockage.ToString();

                (FindName("runEffectiveDetectionZoneLength") as Run).Text =
                    ms.Midblock_eff_det_zone_len.ToString("F1");

                if (msp.Is_hcm_queue_formula_applied)
                {
                    (FindName("runHCMQueueFormula") as Run).Text = _valueTrueStr;
                }
                else
                {
                    (FindName("runHCMQueueFormula") as Run).Text = _valueFalseStr;
                }
            }

            /* Passenger Car Equivalents */
            if (ms != null && msp != null)
            {
                // The passenger-car-equivalent rows are built in code from the included movement
                // classes, not declared in the document.
                var tableRowGroupPassengerCarEquivalents = FindName
                    ("tableRowGroupPassengerCarEquivalents") as TableRowGroup;
                // Clearing first lets the table be repopulated without duplicating rows from an
                // earlier call.
                tableRowGroupPassengerCarEquivalents.Rows.Clear();

                // Adds one row per included class, in enumeration order. An empty collection
                // leaves the group with no rows.
                foreach (var mc in Site.IncludedMovementClasses)
                {
                    TableRow tr = new TableRow();
                    tr.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Formats to two decimals, so 1.5 shows as "1.50", then appends the unit
                    // resource. If that resource is missing, concatenation adds nothing and leaves
                    // a trailing space.
                    tr.Cells.Add(createValueCell(mc.Pc_equivalent.ToString("F2") + " " +
                        TryFindResource("unitstring_Pcu_Veh"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tableRowGroupPassengerCarEquivalents.Rows.Add(tr);
                }
                // Runs after the loop, once the group holds its full set of rows.
                applyRowLeftRightPadding(tableRowGroupPassengerCarEquivalents);
            }
        }
    }
}
