using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    /// <summary>
    /// Selects the cell data template for a pedestrian volume data field.
    /// </summary>
    public class PedestrianVolumeFieldTemplateSelector2 : DataTemplateSelector
    {
        // Templates for the VolumeDataGrid
        private DataTemplate volumeTemplate;
        private DataTemplate peakFlowFactorTemplate;
        private DataTemplate flowScaleTemplate;
        private DataTemplate growthRateTemplate;
        /// <summary>
        /// Links to the four enum values and sets the appropriate cell data template.
        /// </summary>
        /// <param name="item">
        /// Contains a pedestrian volume data field.
        /// </param>
        /// <param name="container">
        /// The container for the display grid, which is a row of pedestrian volume data
        /// </param>
        /// <returns>
        /// The data template for the display cell
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not a CellDataItemSource, such as header or totals cells, get no
            // template.
            var outerItem = item as CellDataItemSource;
            if (outerItem == null)
                return null;
            var innerItem = outerItem.DataItem;

            // Enum values with no template case also fall through to null. Adding a field to
            // PedestrianVolumeField therefore needs a new template property as well.
            if (innerItem is PedestrianVolumeField)
                switch ((PedestrianVolumeField)innerItem)
                {
                    case PedestrianVolumeField.Volume:
                        // Each property returns null until it is assigned, normally from XAML. If
                        // a template is not set, that field's cells have no template.
                        return VolumeTemplate;
                    case PedestrianVolumeField.PeakFlowFactor:
                        return PeakFlowFactorTemplate;
                    case PedestrianVolumeField.FlowScale:
                        return FlowScaleTemplate;
                    case PedestrianVolumeField.GrowthRate:
                        return GrowthRateTemplate;
                }               

            return null;
        }


        /// <summary>
        /// Gets and sets the data template for the display grid
        /// </summary>
        public DataTemplate VolumeTemplate
        {
            get { return volumeTemplate; }
            set { volumeTemplate = value; }
        }

        /// <summary>
        /// Gets and sets the data template for the display grid
        /// </summary>
        public DataTemplate PeakFlowFactorTemplate
        {
            get { return peakFlowFactorTemplate; }
            set { peakFlowFactorTemplate = value; }
        }

        /// <summary>
        /// Gets and sets the data template for the display grid
        /// </summary>
        public DataTemplate FlowScaleTemplate
        {
            get { return flowScaleTemplate; }
            set { flowScaleTemplate = value; }
        }

        /// <summary>
        /// Gets and sets the data template for the display grid
        /// </summary>
        public DataTemplate GrowthRateTemplate
        {
            get { return growthRateTemplate; }
            set { growthRateTemplate = value; }
        }

    }

    /// <summary>
    /// Creates a LegDisplayGrid for the Results > MIMEVIA Output > Pedestrian Volumes tables.
    /// </summary>
    /// <remarks>
    /// The class constructor takes the more common case of pedestrian volumes as a pedestrian diagonal or pedestrian crossing the main crossing.  
    /// These values are assigned to variables in the SiteVolumeLeg class, in addition to the variables in the SiteVolumeMovPed and SiteVolumeBin class.
    /// </remarks>
    public class SiteBinPedestrianVolumesMainCrossingGrid : LegDisplayGridBase
    {
        /// <summary>
        /// Constructor for the SiteBinPedestrianVolumesMainCrossing display class.
        /// </summary>
        public SiteBinPedestrianVolumesMainCrossingGrid()
        {  
            // This grid shows no totals, so GetTotalsDataSource and GetTotalsData both return
            // null.
            ShowTotals = false;
            // The header path is Name for both column kinds. SiteVolumeLeg and its slip lane
            // movement must each expose a Name property for their headers to show.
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
            // This allows SiteBinPedestrianVolumesMainCrossing to repeat the table's vertical section by simply
            // iterating through the enums.
            
            return new ArrayList{
                                       PedestrianVolumeField.Volume,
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
            // There are always two columns in this order: the leg itself for the main crossing,
            // then the slip lane pedestrian movement.
            return new ArrayList{this.SiteVolumeLeg,
                                 this.SiteVolumeLeg.MovementPedSlipLane};
        }

        /// <summary>
        /// Gets the totals data for the grid.
        /// </summary>
        /// <param name="colDataItem">
        /// </param>
        /// <returns>
        /// Always returns null, as this display grid has no totals.
        /// </returns>
        protected override object GetTotalsDataSource(object colDataItem)
        {
            return null;
        }

        /// <summary>
        /// Gets the cell data source for the display grid.
        /// </summary>
        /// <param name="rowDataItem">
        /// Enumerated pedestrian volume data field.
        /// </param>
        /// <param name="colDataItem">
        /// Can either contain SiteVolumeLeg (the leg of interest) or SiteVolumeLeg.MovementPedSlipLane.
        /// </param>
        /// <returns>
        /// The data source of the cell.
        /// </returns>
        protected override object GetCellDataSource(object rowDataItem, object colDataItem)
        {
            return new CellDataItemSource(rowDataItem, colDataItem);
        }

        /// <summary>
        /// Gets the total data for the grid.
        /// </summary>
        /// <param name="dataSource">
        /// </param>
        /// <param name="colDataItem">
        /// </param>
        /// <returns>
        /// Returns always null, because as no totals are displayed.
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
        /// Can either contain SiteVolumeLeg (the leg of interest) or SiteVolumeLeg.MovementPedSlipLane.
        /// </param>
        /// <returns>
        /// Returns a string of one of four possible data types.
        /// </returns>
        protected override string GetCellData(object dataSource, object rowDataItem, object colDataItem)
        {
            if (rowDataItem is PedestrianVolumeField)
            {
                var RowField = (PedestrianVolumeField)rowDataItem;
                // The leg column reads the PedMainCrossing properties on SiteVolumeLeg. Every
                // other column is taken to be a SiteVolumeMovPed.
                if (colDataItem is SiteVolumeLeg)
                {
                    switch (RowField)
                    {
                        // Volume uses the pedestrians-per-hour unit. The other three fields use
                        // the percentage unit, the same as in SiteBinPedestrianVolumesGrid.
                        case PedestrianVolumeField.Volume:
                            float PedVol = (colDataItem as SiteVolumeLeg).PedMainCrossingVolume;
                            return PedVol + (string)FindResource("unitstring_Ped_H");
                        case PedestrianVolumeField.FlowScale:
                            float FlrSlF = (colDataItem as SiteVolumeLeg).PedMainCrossingFlowScale;
                            return FlrSlF + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.PeakFlowFactor:
                            float PFF = (colDataItem as SiteVolumeLeg).PedMainCrossingPeakFlowFactor;
                            return PFF + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.GrowthRate:
                            float GRt = (colDataItem as SiteVolumeLeg).PedMainCrossingGrowthRate;
                            return GRt + (string)FindResource("unitstring_Percentage");
                        default:
                            return null;
                    }
                }
                else
                {
                    // Any column that is not a SiteVolumeLeg is cast to SiteVolumeMovPed with
                    // "as". A column of some other type gives null, and reading a member then
                    // throws NullReferenceException.
                    switch (RowField)
                    {
                        case PedestrianVolumeField.Volume:
                            // Here var takes the type of Volume rather than converting to float as
                            // the leg branch does, so the formatting follows that property's own
                            // type.
                            var PedVol = (colDataItem as SiteVolumeMovPed).Volume;
                            return PedVol + (string)FindResource("unitstring_Ped_H");
                        case PedestrianVolumeField.FlowScale:
                            float FlrSlF = (colDataItem as SiteVolumeMovPed).FlowScale;
                            return FlrSlF + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.PeakFlowFactor:
                            float PFF = (colDataItem as SiteVolumeMovPed).PeakFlowFactor;
                            return PFF + (string)FindResource("unitstring_Percentage");
                        case PedestrianVolumeField.GrowthRate:
                            float GRt = (colDataItem as SiteVolumeMovPed).GrowthRate;
                            return GRt + (string)FindResource("unitstring_Percentage");
                        default:
                            return null;
                    }
                }
            }
            else return null;
        }

        /// <summary>
        /// Gets the cell data path for the grid
        /// </summary>
        /// <param name="rowDataItem">
        /// Enumerated pedestrian volume data field.
        /// </param>
        /// <param name="colDataItem">
        /// Can either contain SiteVolumeLeg (the leg of interest) or SiteVolumeLeg.MovementPedSlipLane.
        /// </param>
        /// <returns>
        /// A string containing the path of the item in the cell.
        /// </returns>
        protected override string GetCellDataPath(object rowDataItem, object colDataItem)
        {
            // A row item that is not a PedestrianVolumeField has no binding path, and the cell
            // stays unbound.
            if (!(rowDataItem is PedestrianVolumeField))
                return null;

            var RowField = (PedestrianVolumeField)rowDataItem;

            // Need to select the leg level, or the pedestrian movements.
            if (colDataItem is SiteVolumeLeg)
            {
                // Leg columns bind to the PedMainCrossing-prefixed properties. These strings must
                // match the SiteVolumeLeg property names that GetCellData reads.
                switch (RowField)
                {
                    case PedestrianVolumeField.Volume:
                        return "PedMainCrossingVolume";
                    case PedestrianVolumeField.FlowScale:
                        return "PedMainCrossingFlowScale";
                    case PedestrianVolumeField.PeakFlowFactor:
                        return "PedMainCrossingPeakFlowFactor";
                    case PedestrianVolumeField.GrowthRate:
                        return "PedMainCrossingGrowthRate";
                    default:
                        return null;
                }
            }
            else
            {
                // Slip lane columns use the same unprefixed SiteVolumeMovPed property names as
                // SiteBinPedestrianVolumesGrid.
                switch (RowField)
                {
                    case PedestrianVolumeField.Volume:
                        return "Volume";
                    case PedestrianVolumeField.FlowScale:
                        return "FlowScale";
                    case PedestrianVolumeField.PeakFlowFactor:
                        return "PeakFlowFactor";
                    case PedestrianVolumeField.GrowthRate:
                        return "GrowthRate";
                    default:
                        return null;
                }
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
            // Unlike SiteBinPedestrianVolumesGrid, this grid never rotates, whatever the leg
            // orientation or user option.
            return 0;
        }
    }
}
