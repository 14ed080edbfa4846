/*
 * Picks the tooltip template for a tab by the item's type. Standard report tabs and user report
 * tabs each get a dedicated template. Every other item gets DefaultTemplate, or the base
 * selector's answer when no default is set.
 */
using AlroVex.SI.UI.TabItems;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    public class TabItemTooltipTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _DefaultTemplate;
        public DataTemplate DefaultTemplate { get => _DefaultTemplate; set => _DefaultTemplate = value; }

        private DataTemplate _StandardReportTemplate;
        public DataTemplate StandardReportTemplate { get => _StandardReportTemplate; set => _StandardReportTemplate = value; }

        private DataTemplate _UserReportTemplate;
        public DataTemplate UserReportTemplate { get => _UserReportTemplate; set => _UserReportTemplate = value; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item matches neither type pattern and takes the default branch.
            switch (item)
            {
                case StandardReportTabItem:
                    return StandardReportTemplate;

                case UserReportTabItem:
                    return UserReportTemplate;

                default:
                    // When DefaultTemplate is unset, the base DataTemplateSelector is asked
                    // instead. It returns null, which leaves WPF to its own default presentation.
                    DataTemplate template = DefaultTemplate;
                    if (template == null)
                        template = base.SelectTemplate(item, container);
                    return template;
            }
        }
    }
}
