/*
 * Picks a DataTemplate for a grid cell whose data item is a VolumeFactor value. Each of four enum
 * values maps to its own template property, assigned by whoever creates the selector. Any other
 * item gets null from this selector.
 */
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class VolumeFactorsTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CellDataItemSource cell)
            {
                if (cell.DataItem is VolumeFactor vf)
                {
                    switch (vf)
                    {
                        case VolumeFactor.PeakFlowFactor:
                            return PeakFlowFactorTemplate;

                        case VolumeFactor.FlowScale:
                            return FlowScaleTemplate;

                        case VolumeFactor.GrowthRate:
                            return GrowthRateTemplate;

                        case VolumeFactor.Occupancy:
                            return OccupancyTemplate;

                        default:
                            break;
                    }
                }
            }
            // Reached when the item is not a CellDataItemSource, when its DataItem is not a
            // VolumeFactor, or when the value is none of the four handled cases.
            return null;
        }

        /// <summary>
        /// Template properties are null until assigned, and the matching case then returns null
        /// too.
        /// </summary>
        public System.Windows.DataTemplate PeakFlowFactorTemplate { get; set; }

        public System.Windows.DataTemplate FlowScaleTemplate { get; set; }

        public System.Windows.DataTemplate GrowthRateTemplate { get; set; }

        public System.Windows.DataTemplate OccupancyTemplate { get; set; }
    }
}
