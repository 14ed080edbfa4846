/*
 * Builds the pedestrian movements section of the input report by filling a named row group. The
 * method clears the group and adds one general row whose content depends on whether the site is
 * signalised. For each leg in Site.SortedLegs it then adds a full-width leg header row and one row
 * of crossing details. Detail rows normally hold three cells: main crossing, slip lane crossing
 * and an empty last cell. Padding is applied once every row has been added.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

using AlroVex.SI.Data;

using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
	public partial class InputReport : BaseSiteFlowDocument
	{

		private void populatePedestriansMovementTable()
		{
			TableRowGroup rowGroupPedestriansMovements = FindName("rowGroupPedestriansMovements") as TableRowGroup;

			// Clearing first means calling this again rebuilds the table instead of appending a
			// second copy of every row.
			rowGroupPedestriansMovements.Rows.Clear();
			// The table's column count sets the span of header and message cells, so they cover
			// the full width if columns are added or removed.
			int columnSpan = (FindName("tablePedestriansMovements") as Table).Columns.Count;

			TableRow row;
			TableCell cell;

			// A non-signalised site gets N/A in the first two cells. A signalised site gets two
			// empty cells, with the diagonal crossing flag in the third.
			if (Site.IsSignals == false)
			{
				row = new TableRow();

				row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				rowGroupPedestriansMovements.Rows.Add(row);
			}
			else
			{
				// Ped general info

				row = new TableRow();

				row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				if (Site.IsPedDiagonalCrossing == true)
				{
					row.Cells.Add(createValueCell("Yes", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				}
				else
				{
					row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				}

				rowGroupPedestriansMovements.Rows.Add(row);
			}

			foreach (Leg leg in Site.SortedLegs)
			{
				// Ped leg name

				row = new TableRow();
				// The leg header is a single cell spanning every column, styled from a resource.
				// If TryFindResource finds no style, it returns null and the cell keeps its
				// default style.
				cell = new TableCell(createLegOrientNameTable(leg));
				cell.ColumnSpan = columnSpan;
				cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				row.Cells.Add(cell);
				rowGroupPedestriansMovements.Rows.Add(row);

				// Ped mov info

				if (leg.HasPedMov == false)
				{
					row = new TableRow();

					row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

					rowGroupPedestriansMovements.Rows.Add(row);
					// A leg without pedestrian movements still gets its header and an N/A row. The
					// continue skips the detail logic below.
					continue;
				}

				row = new TableRow();

				// Ped main crossing

				if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossing)
				{
					row.Cells.Add(createValueCell("Full", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				}
				else if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.Staged)
				{
					// A stage counts only when its movement object exists and its Exists flag is
					// true.
					bool hasStage1 = leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists == true;
					bool hasStage2 = leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists == true;

					// When neither stage exists, or the crossing type is neither Full nor Staged,
					// no cell is added for the main crossing column.
					if (hasStage1 && hasStage2)
						row.Cells.Add(createValueCell("Staged 1 and 2", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					else if (hasStage1)
						row.Cells.Add(createValueCell("Staged 1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					else if (hasStage2)
						row.Cells.Add(createValueCell("Staged 2", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				}

				// Ped slip lane crossing

				if (leg.HasPedMov_Slip == true && leg.MovementPedSlipLane != null && leg.MovementPedSlipLane.Exists == true)
				{
					// The signalised check comes first, so a leg with both a signal and a zebra
					// crossing set is shown as Signalised. If neither is set, no cell is added for
					// this column.
					if (leg.MovementPedSlipLaneSignalCrossing_Existing != null)
					{
						row.Cells.Add(createValueCell("Signalised", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
					else if (leg.MovementPedSlipLaneZebraCrossing_Existing != null)
					{
						row.Cells.Add(createValueCell("Unsignalised (Zebra)", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
				}
				else
				{
					row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				}

				row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				rowGroupPedestriansMovements.Rows.Add(row);
			}

			if (rowGroupPedestriansMovements.Rows.Count == 0)
			{
				row = new TableRow();
				cell = new TableCell(createMessageCellTable("No Ped Movements"));
				cell.ColumnSpan = columnSpan;
				cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				row.Cells.Add(cell);
				row.Foreground = Brushes.DarkBlue;
				rowGroupPedestriansMovements.Rows.Add(row);
			}

			// Padding runs after the last row is added, so it reaches every row in the group.
			applyRowLeftRightPadding(rowGroupPedestriansMovements);
		}

	}
}
