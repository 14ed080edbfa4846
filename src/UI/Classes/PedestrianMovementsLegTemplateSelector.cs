/*
 * Chooses between two leg templates for the pedestrian movements view by the movement class held
 * in MC, which must be set from outside before templating.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    public class PedestrianMovementsLegTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _StandardTemplate;
        public DataTemplate StandardTemplate { get => _StandardTemplate; set => _StandardTemplate = value; }
        private DataTemplate _AllMCTemplate;
        public DataTemplate AllMCTemplate { get => _AllMCTemplate; set => _AllMCTemplate = value; }

        private Movement_class _MC;
        public Movement_class MC { get => _MC; set => _MC = value; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item itself is never inspected. A null MC or the All class gives AllMCTemplate,
            // and any other class gives StandardTemplate.
            if (MC == null || MC == Movement_class.All)
                return AllMCTemplate;

            return StandardTemplate;
        }

    }
}
