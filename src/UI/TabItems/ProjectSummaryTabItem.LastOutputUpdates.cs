/*
 * Three PropertyChanged handlers decide whether the project summary report can be shown. Each acts
 * only when ProjectSummaryOption matches its own summary option and the sender has the expected
 * type. Once the sender and every item in the matching collection have output, it shows
 * DocumentViewer and rebuilds the report with CreateReport. Otherwise it hides the viewer and
 * shows ProcessMessage with a style and text taken from resources. The event arguments are never
 * read, so any property change on the sender triggers the check.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit;

namespace AlroVex.SI.UI.TabItems;

public partial class ProjectSummaryTabItem : ProjectBasedTabItem
{
    #region Methods

    private void Site_LastOutputUpdate(object sender, PropertyChangedEventArgs e)
    {
        switch (ProjectSummaryOption)
        {
            case (int)enumSIProjectSummaryOptions.Sites_Summary:
                {
                    if (sender is Site selectedSite)
                    {
                        // The report needs output for every site: with three sites and one lacking
                        // Outputset_Mostrecent, the message branch runs. If Sites is empty, All
                        // returns true, so only the sender's own output decides.
                        if (selectedSite.Outputset_Mostrecent != null &&
                            Sites.All(s => s.Outputset_Mostrecent != null))
                        {
                            DocumentViewer.Visibility = Visibility.Visible;
                            ProcessMessage.Visibility = Visibility.Hidden;

                            // CreateReport runs on each qualifying change, so every later update
                            // on a site rebuilds the report again.
                            CreateReport();
                        }
                        else
                        {
                            DocumentViewer.Visibility = Visibility.Hidden;
                            ProcessMessage.Visibility = Visibility.Visible;
                            // TryFindResource returns null for a missing key, and the as casts
                            // yield null on a type mismatch, so a bad key leaves the style or text
                            // null instead of throwing.
                            ProcessMessage.Style = TryFindResource("styleTextBlockMessageSite") as Style;
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Site") as string;
                        }
                    }

                    break;
                }
        }
    }

    private void Network_LastOutputUpdate(object sender, PropertyChangedEventArgs e)
    {
        switch (ProjectSummaryOption)
        {
            case (int)enumSIProjectSummaryOptions.Networks_Summary:
                {
                    if (sender is SI.Data.Network network)
                    {
                        // Same rule as for sites, checked against NetworkOutput over the Networks
                        // collection.
                        if (network.NetworkOutput != null &&
                            Networks.All(n => n.NetworkOutput != null))
                        {
                            DocumentViewer.Visibility = Visibility.Visible;
                            ProcessMessage.Visibility = Visibility.Hidden;

                            CreateReport();
                        }
                        else
                        {
                            DocumentViewer.Visibility = Visibility.Hidden;
                            ProcessMessage.Visibility = Visibility.Visible;
                            ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as string;
                        }
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Handles NetworkSite changes under Network_Sites_Summary.
    /// </summary>
    private void NetworkSite_LastOutputUpdate(object sender, PropertyChangedEventArgs e)
    {
        switch (ProjectSummaryOption)
        {
            case (int)enumSIProjectSummaryOptions.Network_Sites_Summary:
                {
                    if (sender is NetworkSite ns)
                    {
                        // Completeness is judged on SiteOutputset across all NetworkSites; an
                        // empty collection again leaves only the sender's output to decide.
                        if (ns.SiteOutputset != null &&
                            NetworkSites.All(n => n.SiteOutputset != null))
                        {
                            DocumentViewer.Visibility = Visibility.Visible;
                            ProcessMessage.Visibility = Visibility.Hidden;

                            CreateReport();
                        }
                        else
                        {
                            DocumentViewer.Visibility = Visibility.Hidden;
                            ProcessMessage.Visibility = Visibility.Visible;
                            // The network style and message keys are used here, not the site ones.
                            ProcessMessage.Style = TryFindResource("styleTextBlockMessageNetwork") as Style;
                            ProcessMessage.Text = TryFindResource("stringSiteInputDataChangesMessage_Network") as string;
                        }
                    }

                    break;
                }
        }
    }

    #endregion Methods
}
