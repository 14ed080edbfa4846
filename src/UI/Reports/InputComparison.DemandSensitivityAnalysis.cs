/*
 * Builds the demand and sensitivity analysis part of a report that compares two sites, adding a
 * table row only where the two sites' settings differ. populateAnalysisTable clears the row group
 * and fills in the site names. It compares the analysis method first, then the settings for
 * whichever option both sites share, then a text label of each site's result target. Rows come
 * from CreateRowWithProperties, whose true return means a row should be kept. A footer run reads
 * "No Difference" when no row was added, and GetResultsFor supplies the result-target labels.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;

using AlroVex.SI.UI.Controls;

#endregion

namespace AlroVex.SI.UI.Reports {
    public partial class InputComparison : BaseSite2FlowDocument {

        /// <summary>
        /// Fills rowGroupSensitivityAnalysis with one row per differing setting and sets the
        /// footer. The same pattern repeats for each row: build a row with a styled header cell,
        /// let CreateRowWithProperties add the two sites' cells and report whether they differ, and
        /// append the row only on true.
        /// </summary>
        private void populateAnalysisTable ()
        {

            string res1Str;
            string res2Str;
            TableRowGroup rowGroupAnalysisTable;

            Designlife dLife1;
            Designlife dLife2;
            Flowscale FlowScale1;
            Flowscale FlowScale2;
            Sensitivity_group Sen1;
            Sensitivity_group Sen2;
            // Set once any row is appended; it decides the footer text at every exit.
            bool has_difference = false;

            // Clearing first means a repeated call replaces the table instead of appending a
            // second set of rows.
            rowGroupAnalysisTable = (base.FindName("rowGroupSensitivityAnalysis") as TableRowGroup);
            rowGroupAnalysisTable.Rows.Clear();

            (base.FindName("runSiteSenDgn1") as Run).Text = _site1.Name;
            (base.FindName("runSiteSenDgn2") as Run).Text = _site2.Name;

            // These two locals are reused: each comparison assigns a fresh TableRow to b before
            // building its cells, so rows already appended are not touched again.
            TableRow b;
            TableCell c;

            b = new TableRow();

            c = createValueCell("Analysis Method", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
            b.Cells.Add(c);

            // If the two sites use different analysis methods, only this row is shown and the
            // method returns at once. The option-specific settings and the result-target row are
            // not compared, because they belong to different methods.
            if (CreateRowWithProperties(_site1.AnalysisData, _site2.AnalysisData, b, b, "Analysis_option|dialogtextDemandAndSensitivityAnalysisMethod"))
            {
                // Always true on this path, so the footer set just below is cleared.
                has_difference = true;
                rowGroupAnalysisTable.Rows.Add(b);
                (base.FindName("runSenDgnFooter") as Run).Text = has_difference ? "" : "No Difference";
                return;
            }

            // The branches below run only when both sites use the same option. Each branch
            // compares the fields of that option's settings object.
            if (_site1.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.DesignLife && _site2.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.DesignLife)
            {
                dLife1 = _site1.AnalysisData.DesignLife;
                dLife2 = _site2.AnalysisData.DesignLife;

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextDesignLifeAnalysisObjective") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // A site that applies a constant number of years passes null, so its objective is
                // not compared as a real value. If both sites apply a constant, both arguments are
                // null. If only one does, one side is null and the other is the object.
                if (CreateRowWithProperties(dLife1.Is_constant_num_years_applied ? null : dLife1, dLife2.Is_constant_num_years_applied ? null : dLife2, b, b, "Target|dialogtextDesignLifeAnalysisObjective"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextDesignLifeGrowthModel") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                if (CreateRowWithProperties(dLife1, dLife2, b, b, "Growth_model|dialogtextDesignLifeGrowthModel"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_number_of_years") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // Years follows the same rule as the objective, so it is compared only for sites
                // that do not use a constant number of years.
                if (CreateRowWithProperties(dLife1.Is_constant_num_years_applied ? null : dLife1, dLife2.Is_constant_num_years_applied ? null : dLife2, b, b, "Years"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_const_number_of_years") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // This is the inverse selection: the constant is compared only for sites that
                // apply it. For any site, exactly one of the Years and Constant_num_years
                // comparisons receives a non-null object.
                if (CreateRowWithProperties(dLife1.Is_constant_num_years_applied ? dLife1 : null, dLife2.Is_constant_num_years_applied ? dLife2 : null, b, b, "Constant_num_years"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }
            }
            else if (_site1.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.FlowScale && _site2.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.FlowScale)
            {
                // The flow scale settings follow the design life layout. When
                // Is_constant_factor_applied is false, the objective and limits are compared; when
                // it is true, the constant factor is compared.
                FlowScale1 = _site1.AnalysisData.Flowscale;
                FlowScale2 = _site2.AnalysisData.Flowscale;

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextFlowScaleAnalysisObjective") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // The objective, Lower and Upper rows all pass null for a site that applies a
                // constant factor.
                if (CreateRowWithProperties(FlowScale1.Is_constant_factor_applied ? null : FlowScale1, FlowScale2.Is_constant_factor_applied ? null : FlowScale2, b, b, "Target|dialogtextFlowScaleAnalysisObjective"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextLowerLimit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                if (CreateRowWithProperties(FlowScale1.Is_constant_factor_applied ? null : FlowScale1, FlowScale2.Is_constant_factor_applied ? null : FlowScale2, b, b, "Lower"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextUpperLimit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                if (CreateRowWithProperties(FlowScale1.Is_constant_factor_applied ? null : FlowScale1, FlowScale2.Is_constant_factor_applied ? null : FlowScale2, b, b, "Upper"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                // Unlike the other headers, this one uses literal text rather than a resource
                // lookup. The same literal appears in the sensitivity branch.
                c = createValueCell("Constant Factor", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // The selection is inverted here, so the constant factor is compared only for
                // sites that apply it.
                if (CreateRowWithProperties(FlowScale1.Is_constant_factor_applied ? FlowScale1 : null, FlowScale2.Is_constant_factor_applied ? FlowScale2 : null, b, b, "Constant_factor"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }
            }
            else if (_site1.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.Sensitivity && _site2.AnalysisData.Analysis_option == (int)enumSIAnalysisOptions.Sensitivity)
            {
                // The selected sensitivity group is read from each site. Its fields are compared
                // in the same way as the flow scale fields.
                Sen1 = _site1.AnalysisData.SelectedSensitivityGroup;
                Sen2 = _site2.AnalysisData.SelectedSensitivityGroup;

                b = new TableRow();
                c = createValueCell(base.TryFindResource("dialogtextSensitivityAnalysisHeaderParameter") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // The parameter name is compared whether or not a constant factor is applied,
                // unlike the rows that follow.
                if (CreateRowWithProperties(Sen1, Sen2, b, b, "ParameterName"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_scale_factor_lower") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // The Lower, Upper and Increment rows pass null for a site that applies a constant
                // factor.
                if (CreateRowWithProperties(Sen1.Is_constant_factor_applied ? null : Sen1, Sen2.Is_constant_factor_applied ? null : Sen2, b, b, "Lower"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_scale_factor_upper") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                if (CreateRowWithProperties(Sen1.Is_constant_factor_applied ? null : Sen1, Sen2.Is_constant_factor_applied ? null : Sen2, b, b, "Upper"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_scale_factor_inc") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                if (CreateRowWithProperties(Sen1.Is_constant_factor_applied ? null : Sen1, Sen2.Is_constant_factor_applied ? null : Sen2, b, b, "Increment"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }

                b = new TableRow();
                c = createValueCell("Constant Factor", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                // Only sites that apply a constant factor take part in this comparison.
                if (CreateRowWithProperties(Sen1.Is_constant_factor_applied ? Sen1 : null, Sen2.Is_constant_factor_applied ? Sen2 : null, b, b, "Constant_factor"))
                {
                    has_difference = true;
                    rowGroupAnalysisTable.Rows.Add(b);
                }
            }
            else
            {
                (base.FindName("runSenDgnFooter") as Run).Text = has_difference ? "" : "No Difference";
                // Both sites share an option that none of the branches above handles.
                // has_difference is still false here, so the footer reads "No Difference", and the
                // result-target row is skipped.
                return;
            }

            // Each site's result target is reduced to a display string, so comparing the labels
            // compares the targets.
            res1Str = GetResultsFor(_site1);
            res2Str = GetResultsFor(_site2);
            // A nonzero CompareTo means the labels differ as text. In that case the method builds
            // this row directly, because there is no single property for CreateRowWithProperties
            // to compare.
            if (res1Str.CompareTo(res2Str) != 0)
            {
                b = new TableRow();
                c = createValueCell(base.TryFindResource("numericdataitem_scale_factor_resultfor") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                c.Style = (base.TryFindResource("styleParagraphVerticalHeader") as Style);
                b.Cells.Add(c);
                has_difference = true;
                // Site 1's label is highlighted in red and site 2's in blue.
                b.Cells.Add(createHighLightedCell(res1Str, TextAlignment.Left, Brushes.Red, true));
                b.Cells.Add(createHighLightedCell(res2Str, TextAlignment.Left, Brushes.Blue, true));
                rowGroupAnalysisTable.Rows.Add(b);
            }

            (base.FindName("runSenDgnFooter") as Run).Text = has_difference ? "" : "No Difference";
            return;
        }

    /// <summary>
    /// Builds a readable label for the site's demand/sensitivity result target. The base text comes
    /// from a resource key formed by appending the numeric Option, for example
    /// "dialogtextDemandAndSensitivityAnalysisFor_4". Options 4 to 7 append details in parentheses.
    /// Concatenating a missing resource (null) adds nothing, so the label still forms with that
    /// part left empty.
    /// </summary>
    private string GetResultsFor(Site Site)
        {
            string rs = "";
            string targStr;
            // Option selects which target fields go into the label, and it also forms the suffix
            // of the base resource key.
            switch (Site.ResultTarget_DemandSensitivity.Option)
            {
                case 4:
                    // The approach name is looked up by orientation, and the lane number is shown
                    // one-based: a Laneno of 0 appears as "Lane: 1".
                    targStr = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) + " (Approach: " + base.TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Lane_origin) + " - Lane: " + (Site.ResultTarget_DemandSensitivity.Laneno + 1) + ")";
                    rs = targStr;
                    break;
                case 5:
                    // A movement target shows the origin and destination orientation names and a
                    // movement class name looked up from MC_class.
                    targStr = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) + " (From: " + base.TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_origin) + " - To: " + base.TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Vehmov_dest) + " - MC: " + base.TryFindResource("mc_name_" + Site.ResultTarget_DemandSensitivity.MC_class) + ")";
                    rs = targStr;
                    break;
                case 6:
                    // When Pedmov_option is 1, the label names the approach and the selected
                    // pedestrian movement type. Any other value is labelled as a diagonal
                    // crossing, with no further detail.
                    if (Site.ResultTarget_DemandSensitivity.Pedmov_option == 1)
                    {
                        targStr = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) + " (" + (base.TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_ApproachMovement") as string) + " " + (base.TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Pedmov_origin) as string) + " - Movement: " + Site.AnalysisData.SelectedResultPedMov.TypeString + ")";
                    }
                    else
                    {
                        targStr = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) + " (" + base.TryFindResource("dialogtextDemandAndSensitivityAnalysisForPedMovement_DiagonalCrossing") + ")";
                    }
                    rs = targStr;
                    break;
                case 7:
                    // A leg target shows only its approach orientation.
                    targStr = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) + " (Approach: " + base.TryFindResource("enumOrientationLowerCase_" + Site.ResultTarget_DemandSensitivity.Leg_origin) + ")";
                    rs = targStr;
                    break;
                default:
                    // Any other option gets only the base text, cast with as. The result is null
                    // if the resource is not a string.
                    rs = base.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + Site.ResultTarget_DemandSensitivity.Option) as string;
                    break;
            }
            return rs;
        }
    }
}
