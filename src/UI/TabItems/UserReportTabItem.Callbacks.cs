using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.TabItems;

public partial class UserReportTabItem
{
    /// <summary>
    /// The listener kind depends on the template as it stands when the property changes. If the
    /// template or UserReportOption changes between subscribe and unsubscribe, the matching -=
    /// misses and the old handlers stay attached.
    /// </summary>
    private void SitesPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // An empty or null old value skips this block, including the settings unsubscribe, so that
        // handler is only removed when the old set had items.
        if (args.OldValue is IEnumerable<Site> sites && sites.Any())
        {
            // Any output fragment puts the whole tab on output events. Input events are used only
            // when every fragment is of another data type.
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(o => o.ReportDataType == enumSIReportDataType.Output))
            {
                foreach (var site in sites)
                {
                    site.OutputsetChanged -= UserReport_SiteOutputChanged;
                }
            }
            else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
            {
                foreach (var site in sites)
                {
                    site.ChangesSubmitted -= UserReport_SiteInputChanged;
                }
            }

            // The settings event is static-style and shared, so removal pairs with the += below.
            // This keeps one subscription per non-empty set instead of a growing pile.
            UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_SiteReportMCsChanged;
        }

        // Sites is the new value here, so subscribing after unsubscribing leaves handlers only on
        // the current set.
        if ((Sites != null) && Sites.Any())
        {
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(o => o.ReportDataType == enumSIReportDataType.Output))
            {
                foreach (var site in Sites)
                {
                    site.OutputsetChanged += UserReport_SiteOutputChanged;
                }
            }
            else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
            {
                foreach (var site in Sites)
                {
                    site.ChangesSubmitted += UserReport_SiteInputChanged;
                }
            }

            UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_SiteReportMCsChanged;
        }
    }

    /// <summary>
    /// Same pattern as SitesPropertyChanged, with networks and their own handlers.
    /// </summary>
    private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue is IEnumerable<SI.Data.Network> networks && networks.Any())
        {
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(o => o.ReportDataType == enumSIReportDataType.Output))
            {
                // Option 4 uses the multi-route output event. The check must give the same result
                // at unsubscribe time as it did at subscribe time, or the handler leaks.
                if (UserReportOption == 4)
                {
                    foreach (var network in networks)
                    {
                        network.NetworkMultiRoutesOutputChanged -= UserReport_NetworkMultiRoutesOutputChanged;
                    }
                }
                else
                {
                    foreach (var network in networks)
                    {
                        network.NetworkOutputChanged -= UserReport_NetworkOutputChanged;
                    }
                }
            }
            else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
            {
                foreach (var network in networks)
                {
                    network.ChangesSubmitted -= UserReport_NetworkInputChanged;
                }
            }

            UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_NetworkReportMCsChanged;
        }

        if ((Networks != null) && Networks.Any())
        {
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(o => o.ReportDataType == enumSIReportDataType.Output))
            {
                if (UserReportOption == 4)
                {
                    foreach (var network in Networks)
                    {
                        network.NetworkMultiRoutesOutputChanged += UserReport_NetworkMultiRoutesOutputChanged;
                    }
                }
                else
                {
                    foreach (var network in Networks)
                    {
                        network.NetworkOutputChanged += UserReport_NetworkOutputChanged;
                    }
                }
            }
            else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
            {
                foreach (var network in Networks)
                {
                    network.ChangesSubmitted += UserReport_NetworkInputChanged;
                }
            }

            UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_NetworkReportMCsChanged;
        }
    }
}
