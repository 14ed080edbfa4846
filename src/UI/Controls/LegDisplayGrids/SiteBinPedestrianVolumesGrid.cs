using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    /// <summary>
    /// Creates a LegDisplayGrid for the Results > MIMEVIA Output > Pedestrian Volumes tables.
    /// </summary>
    /// <remarks>
    /// The class constructor takes the less common case of pedestrian volumes specifically assigned to the  methods in the Site Volume Bin data model.
    /// </remarks>
    public class SiteBinPedestrianVolumesGrid : LegDisplayGridBase
    {
        /// <summary>
        /// Constructor for the SiteBinPedestrianVolumes display grid class
        /// </summary>
        public SiteBinPedestrianVolumesGrid()
        {
            // Totals are switched off here, and the totals overrides below return null to match.
            ShowTotals = false;
            // Column headers bind to the Name property of each column item. For ordinary legs
            // these are SiteVolumeMovPed objects, and for diagonal legs the diagonal crossing
            // movement.
            ColHeaderPath = "Name";
        }

        /// <summary>
        /// Sets the data items for the column content.
        /// </summary>
        /// <returns>
        /// A vector containing these items.
        /// </returns>
        protected override System.Collections.ICollection GetRowDataItems()
        {
            // Create array list with the PedestrianVolumeField enum and increasing numbers. 
            // This allows SiteBinPedestrianVolumesGrid to repeat the table's vertical section by simply
            // iterating through the enums.

            return new ArrayList { PedestrianVolumeField.Volume,
                                   PedestrianVolumeField.PeakFlowFactor,
                                   PedestrianVolumeField.FlowScale,
                                   PedestrianVolumeField.GrowthRate};
        }

        /// <summary>
        /// Sets the data items for the row headers and content
        /// </summary>
        /// <returns>
        /// A vector containing these items
        /// </returns>
        protected override System.Collections.ICollection GetColDataItems()
        {
            // A leg marked for a pedestrian diagonal shows only the single diagonal crossing.
            // Every other leg lists all of its possible pedestrian movements in sorted order.
            switch (SiteVolumeLeg.VolumeBin.IsCurrentLegForPedDiagonal)
            {
                case true:
                    switch (SiteVolumeLeg.Orientation)
                    {
                        // The diagonal is drawn only on a column-oriented leg. This keeps it in
                        // one table and stops it being repeated on every leg of the diagonal.
                        case enumSILegOrientations.Column: //add dummy movement to make nicer table. The G is the movement
                            return new ArrayList { SiteVolumeLeg.VolumeBin.MovementPedDiagonalCrossing };

                        // Rows and bottom-of-form legs get an empty column list, so no diagonal
                        // table is drawn for them.
                        default:
                            //Only in columns
                            return new ArrayList();
                    }

                default:                            
                    // The sorted sequence is copied into a new ArrayList, so the grid keeps the
                    // order at build time and is not tied to the source collection.
                    return new ArrayList(SiteVolumeLeg.SortedPossibleVolPeds.ToArray());
            }
        }

        /// <summary>
        /// Gets the totals data for the grid
        /// </summary>
        /// <param name="colDataItem">
        /// </param>
        /// <returns>
        /// Always returns null, as this display grid has no totals
        /// </returns>
        protected override object GetTotalsDataSource(object colDataItem)
        {
            return null;
        }

        /// <summary>
        /// Gets the cell data source for the display grid
        /// </summary>
        /// <param name="rowDataItem">
        /// Enumerated pedestrian volume data field.
        /// </param>
        /// <param name="colDataItem">
        /// Contains one of the ten possible movement volumes for pedestrians/cyclists.
        /// </param>
        /// <returns>
        /// The data source of the cell.
        /// </returns>
        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            // The cell source pairs the field with the movement.
            // PedestrianVolumeFieldTemplateSelector2 reads the field back from DataItem to choose
            // the cell template.
            return new CellDataItemSource(rowDataItem, colDataItem);
        }

        /// <summary>
        /// Gets the total data for the grid
        /// </summary>
        /// <param name="dataSource">
        /// </param>
        /// <param name="colDataItem">
        /// </param>
        /// <returns>
        /// Returns always null, because as no totals are displayed
        /// </returns>
        protected override string GetTotalsData(object dataSource, object colDataItem)
        {
            return null;
        }

        /// <summary>
        /// Gets the data for the grid cells
        /// </summary>
        /// <param name="dataSource">
        /// Contains pedestrian volume field to display.
        /// </param>
        /// <param name="rowDataItem">
        /// Pedestrian volume field to display.
        /// </param>
        /// <param name="colDataItem">
        /// Contains one of the ten possible movement volumes for pedestrians/cyclists.
        /// </param>
        /// <returns>
        /// Returns a string of one of four possible data types.
        /// </returns>
        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            // Only SiteVolumeMovPed columns produce text. Any other column type falls through to
            // null and leaves the cell blank.
            var CURow = colDataItem as SiteVolumeMovPed;
            if (CURow != null && rowDataItem is PedestrianVolumeField)
            {
                var RowField = (PedestrianVolumeField)rowDataItem;
                switch (RowField)
                {
                    case PedestrianVolumeField.Volume:
                        float PedVol = CURow.Volume;
                        // The float is concatenated with the unit text. For example, a volume of
                        // 50 followed by the pedestrians-per-hour unit string shows as "50" plus
                        // that suffix.
                        return PedVol + (string)FindResource("unitstring_Ped_H");
                    case PedestrianVolumeField.PeakFlowFactor:
                        float PFF = CURow.PeakFlowFactor;
                        // Peak flow factor, flow scale and growth rate all take the percentage
                        // unit, so a value of 95 reads as 95 followed by the percentage unit text.
                        return PFF + (string)FindResource("unitstring_Percentage");
                    case PedestrianVolumeField.FlowScale:
                        float FlrSlF = CURow.FlowScale;
                        return FlrSlF + (string)FindResource("unitstring_Percentage");
                    case PedestrianVolumeField.GrowthRate:
                        float GRt = CURow.GrowthRate;
                        return GRt + (string)FindResource("unitstring_Percentage");
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the cell data path for the grid
        /// </summary>
        /// <param name="rowDataItem">
        /// Enumerated pedestrian volume data field.
        /// </param>
        /// <param name="colDataItem">
        /// Contains one of the ten possible movement volumes for pedestrians/cyclists.
        /// </param>
        /// <returns>
        /// A string containing the path of the item in the cell.
        /// </returns>
        protected override string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            // The binding path names a SiteVolumeMovPed property. If the property is renamed
            // without updating these strings, the cell is left unbound.
            if (!(rowDataItem is PedestrianVolumeField))
                return null;

            var RowField = (PedestrianVolumeField)rowDataItem;
            
            switch (RowField)
            {
                case PedestrianVolumeField.Volume:
                    return "Volume";
                case PedestrianVolumeField.PeakFlowFactor:
                    return "PeakFlowFactor";
                case PedestrianVolumeField.FlowScale:
                    return "FlowScale";
                case PedestrianVolumeField.GrowthRate:
                    return "GrowthRate";
                default:
                    return null;
                    
            }
        }

        /// <summary>
        /// Gets the orientation of the grid.
        /// </summary>
        /// <returns>
        /// The orientation of the grid.
        /// </returns>
        protected override int GetRotation()
        {
            // Rotation applies only when the movement column order option equals 1. Any other
            // value keeps every table upright.
            if (UserSettingsManager.UserOptions.Movement_display_column_order != 1)
                return 0;

            switch (SiteVolumeLeg.Orientation)
            {
                // Row legs turn -90 degrees and bottom-of-form legs turn 90 degrees. The two
                // values have opposite signs because these legs read from opposite sides of the
                // form.
                case enumSILegOrientations.Rows:
                    return -90;
                case enumSILegOrientations.BottomOfForm:
                    return 90;

                default:
                    return 0;
            }
        }
    }
}
