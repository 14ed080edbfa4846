/*
 * Maps the PedestrianVolumeField value held by a grid cell's CellDataItemSource to one of four
 * DataTemplates supplied through settable properties. The outer switch filters by item type, the
 * middle one by the type of DataItem, and the inner one by the enum value. Any level that does not
 * match breaks out to the shared null return.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls.LegDisplayGrids
{
    public class PedestrianVolumeFieldTemplateSelector4 : DataTemplateSelector
    {
        private DataTemplate _volumeTemplate;
        private DataTemplate _peakFlowFactorTemplate;
        private DataTemplate _flowScaleTemplate;
        private DataTemplate _growthRateTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                case CellDataItemSource cellDataItemSource:
                    switch (cellDataItemSource.DataItem)
                    {
                        // The type pattern both tests and unboxes DataItem, so a DataItem of any
                        // other type, or a null one, skips to the break below.
                        case PedestrianVolumeField fieldType:
                            switch (fieldType)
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

                    break;
            }

            // Reached for items that are not cells, for data items that are not fields, and for
            // field values other than the four listed. Null means no template is selected; a
            // template property that was never assigned also returns null from the cases above.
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
