/*
 * Rebuilds the summary report or shows a message in its place when a route raises a change. It
 * acts only while ProjectSummaryOption is 2, and it builds the report only when the sender and
 * every route in Routes have a RouteOutput.
 */
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using System.Data;
using AlroVex.SI.Mapping;
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.UI.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for ProjectSummaryTabItem.xaml
    /// </summary>
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        void SummaryCheckingOption_Changed(object sender, RoutedEventArgs e)
        {
            // If the sender is not a Route, the cast gives null and the change is ignored.
            var route = sender as SI.Data.Route;

            if (route == null)
                return;

            if (ProjectSummaryOption != 2)
                return;

            // If Routes is empty, All returns true, so only the sender's output decides.
            if ((route.RouteOutput != null) && (Routes.All(r => r.RouteOutput != null)))
            {
                DocumentViewer.Visibility = Visibility.Visible;
                ProcessMessage.Visibility = Visibility.Hidden;

                CreateReport();
            }
            else
            {
                DocumentViewer.Visibility = Visibility.Hidden;
                ProcessMessage.Visibility = Visibility.Visible;
                // If a resource key is missing, TryFindResource returns null and the style or text
                // is cleared instead of throwing.
                ProcessMessage.Style = TryFindResource("styleTextBlockMessageRoute") as Style;
                ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Route") as string;
            }
        }
    }
}
