/*
 * Chooses which of four assignable DataTemplates renders a pedestrian-volume grid cell, based on
 * the PedestrianVolumeField carried by a CellDataItemSource. The templates are plain settable
 * properties, so they must be assigned before the selector is asked for a template; a template
 * left unassigned comes back as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class PedestrianVolumeFieldTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _volumeTemplate;
        private DataTemplate _peakFlowFactorTemplate;
        private DataTemplate _flowScaleTemplate;
        private DataTemplate _growthRateTemplate;

        /// <summary>
        /// Returns null for anything that is not a CellDataItemSource wrapping a
        /// PedestrianVolumeField, and for an enum value outside the four named cases, so no
        /// template is chosen in those cases.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            PedestrianVolumeField field;
            object dataItem;

            switch (item)
            {
                // The guard checks the type of DataItem before the cast on the next lines, so that
                // unboxing cast cannot fail here.
                case CellDataItemSource cellDataItemSource when cellDataItemSource.DataItem is PedestrianVolumeField:
                    dataItem = cellDataItemSource.DataItem;
                    field = (PedestrianVolumeField)dataItem;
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
                    break;
            }

            return null;
        }

        public DataTemplate VolumeTemplate
        {
            get => _volumeTemplate;
            set => _volumeTemplate = value;
        }


        public DataTemplate PeakFlowFactorTemplate
        {
            get => _peakFlowFactorTemplate;
            set => _peakFlowFactorTemplate = value;
        }


        public DataTemplate FlowScaleTemplate
        {
            get => _flowScaleTemplate;
            set => _flowScaleTemplate = value;
        }

        public DataTemplate GrowthRateTemplate
        {
            get => _growthRateTemplate;
            set => _growthRateTemplate = value;
        }
    }
}
