/*
 * Builds the movement-priority section of a two-site comparison report. For each movement present
 * in either site, it lists which vehicle and pedestrian movements oppose it from each approach
 * orientation. Legs are keyed by orientation 0–7 and movements by local destination 0–7, so each
 * site's data is aligned by those integers. A movement's pair of site rows is kept only when at
 * least one opposing-origin column differs. Each leg heading is dropped when none of its movements
 * differ. The footer Run reports either why no comparison is shown or whether any difference was
 * found.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;
namespace AlroVex.SI.UI.Reports
{
	public partial class InputComparison : BaseSite2FlowDocument
	{
		/// <summary>
		/// Rebuilds the rows of rowGroupPriorities and the leg header row on each call, because
		/// both collections are cleared first.
		/// </summary>
		private void populatePrioritiesTable()
		{
			// If either site is any of these four types, the comparison is skipped and the table
			// is left unchanged.
			if (_site1.IsRoundabout || _site1.IsAWS || _site1.IsPedCrossing || _site1.IsZebraCrossing
				|| _site2.IsRoundabout || _site2.IsAWS || _site2.IsPedCrossing || _site2.IsZebraCrossing)
			{
				(FindName("runPrioritiesFooter") as Run).Text = "Data Not Applicable To Both Sites";
				return;
			}

			// This second gate exits when none of the listed type pairings holds and
			// getSameSites() returns false.
			if (!((_site1.IsAWS && _site2.IsAWS)
				|| (_site1.IsPedCrossing && _site2.IsPedCrossing)
				|| ((_site1.isGivewayYield || _site2.isGivewayYield) && (_site1.isTwoWayStop || _site2.isTwoWayStop))
				|| (_site1.IsSignals && _site2.IsSPUI)
				|| (_site1.IsSPUI && _site2.IsSignals)
				|| (_site1.IsRoundabout && _site2.IsRoundaboutMetered)
				|| (_site1.IsRoundaboutMetered && _site2.IsRoundabout))
				&& !getSameSites())
			{	// different
				(FindName("runPrioritiesFooter") as Run).Text = "Data Comparison will not be given because movement priority processes are different for both Sites.";
				return;
			}

			bool hasDifference = false;
			TableRowGroup rowGroupPrioritiesPreList = FindName("rowGroupPriorities") as TableRowGroup;
			rowGroupPrioritiesPreList.Rows.Clear();
			// The column count sets the span of each leg heading cell and of each separator line,
			// so they stretch across the whole table.
			int tablePriorities_Total_Cell = (FindName("tablePriorities") as Table).Columns.Count;
			TableRow RowPrioritiesHeaderLeg = FindName("RowPrioritiesHeaderLeg") as TableRow;
			RowPrioritiesHeaderLeg.Cells.Clear();
			// Two blank leading cells line up with the site-name cell and the movement-name cell
			// that start every data row.
			RowPrioritiesHeaderLeg.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
			RowPrioritiesHeaderLeg.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

			// header legs
			foreach (int origin in (from l in _site1.SortedLegs
									select l.Orientation).Union(from l in _site2.SortedLegs
																select l.Orientation).OrderBy((enumSILegOrientations o) => { return o; }))
			{
				// The orientation comes from the union of both sites' legs, so the name is taken
				// from site 1 when it has the leg and from site 2 otherwise.
				Leg headerLeg = _site1.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == origin);
				if (headerLeg == null) headerLeg = _site2.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == origin);
				RowPrioritiesHeaderLeg.Cells.Add(createValueCell(headerLeg.OrientationName, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
			}

			// legs and origins
			for (int orientation = 0; orientation < 8; orientation++)
			{
				// Stays true until a movement row pair is added, which decides whether the leg
				// heading added below is removed again.
				bool isLegRowEmpty = true;
				var opposingColLeg1 = _site1.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == orientation);
				var opposingColLeg2 = _site2.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == orientation);
				if (opposingColLeg1 == null && opposingColLeg2 == null) continue;

				TableRow TableRowPreList1 = new TableRow();
				// Heading uses site 2's leg when it exists, otherwise site 1's.
				TableCell legOrientationName = new TableCell(createLegOrientNameTable((opposingColLeg2 == null) ? opposingColLeg1 : opposingColLeg2));
				legOrientationName.ColumnSpan = tablePriorities_Total_Cell;
				legOrientationName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				TableRowPreList1.Cells.Add(legOrientationName);
				rowGroupPrioritiesPreList.Rows.Add(TableRowPreList1);

				// local turn
				for (int localTurn = 0; localTurn < 8; localTurn++)
				{
					bool isDataExist = false;

					Movement_vehicle_od _mvvot1 = opposingColLeg1?.SortedExistingMovVehODs.FirstOrDefault(o => (int)o.LocalDestination == localTurn);
					Movement_vehicle_od _mvvot2 = opposingColLeg2?.SortedExistingMovVehODs.FirstOrDefault((o) => (int)o.LocalDestination == localTurn);

					if (_mvvot1 == null && _mvvot2 == null) continue;
					// When comparing against the underlying model, only movements that exist in
					// site 1 are compared.
					if (_compareUnderlyingModel && _mvvot1 == null) continue;

					// Prepare Object
					TableRow TableRowPreListIO1 = new TableRow();
					// Both rows are built in full but are added to the table only if a difference
					// is found.
					TableRow TableRowPreListIO2 = new TableRow();
					// Title
					TableRowPreListIO1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
					TableRowPreListIO2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

					CreateRowWithProperties(_mvvot1, _mvvot2, TableRowPreListIO1, TableRowPreListIO2, "ODMovName");

					#region Opposing Opportunity
					// calc upto 8 times
					for (int opporigin = 0; opporigin < 8; opporigin++)
					{
						Leg opposingColLeg1Sub = _site1.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == opporigin);
						Leg opposingColLeg2Sub = _site2.SortedLegs.FirstOrDefault((Leg l) => (int)l.Orientation == opporigin);

						// Orientations with no leg in either site are skipped, so the cell count
						// matches the header columns built from the union of legs.
						if (opposingColLeg1Sub == null && opposingColLeg2Sub == null) continue;
						// If site 1 lacks this leg, both cells get the N/A text and no comparison
						// is made.
						if (_compareUnderlyingModel && opposingColLeg1Sub == null)
						{
							TableRowPreListIO1.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							TableRowPreListIO2.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							continue;
						}

						// Site 1
						StringBuilder sb1 = new StringBuilder();
						if (opposingColLeg1Sub != null && _mvvot1 != null)
						{
							// Vehicle movements from this origin come first, ordered by
							// LocalDestinationForSorting, then opposing pedestrian movements from
							// the same leg. For example, one vehicle movement "X" and one
							// pedestrian "P1" give "X,P1".
							foreach (var per in _mvvot1.OpposingMovementVehs.Where(o => (int)o.OpposingMovementVehOD.Origin == opporigin).OrderBy(o => o.OpposingMovementVehOD.LocalDestinationForSorting))
							{
								if (sb1.Length > 0) sb1.Append(',');
								sb1.Append(per.OpposingMovementVehOD.ODMovName);
							}

							foreach (var per in _mvvot1.CurrentVersionOpposingMovementPeds.Where(o => o.OpposingMovementPed.OriginLeg == opposingColLeg1Sub))
							{
								// Only pedestrian links flagged as opposing are listed.
								if (!per.Opposing) continue;
								if (sb1.Length > 0) sb1.Append(',');
								sb1.Append(per.OpposingMovementPed.Display_id);
							}
						}
						// An empty list becomes the N/A text, so a missing leg and a leg with no
						// opposers look the same.
						if (sb1.Length == 0) sb1.Append(_valueNAStr);

						// Site 2
						StringBuilder sb2 = new StringBuilder();
						if (opposingColLeg2Sub != null && _mvvot2 != null)
						{
							foreach (var per in _mvvot2.OpposingMovementVehs.Where(o => (int)o.OpposingMovementVehOD.Origin == opporigin).OrderBy(o => o.OpposingMovementVehOD.LocalDestinationForSorting))
							{
								if (sb2.Length > 0) sb2.Append(',');
								sb2.Append(per.OpposingMovementVehOD.ODMovName);
							}

							foreach (var per in _mvvot2.CurrentVersionOpposingMovementPeds.Where(o => o.OpposingMovementPed.OriginLeg == opposingColLeg2Sub))
							{
								if (!per.Opposing) continue;
								if (sb2.Length > 0) sb2.Append(',');
								sb2.Append(per.OpposingMovementPed.Display_id);
							}
						}
						if (sb2.Length == 0) sb2.Append(_valueNAStr);

						// Any textual mismatch counts, including order. For example, "X,P1"
						// against "X" marks this column and paints site 1 red and site 2 blue.
						if (sb1.ToString().CompareTo(sb2.ToString()) != 0)
						{
							isDataExist = true;

							// Add result
							TableRowPreListIO1.Cells.Add(createHighLightedCell(sb1.ToString(), TextAlignment.Center, Brushes.Red, true));
							TableRowPreListIO2.Cells.Add(createHighLightedCell(sb2.ToString(), TextAlignment.Center, Brushes.Blue, true));
						}
						else
						{
							TableRowPreListIO1.Cells.Add(createValueCell(sb1.ToString(), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							TableRowPreListIO2.Cells.Add(createValueCell(sb2.ToString(), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						}
					}
					#endregion

					// A movement is shown only when at least one column differs. Identical
					// movements are left out entirely.
					if (isDataExist)
					{
						hasDifference = true;
						isLegRowEmpty = false;

						// Add Object
						rowGroupPrioritiesPreList.Rows.Add(TableRowPreListIO1);
						rowGroupPrioritiesPreList.Rows.Add(TableRowPreListIO2);

						TableRow TableRowPreListIOEmpty = new TableRow();
						// The separator line spans all columns and follows each shown pair.
						TableRowPreListIOEmpty.Cells.Add(createLineCell(tablePriorities_Total_Cell));
						rowGroupPrioritiesPreList.Rows.Add(TableRowPreListIOEmpty);
					}
				}

				// Removes the heading of a leg whose movements all matched.
				if (isLegRowEmpty) rowGroupPrioritiesPreList.Rows.Remove(TableRowPreList1);
			}

			(FindName("runPrioritiesFooter") as Run).Text = hasDifference ? "" : "No Difference";
			// Padding is applied after every row exists, so that it reaches each row.
			applyRowLeftRightPadding(rowGroupPrioritiesPreList);
		}
	}
}
