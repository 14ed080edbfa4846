/*
 * Decides whether the bring-to-front command is enabled for the site control or network link
 * passed as its parameter. It reads the z-order of each site control and link on the configuration
 * canvas and takes the overall highest and lowest values. It then checks the parameter's own level
 * against that range. A link's level is derived from the sites it connects.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Lógica de interacción para NetworkConfigurationDialog.xaml
    /// </summary>
    public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        private void commandBringToFront_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            var network = this.configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
            var siteControls = this.configurationControl.canvas.Children.OfType<SiteControl>().ToList();
            int maxSite, maxNetw, minSite, minNetw;

            SiteControl toFront;
            NetworkLink link;

            if(siteControls.Count>0){
                maxSite = siteControls.Max(s => s.ZIndexSiteControl);
                minSite = siteControls.Min(s => s.ZIndexSiteControl);
            }else{
                // With no sites the bounds default to 1; for example, an empty canvas gives max =
                // min = 1, which enables the command.
                maxSite = 1;
                minSite = 1;
             }

            if(network.Count>0){
                maxNetw = network.Max(c => c.ZIndex);
                minNetw = network.Min(c => c.ZIndex);
            }else{
                maxNetw = 1;
                minNetw = 1;
             }

            int maxZIndex = Math.Max(maxSite, maxNetw);
            int minZIndex = Math.Min(minSite, minNetw);

            object parameter = e.Parameter;
            link = parameter as NetworkLink;

            if (link == null)
            {
                toFront = e.Parameter as SiteControl;

                if (toFront == null)
                {
                    // Any parameter that is neither a link nor a site control disables the
                    // command.
                    e.CanExecute = false;
                    return;
                }
                // Enabled when every element shares one level, or when the site is below the top
                // level; for example, with a range of 1 to 5, a site at 5 gives false and a site
                // at 3 gives true.
                e.CanExecute = (maxZIndex == minZIndex) || ((maxZIndex > minZIndex) && (toFront.ZIndexSiteControl < maxZIndex)
                    && !(toFront.ZIndexSiteControl < minZIndex));
                return;
            }

            // Splits the sites into those this link connects and all the others.
            var siteControlsNetwork = siteControls.Where(s => link.IsConnectedTo(s)).ToList();
            var siteControlsBack = siteControls.Except(siteControlsNetwork).ToList();

            // With no site outside the sites the link connects, the link cannot move and
            // the command is disabled.
            if (siteControlsBack.Count <= 0)
            {
                e.CanExecute = false;
                return;
            }

            int minNetworkSite = 0, maxNetworkSite = 0;
            if (siteControlsNetwork.Count > 0)
            {
                minNetworkSite = siteControlsNetwork.Min(s => s.ZIndexSiteControl);
                maxNetworkSite = siteControlsNetwork.Max(s => s.ZIndexSiteControl);
            }

            // The link takes the lowest level among its connected sites, or the highest when all
            // of them sit above every other site; for example, connected sites at 4 and 6 with
            // others at most 3 give 6.
            int linkZIndex = minNetworkSite;
            if (minNetworkSite > siteControlsBack.Max(s => s.ZIndexSiteControl))
            {
                linkZIndex = maxNetworkSite;
            }

            // Applies the same range test as for a site to the derived link level.
            e.CanExecute = (maxZIndex == minZIndex) || ((maxZIndex > minZIndex) && (linkZIndex < maxZIndex)
                && !(linkZIndex < minZIndex));

            return;
        }

    }
}
