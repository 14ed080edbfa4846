/*
 * Builds a separate context menu for each network link and site control by copying items from a
 * template ContextMenu into a fresh menu, and handles the subnetwork delete button. For links, the
 * owning NetworkLink is found first, either by matching an endpoint control against the supplied
 * list or by taking the control itself. Every copied link item then sends that link as its command
 * parameter and target. For sites, each template item first passes a filter on the site's type
 * flags and on whether the site is already in the configured network.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Gives a link control, or one of its two endpoint controls, its own menu built from the
        /// "contextmenuMergeNetworkConfigLink" resource, with every command aimed at the resolved
        /// NetworkLink.
        /// </summary>
        public void AddContextMenuItemsLinks(UserControl networkLink, System.Collections.Generic.List<NetworkLink> networkLinkList = null)
        {
            NetworkLinkPoint1 networkLinkPoint1 = networkLink as NetworkLinkPoint1;
            NetworkLinkPoint2 networkLinkPoint2 = networkLink as NetworkLinkPoint2;
            NetworkLink networkLink_ = null;

            // An endpoint control is mapped back to its link by reference equality, and the first
            // match wins. If nothing matches, networkLink_ stays null and the copied items carry a
            // null parameter and target.
            if (networkLinkPoint1 is not null)
            {
                foreach (NetworkLink networkLink__ in networkLinkList)
                {
                    if (networkLink__.NetworkLinkPoint1 == networkLinkPoint1)
                    {
                        networkLink_ = networkLink__;
                        break;
                    }
                }
            }
            else if (networkLinkPoint2 is not null)
            {
                foreach (NetworkLink networkLink__ in networkLinkList)
                {
                    if (networkLink__.NetworkLinkPoint2 == networkLinkPoint2)
                    {
                        networkLink_ = networkLink__;
                        break;
                    }
                }
            }
            else
            {
                // If the control is neither endpoint type, the control itself is used; the cast
                // yields null if it is not a NetworkLink.
                networkLink_ = networkLink as NetworkLink;
            }

            ContextMenu contextMenu = (ContextMenu)TryFindResource("contextmenuMergeNetworkConfigLink");
            // A new menu replaces any earlier one on the control. The items are rebuilt rather
            // than moved because a WPF element can belong to only one logical parent at a time.
            networkLink.ContextMenu = new ContextMenu() { Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint };

            foreach (object item in contextMenu.Items)
            {
                if (item is Separator)
                    networkLink.ContextMenu.Items.Add(new Separator());
                else if (item is MenuItem)
                {
                    MenuItem menuItem = (MenuItem)item;
                    MenuItem menuItem_ = new();
                    // A new Image is made because the template's icon element cannot be shared.
                    // Only its Source is copied, and the 16px style is applied again.
                    Image newImage = new();

                    newImage.Source = menuItem.Icon != null ? ((Image)menuItem.Icon).Source : null;
                    newImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                    menuItem_.Template = menuItem.Template;
                    menuItem_.Header = menuItem.Header;
                    menuItem_.FontWeight = menuItem.FontWeight;
                    menuItem_.Command = menuItem.Command;
                    menuItem_.CommandParameter = networkLink_;
                    menuItem_.Icon = newImage;
                    menuItem_.CommandTarget = networkLink_;
                    // The item whose header equals the "nodeSiteInput" resource string stays
                    // visible but cannot be clicked.
                    menuItem_.IsHitTestVisible = !menuItem.Header.Equals(TryFindResource("nodeSiteInput") as string);

                    networkLink.ContextMenu.Items.Add(menuItem_);
                }
            }

            configurationControl.AddNetworkLinksEventHandlers(networkLink);
        }

        /// <summary>
        /// Copies the given template menu onto the site control, dropping the items that do not fit
        /// this site.
        /// </summary>
        internal void AddContextMenuItemsSites(SiteControl siteControl, ContextMenu contextMenu)
        {
            siteControl.ContextMenu = new ContextMenu() { Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint };
            
            foreach (object item in contextMenu.Items)
            {
                if (item is Separator)
                    siteControl.ContextMenu.Items.Add(new Separator());
                else if (item is MenuItem)
                {
                    MenuItem menuItem = ((MenuItem)item);
                    string menuItem_CommandParameter = (string)menuItem.CommandParameter;
                    Site site = siteControl.ConfigurationSite.Site;

                    // Items are kept or dropped by their string CommandParameter. "4" is kept only
                    // for roundabouts and "10" only for signal sites. "5", "7" and "8" are dropped
                    // for the site types listed beside each. Any other parameter passes this
                    // check.
                    if (!((menuItem_CommandParameter == "4") && !site.IsRoundabout) &&
                        !((menuItem_CommandParameter == "5") && (site.IsAWS || site.IsSegment || site.IsFreeway)) &&
                        !((menuItem_CommandParameter == "7") && (site.IsRoundabout || site.IsAWS || site.IsPedCrossing || site.IsZebraCrossing || site.IsFreeway)) &&
                        !((menuItem_CommandParameter == "8") && (site.IsAWS || site.IsPedCrossing)) &&
                        !((menuItem_CommandParameter == "10") && !site.IsSignals) &&
                        (Configuration.Network.NetworkSites.Select(n => n.Site).Contains(site) ?
                            !(menuItem.Tag.Equals("RemoveNetwork")) :
                            !(menuItem.Tag.Equals("SelectedNetworkName")))
                       )
                    {
                        MenuItem menuItem_ = new();
                        Image newImage = new();

                        newImage.Source = menuItem.Icon != null ? ((Image)menuItem.Icon).Source : null;
                        newImage.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                        // The "SiteName" item shows the site's id and name, with names over 30
                        // characters cut. A 35-character name keeps its first 30 characters
                        // followed by "...".
                        menuItem_.Header = (menuItem.Tag == null || !menuItem.Tag.Equals("SiteName")) ? 
                                               menuItem.Header : 
                                               $"Site: {site.Intersectionid} [{(site.Name.Length > 30 ? site.Name.Remove(30) + "..." : site.Name)}]";
                        menuItem_.FontWeight = menuItem.FontWeight;
                        menuItem_.Command = menuItem.Command;
                        // The bring-to-front and send-to-back items receive the SiteControl
                        // itself, while every other item keeps the template's parameter.
                        menuItem_.CommandParameter = (menuItem.Header.Equals("Bring Site to Front") || menuItem.Header.Equals("Send Site to Back")) ? 
                                                         siteControl : 
                                                         menuItem.CommandParameter;
                        menuItem_.Icon = newImage;
                        menuItem_.CommandTarget = siteControl;
                        // The site-name, selected-network-name and "nodeSiteInput" items act as
                        // labels and ignore clicks.
                        menuItem_.IsHitTestVisible = (menuItem.Header.Equals(TryFindResource("nodeSiteInput") as string) ||
                                                      (menuItem.Tag != null && menuItem.Tag.Equals("SiteName")) ||
                                                      (menuItem.Tag != null && menuItem.Tag.Equals("SelectedNetworkName"))
                                                     ) ? false : true;

                        siteControl.ContextMenu.Items.Add(menuItem_);
                    }
                }
            }
        }

        private void SubNetworkDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag must hold the NetworkConfigurationSubnetwork to remove,
            // otherwise the cast throws.
            NetworkConfigurationSubnetwork networkConfigurationSubnetwork = (NetworkConfigurationSubnetwork)((Button)sender).Tag;
            RemoveSubnetworkFromNetwork(networkConfigurationSubnetwork);
        }
    }
}
