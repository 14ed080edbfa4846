/*
 * Picks a DataTemplate for a data grid cell from the PedestrianVolumeField value carried in the
 * cell's CellDataItemSource, choosing among four templates that are supplied through its public
 * properties before use.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class PedestrianVolumeFieldTemplateSelector3 : DataTemplateSelector
    {
        private DataTemplate volumeTemplate;
        private DataTemplate peakFlowFactorTemplate;
        private DataTemplate flowScaleTemplate;
        private DataTemplate growthRateTemplate;


        /// <summary>
        /// Only a CellDataItemSource whose DataItem is a PedestrianVolumeField is matched; any
        /// other item, a null item, or an enum value outside the four cases falls through to the
        /// null return.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // When value is from a data grid cell
            if (item is CellDataItemSource ds)
            {
                // When value is a PedestrianVolumeField
                if (ds.DataItem is PedestrianVolumeField field)
                {
                    switch (field)
                    {
                        case PedestrianVolumeField.Volume:
                            return VolumeTemplate;

                        case PedestrianVolumeField.PeakFlowFactor:
                            return PeakFlowFactorTemplate;

                        case PedestrianVolumeField.FlowScale:
                            return FlowScaleTemplate;

                        case PedestrianVolumeField.GrowthRate:
                            return GrowthRateTemplate;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Each property just wraps its field, so a template left unset makes SelectTemplate return
        /// null for that field.
        /// </summary>
        public DataTemplate VolumeTemplate { get => volumeTemplate; set => volumeTemplate = value; }
        public DataTemplate PeakFlowFactorTemplate { get => peakFlowFactorTemplate; set => peakFlowFactorTemplate = value; }
        public DataTemplate FlowScaleTemplate { get => flowScaleTemplate; set => flowScaleTemplate = value; }
        public DataTemplate GrowthRateTemplate { get => growthRateTemplate; set => growthRateTemplate = value; }
    }
}
