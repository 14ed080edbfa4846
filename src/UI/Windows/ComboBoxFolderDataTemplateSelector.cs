/*
 * Picks the data template for combo box entries, looking it up as a resource from the container:
 * site and network folders share the folder template, separators get no template, and every other
 * item gets the basic item template.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    public class ComboBoxFolderDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement? frameworkElement = container as FrameworkElement;

            if (item is SiteFolder)
                return frameworkElement!.FindResource("ComboBoxFolderDataTemplate") as DataTemplate;
                
            if (item is NetworkFolder)
                return frameworkElement!.FindResource("ComboBoxFolderDataTemplate") as DataTemplate;

            // Returning null leaves the separator without a data template.
            if (item is Separator)
                return null;

            return frameworkElement!.FindResource("ComboBoxBasicItemDataTemplate") as DataTemplate;
        }
    }
}
