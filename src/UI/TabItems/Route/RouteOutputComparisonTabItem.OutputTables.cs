using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;


using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.TabItems.Route
    {
    // Four table helpers of RouteOutputComparisonTabItem.cs (they stood there among the others),
    // kept out of the build: nothing calls them, and they are written against what no file holds.
    // AddVersionInfo: the HCM model version handlers (SDRunModel, HCMConstants, VersionsHandler,
    // VersionReportEntry, the project metadata of a route data context, TextModifier,
    // LanguageResources, VersioningHelper), and it hides a table row, which a WPF TableRow cannot.
    // EvaluateRouteStatues: the weighted route outputs (_outputWeightedByRoute1,
    // _outputWeightedByTotal, their hourly tables, WeightedValueWithEffectiveFlow, the arrival and
    // vehicle unit indexes). The value overloads of AddValueUnitAndDifferenceToTwoRoutesCells and
    // AddValueAndUnitToOneRoutesCell: the indicative capacity format and colour of the degree of
    // saturation (HourlyParam, LinkFormatParameters, AnnualDataOption, RunStyler).
    public partial class RouteOutputComparisonTabItem : TwoRouteOutputBasedTabItem
        {
        /// <summary>
        /// Appens version information into output table
        /// </summary>
        /// <param name="outputVersion"></param>
        /// <param name="rowHourlySeparatorVersion"></param>
        private void AddVersionInfo(SDRunModel outputVersion, TableRow rowHourlySeparatorVersion)
            {
            // The version check always uses the Route 1 project metadata, meaning its HCM model
            // and process start.
            HCMConstants.HCMModelEnum hcmModel01 = Route1DataContext.ProjectMetadata.HCMModel;
            VersionsHandler versionsHandler01 = new VersionsHandler(hcmModel01);
            DateTime processStart01 = Route1DataContext.ProjectMetadata.ProcessStart;
            VersionReportEntry versionReport01 = versionsHandler01.GetOutputVersionInfo(outputVersion, processStart01);

            // The version row is hidden when no report entry exists or its ReportState is
            // negative.
            if (versionReport01 != null && versionReport01.ReportState >= 0)
                {
                // This expects the first cell's first block to be a Paragraph whose first inline
                // is a Run. Any other template layout makes these casts throw.
                TableCell cellHourlySeparatorVersion = (TableCell)rowHourlySeparatorVersion.Cells[0];
                Paragraph paragraph01 = (Paragraph)cellHourlySeparatorVersion.Blocks.FirstBlock;
                Run runHourlySeparatorVersion = (Run)paragraph01.Inlines.FirstInline;

                // A version is flagged with an exclamation mark only when it is neither the
                // project file's version nor the current one.
                bool obsolete = (versionReport01.IsProjectFile || versionReport01.IsCurrent) == false;
                TextModifier modifier = obsolete ? TextModifier.ExclamationBefore : TextModifier.None;
                string text = versionReport01.BuiltWith;
                runHourlySeparatorVersion.Text = LanguageResources.Get("OutputReportVersionIDKey") + " " + text + LanguageResources.Get("OutputReportVersionID1Key") + " " + modifier.Apply("version " + VersioningHelper.SoftwareVersionReferenceInMajorMinorRevision);
                }
            else
                {
                rowHourlySeparatorVersion.Visibility = Visibility.Collapsed;
                }
            }

        /// <summary>
        /// Appends output data into two Route networks' output columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        /// <param name="decimals"></param>
        private void AddValueUnitAndDifferenceToTwoRoutesCells(int intCol, int intParam, double indicativeCapacity, double value1, double value2, string unit, string units, int decimals)
            {
            // Route 1 fills cells 3 and 4, Route 2 fills cells 5 and 6, and the difference fills
            // cells 7 and 8 of hourly row intCol. Each cell gains a new block per call, so calling
            // twice for one row stacks duplicate text.
            AddValueAndUnitToOneRoutesCell(intCol, intParam, indicativeCapacity, value1, true, unit, units, decimals);
            AddValueAndUnitToOneRoutesCell(intCol, intParam, indicativeCapacity, value2, false, unit, units, decimals);
            AddDifferenceToRouteCells(intCol, intParam, value1, value2, decimals);
            }

        /// <summary>
        /// Common function for populating Route1 and Route2 columns
        /// </summary>
        /// <param name="intCol"></param>
        /// <param name="intParam"></param>
        /// <param name="indicativeCapacity"></param>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="units"></param>
        /// <param name="decimals"></param>
        private void AddValueAndUnitToOneRoutesCell(int intCol, int intParam, double indicativeCapacity, double value, bool isRoute1, string unit, string units, int decimals)
            {
            Section block = new Section();
            Paragraph paragraph = new Paragraph();
            Run run = new Run()
                {
                Text = value.ToString("N" + decimals.ToString()),
                Style = _styleBlockValue
                };


            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);
            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[3].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[5].Blocks.Add(block);
                }


            // A null units string is treated as empty. The space separator is added only when
            // units has text, so "veh" with "/h" becomes "veh /h" and "veh" alone stays "veh".
            if (units == null)
                units = "";

            block = new Section();
            paragraph = new Paragraph();
            // If Degree of saturation, set the unit text as the indicative capacity
            if (intParam == (int)HourlyParam.DegSat)
                {
                LinkFormatParameters(value, indicativeCapacity, AnnualDataOption.unit_Capacity, out string stringOutput, out Brush backColour);
                run = new Run()
                    {
                    Text = stringOutput + (units == "" ? "" : " ") + units,
                    Style = _styleBlockUnit
                    };

                RunStyler.SetBackColourBrush(backColour, run);
               }
            else
                {
                run = new Run()
                    {
                    Text = unit + (units == "" ? "" : " ") + units,
                    Style = _styleBlockUnit
                    };
                }

            paragraph.Inlines.Add(run);
            block.Blocks.Add(paragraph);

            if (isRoute1)
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[4].Blocks.Add(block);
                }
            else
                {
                tableHourly.RowGroups[3].Rows[intCol].Cells[6].Blocks.Add(block);
                }
            }

        /// <summary>
        /// Check which Route is has the larger or smaller value in the corresponding value (applies to all Hourly table except Arrival Flows and Midblock Inflow and outflow cells)
        /// </summary>
        /// <param name="isHigherVules"></param>
        /// <returns></returns>
        private IList<int> EvaluateRouteStatues(bool isHigherVules)
            {
            int p = _outputWeightedByRoute1.Hourly.Table.Count();
            IList<int> bothRouteStatuses = new List<int>();

            for (int i = 2; i < p; i++)
                {
                double value1;
                double value2;

                switch (i)
                    {
                    case (int)HourlyParam.ArrivalFlows:
                        {
                        // Arrival flows add one status per arrival type from Free up to Count. The
                        // list therefore grows by several entries at this index. Every later
                        // status sits that many positions further along than its table index.
                        for (int j = (int)ArrivalType.Free; j < (int)ArrivalType.Count; j++)
                            {
                            value1 = _outputWeightedByRoute1.GetArrivalFlowTotalInHour(j, (int)ArrivalColumn.Value);
                            value2 = _outputWeightedByTotal.GetArrivalFlowTotalInHour(j, (int)ArrivalColumn.Value);
                            bothRouteStatuses.Add(Get2RouteStatuses(value1, value2, isHigherVules));
                            }
                        }
                        break;

                    case (int)HourlyParam.MidblockInflow:
                        {
                        // Midblock inflow is the PCU demand total minus the free arrival flow.
                        // Example: a demand of 1,200 with 300 free arrivals gives 900.
                        value1 = _outputWeightedByRoute1.GetDemandFlowTotalInHour((int)VehicleUnitType.PCU)
                               - _outputWeightedByRoute1.GetArrivalFlowTotalInHour((int)ArrivalType.Free, (int)ArrivalColumn.Value);

                        value2 = _outputWeightedByTotal.GetDemandFlowTotalInHour((int)VehicleUnitType.PCU)
                               - _outputWeightedByTotal.GetArrivalFlowTotalInHour((int)ArrivalType.Free, (int)ArrivalColumn.Value);

                        bothRouteStatuses.Add(Get2RouteStatuses(value1, value2, isHigherVules));
                        }
                        break;

                    case (int)HourlyParam.MidblockOutflow:
                        {
                        value1 = _outputWeightedByRoute1.Hourly.Table[(int)HourlyParam.MidblockOutflow].UnweightedValue;
                        value2 = _outputWeightedByTotal.Hourly.Table[(int)HourlyParam.MidblockOutflow].UnweightedValue;
                        bothRouteStatuses.Add(Get2RouteStatuses(value1, value2, isHigherVules));
                        }
                        break;

                    default:
                        {
                        // The cast throws InvalidCastException if an hourly entry outside the
                        // special cases is not a WeightedValueWithEffectiveFlow.
                        value1 = ((WeightedValueWithEffectiveFlow)_outputWeightedByRoute1.Hourly.Table[i]).UnweightedValue;
                        value2 = ((WeightedValueWithEffectiveFlow)_outputWeightedByTotal.Hourly.Table[i]).UnweightedValue;
                        bothRouteStatuses.Add(Get2RouteStatuses(value1, value2, isHigherVules));
                        }
                        break;
                    }
                }

            return bothRouteStatuses;
            }
    }
    }
