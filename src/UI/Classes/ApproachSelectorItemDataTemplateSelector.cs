/*
 * Chooses the DataTemplate for each approach selector item by the item's runtime type. Pedestrian
 * movements and site volume pedestrian movements share one template, while site volume legs and
 * split site legs each get their own. Any other item gets the plain leg template.
 */
using AlroVex.SI.UI.Windows;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    public class ApproachSelectorItemDataTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _LegTemplate;
        public DataTemplate LegTemplate { get => _LegTemplate; set => _LegTemplate = value; }
        private DataTemplate _SplitLegTemplate;
        public DataTemplate SplitLegTemplate { get => _SplitLegTemplate; set => _SplitLegTemplate = value; }
        private DataTemplate _DiagonalPedMovTemplate;
        public DataTemplate DiagonalPedMovTemplate { get => _DiagonalPedMovTemplate; set => _DiagonalPedMovTemplate = value; }
        private DataTemplate _SiteVolumeLegTemplate;
        public DataTemplate SiteVolumeLegTemplate { get => _SiteVolumeLegTemplate; set => _SiteVolumeLegTemplate = value; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Cases are tested top to bottom against the runtime type. A null item matches no type
            // pattern, so it falls to the default and also gets LegTemplate.
            switch (item)
            {
                case AlroVex.SI.Data.Movement_ped:
                case AlroVex.SI.Data.SiteVolumeMovPed:
                    return DiagonalPedMovTemplate;

                case AlroVex.SI.Data.SiteVolumeLeg:
                    return SiteVolumeLegTemplate;

                case SplitSiteLeg:
                    return SplitLegTemplate;

                default:
                    return LegTemplate;
            }
        }
    }
}
