/*
 * Fills two named table row groups of a flow document that compares the assignment scheme
 * parameters of two networks side by side. Each row starts with a styled label cell taken from
 * resources, and CreateRowWithProperties then receives both networks' parameter objects, the row
 * and a property key. The first row group always gets the method row and the two minimum-demand
 * rows. The convergence row group gets rows only for the methods that at least one network uses.
 * Rows are rebuilt from empty on every call, so the named elements must exist in the XAML and
 * _Network1 and _Network2 must be set beforehand.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for NetworkInputComparison.xaml
    /// </summary>
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Builds the assignment-parameter rows for both networks, reading only _Network1,
        /// _Network2 and resources and writing only into the named row groups and runs.
        /// </summary>
        private void populateAssignParametersTable()
        {
            // Both groups are cleared before anything is added, so a repeated call replaces the
            // rows instead of appending a second copy; FindName with "as" gives null for an absent
            // name, which would then throw on Clear.
            TableRowGroup tableAssignParametersFLDRowGroup = FindName("tableAssignParametersRowGroup") as TableRowGroup;
            tableAssignParametersFLDRowGroup.Rows.Clear();
            TableRowGroup tableAssignParametersConvergenceFLDRowGroup = FindName("tableAssignParametersConvergenceRowGroup") as TableRowGroup;
            tableAssignParametersConvergenceFLDRowGroup.Rows.Clear();

            // The section is emptied and left only when both networks are Route networks; if just
            // one of them is Route, the table is still built.
            if (_Network1.NetworkType == enumSINetworkTypes.Route && _Network2.NetworkType == enumSINetworkTypes.Route)
            {
                // Clears every row group of the containing table, including the two groups already
                // cleared above and any others declared in it, so the whole section shows no rows.
                foreach (TableRowGroup group in (FindName("tableAssignParametersContainer") as Table).RowGroups)
                {
                    group.Rows.Clear();
                }
                return;
            }

            (FindName("runAssignParaNetwork1") as Run).Text = _Network1.Name;
            (FindName("runAssignParaNetwork2") as Run).Text = _Network2.Name;

            // The null-conditional chain yields null when a network has no AssignScheme or no
            // SchemeParameter; that null is passed on to CreateRowWithProperties and makes each
            // method check below false for that network.
            AssignSchemeParameter assignParams = _Network1?.AssignScheme?.SchemeParameter;
            AssignSchemeParameter assignParams_Network2 = _Network2?.AssignScheme?.SchemeParameter;

            TableRow h1 = new TableRow();

            // Assignment Methods
            TableCell cell = createValueCell(TryFindResource("reportAssignParametersMethods") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            // Every label cell in this method gets the same vertical-header style and header
            // background; TryFindResource returns null for a missing key, and the "as" cast then
            // leaves the style or brush null.
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            h1.Cells.Add(cell);

            // The label row is passed in both row positions, and this key is the only one in the
            // method with a second, pipe-separated part.
            CreateRowWithProperties(assignParams, assignParams_Network2, h1, h1, "AssignmentMethod|dialogtextAssignParamMethod");
            tableAssignParametersFLDRowGroup.Rows.Add(h1);

            // "Minimum demand" rows (regardless of the current assignment method)
            TableRow d1 = new TableRow();

            cell = createValueCell(TryFindResource("reportAssignParametersApplyMinSiteDemand") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            d1.Cells.Add(cell);

            // The minimum-demand rows are added whatever method either network uses and receive
            // the full parameter objects, unlike the method-specific rows below.
            CreateRowWithProperties(assignParams, assignParams_Network2, d1, d1, "IsMinimumSiteMovementDemandApplied");
            tableAssignParametersFLDRowGroup.Rows.Add(d1);

            TableRow d2 = new TableRow();

            cell = createValueCell(TryFindResource("reportAssignParametersMinSiteDemand") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            d2.Cells.Add(cell);

            CreateRowWithProperties(assignParams, assignParams_Network2, d2, d2, "MinimumSiteMovementDemand");
            tableAssignParametersFLDRowGroup.Rows.Add(d2);

            // Each method block runs when at least one network uses that method, and null is
            // passed in place of the parameters of the network that does not use it. Example:
            // network 1 Incremental and network 2 DynamicUE gives the increments row with null for
            // network 2, then the two UE rows with null for network 1, three convergence rows in
            // all.
            if (assignParams?.AssignmentMethod == enumSIAssignParamMethod.Incremental ||
                assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.Incremental)
            {
                // Increments for Incremental method
                TableRow i1 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersNumIncrements") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                i1.Cells.Add(cell);

                CreateRowWithProperties(
                    assignParams?.AssignmentMethod == enumSIAssignParamMethod.Incremental ? assignParams : null,
                    assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.Incremental ? assignParams_Network2 : null,
                    i1, i1, "IncrementalNumberIncrements");
                // Method-specific rows go to the convergence group, not to the group holding the
                // method and minimum-demand rows.
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(i1);
            }

            // 
            // User Equilibrium Column
            // 
            if (assignParams?.AssignmentMethod == enumSIAssignParamMethod.DynamicUE ||
                assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.DynamicUE)
            {
                // The same per-network filtering as for the increments row, kept in locals because
                // both UE rows use it.
                AssignSchemeParameter uparooParams = assignParams?.AssignmentMethod == enumSIAssignParamMethod.DynamicUE ? assignParams : null;
                AssignSchemeParameter uparooParams_Network2 = assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.DynamicUE ? assignParams_Network2 : null;

                // Max iterations
                TableRow uparooRow1 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersUEIterations") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                uparooRow1.Cells.Add(cell);

                // Iteration limit first, then gap tolerance; the order of the Add calls sets the
                // order of the rows in the report.
                CreateRowWithProperties(uparooParams, uparooParams_Network2, uparooRow1, uparooRow1, "UEMaxNumberIterations");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(uparooRow1);

                // Duality gap
                TableRow uparooRow2 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersUEDualityGap") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                uparooRow2.Cells.Add(cell);

                CreateRowWithProperties(uparooParams, uparooParams_Network2, uparooRow2, uparooRow2, "UEGapTolerance");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(uparooRow2);
            }

            // 
            // Stochastic User Equilibrium Column
            // 
            if (assignParams?.AssignmentMethod == enumSIAssignParamMethod.DynamicSUE ||
                assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.DynamicSUE)
            {
                // Filtered the same way as the UE parameters, so a network using DynamicUE or
                // Incremental shows null on its side of all four SUE rows.
                AssignSchemeParameter suparooParams = assignParams?.AssignmentMethod == enumSIAssignParamMethod.DynamicSUE ? assignParams : null;
                AssignSchemeParameter suparooParams_Network2 = assignParams_Network2?.AssignmentMethod == enumSIAssignParamMethod.DynamicSUE ? assignParams_Network2 : null;

                // Max iterations
                TableRow suparooRow1 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersSUEIterations") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                suparooRow1.Cells.Add(cell);

                // The four SUE rows are added in a fixed order: iteration limit, perception
                // factor, new routes per iteration, gap tolerance.
                CreateRowWithProperties(suparooParams, suparooParams_Network2, suparooRow1, suparooRow1, "SUEMaxNumberIterations");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(suparooRow1);

                // Weighting factor
                TableRow suparooRow2 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersTravelTimeCoeff") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                suparooRow2.Cells.Add(cell);

                CreateRowWithProperties(suparooParams, suparooParams_Network2, suparooRow2, suparooRow2, "SUEPerceptionFactor");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(suparooRow2);

                // Max new routes per iteration
                TableRow suparooRow3 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersMaxNewRoutesPerIter") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                suparooRow3.Cells.Add(cell);

                CreateRowWithProperties(suparooParams, suparooParams_Network2, suparooRow3, suparooRow3, "SUEMaxNewRoutesPerIterations");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(suparooRow3);

                //Duality gap
                TableRow suparooRow4 = new TableRow();

                cell = createValueCell(TryFindResource("reportAssignParametersSUEDualityGap") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                suparooRow4.Cells.Add(cell);

                // If neither network uses Incremental, DynamicUE or DynamicSUE, no block runs and
                // the convergence group stays empty after the Clear at the start.
                CreateRowWithProperties(suparooParams, suparooParams_Network2, suparooRow4, suparooRow4, "SUEGapTolerance");
                tableAssignParametersConvergenceFLDRowGroup.Rows.Add(suparooRow4);
            }
        }
    }
}
