using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
	public partial class InputComparison : BaseSite2FlowDocument
	{
		/// <summary>
		/// Populate the Input Volumes table: per movement class and approach, the volume of each
		/// turn of the two sites on two rows (site 1 then site 2) followed by a separator line.
		/// Only turns whose volumes differ are listed, under their class and approach headers, as
		/// the volume factors table does. Volumes come from the first volume bin of a
		/// non-standard volume scenario, otherwise from the site's movements.
		/// </summary>
		void populateVolumesTable()
		{
			bool isDataDifferent = false;

			TableRowGroup volumesRowGroup = FindName("rowGroupVolumes") as TableRowGroup;
			volumesRowGroup.Rows.Clear();
			int columnCount = (FindName("tableVolumes") as Table).Columns.Count;

			SiteVolumeBin siteVolBin1 = _site1.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard ? _site1.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin : null;
			SiteVolumeBin siteVolBin2 = _site2.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.Standard ? _site2.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin : null;

			IEnumerable<int> classNumbers = _site1.IncludedMovementClasses.Select(o => o.MC_class)
				.Union(_site2.IncludedMovementClasses.Select(o => o.MC_class))
				.OrderBy(o => o);

			foreach (int classNumber in classNumbers)
			{
				Movement_class movementClass1 = _site1.IncludedMovementClasses.FirstOrDefault(o => o.MC_class == classNumber);
				Movement_class movementClass2 = _site2.IncludedMovementClasses.FirstOrDefault(o => o.MC_class == classNumber);

				// In underlying model mode site 1 drives the table.
				if (_compareUnderlyingModel && movementClass1 == null)
					continue;

				bool isMovementClassEmpty = true;

				TableRow rowMovementClass = new TableRow();
				TableCell cellMovementClassLongName = new TableCell(createMovementClassLongNameTable(movementClass2 ?? movementClass1));
				cellMovementClassLongName.ColumnSpan = columnCount;
				cellMovementClassLongName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				rowMovementClass.Cells.Add(cellMovementClassLongName);
				volumesRowGroup.Rows.Add(rowMovementClass);

				for (int orientation = 0; orientation < 8; orientation++)
				{
					Leg leg1 = _site1.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);
					Leg leg2 = _site2.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);

					if (leg1 == null && leg2 == null)
						continue;
					if (_compareUnderlyingModel && leg1 == null)
						continue;

					TableRow oneWayRow = CheckOneWayDirection(orientation, true);
					bool isLegEmpty = true;

					TableRow rowLegInformation = new TableRow();
					TableCell cellLegInformation = new TableCell(createLegOrientNameTable(leg2 ?? leg1));
					cellLegInformation.ColumnSpan = columnCount;
					cellLegInformation.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
					rowLegInformation.Cells.Add(cellLegInformation);
					volumesRowGroup.Rows.Add(rowLegInformation);

					// A one-way direction replaces the turn rows of this approach and counts as a
					// difference.
					if (oneWayRow != null)
					{
						volumesRowGroup.Rows.Add(oneWayRow);
						isDataDifferent = true;
						isMovementClassEmpty = false;
						continue;
					}

					for (int destination = 0; destination < 8; destination++)
					{
						Movement_vehicle_od movVehOD1 = _site1.SortedExistingMovVehODs.FirstOrDefault(o => o.Origin == (enumSILegOrientations)orientation && o.Destination == (enumSILegOrientations)destination);
						Movement_vehicle_od movVehOD2 = _site2.SortedExistingMovVehODs.FirstOrDefault(o => o.Origin == (enumSILegOrientations)orientation && o.Destination == (enumSILegOrientations)destination);

						if (movVehOD1 == null && movVehOD2 == null)
							continue;
						if (_compareUnderlyingModel && movVehOD1 == null)
							continue;

						Movement_vehicle_od_mc movVehODMC1 = movVehOD1?.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == classNumber);
						Movement_vehicle_od_mc movVehODMC2 = movVehOD2?.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == classNumber);

						if (movVehODMC1 == null && movVehODMC2 == null)
							continue;

						SiteVolumeMovVehODMC siteMovVehODMC1 = siteVolBin1?.SortedExistingMovVehODs
							.FirstOrDefault(o => o.Origin == (enumSILegOrientations)orientation && o.Destination == (enumSILegOrientations)destination)?
							.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(o => o.MCClass == classNumber);
						SiteVolumeMovVehODMC siteMovVehODMC2 = siteVolBin2?.SortedExistingMovVehODs
							.FirstOrDefault(o => o.Origin == (enumSILegOrientations)orientation && o.Destination == (enumSILegOrientations)destination)?
							.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(o => o.MCClass == classNumber);

						TableRow rowSite1 = new TableRow();
						TableRow rowSite2 = new TableRow();
						rowSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
						rowSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

						// The destination cells are filled for every row; only the volume marks a
						// row as different.
						CreateRowWithProperties(movVehOD1, _compareUnderlyingModel ? movVehOD1 : movVehOD2, rowSite1, rowSite2, new[] { "Destination|enumLegOrientation" });

						object volumeSource1 = siteVolBin1 != null ? siteMovVehODMC1 : movVehODMC1;
						object volumeSource2 = siteVolBin2 != null ? siteMovVehODMC2 : movVehODMC2;

						if (CreateRowWithProperties(volumeSource1, volumeSource2, rowSite1, rowSite2, new[] { "Volume" }))
						{
							isDataDifferent = true;
							isMovementClassEmpty = false;
							isLegEmpty = false;

							volumesRowGroup.Rows.Add(rowSite1);
							volumesRowGroup.Rows.Add(rowSite2);

							TableRow rowLine = new TableRow();
							rowLine.Cells.Add(createLineCell(columnCount));
							volumesRowGroup.Rows.Add(rowLine);
						}
					}

					// No differences at this approach: its header goes again.
					if (isLegEmpty)
						volumesRowGroup.Rows.Remove(rowLegInformation);
				}

				if (isMovementClassEmpty)
					volumesRowGroup.Rows.Remove(rowMovementClass);
			}

			(FindName("runVolumesFooter") as Run).Text = isDataDifferent ? "" : "No Difference";

			applyRowLeftRightPadding(volumesRowGroup);
		}
	}
}
