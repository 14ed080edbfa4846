/*
 * Fills the analysis section of the input report from the site's analysis settings, using named
 * table parts of the flow document. populateAnalysisTable reads the analysis option, adds or
 * removes the shared row group and keeps only the row for the chosen analysis. It then hands the
 * matching settings to the sensitivity, design-life or flow-scale fill method. The sensitivity and
 * design-life methods both turn Site.ResultTarget_DemandSensitivity into the same "result for"
 * text through resource keys.
 */
using System.Linq.Expressions;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Shows or hides the analysis rows to match Site.AnalysisData.Analysis_option, then fills
        /// the row that stays. Each branch removes the rows of the other analyses, so the group
        /// never shows more than one analysis row.
        /// </summary>
        private void populateAnalysisTable()
        {
            // These parts are looked up by name; a failed 'as' cast gives null, so a renamed
            // element shows up later as a null reference.
            Table table = FindName("tableSenDesign") as Table;
            TableRowGroup tableRowGroup = FindName("rowGroupSenDesignContent") as TableRowGroup;
            TableRow rowSensitivityAnalysis = FindName("rowSensitivityAnalysis") as TableRow;
            TableRow rowDesignLifeAnalysis = FindName("rowDesignLifeAnalysis") as TableRow;
            TableRow rowFlowScaleAnalysis = FindName("rowFlowScaleAnalysis") as TableRow;

            (FindName("runSenDesignAnalysisMehtodValue") as Run).Text = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_" + Site.AnalysisData.Analysis_option) as string;

            // Option numbers outside the enum fall through to default and leave the table as it
            // is.
            switch ((enumSIAnalysisOptions)Site.AnalysisData.Analysis_option)
            {
                case enumSIAnalysisOptions.NoAnalysis:
                    // With no analysis the whole row group is dropped from the table rather than
                    // emptied.
                    table.RowGroups.Remove(tableRowGroup);
                    break;
                case enumSIAnalysisOptions.Sensitivity:
                    // Re-adds the group if it is missing, for example after a NoAnalysis pass
                    // removed it; the guard stops it from being added twice.
                    if (!table.RowGroups.Contains(tableRowGroup))
                        table.RowGroups.Add(tableRowGroup);

                    // Inserted at index 0 so the sensitivity row comes first; the design-life and
                    // flow-scale rows are appended at the end.
                    if (!tableRowGroup.Rows.Contains(rowSensitivityAnalysis))
                        tableRowGroup.Rows.Insert(0, rowSensitivityAnalysis);

                    // Fills the sensitivity row before the other two rows are taken out; Remove on
                    // a row that is not in the group does nothing.
                    populateSensitivityAnalysisTable(Site.AnalysisData.SelectedSensitivityGroup);
                    tableRowGroup.Rows.Remove(rowDesignLifeAnalysis);
                    tableRowGroup.Rows.Remove(rowFlowScaleAnalysis);
                    break;
                case enumSIAnalysisOptions.DesignLife:
                    if (!table.RowGroups.Contains(tableRowGroup))
                        table.RowGroups.Add(tableRowGroup);

                    // The sensitivity row is removed before the design-life row is appended, so
                    // the design-life row ends up after any other rows still in the group.
                    tableRowGroup.Rows.Remove(rowSensitivityAnalysis);
                    if (!tableRowGroup.Rows.Contains(rowDesignLifeAnalysis))
                        tableRowGroup.Rows.Add(rowDesignLifeAnalysis);

                    // Only the design-life settings are passed on; the result target text is read
                    // inside the called method.
                    populateDesignLifeAnalysisTable(Site.AnalysisData.DesignLife);
                    tableRowGroup.Rows.Remove(rowFlowScaleAnalysis);
                    break;
                // Same pattern as the other branches: make sure the group is present, strip the
                // other analysis rows, then append and fill the flow-scale row.
                case enumSIAnalysisOptions.FlowScale:
                    if (!table.RowGroups.Contains(tableRowGroup))
                        table.RowGroups.Add(tableRowGroup);

                    tableRowGroup.Rows.Remove(rowSensitivityAnalysis);
                    tableRowGroup.Rows.Remove(rowDesignLifeAnalysis);
                    if (!tableRowGroup.Rows.Contains(rowFlowScaleAnalysis))
                        tableRowGroup.Rows.Add(rowFlowScaleAnalysis);

                    populateFlowScaleAnalysisTable(Site.AnalysisData.Flowscale);
                    break;
                // Unknown options leave the rows and the group as they already are.
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the one data row of the sensitivity table from the selected group: parameter
        /// name, range values, constant factor and the result target text.
        /// </summary>
        private void populateSensitivityAnalysisTable(Sensitivity_group sensitivityparamAnalysed)
        {
            // This function populate the sensitivity analysis table.
            (FindName("runSensitivityLowerUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_lower");
            (FindName("runSensitivityUpperUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_upper");
            (FindName("runSensitivityIncrementUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_inc");
            (FindName("runSensitivityConstFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_constant");

            // Clearing first means a repeated call replaces the row instead of adding a second
            // one.
            TableRowGroup tableRowGroup = FindName("rowGroupSensitivityAnalysis") as TableRowGroup;
            tableRowGroup.Rows.Clear();

            TableRow tableRow = new TableRow();
            string parameterName = "";
            // Roundabout sites get a "Roundabout: " or "General: " prefix, chosen by whether the
            // selected group number is the roundabout parameters group; other sites show the bare
            // name.
            if (Site.IsRoundabout)
            {
                if (Site.AnalysisData.Selected_sensitivity_groupno == (int)enumDemandSensitivityGroups.roundaboutParameters)
                    parameterName = "Roundabout: " + sensitivityparamAnalysed.ParameterName;
                else
                    parameterName = "General: " + sensitivityparamAnalysed.ParameterName;
            }
            else
            {
                parameterName = sensitivityparamAnalysed.ParameterName;
            }

            tableRow.Cells.Add(createValueCell(parameterName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            // Range cells and the constant cell exclude each other: with a constant factor
            // applied, Lower, Upper and Increment show _valueNAStr and only Constant_factor shows
            // a value; otherwise the reverse.
            tableRow.Cells.Add(createValueCell(!sensitivityparamAnalysed.Is_constant_factor_applied ? sensitivityparamAnalysed.Lower.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell(!sensitivityparamAnalysed.Is_constant_factor_applied ? sensitivityparamAnalysed.Upper.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell(!sensitivityparamAnalysed.Is_constant_factor_applied ? sensitivityparamAnalysed.Increment.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell(sensitivityparamAnalysed.Is_constant_factor_applied ? sensitivityparamAnalysed.Constant_factor.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            // Empty until the switch below sets it.
            string sensitivityTypeString = "";
            // Options 4 to 7 add a bracketed detail naming the lane, movement, pedestrian movement
            // or approach to the option's resource text; other options use that resource text
            // alone.
            switch (Site.ResultTarget_DemandSensitivity.Option)
            {
                case 4:
                    // Laneno is shown plus one, so a stored 0 prints as "Lane: 1".
                    sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (Approach: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Lane_origin) as string + " - Lane: " + (Site.ResultTarget_DemandSensitivity.Laneno + 1) + ")";
                    break;
                case 5:
                    // Origin, destination and class each come from their own resource key built
                    // from the stored value.
                    sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (From: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_origin) as string + " - To: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_dest) as string + " - MC: " + TryFindResource("mc_name_" + Site.ResultTarget_DemandSensitivity.MC_class) as string + ")";
                    break;
                case 6:
                    // Pedmov_option 1 names the approach and the selected pedestrian movement
                    // type; any other value is shown as a diagonal crossing.
                    if (Site.ResultTarget_DemandSensitivity.Pedmov_option == 1)
                    {
                        sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (" + TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_ApproachMovement") as string + " " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Pedmov_origin) as string + " - Movement: " + Site.AnalysisData.SelectedResultPedMov.TypeString + ")";
                    }
                    else
                    {
                        sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (" + TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_DiagonalCrossing") as string + ")";
                    }
                    break;
                case 7:
                    // Option 7 names only the approach, taken from Leg_origin.
                    sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (Approach: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Leg_origin) as string + ")";
                    break;
                default:
                    sensitivityTypeString = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string;
                    break;
            }

            // The result target text goes in the last cell, centred, after the five parameter
            // cells.
            tableRow.Cells.Add(createValueCell(sensitivityTypeString, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            tableRowGroup.Rows.Add(tableRow);

            // Padding is applied after the row is added so that the new cells get it too.
            applyRowLeftRightPadding(tableRowGroup);
        }

        /// <summary>
        /// Fills the design-life runs from the given settings and the shared result target.
        /// </summary>
        private void populateDesignLifeAnalysisTable(Designlife designlife)
        {
            // This function populate the desgin life analysis table.
            (FindName("runDesignLifeAnalysisObjectiveValue") as Run).Text = _valueNAStr;
            (FindName("runDesignLifeNumberOfYearsValue") as Run).Text = _valueNAStr;
            (FindName("runDesignLifeNumberOfYearsUnit") as Run).Text = "";
            (FindName("runDesignLifeConstNumberOfYearsValue") as Run).Text = numericDataToString(designlife.Constant_num_years, "numericdataitem_number_of_years");
            (FindName("runDesignLifeConstNumberOfYearsUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_number_of_years");

            // Without constant years the values swap: objective and Years are shown, and the
            // constant value and unit become _valueNAStr and empty.
            if (!designlife.Is_constant_num_years_applied)
            {
                (FindName("runDesignLifeAnalysisObjectiveValue") as Run)!.Text = TryFindResource("dialogtextDesignLifeAnalysisObjective_" + designlife.Target) as string;
                (FindName("runDesignLifeNumberOfYearsValue") as Run)!.Text = numericDataToString(designlife.Years, "numericdataitem_number_of_years");
                (FindName("runDesignLifeNumberOfYearsUnit") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_number_of_years");
                (FindName("runDesignLifeConstNumberOfYearsValue") as Run)!.Text = _valueNAStr;
                (FindName("runDesignLifeConstNumberOfYearsUnit") as Run)!.Text = "";
            }
            (FindName("runDesignLifeGrowthModelValue") as Run)!.Text = TryFindResource("dialogtextDesignLifeGrowthModel_" + designlife.Growth_model) as string;

            // Empty until the switch below sets it.
            string resultActinvoluneVariability = "";
            // Gives the same text as the switch in populateSensitivityAnalysisTable; a change to
            // one should be made to the other so both tables describe the target alike.
            switch (Site.ResultTarget_DemandSensitivity.Option)
            {
                case 4:
                    // As in the sensitivity table, the zero-based Laneno is shown plus one.
                    resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (Approach: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Lane_origin) + " - Lane: " + (Site.ResultTarget_DemandSensitivity.Laneno + 1) + ")";
                    break;
                case 5:
                    resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (From: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_origin) + " - To: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_dest) + " - MC: " + TryFindResource("mc_name_" + Site.ResultTarget_DemandSensitivity.MC_class) + ")";
                    break;
                case 6:
                    // Pedmov_option 1 names the approach and the movement; any other value gives
                    // the diagonal crossing text.
                    if (Site.ResultTarget_DemandSensitivity.Pedmov_option == 1)
                    {
                        resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (" + TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_ApproachMovement") + " " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Pedmov_origin) + " - Movement: " + Site.AnalysisData.SelectedResultPedMov.TypeString + ")";
                    }
                    else
                    {
                        resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (" + TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_DiagonalCrossing") + ")";
                    }
                    break;
                case 7:
                    // Option 7 names only the approach, taken from Leg_origin.
                    resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string + " (Approach: " + TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Leg_origin) + ")";
                    break;
                default:
                    // Options other than 4 to 7 show only the option's resource text.
                    resultActinvoluneVariability = TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string;
                    break;
            }

            (FindName("runDesignLifeResultFor") as Run)!.Text = resultActinvoluneVariability;
        }
    }
}
