/*
 * Rebuilds two sets of input-report table rows in a flow document from the current Site data: the
 * movement classes, and the origin-destination movements grouped by leg along with each leg's
 * U-turn settings. Each method finds its named row group, clears it, adds one row of cells per
 * item through createValueCell, and then applies row padding. Labels come from resource lookups,
 * so any key that is missing yields a null cell value.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Adds one row per included movement class with four cells: name, display id, model
        /// designation and class type. Clearing first keeps repeated calls from stacking duplicate
        /// rows.
        /// </summary>
        private void popularMCTable()
        {
            TableRowGroup rowGrpMove = null;
            // The row group must exist in the document's name scope. If it does not, the cast
            // gives null and the next line throws.
            rowGrpMove = FindName("rowGroupMC") as TableRowGroup;
            rowGrpMove.Rows.Clear();
            foreach (Movement_class movClass in Site.IncludedMovementClasses)
            {
                TableRow row = new TableRow();
                rowGrpMove.Rows.Add(row);

                //Movement class id
                row.Cells.Add(createValueCell(movClass.Name_ForDisplay, superscript: enumSITableCellSuperscript.Superscript));

                //Movement class display id
                row.Cells.Add(createValueCell(movClass.Display_id_ForDisplay, superscript: enumSITableCellSuperscript.Superscript));

                // Only model values 1 and 2 map to designation strings. Any other value, such as 0
                // or 3, keeps the not-applicable text.
                string valueStr = _valueNAStr;
                switch (movClass.Applicable_AFE_model)
                {
                    case 1:
                        valueStr = TryFindResource("model_designation_1") as string;
                        break;
                    case 2:
                        valueStr = TryFindResource("model_designation_2") as string;
                        break;
                }

                row.Cells.Add(createValueCell(valueStr, superscript: enumSITableCellSuperscript.Superscript));

                string movTTypeStr;
                // User-defined classes and standard classes get different type labels.
                if (movClass.Is_userclass)
                {
                    movTTypeStr = TryFindResource("reportInputClassType_User") as string;
                }
                else
                {
                    movTTypeStr = TryFindResource("reportInputClassType_Standard") as string;
                }
                row.Cells.Add(createValueCell(movTTypeStr, superscript: enumSITableCellSuperscript.Superscript));
            }

            // Padding runs after every row is added, so it reaches every row in the group.
            applyRowLeftRightPadding(rowGrpMove);
        }

        /// <summary>
        /// Fills the first group with a full-width heading row for each leg, followed by that leg's
        /// possible vehicle movements. It then fills a second group with one row per leg showing
        /// its two U-turn flags.
        /// </summary>
        private void populateODMovsTable()
        {
            TableRowGroup rowGrpMove = null;
            rowGrpMove = FindName("rowGroupODMovs") as TableRowGroup;
            rowGrpMove.Rows.Clear();

            // The column count lets the leg heading cell span the whole table width.
            int columnCount = (FindName("tableODMovs") as Table).Columns.Count;

            foreach (var leg in Site.SortedLegs)
            {
                //Table row with leg
                TableRow rowLeg = new TableRow();
                TableCell cellLeg = new TableCell(createLegFromOrientNameTable(leg));
                cellLeg.ColumnSpan = columnCount;
                cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLeg.Cells.Add(cellLeg);
                rowGrpMove.Rows.Add(rowLeg);

                // This keeps only the movements whose origin is this leg, in their existing sorted
                // order. A leg with no matches gets only its heading row.
                var allOriginDestList = Site.SortedPossibleMovement_vehicle_ods.Where(p => p.Origin == leg.Orientation);
                if (allOriginDestList.Count() > 0)
                {
                    foreach (var value in allOriginDestList)
                    {
                        TableRow row = new TableRow();

                        // The resource key is the fixed prefix followed by the destination's
                        // ToString text.
                        string legNameStr = TryFindResource("enumLegOrientation_" + value.Destination.ToString()) as string;
                        row.Cells.Add(createValueCell(legNameStr, superscript: enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(value.ODMovName, superscript: enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(value.Display_od_id, superscript: enumSITableCellSuperscript.Superscript));
                        rowGrpMove.Rows.Add(row);
                    }
                }
            }


            rowGrpMove = FindName("rowGroupODMovs2") as TableRowGroup;
            rowGrpMove.Rows.Clear();

            columnCount = (FindName("tableODMovs") as Table).Columns.Count;

            foreach (var leg in Site.SortedLegs)
            {
                //Table row with leg
                TableRow row = new TableRow();

                rowGrpMove.Rows.Add(row);

                var legName = TryFindResource("enumLegOrientation_" + leg.Orientation) as string;
                row.Cells.Add(createValueCell(legName, superscript: enumSITableCellSuperscript.Superscript));

                string uTurnValue;

                // A dash shows when the option is not enabled for the leg, whatever the stored
                // flag says. Otherwise the cell shows the true or false text.
                uTurnValue = leg.IsUTurnBeforeIntersectionEnabled ?
                    (leg.Is_uturn_before_intersection ? _valueTrueStr : _valueFalseStr)
                    : "-";
                row.Cells.Add(createValueCell(uTurnValue, superscript: enumSITableCellSuperscript.Superscript));

                // This follows the same dash-or-flag rule for excluding the U-turn from signal
                // analysis.
                uTurnValue = leg.IsExcludeUTurnFromSignalAnalysisEnabled ?
                    (leg.Is_uturn_before_intersection_excluded_from_signal_analysis ? _valueTrueStr : _valueFalseStr)
                    : "-";
                row.Cells.Add(createValueCell(uTurnValue, superscript: enumSITableCellSuperscript.Superscript));
            }

            // rowGrpMove now refers to the second row group, so this padding applies to the U-turn
            // rows.
            applyRowLeftRightPadding(rowGrpMove);
        }
    }
}
