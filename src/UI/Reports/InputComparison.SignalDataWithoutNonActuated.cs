/*
 * Fills the second vehicle movement signal data table of the input comparison report with only the
 * movements whose signal settings differ between two sites, or between site 1 and site 2's
 * underlying model when _compareUnderlyingModel is set. It walks movement class ids, then legs by
 * orientation, then turns by destination, then movement class entries, and builds a site 1 row and
 * a site 2 row for each entry. Class and leg heading rows are added before their children and
 * removed again if nothing below them was kept. A shared flag records whether any difference was
 * found, and at the end it sets the footer text.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Reports
{
	public partial class InputComparison : BaseSite2FlowDocument
	{
		private void populateVehMovSignalDataTableWithoutNonActuated()
		{
			(FindName("runArrivalDuringGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_arrivals_during_green");
			(FindName("runStartLossUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_vehicles");
			(FindName("runEndGainUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_vehicles");
			(FindName("runMinGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_vehicles");
			(FindName("runMaxGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_vehicles");
			(FindName("runPhaseActuationUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("") + "%";

			// Set by any kept row or one-way row; if it stays false, the footer reads "No
			// Difference".
			bool areTherePlausibleDifferences = false;
			//Reset/Clear row group
			TableRowGroup mimeviaTablesRowGroup = FindName("rowGroupVehMovSignalData2") as TableRowGroup;
			// Clears the rows so that repeated calls rebuild the table instead of appending to it.
			mimeviaTablesRowGroup.Rows.Clear();
			// Heading, one-way and separator cells span this many columns, so they cover the full
			// table width.
			var countSite2TablesColumns = (FindName("tableVehMovSignalData2") as Table).Columns.Count;

			// Turns the phase actuation option into display text: 2 gives the percent, 0 gives the
			// none text, 1 gives "Program", and null or any other option gives N/A.
			string phaseActuationText(Movement_vehicle_od_mc vehODMC)
			{
				if (vehODMC == null)
					return _valueNAStr;

				switch (vehODMC.Phase_actuation_option)
				{
					case 2: return vehODMC.Phase_actuation_percent.ToString();
					case 0: return _valueNone;
					case 1: return "Program";
					default: return _valueNAStr;
				}
			}

			//Movement classes
			for (int id = 1; id <= 12; id++)
			{
				var site1IncludedMovementClasses = _site1.IncludedMovementClasses.FirstOrDefault(o => o.ID == id);
				// In underlying-model mode, site 2's class comes from
				// CurrentVersionMovementClasses; otherwise it comes from IncludedMovementClasses.
				var site2IncludedMovementClasses = _compareUnderlyingModel
					? _site2.CurrentVersionMovementClasses.FirstOrDefault(o => o.ID == id)
					: _site2.IncludedMovementClasses.FirstOrDefault(o => o.ID == id);

				if (site1IncludedMovementClasses == null && site2IncludedMovementClasses == null)
					continue;
				// In underlying-model mode, only classes that site 1 includes are listed.
				if (_compareUnderlyingModel && site1IncludedMovementClasses == null)
					continue;

				bool isMovementClassRowEmpty = true;
				TableRow currentRow = new TableRow();
				// The heading uses site 2's class when it has one, otherwise site 1's.
				var tc = new TableCell(createMovementClassLongNameTable(site2IncludedMovementClasses ?? site1IncludedMovementClasses));
				tc.ColumnSpan = countSite2TablesColumns;
				tc.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				currentRow.Cells.Add(tc);
				// The heading goes in first so that it sits above its legs, and it is removed
				// below if no leg under it kept a row.
				mimeviaTablesRowGroup.Rows.Add(currentRow);

				//Legs
				for (int orientation = 0; orientation < 8; orientation++)
				{
					var leg = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
					var leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
					if (leg == null && leg2 == null)
						continue;

					// A non-null one-way row replaces this leg's turn rows.
					TableRow oneWayRow = CheckOneWayDirection(orientation, true);
					bool isLegRowEmpty = true;
					// These queries are deferred, so each Any and FirstOrDefault call below runs
					// the filter again.
					var site1Movements = _site1.SortedExistingMovVehODs.Where(o => (int)o.Origin == orientation);
					var site2Movements = _site2.SortedExistingMovVehODs.Where(o => (int)o.Origin == orientation);

					// A leg with no movements in either site is skipped, and so is one with no site 1
					// movements when comparing against the underlying model.
					if (!site1Movements.Any() && (_compareUnderlyingModel || !site2Movements.Any()))
						continue;

					TableRow legLongNameRow = new TableRow();
					var legCell = new TableCell(createLegFromOrientNameTable(leg2 ?? leg));
					legCell.ColumnSpan = countSite2TablesColumns;
					legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
					legLongNameRow.Cells.Add(legCell);
					mimeviaTablesRowGroup.Rows.Add(legLongNameRow);

					if (oneWayRow != null)
					{
						mimeviaTablesRowGroup.Rows.Add(oneWayRow);
						areTherePlausibleDifferences = true;
						isMovementClassRowEmpty = false;
						// This continue also skips the empty-leg check, so the leg heading stays
						// above the one-way row.
						continue;
					}

					for (int localTurn = 0; localTurn < 8; localTurn++)
					{
						var site1VehicleOD = site1Movements.FirstOrDefault(o => (int)o.Destination == localTurn);
						var site2VehicleOD = site2Movements.FirstOrDefault(o => (int)o.Destination == localTurn);

						if (site1VehicleOD == null && site2VehicleOD == null)
							continue;
						if (_compareUnderlyingModel && site1VehicleOD == null)
							continue;

						// Keeps only this movement's entries whose MCID equals the current class
						// id, ordered by destination.
						var site1MovementVehicleODMCs = site1VehicleOD == null ? null : site1VehicleOD.CurrentVersionMovementVehicleODMCs.Where(o => o.MCID == id).OrderBy(o => o.Movement_vehicle_od.Destination);
						var site2MovementVehicleODMCs = site2VehicleOD == null ? null : site2VehicleOD.CurrentVersionMovementVehicleODMCs.Where(o => o.MCID == id).OrderBy(o => o.Movement_vehicle_od.Destination);

						if (site1MovementVehicleODMCs == null && site2MovementVehicleODMCs == null)
							continue;
						if (_compareUnderlyingModel && site1MovementVehicleODMCs == null)
							continue;

						for (int mcid = 1; mcid <= 12; mcid++)
						{
							// Within the filtered entries, each of the twelve MC_class values gets
							// its own pair of rows.
							var site1vehODMC = (site1MovementVehicleODMCs == null) ? null : site1MovementVehicleODMCs.FirstOrDefault(o => o.MC_class == mcid);
							var site2vehODMC = (site2MovementVehicleODMCs == null) ? null : site2MovementVehicleODMCs.FirstOrDefault(o => o.MC_class == mcid);

							if (site1vehODMC == null && site2vehODMC == null)
								continue;
							if (_compareUnderlyingModel && site1vehODMC == null)
								continue;

							bool isDifferent = false;
							TableRow localRow1 = new TableRow(), localRow2 = new TableRow();

							localRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
							localRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

							// The movement name cells are not counted as a difference. In
							// underlying-model mode, site 1's movement is passed for both rows.
							CreateRowWithProperties(site1VehicleOD, _compareUnderlyingModel ? site1VehicleOD : site2VehicleOD, localRow1, localRow2, "ODMovName");

							// Passing null for a site that doesn't use the setting lets
							// CreateRowWithProperties treat the value as absent for that site.
							// Here arrival type applies only to coordination type 1, and on the
							// next call arrival percentage applies only to type 2.
							if (CreateRowWithProperties(site1vehODMC?.Coordination_type == 1 ? site1vehODMC : null,
														site2vehODMC?.Coordination_type == 1 ? site2vehODMC : null,
														localRow1, localRow2, "Arrival_type"))
								isDifferent = true;

							if (CreateRowWithProperties(site1vehODMC?.Coordination_type == 2 ? site1vehODMC : null,
														site2vehODMC?.Coordination_type == 2 ? site2vehODMC : null,
														localRow1, localRow2, "Arrival_percentage"))
								isDifferent = true;

							// The stopline travel time and the minimum and maximum green times
							// below are compared only when the user set them, and turn on red only
							// when the movement allows it.
							if (CreateRowWithProperties(site1vehODMC != null && site1vehODMC.Stopline_travel_time_user ? site1vehODMC : null,
														site2vehODMC != null && site2vehODMC.Stopline_travel_time_user ? site2vehODMC : null,
														localRow1, localRow2, "Stopline_travel_time"))
								isDifferent = true;

							if (CreateRowWithProperties(site1vehODMC != null && site1vehODMC.Movement_vehicle_od.IsTurnOnRedPossible ? site1vehODMC : null,
														site2vehODMC != null && site2vehODMC.Movement_vehicle_od.IsTurnOnRedPossible ? site2vehODMC : null,
														localRow1, localRow2, "Turn_on_red"))
								isDifferent = true;

							var properties = new List<string>(new[] { "Is_high_priority", "Start_loss", "End_gain" });
							// These three properties are always compared, including when one side
							// is null.
							if (CreateRowWithProperties(site1vehODMC, site2vehODMC, localRow1, localRow2, properties.ToArray()))
								isDifferent = true;

							if (CreateRowWithProperties(site1vehODMC != null && site1vehODMC.Minimum_green_time_user ? site1vehODMC : null,
														site2vehODMC != null && site2vehODMC.Minimum_green_time_user ? site2vehODMC : null,
														localRow1, localRow2, "Minimum_green_time"))
								isDifferent = true;

							if (CreateRowWithProperties(site1vehODMC != null && site1vehODMC.Maximum_green_time_user ? site1vehODMC : null,
														site2vehODMC != null && site2vehODMC.Maximum_green_time_user ? site2vehODMC : null,
														localRow1, localRow2, "Maximum_green_time"))
								isDifferent = true;

							var site1PhaseActuation = phaseActuationText(site1vehODMC);
							var site2PhaseActuation = phaseActuationText(site2vehODMC);

							// In underlying-model mode, site 2 takes the phase actuation percent
							// of its model movement class of the row's class, or N/A when the model
							// has no such class. If site 1 is N/A or none, site 2 copies that text,
							// so the pair compares equal.
							if (_compareUnderlyingModel)
							{
								if (site1PhaseActuation == _valueNAStr || site1PhaseActuation == _valueNone)
									site2PhaseActuation = site1PhaseActuation;
								else
									site2PhaseActuation = _site2.Model.Model_movement_classes.FirstOrDefault(m => m.MC_class == site1vehODMC.MC_class)?.Phase_actuation_percent.ToString() ?? _valueNAStr;
							}

							void addValueCells(string value1, string value2)
							{
								// Equal text gives plain cells. Unequal text gives red and blue
								// highlighted cells and marks the pair as different.
								if (value1.CompareTo(value2) == 0)
								{
									localRow1.Cells.Add(createValueCell(value1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
									localRow2.Cells.Add(createValueCell(value2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									isDifferent = true;
									localRow1.Cells.Add(createHighLightedCell(value1, TextAlignment.Center, Brushes.Red, true));
									localRow2.Cells.Add(createHighLightedCell(value2, TextAlignment.Center, Brushes.Blue, true));
								}
							}

							addValueCells(site1PhaseActuation, site2PhaseActuation);
							// Two N/A pairs fill the last two columns. They are always equal, so
							// they never flag a difference.
							addValueCells(_valueNAStr, _valueNAStr);
							addValueCells(_valueNAStr, _valueNAStr);

							// Only differing pairs reach the table, each followed by a separator
							// row that spans every column.
							if (isDifferent)
							{
								areTherePlausibleDifferences = true;
								isMovementClassRowEmpty = false;
								isLegRowEmpty = false;

								//Add rows to the table
								mimeviaTablesRowGroup.Rows.Add(localRow1);
								mimeviaTablesRowGroup.Rows.Add(localRow2);
								TableRow row3 = new TableRow();
								row3.Cells.Add(createLineCell(countSite2TablesColumns));
								mimeviaTablesRowGroup.Rows.Add(row3);
							}
						}
					}

					// The leg heading is dropped when none of its turns added a differing pair.
					if (isLegRowEmpty)
						mimeviaTablesRowGroup.Rows.Remove(legLongNameRow);
				}

				if (isMovementClassRowEmpty)
					mimeviaTablesRowGroup.Rows.Remove(currentRow);
			}

			(FindName("runVehMovSignal2Footer") as Run).Text = areTherePlausibleDifferences ? "" : "No Difference";
			// Padding is applied only after all rows exist, so rows added later by this method are
			// covered too.
			applyRowLeftRightPadding(mimeviaTablesRowGroup);
		}
	}
}
