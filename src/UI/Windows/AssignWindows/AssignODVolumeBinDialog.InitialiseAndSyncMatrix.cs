// AssignODVolumeBinDialog.xaml.cs
using AlroVex.SI.Data;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using Window = System.Windows.Window;

namespace AlroVex.SI.UI.Windows.AssignWindows;

public partial class AssignODVolumeBinDialog
{
	#region Initialisation logic

	/// <summary>
	/// Builds the list of per-zone movement-class rows for the movement class picked in the second
	/// combobox, ordered by zone position.
	/// </summary>
	private void InitialiseGridTripFactors()
	{
		// The selected item's Tag must hold an integer string; this fails if nothing is selected
		// or the tag is not numeric.
		int mc = int.Parse((comboboxMovementClasses2.SelectedItem as FrameworkElement).Tag as string);
		// The list is replaced rather than cleared, so repeated calls never accumulate rows from a
		// previous class.
		SortedZoneMCs = [];
		var zoneMCs = SelectedTripMatrix.MatrixZones
			.SelectMany(m => m.CurrentVersionMatrixZoneMCs)
			.Where(z => z.MCClass == mc)
			.OrderBy(z => z.MatrixZone.Zone.Position).ToList();

		foreach (var zoneMC in zoneMCs)
		{
			SortedZoneMCs.Add(zoneMC);
		}
	}

	private void InitialiseSquareMatrixProperties()
	{
		InitialiseSquareMatrixWidth();
		InitialiseSquareMatrixHeight();
		InitialiseSquareMatrixSize();
	}

	/// <summary>
	/// Gives each zone a 100px column plus 200px of extra width, e.g. 3 zones give 500.
	/// </summary>
	private void InitialiseSquareMatrixWidth()
	{
		double width = 0;

		foreach (AssignZone zone in SelectedZoneGroup.Zones)
		{
			width += 100;
		}

		width += 200;
		MatrixWidth = width;
	}

	/// <summary>
	/// Gives one 20px row per zone plus a 20px header row, e.g. 3 zones give 80.
	/// </summary>
	private void InitialiseSquareMatrixHeight()
	{
		double height = 0;

		foreach (AssignZone zone in SelectedZoneGroup.Zones)
		{
			height += 20;
		}

		height += 20;
		MatrixHeight = height;
	}

	private void InitialiseSquareMatrixSize()
	{
		SquareMatrixSize = SelectedZoneGroup.Zones.Count;
	}

	private void InitialiseColumnMatrixProperties()
	{
		InitialiseColumnMatrixWidth();
		InitialiseColumnMatrixHeight();
		InitialiseColumnMatrixSize();
	}

	private void InitialiseColumnMatrixWidth()
	{
		double width;
		// For each MC there is only a column for Origin, Destination and Trip Count (3 columns with a total 300px.
		// In addition, provide a bit of extra space to display the "MC" grid elements without scrolling.
		width = 360;

		ColumnMatrixWidth = width;
	}

	/// <summary>
	/// Each zone adds 20 * (n + 1), so the total is 20 * n * (n + 1) + 40; for 3 zones that is 240
	/// + 40 = 280.
	/// </summary>
	private void InitialiseColumnMatrixHeight()
	{
		double height = 0;

		foreach (AssignZone zone in SelectedZoneGroup.Zones)
		{
			height += 20 * (SelectedZoneGroup.Zones.Count + 1);
		}

		height += 40;
		ColumnMatrixHeight = height;
	}

	private void InitialiseColumnMatrixSize()
	{
		// Row count is n squared plus n plus 2, e.g. 3 zones give 9 + 3 + 2 = 14.
		ColumnMatrixSize = (int)Math.Pow(SelectedZoneGroup.Zones.Count, 2) + SelectedZoneGroup.Zones.Count + 2;
	}

	#endregion

	#region Update

	private void UpdateTripMatrixZoneMCs(object sender)
	{
		// Without a trip matrix nothing is synced and neither refresh call below runs.
		if (SelectedTripMatrix is null)
		{
			return;
		}

		// The loop runs over the ToList snapshot while the deletions act on the matrix, removing
		// every OD whose origin or destination is outside the selected zone group.
		foreach (var ODToDelete in SelectedTripMatrix.MatrixZoneODs.ToList().Where(m => !SelectedZoneGroup.Zones.Contains(m.OriginZone) || !SelectedZoneGroup.Zones.Contains(m.DestinationZone)))
		{
			SelectedTripMatrix.DeleteZoneOD(ODToDelete);
		}

		var zones = SelectedZoneGroup.Zones.OrderBy(z => z.Position).ToList();
		var mcs = SelectedZoneGroup.VolumeMCs.Select(m => m.MCClass).Order();

		// Rows index origins and columns index destinations, both in zone position order, so n
		// zones give n squared ordered pairs to check.
		for (int column = 0; column < SelectedZoneGroup.Zones.Count; column++)
		{
			for (int row = 0; row < SelectedZoneGroup.Zones.Count; row++)
			{
				AssignTripMatrixZoneOD tripMatrixZoneOD = SelectedTripMatrix.MatrixZoneODs.FirstOrDefault(m => m.OriginZone == zones[row] && m.DestinationZone == zones[column]);

				if (tripMatrixZoneOD is null)
				{
					tripMatrixZoneOD = new AssignTripMatrixZoneOD
					{
						OriginZone = zones[row],
						DestinationZone = zones[column],
					};
					tripMatrixZoneOD.TripMatrix = SelectedTripMatrix;

					foreach (int mc in mcs)
					{
						var tripMatrixMCZoneOD = new AssignTripMatrixZoneODMC
						{
							MCClass = mc,
							Volume = 0,
							MatrixZoneOD = tripMatrixZoneOD,
						};
					}
				}
			}
		}

		// Matrix zones whose zone left the group are removed after the ODs that referenced them.
		foreach (var zoneToDelete in SelectedTripMatrix.MatrixZones.ToList().Where(m => !SelectedZoneGroup.Zones.Contains(m.Zone)))
		{
			SelectedTripMatrix.DeleteMatrixZone(zoneToDelete);
		}

		foreach (var zone in zones)
		{
			// Existing matrix zones are matched by zone Id, while ODs above are matched by
			// comparing the zone objects themselves.
			AssignTripMatrixZone tripMatrixZone = SelectedTripMatrix.MatrixZones.FirstOrDefault(m => m.Zone.Id == zone.Id);

			if (tripMatrixZone is null)
			{
				tripMatrixZone = new AssignTripMatrixZone()
				{
					Zone = zone,
				};
				tripMatrixZone.TripMatrix = SelectedTripMatrix;

				foreach (int mc in mcs)
				{
					var zoneMC = new AssignTripMatrixZoneMC()
					{
						MCClass = mc,

						// Defaults
						AttractionFlowScale = 100,
						AttractionGrowthRate = 2f,
						GenerationFlowScale = 100,
						GenerationGrowthRate = 2f,
						MatrixZone = tripMatrixZone,
					};
				}
			}
		}

		// The trip matrix is refreshed before the trip factors, after all adds and deletions are
		// done.
		UpdateTripMatrix(sender);
		UpdateTripFactors(sender);
	}
	#endregion
}
