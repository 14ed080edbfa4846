/*
 * Builds the Input Volume Factors table of a two-site comparison report. It first sets the unit
 * labels, then walks movement classes 1–12, leg orientations 0–7, destination turns 0–7 and mcids
 * 1–12. For each combination it builds a site 1 row and a site 2 row, and keeps the pair only when
 * the peak flow factor, flow scale, growth rate or occupancy differ. Header rows for a movement
 * class and for a leg are added before their content and removed afterwards if nothing below them
 * was kept. When _compareUnderlyingModel is set, any movement class, movement or OD class missing
 * from site 1 is skipped. A footer reports "No Difference" when no difference was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
	/// <summary>
	/// Interaction logic for InputComparison.xaml
	/// </summary>
	public partial class InputComparison : BaseSite2FlowDocument
	{
		/// <summary>
		/// Populate the Input Volume Factors table.
		/// </summary>
		void populateVolumeFactorsTable()
		{

			Run runPeakFlowFactorUnit = FindName("runPeakFlowFactorUnit") as Run;
			Run runFlowScaleUnit = FindName("runFlowScaleUnit") as Run;
			Run runGrowthRateUnit = FindName("runGrowthRateUnit") as Run;
			Run runVehOccupancyUnit = FindName("runVehOccupancyUnit") as Run;

			// Unit labels come from Site rather than from _site1 or _site2, so one unit label
			// heads each column for both sites.
			runPeakFlowFactorUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_factor");
			runFlowScaleUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flow_scale");
			// The growth rate unit gets "/year" appended to the units string.
			runGrowthRateUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_growth_rate") + "/year";
			// Occupancy shows "pers/veh" followed by the units string.
			runVehOccupancyUnit.Text = "pers/veh" + Site.GetNumericDataItemsUnitsString("numericdataitem_vehicle_occupancy");

			// Set to true by any kept row pair or any one-way row, and read only to choose the
			// footer text.
			bool isDataDifferent = false; // Start with assumption that all data in table is equal

			#region Find the volume factors rowgroup, clear it and add content
			TableRowGroup volumeFactorsRowGroup;

			volumeFactorsRowGroup = FindName("rowGroupVolumeFactors") as TableRowGroup;
			// Clearing first stops rows from an earlier population from being shown twice.
			volumeFactorsRowGroup.Rows.Clear();
			// The column count is used as the ColumnSpan of header and separator cells, so they
			// stretch across the whole table.
			int columnCount = (FindName("tableVolumeFactors") as Table).Columns.Count;
			#endregion

			// For a non-Standard volume type only the scenario's first volume bin is used; null
			// means values are read directly from the movement data further down.
			SiteVolumeBin siteVolBin1 = _site1.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard ? _site1.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin : null;
			SiteVolumeBin siteVolBin2 = _site2.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard ? _site2.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin : null;

			#region loop over all 12 movement classes
			int movementClassId = 1;
			while (movementClassId <= 12) {
				Movement_class movementClass1 = _site1.IncludedMovementClasses.FirstOrDefault(o => o.ID == movementClassId);
				Movement_class movementClass2;
				// In underlying-model mode, site 2's classes come from
				// CurrentVersionMovementClasses instead of IncludedMovementClasses.
				if (_compareUnderlyingModel)
					movementClass2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(o => o.ID == movementClassId);
				else
					movementClass2 = _site2.IncludedMovementClasses.FirstOrDefault(o => o.ID == movementClassId);

				#region Movement class undefined in both models, do not display
				if (movementClass1 == null && movementClass2 == null) {
					movementClassId++;
					continue;
				}

				// In underlying-model mode, site 1 decides which classes are listed, so a class
				// present only in site 2 is not shown.
				if (_compareUnderlyingModel && movementClass1 == null) {
					movementClassId++;
					continue;
				}
				#endregion

				// Stays true until a row pair or a one-way row is added under this class, and
				// decides at the end whether the class header is removed.
				bool isMovementClassEmpty = true;

				TableRow rowMovementClass = new TableRow();

				// The header names site 2's class when it has one, otherwise site 1's.
				TableCell cellMovementClassLongName = new TableCell(createMovementClassLongNameTable(movementClass2 == null ? movementClass1 : movementClass2));
				cellMovementClassLongName.ColumnSpan = columnCount;
				cellMovementClassLongName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				rowMovementClass.Cells.Add(cellMovementClassLongName);

				// The header is added before its rows so it sits above them; it may be removed
				// again after the leg loop.
				volumeFactorsRowGroup.Rows.Add(rowMovementClass);

				#region loop over all 8 directions
				int orientation = 0;
				while (orientation < 8) {
					var leg1 = _site1.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);
					var leg2 = _site2.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);

					if (leg1 == null && leg2 == null) {
						orientation++;
						continue;
					}

					// A non-null result is shown in place of this leg's turn rows.
					TableRow oneWayRow = CheckOneWayDirection(orientation, true);
					bool isLegEmpty = true;

					#region movements at this approach in both models
					IEnumerable<Movement_vehicle_od> movVehODs1 = _site1.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);
					IEnumerable<Movement_vehicle_od> movVehODs2 = _site2.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);
					#endregion

					if (movVehODs1 == null && movVehODs2 == null) {
						orientation++;
						continue;
					}

					// In underlying-model mode, a leg where site 1 has no movements is skipped.
					if (_compareUnderlyingModel && (movVehODs1 == null || movVehODs1.Count() <= 0)) {
						orientation++;
						continue;
					}

					#region volume movements at this approach in both models
					// Null when the site has no volume bin; the null-conditional lookups below
					// then give null as well.
					IEnumerable<SiteVolumeMovVehOD> siteMovVehODs1 = siteVolBin1 == null ? null : siteVolBin1.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);
					IEnumerable<SiteVolumeMovVehOD> siteMovVehODs2 = siteVolBin2 == null ? null : siteVolBin2.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);
					#endregion

					TableRow rowLegInformation = new TableRow();
					// The leg header prefers site 2's leg and falls back to site 1's.
					TableCell cellLegInformation = new TableCell(createLegOrientNameTable(leg2 == null ? leg1 : leg2));
					cellLegInformation.ColumnSpan = columnCount;
					cellLegInformation.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
					rowLegInformation.Cells.Add(cellLegInformation);

					volumeFactorsRowGroup.Rows.Add(rowLegInformation);

					#region If site is one direction, show the one way row instead
					// A one-way row counts as a difference, and the continue skips the isLegEmpty
					// removal, so this leg header stays in the table.
					if (oneWayRow != null) {
						volumeFactorsRowGroup.Rows.Add(oneWayRow);

						isDataDifferent = true;
						isMovementClassEmpty = false;
						orientation++;
						continue;
					}
					#endregion

					#region loop over all 8 turns
					int localTurn = 0;
					while (localTurn < 8) {
						// Each turn is matched by the movement's destination orientation, numbered
						// 0–7 like the legs.
						Movement_vehicle_od movVehOD1 = movVehODs1?.FirstOrDefault(o => o.Destination == (enumSILegOrientations)localTurn);
						Movement_vehicle_od movVehOD2 = movVehODs2?.FirstOrDefault(o => o.Destination == (enumSILegOrientations)localTurn);

						#region Both movements undefined, do not display
						if (movVehOD1 == null && movVehOD2 == null) {
							localTurn++;
							continue;
						}

						if (_compareUnderlyingModel && movVehOD1 == null) {
							localTurn++;
							continue;
						}
						#endregion

						SiteVolumeMovVehOD siteMovVehOD1 = siteMovVehODs1?.FirstOrDefault(o => o.Destination == (enumSILegOrientations)localTurn);
						SiteVolumeMovVehOD siteMovVehOD2 = siteMovVehODs2?.FirstOrDefault(o => o.Destination == (enumSILegOrientations)localTurn);

						#region find OD movement classes of this movement class at this turn
						IEnumerable<Movement_vehicle_od_mc> movVehODMCs1 = null;
						IEnumerable<Movement_vehicle_od_mc> movVehODMCs2 = null;
						IEnumerable<SiteVolumeMovVehODMC> siteMovVehODMCs1 = null;
						IEnumerable<SiteVolumeMovVehODMC> siteMovVehODMCs2 = null;

						// Only OD classes belonging to the current movement class are kept for
						// this turn.
						if (movVehOD1 != null)
							movVehODMCs1 = movVehOD1.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.ID == movementClassId).OrderBy(o => o.Movement_vehicle_od.Destination);

						if (movVehOD2 != null)
							movVehODMCs2 = movVehOD2.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.ID == movementClassId).OrderBy(o => o.Movement_vehicle_od.Destination);

						if (siteMovVehOD1 != null)
							siteMovVehODMCs1 = siteMovVehOD1.CurrentVersionVolumeMovVehODMCs.Where(o => o.MCClass == movementClassId).OrderBy(o => o.VolumeMovVehOD.Destination);

						if (siteMovVehOD2 != null)
							siteMovVehODMCs2 = siteMovVehOD2.CurrentVersionVolumeMovVehODMCs.Where(o => o.MCClass == movementClassId).OrderBy(o => o.VolumeMovVehOD.Destination);
						#endregion

						// Only the movement OD classes decide this; volume-bin OD classes on their
						// own never keep a turn.
						if (movVehODMCs1 == null && movVehODMCs2 == null) {
							localTurn++;
							continue;
						}

						#region loop over all 12 OD movement classes
						// mcid picks the individual OD class entry (1–12) within the filtered
						// sequences.
						int mcid = 1;
						while (mcid <= 12) {
							Movement_vehicle_od_mc movVehODMC1 = movVehODMCs1?.FirstOrDefault(o => o.Mcid == mcid);
							Movement_vehicle_od_mc movVehODMC2;
							// The second row takes the movement class of site 2 with the same mcid at
							// this turn, also when comparing against the underlying model.
							if (movVehODMCs2 == null)
								movVehODMC2 = null;
							else
								movVehODMC2 = movVehODMCs2.FirstOrDefault(o => o.Mcid == mcid);

							if (movVehODMC1 == null && movVehODMC2 == null) {
								mcid++;
								continue;
							}

							if (_compareUnderlyingModel && movVehODMC1 == null) {
								mcid++;
								continue;
							}

							SiteVolumeMovVehODMC siteMovVehODMC1 = siteMovVehODMCs1?.FirstOrDefault(o => o.Mcid == mcid);
							SiteVolumeMovVehODMC siteMovVehODMC2 = siteMovVehODMCs2?.FirstOrDefault(o => o.Mcid == mcid);

							// Set when either property comparison below reports a difference; the
							// row pair is kept only then.
							bool isRowDifferent = false;

							TableRow rowSite1 = new TableRow();
							TableRow rowSite2 = new TableRow();

							rowSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
							rowSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

							// The Destination cells open both rows. Their result is ignored, so a
							// differing destination alone never keeps a pair. In underlying-model
							// mode movVehOD1 is passed twice, so both rows show site 1's
							// destination.
							CreateRowWithProperties(movVehOD1, _compareUnderlyingModel ? movVehOD1 : movVehOD2, rowSite1, rowSite2, new[] { "Destination|enumLegOrientation" });

							#region peak flow factor comes from the volume bin unless its time unit equals the peak flow period
							// The source is null when no bin exists and the site's volume unit
							// time equals the peak flow period, or when the bin's does. Without a
							// bin the factor is read from the movement OD class; otherwise it
							// comes from the bin's OD class. For example, a site with no bin and
							// IsVolUnitTimeEqualPFP false reads Peak_flow_factor from movVehODMC1.
							object peakFlowFactorSource1;
							if (_site1.IsVolUnitTimeEqualPFP && siteVolBin1 == null)
								peakFlowFactorSource1 = null;
							else if (!_site1.IsVolUnitTimeEqualPFP && siteVolBin1 == null)
								peakFlowFactorSource1 = movVehODMC1;
							else if (siteVolBin1 != null && siteVolBin1.IsVolUnitTimeEqualPFP)
								peakFlowFactorSource1 = null;
							else
								peakFlowFactorSource1 = siteMovVehODMC1;

							// Same four cases for site 2, using its own bin and flags.
							object peakFlowFactorSource2;
							if (_site2.IsVolUnitTimeEqualPFP && siteVolBin2 == null)
								peakFlowFactorSource2 = null;
							else if (!_site2.IsVolUnitTimeEqualPFP && siteVolBin2 == null)
								peakFlowFactorSource2 = movVehODMC2;
							else if (siteVolBin2 != null && siteVolBin2.IsVolUnitTimeEqualPFP)
								peakFlowFactorSource2 = null;
							else
								peakFlowFactorSource2 = siteMovVehODMC2;

							if (CreateRowWithProperties(peakFlowFactorSource1, peakFlowFactorSource2, rowSite1, rowSite2, new[] { "Peak_flow_factor" }))
								isRowDifferent = true;
							#endregion

							// Properties compared in the remaining rows
							List<string> propertyNames = new List<string>(new[] { "Flow_scale", "Growth_rate", "Occupancy" });

							// Unlike the peak flow factor, these three properties have no
							// peak-flow-period check: the bin's OD class is used whenever the site
							// has a bin, otherwise the movement OD class.
							object volumeSource1 = siteVolBin1 != null ? siteMovVehODMC1 : movVehODMC1;
							object volumeSource2 = siteVolBin2 != null ? siteMovVehODMC2 : movVehODMC2;

							if (CreateRowWithProperties(volumeSource1, volumeSource2, rowSite1, rowSite2, propertyNames.ToArray()))
								isRowDifferent = true;

							// A differing pair is added together with a full-width separator line.
							// Rows that do not differ are dropped along with their cells.
							if (isRowDifferent) {
								isDataDifferent = true;
								isMovementClassEmpty = false;
								isLegEmpty = false;

								volumeFactorsRowGroup.Rows.Add(rowSite1);
								volumeFactorsRowGroup.Rows.Add(rowSite2);

								TableRow rowLine = new TableRow();
								rowLine.Cells.Add(createLineCell(columnCount));
								volumeFactorsRowGroup.Rows.Add(rowLine);
							}

							mcid++;
						}
						#endregion

						localTurn++;
					}
					#endregion

					#region No differences at this approach, remove its header row
					// The leg header is removed when no row pair was added under it.
					if (isLegEmpty)
						volumeFactorsRowGroup.Rows.Remove(rowLegInformation);
					#endregion

					orientation++;
				}
				#endregion

				#region No differences for this movement class, remove its header row
				// Likewise, the movement class header is removed when nothing under it was kept.
				if (isMovementClassEmpty)
					volumeFactorsRowGroup.Rows.Remove(rowMovementClass);
				#endregion

				movementClassId++;
			}
			#endregion

			// The footer text is replaced on every population, so an earlier "No Difference" is
			// cleared once differences appear.
			if (isDataDifferent == false)
				(FindName("runVolFactFooter") as Run).Text = "No Difference";
			else
				(FindName("runVolFactFooter") as Run).Text = "";

			// Padding is applied last, after every row has been added to the group.
			applyRowLeftRightPadding(volumeFactorsRowGroup);
		}

	}
}
