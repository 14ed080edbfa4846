/*
 * Builds three comparison tables in a two-network flow document: analysis settings, the
 * output-by-routes option, and the assigned volume bin. Each method finds its named row group and
 * text runs with FindName, clears the group and writes the two network names. It then builds rows
 * that start with a styled header cell and passes the two networks' objects and a property spec to
 * CreateRowWithProperties. In the first two tables a row is kept only when that call returns true,
 * and any kept row clears the table's "No Difference" footer. All three methods read the shared
 * _Network1 and _Network2 fields and rebuild only their own group, so their order does not matter.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Fills the analysis comparison table. The method row is tried first. Only when that row
        /// is not kept are detail rows built, and only when both networks use the same option
        /// value: 1, 2 or 3.
        /// </summary>
        private void populateAnalysisTable()
        {
            TableRowGroup trg = default(TableRowGroup);
            TableRow tr = default(TableRow);
            TableCell tc = default(TableCell);
            Designlife d1 = default(Designlife), d2 = default(Designlife);
            Flowscale f1 = default(Flowscale), f2 = default(Flowscale);
            Sensitivity_group sg1 = default(Sensitivity_group), sg2 = default(Sensitivity_group);
            string demandtext1 = default(string), demandtext2 = default(string);
            bool anyDifference = false;

            // Clearing first lets the method be called again without stacking duplicate rows.
            trg = FindName("rowGroupSensitivityAnalysis") as TableRowGroup;
            trg.Rows.Clear();

            (FindName("runSiteSenDgn1") as Run).Text = _Network1.Name;
            (FindName("runSiteSenDgn2") as Run).Text = _Network2.Name;

            // The header cell goes into tr before the comparison call, which gets this same row
            // for both of its row arguments.
            tr = new TableRow();
            tc = createValueCell("Analysis Method", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            // A network that is not Simple passes null instead of its AnalysisData. The part
            // before "|" names the Analysis_option property that is read directly in the else
            // branch.
            if (CreateRowWithProperties(_Network1.NetworkType == enumSINetworkTypes.Simple ? _Network1.AnalysisData : null,
                                        _Network2.NetworkType == enumSINetworkTypes.Simple ? _Network2.AnalysisData : null,
                                        tr, tr, "Analysis_option|dialogtextDemandAndSensitivityAnalysisMethod"))
            {
                // A true result keeps the method row and skips every detail row, because those
                // rows are built only in the else branch.
                anyDifference = true;
                trg.Rows.Add(tr);
            }
            else
            {
                // Reached only when the method row was not kept. Here the option is read from
                // AnalysisData whatever the network type.
                int option1 = _Network1.AnalysisData.Analysis_option;
                int option2 = _Network2.AnalysisData.Analysis_option;

                // Detail rows need matching options. For example, option1 = 2 and option2 = 3
                // matches none of the three branches and goes to the final else.
                if (option1 == 2 && option2 == 2)
                {
                    d1 = _Network1.AnalysisData.DesignLife;
                    d2 = _Network2.AnalysisData.DesignLife;

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextDesignLifeAnalysisObjective") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    // A network with a constant number of years passes null here and to the Years
                    // row, and passes its object only to the Constant_num_years row. Example: d1
                    // constant and d2 not gives Target (null, d2) and Constant_num_years (d1,
                    // null).
                    if (CreateRowWithProperties(d1.Is_constant_num_years_applied ? null : d1,
                                                d2.Is_constant_num_years_applied ? null : d2,
                                                tr, tr, "Target|dialogtextNetworkDesignLifeAnalysisObjective"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextDesignLifeGrowthModel") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    // The growth model is compared for both networks, whatever the constant-years
                    // flag says.
                    if (CreateRowWithProperties(d1, d2, tr, tr, "Growth_model|dialogtextDesignLifeGrowthModel"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_number_of_years") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(d1.Is_constant_num_years_applied ? null : d1,
                                                d2.Is_constant_num_years_applied ? null : d2,
                                                tr, tr, "Years"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_const_number_of_years") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    // This is the reverse of the Target and Years selection: only a network whose
                    // constant flag is set passes its object.
                    if (CreateRowWithProperties(d1.Is_constant_num_years_applied ? d1 : null,
                                                d2.Is_constant_num_years_applied ? d2 : null,
                                                tr, tr, "Constant_num_years"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }
                }
                else if (option1 == 3 && option2 == 3)
                {
                    f1 = _Network1.AnalysisData.Flowscale;
                    f2 = _Network2.AnalysisData.Flowscale;

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextFlowScaleAnalysisObjective") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    // Uses the same split as design life, driven by Is_constant_factor_applied.
                    // Target, Lower and Upper get null for a constant-factor network, and
                    // Constant_factor gets only such networks.
                    if (CreateRowWithProperties(f1.Is_constant_factor_applied ? null : f1,
                                                f2.Is_constant_factor_applied ? null : f2,
                                                tr, tr, "Target|dialogtextNetworkFlowScaleAnalysisObjective"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextLowerLimit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(f1.Is_constant_factor_applied ? null : f1,
                                                f2.Is_constant_factor_applied ? null : f2,
                                                tr, tr, "Lower"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextUpperLimit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(f1.Is_constant_factor_applied ? null : f1,
                                                f2.Is_constant_factor_applied ? null : f2,
                                                tr, tr, "Upper"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell("Constant Factor", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(f1.Is_constant_factor_applied ? f1 : null,
                                                f2.Is_constant_factor_applied ? f2 : null,
                                                tr, tr, "Constant_factor"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }
                }
                else if (option1 == 1 && option2 == 1)
                {
                    // ParameterName is compared for both sensitivity groups. Lower, Upper and
                    // Increment follow the same constant-factor split used for flow scale.
                    sg1 = _Network1.AnalysisData.SelectedSensitivityGroup;
                    sg2 = _Network2.AnalysisData.SelectedSensitivityGroup;

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextSensitivityAnalysisHeaderParameter") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(sg1, sg2, tr, tr, "ParameterName"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_scale_factor_lower") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(sg1.Is_constant_factor_applied ? null : sg1,
                                                sg2.Is_constant_factor_applied ? null : sg2,
                                                tr, tr, "Lower"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_scale_factor_upper") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(sg1.Is_constant_factor_applied ? null : sg1,
                                                sg2.Is_constant_factor_applied ? null : sg2,
                                                tr, tr, "Upper"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_scale_factor_inc") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(sg1.Is_constant_factor_applied ? null : sg1,
                                                sg2.Is_constant_factor_applied ? null : sg2,
                                                tr, tr, "Increment"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }

                    tr = new TableRow();
                    tc = createValueCell("Constant Factor", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    // Only a group with Is_constant_factor_applied set passes its object to the
                    // Constant_factor row. With both flags clear, both arguments are null.
                    if (CreateRowWithProperties(sg1.Is_constant_factor_applied ? sg1 : null,
                                                sg2.Is_constant_factor_applied ? sg2 : null,
                                                tr, tr, "Constant_factor"))
                    {
                        anyDifference = true;
                        trg.Rows.Add(tr);
                    }
                }
                else
                {
                    (FindName("runSenDgnFooter") as Run).Text = anyDifference ? string.Empty : string.Format("No Difference");
                    // Every other combination ends here, including mismatched options such as 1
                    // and 3. anyDifference is still false at this point, so the footer reads "No
                    // Difference". The early return also skips the result-for row and
                    // applyRowLeftRightPadding.
                    return;
                }

                // The resource key is the fixed prefix followed by the option's ToString(). The
                // texts looked up from these keys are compared, not the raw options.
                string demandtextId1 = "dialogtextNetworkDemandAndSensitivityAnalysisFor_" + _Network1.NetworkResultTarget_DemandSensitivity.Option.ToString();
                demandtext1 = TryFindResource(demandtextId1) as string;
                string demandtextId2 = "dialogtextNetworkDemandAndSensitivityAnalysisFor_" + _Network2.NetworkResultTarget_DemandSensitivity.Option.ToString();
                demandtext2 = TryFindResource(demandtextId2) as string;

                // A nonzero CompareTo means the two texts differ. The row is then built here
                // directly, with highlighted cells in red for the first network and blue for the
                // second, without calling CreateRowWithProperties.
                if (demandtext1.CompareTo(demandtext2) != 0)
                {
                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("numericdataitem_scale_factor_resultfor") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    anyDifference = true;
                    tr.Cells.Add(createHighLightedCell(demandtext1, System.Windows.TextAlignment.Left, System.Windows.Media.Brushes.Red, true));
                    tr.Cells.Add(createHighLightedCell(demandtext2, System.Windows.TextAlignment.Left, System.Windows.Media.Brushes.Blue, true));
                    trg.Rows.Add(tr);
                }
            }

            (FindName("runSenDgnFooter") as Run).Text = anyDifference ? string.Empty : string.Format("No Difference");
            // Runs once, after every row has been added to the group.
            applyRowLeftRightPadding(trg);
        }

        /// <summary>
        /// Builds a one-row table for MultiRoutesSummaryOption. The network objects themselves are
        /// passed, not a sub-object of them.
        /// </summary>
        private void populateNetworkRoutesTable()
        {
            bool anyDifference = false;

            TableRowGroup trg = default(TableRowGroup);
            TableRow tr = default(TableRow);
            TableCell tc = default(TableCell);

            trg = FindName("tableNetworkRoutesRowGroup") as TableRowGroup;
            trg.Rows.Clear();

            (FindName("runNetworkNm1") as Run).Text = _Network1.Name;
            (FindName("runNetworkNm2") as Run).Text = _Network2.Name;

            tr = new TableRow();
            tc = createValueCell(TryFindResource("reportNetworkInputNetworkOutputByRoutesOptions_Selected") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            // Unlike the header cells in the analysis table, this one also gets the table-header
            // background brush.
            tc.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tr.Cells.Add(tc);

            // If the call returns false, no row is added and the footer keeps "No Difference".
            if (CreateRowWithProperties(_Network1, _Network2, tr, tr, "MultiRoutesSummaryOption|dialogtextNetworkOuputByRoutesOptions"))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            (FindName("runNetworkRoutesFooter") as Run).Text = anyDifference ? string.Empty : string.Format("No Difference");
            applyRowLeftRightPadding(trg);
        }

        /// <summary>
        /// Builds the volume-bin table. It has two rows at most, and no difference footer is
        /// written.
        /// </summary>
        private void populateAssignVolumeBinTable()
        {
            TableRowGroup trg2 = default(TableRowGroup);
            TableRow tr2 = default(TableRow);
            TableCell tc2 = default(TableCell);

            trg2 = FindName("tableAssignVolumeBinRowGroup") as TableRowGroup;
            trg2.Rows.Clear();

            // The table is emptied only when both networks are Simple. If just one is Simple, the
            // rows are still built.
            if (_Network1.NetworkType == enumSINetworkTypes.Simple && _Network2.NetworkType == enumSINetworkTypes.Simple)
            {
                // Clears every row group in the container table. The return then leaves the
                // network-name runs unset.
                var tableAssignVolumeBin = FindName("tableAssignVolumeBinContainer") as Table;
                foreach (TableRowGroup rowGroup in tableAssignVolumeBin.RowGroups)
                {
                    rowGroup.Rows.Clear();
                }
                return;
            }

            (FindName("runAssignBinNetwork1") as Run).Text = _Network1.Name;
            (FindName("runAssignBinNetwork2") as Run).Text = _Network2.Name;

            tr2 = new TableRow();
            tc2 = createValueCell(TryFindResource("reportAssignVolumeBinDetails") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc2.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tc2.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tr2.Cells.Add(tc2);

            // Null-conditional access passes null when a network has no AssignScheme or no
            // VolumeBin. The return value is ignored, so this row is always added.
            CreateRowWithProperties(_Network1?.AssignScheme?.VolumeBin,
                                    _Network2?.AssignScheme?.VolumeBin,
                                    tr2, tr2, "DisplayName");
            trg2.Rows.Add(tr2);

            tr2 = new TableRow();
            tc2 = createValueCell(TryFindResource("reportAssignVolumeBinZones") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc2.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tc2.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            tr2.Cells.Add(tc2);

            // Takes the same two objects as the previous row and compares them on ZonesCount. This
            // row is also always added.
            CreateRowWithProperties(_Network1?.AssignScheme?.VolumeBin,
                                    _Network2?.AssignScheme?.VolumeBin,
                                    tr2, tr2, "ZonesCount");
            trg2.Rows.Add(tr2);
        }
    }
}
