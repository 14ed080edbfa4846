/*
 * Keeps event subscriptions in step when the route or network site collections are replaced. Each
 * handler releases every subscription held on the old collection. If the new collection is
 * non-empty, it subscribes to output events when the selected template has any Output report
 * fragment, or else to input-submission events when the template has any report fragment. In both
 * cases it also subscribes to the settings manager's standard report change event. The subscribe
 * step reads SelectedTemplate, so the template must be set before a non-empty collection arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.TabItems
{
    public partial class UserReportTabItem : ProjectBasedTabItem
    {        
        /// <summary>
        /// The old collection comes from the change args, while the new one is read back from the
        /// Routes property.
        /// </summary>
        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs args) 
        {
            if (args.OldValue != null) //unsubscribe from events
            {
                if (args.OldValue is IEnumerable<SI.Data.Route> oldValue && oldValue.Any())
                {
                    // Both route events are released whatever the template holds now, since its
                    // fragments may have changed since the handlers were added.
                    foreach (var route in oldValue)
                    {
                        route.RouteOutputChanged -= UserReport_RouteOutputChanged;
                        route.ChangesSubmitted -= UserReport_RouteInputChanged;
                    }
                    // Released only when the old collection was non-empty, which matches the
                    // subscribe side: it adds this handler only for a non-empty collection.
                    UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_RouteReportMCsChanged;
                }
            }
            if (Routes != null)
            {
                if (Routes.Any())
                {
                    // Output takes precedence. A template holding one Output fragment and one
                    // other fragment gets only RouteOutputChanged, never ChangesSubmitted.
                    if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportDataType == enumSIReportDataType.Output))
                    {
                        foreach (var route in Routes)
                        {
                            route.RouteOutputChanged += UserReport_RouteOutputChanged;
                        }                        
                    }
                    else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
                    {
                        foreach (var route in Routes)
                        {
                            route.ChangesSubmitted += UserReport_RouteInputChanged;
                        }
                    }
                    // Added for any non-empty collection, even when the template has no report
                    // fragments and neither route event was subscribed.
                    UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_RouteReportMCsChanged;
                }
            }
        }

        /// <summary>
        /// Follows the same release-then-subscribe order as the route handler, applied to
        /// NetworkSites.
        /// </summary>
        private void NetworkSitesPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                if (args.OldValue is IEnumerable<NetworkSite> sites && sites.Any())
                {
                    // Both events are released whatever the template holds now. Input changes
                    // come from each network site's Site, not from the network site itself.
                    foreach (var site in sites)
                    {
                        site.OutputsetChanged -= UserReport_NetworkSiteOutputChanged;
                        site.Site.ChangesSubmitted -= UserReport_SiteInputChanged;
                    }
                    UserSettingsManager.Options_StandardReportMCs_Changed -= UserReport_SiteReportMCsChanged;
                }
            }
            if (NetworkSites != null)
            {
                if (NetworkSites.Any())
                {
                    if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportDataType == enumSIReportDataType.Output))
                    {
                        foreach (var site in NetworkSites)
                        {
                            site.OutputsetChanged += UserReport_NetworkSiteOutputChanged;
                        }
                    }
                    else if (SelectedTemplate.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any())
                    {
                        // Input subscriptions go to each network site's Site, so the release above
                        // has to target site.Site as well.
                        foreach (var site in from nws in NetworkSites select nws.Site)
                        {
                            site.ChangesSubmitted += UserReport_SiteInputChanged;
                        }
                        
                    }
                    // Uses a different handler from the route side, so both can sit on the shared
                    // settings event and be released separately.
                    UserSettingsManager.Options_StandardReportMCs_Changed += UserReport_SiteReportMCsChanged;
                }
            }
        }
    }
}
