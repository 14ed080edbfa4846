using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Provides functionality for selecting a data template (a grouping header and a tab item) based on tab item parent category.
/// </summary>
public class TabItemDataTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Gets or sets the standard report tab item data template.
    /// </summary>
    /// <value>The standard report tab item data template.</value>
    public DataTemplate StandardReportTabItemDataTemplate { get; set; }

    /// <summary>
    /// Gets or sets the site based tab item template.
    /// </summary>
    /// <value>The site based tab item template.</value>
    public DataTemplate SiteBasedTabItemTemplate { get; set; }

    /// <summary>
    /// Gets or sets the network based tab item template.
    /// </summary>
    /// <value>The network based tab item template.</value>
    public DataTemplate NetworkBasedTabItemTemplate { get; set; }

    /// <summary>
    /// Gets or sets the default tab item template.
    /// </summary>
    /// <value>The default tab item template.</value>
    public DataTemplate DefaultTabItemTemplate { get; set; }

    /// <summary>
    /// Gets or sets the user report tab item template.
    /// </summary>
    /// <value>The user report tab item template.</value>
    public DataTemplate UserReportTabItemTemplate { get; set; }

    /// <summary>
    /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
    /// </summary>
    /// <param name="item">The data object for which to select the template.</param>
    /// <param name="container">The data-bound object.</param>
    /// <returns>
    /// Returns a template, or null. The default value is null.
    /// </returns>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // The first matching type check wins, so a tab that matches more than one of these types
        // gets the template of the earliest check.
        if (item is StandardReportTabItem) return StandardReportTabItemDataTemplate;
        if (item is SiteBasedTabItem) return SiteBasedTabItemTemplate;
        // Any other item gets DefaultTabItemTemplate. Only when that is null does it fall back to
        // the base selector, which returns null.
        return item is NetworkBasedTabItem ? NetworkBasedTabItemTemplate : item is UserReportTabItem ? UserReportTabItemTemplate : DefaultTabItemTemplate ?? base.SelectTemplate(
        item, container);
    }
}
