/*
 * Fills a WPF flow-document table with volume totals for one bin, with a label column, an
 * all-classes column and one column per included movement class. The header row comes first, then
 * one row per existing leg summing the origin-destination records that start on that leg. A Total
 * row is built at the start but added last, so it appears at the bottom. Cells are placed by the
 * row's current cell count, so every row must add cells in column order.
 */
namespace AlroVex.SI.UI.Reports
{
	using System.Linq;
	using System.Windows;
	using System.Windows.Documents;
	using AlroVex.SI.Data;

	internal static partial class ReportCommon
	{
		#region DisplayTable

		internal static void PopulateAllMCVolumesInVolumeStoreDisplayTable(Table table, SiteVolumeBin bin)
		{
			// add table row group that contains all rows
			table.RowGroups.Clear();
			// Clearing rows and columns first lets a repeated call rebuild the table from empty.
			table.Columns.Clear();
			TableRowGroup rowGroup = new TableRowGroup();
			table.RowGroups.Add(rowGroup);
			TableRow rowHeader = new TableRow();
			rowGroup.Rows.Add(rowHeader);
			// Kept out of the row group until the end so it follows every leg row.
			TableRow rowTotalOverall = new TableRow();

			// Add table columns with specified width
			table.Columns.Add(new TableColumn { Width = new GridLength(40d) });
			rowHeader.Cells.Add(ReportCommon.createHeaderCell("", table, table.Columns[0]));
			rowTotalOverall.Cells.Add(ReportCommon.createHeaderCell("Total", table, table.Columns[0]));
			table.Columns.Add(new TableColumn { Width = new GridLength(40d) });
			rowHeader.Cells.Add(ReportCommon.createHeaderCell("All MCs", table, table.Columns[1]));


			// list from which rows will be built
            var rowList = bin.SortedExistingMovVehODs.ToList();

            string 	totalStr = "";
			double 	total = 0;

			foreach (SiteVolumeMovVehODMC odmc in bin.SortedExistingMovVehODs.SelectMany(od => od.ExistingMovVehODMCs))
			{
				total += odmc.VolumeForSeparate;
			}
			// "F0" rounds to whole numbers, so a sum of 12.6 shows as "13"; with no records the
			// sum stays 0 and shows "0".
			totalStr = total.ToString("F0");
			rowTotalOverall.Cells.Add(ReportCommon.createValueCell(totalStr, table, table.Columns[1]));

			// For each MC, add a column
			foreach (SiteVolumeMC mc in bin.IncludedMovementClasses)
			{
				table.Columns.Add(new TableColumn { Width = new GridLength(40d) });
                // After the two fixed columns the header holds two cells, so the first class uses
                // column index 2, the next 3, and so on.
                rowHeader.Cells.Add(ReportCommon.createHeaderCell(string.Format("{0} ({1})", mc.Name_ForDisplay, mc.Display_id_ForDisplay), table, table.Columns[rowHeader.Cells.Count]));
			}

			// For each MC, add the total
			foreach (SiteVolumeMC mc in bin.IncludedMovementClasses)
			{
				total = 0;
				foreach (SiteVolumeMovVehODMC odmc in bin.SortedExistingMovVehODs.SelectMany(od => od.ExistingMovVehODMCs).Where(odmc => odmc.MovementClassName == mc.Name))
				{
					total += odmc.VolumeForSeparate;
				}

				totalStr = total.ToString("F0");
				rowTotalOverall.Cells.Add(ReportCommon.createValueCell(totalStr, table, table.Columns[rowTotalOverall.Cells.Count]));
			}

			// For each leg, add a row
			foreach (SiteVolumeLeg leg in bin.SortedExistingVolumeLegs)
			{
				TableRow row = new TableRow();
				rowGroup.Rows.Add(row);

				row.Cells.Add(ReportCommon.createHeaderCell(leg.OrientationName + ": " + leg.Name, table, table.Columns[0]));

				var odsForLeg = bin.SortedExistingMovVehODs.Where(od => od.OriginLegNumber == leg.LegNo);

				// overall
				total = odsForLeg.Sum(od => od.Total_volume);
				row.Cells.Add(ReportCommon.createValueCell(total.ToString("F0"), table, table.Columns[1]));

				// for each MC, total and add cell to row
				foreach (SiteVolumeMC mc in bin.IncludedMovementClasses)
				{
					var odmcsForMC = odsForLeg.SelectMany(od => od.ExistingMovVehODMCs.Where(odmc => odmc.MovementClassName == mc.Name));

					// A leg with no records for this class shows "-" instead of "0", unlike the
					// Total row.
					if (odmcsForMC.Any())
					{
						total = odmcsForMC.Sum(odmc => odmc.VolumeForSeparate);
						row.Cells.Add(ReportCommon.createValueCell(total.ToString("F0"), table, table.Columns[row.Cells.Count]));
					}
					else
					{
						row.Cells.Add(ReportCommon.createValueCell("-", table, table.Columns[row.Cells.Count]));
					}
				}
			}
            rowGroup.Rows.Add(rowTotalOverall);

            return;
		}
		#endregion
	}
}
