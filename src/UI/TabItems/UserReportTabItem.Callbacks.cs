/*
 * Keeps this tab's event subscriptions in step with its Sites and Networks properties. When either
 * property changes, handlers are first removed from each item of the old collection and from
 * UserSettingsManager. Handlers are then added to each item of the current collection. Which item
 * event is used depends on the selected template's report fragments and, for networks, on
 * UserReportOption.
 */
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
    /// The listener kind depends on the template as it stands when the property changes. The old
    /// handlers are all released, so a template change between subscribe and unsubscribe leaves
    /// none attached.
    /// </summary>
    private void SitesPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // A null, non-site or empty old value has nothing to release, so this block is skipped.
        if (args.OldValue is IEnumerable<Site> sites && sites.Any())
        {
            // Both events are released whatever the template holds now, since its fragments may
            // have changed since the handlers were added.
            foreach (var site in sites)
            {
                site.OutputsetChanged -= UserReport_SiteOutputChanged;
                site.ChangesSubmitted -= UserReport_SiteInputChanged;
            }

            // This removal happens only when the old value was non-empty, which is also the only
            // case in which the handler was added.
            UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_SiteReportMCsChanged;
        }

        // Reads the property as it stands rather than args.NewValue; if it is null or empty,
        // nothing is attached.
        if ((Sites != null) && Sites.Any())
        {
            // Output fragments take precedence: a template with one output fragment and one input
            // fragment attaches only OutputsetChanged, never both events.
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
                // This branch runs when fragments exist but none is of output type; a template
                // with no fragments attaches no site events at all.
                foreach (var site in Sites)
                {
                    site.ChangesSubmitted += UserReport_SiteInputChanged;
                }
            }

            // Added even when no site event was attached, so option changes still reach the tab.
            UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_SiteReportMCsChanged;
        }
    }

    private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue is IEnumerable<SI.Data.Network> networks && networks.Any())
        {
            // All three events are released whatever the template and option hold now.
            foreach (var network in networks)
            {
                network.NetworkMultiRoutesOutputChanged -= UserReport_NetworkMultiRoutesOutputChanged;
                network.NetworkOutputChanged -= UserReport_NetworkOutputChanged;
                network.ChangesSubmitted -= UserReport_NetworkInputChanged;
            }

            UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_NetworkReportMCsChanged;
        }

        if ((Networks != null) && Networks.Any())
        {
            if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>()
                .Any(o => o.ReportDataType == enumSIReportDataType.Output))
            {
                // Only NetworkByRoutesReport uses the multi-route event; every other option uses
                // NetworkOutputChanged.
                if (UserReportOption == UserReportType.NetworkByRoutesReport)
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

            // Like the site case, this is added for any non-empty collection, whichever network
            // event was chosen above.
            UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_NetworkReportMCsChanged;
        }
    }
}
