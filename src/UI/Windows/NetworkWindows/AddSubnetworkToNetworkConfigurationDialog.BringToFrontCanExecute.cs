/*
 * Decides whether the bring-to-front command is enabled for a network link or site control on the
 * configuration canvas. It compares the parameter's z-index with the highest and lowest z-index
 * found across all links and site controls on that canvas.
 */
using Microsoft.VisualBasic;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Lógica de interacción para AddSubnetworkToNetworkConfigurationDialog.xaml
    /// </summary>
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {

        #region Input command handlers

        /// <summary>
        /// CanExecute when the command bring to front can be executed 
        /// </summary>
        /// <param name="sender"> Object</param>
        /// <param name="e"> Command parameter</param>
        private void commandBringToFront_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Links and site controls are gathered separately because each type keeps its z-index
            // in a different property.
            List<NetworkLink> networkList = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
            List<SiteControl> siteControlList = configurationControl.canvas.Children.OfType<SiteControl>().ToList();
            // An empty list contributes 1 to both extremes, so with no site controls but links at
            // 5 and 9 the combined range becomes 1 to 9.
            int max = networkList.Count > 0 ? networkList.Max(c => c.ZIndex) : 1;
            int minZIndexNetworkLink = networkList.Count > 0 ? networkList.Min(c => c.ZIndex) : 1;
            int maxZIndexSiteControl = siteControlList.Count > 0 ? siteControlList.Max(s => s.ZIndexSiteControl) : 1;
            int minZIndexSiteControlActiveElement = siteControlList.Count > 0 ? siteControlList.Min(s => s.ZIndexSiteControl) : 1;
            // Combined range over both element types; links at 2 and 5 plus a site at 3 give a
            // maximum of 5 and a minimum of 2.
            int maxZIndexSiteControlActiveElement = Math.Max(max, maxZIndexSiteControl);
            int minZIndexNetworkActiveElement = Math.Min(minZIndexNetworkLink, minZIndexSiteControlActiveElement);
            switch (e.Parameter)
            {
                case NetworkLink:
                    // Enabled when every element shares one z-index, or when this link sits below
                    // the top and not under the bottom; with the range 2 to 5, a link at 5 is
                    // disabled and one at 2 is enabled.
                    e.CanExecute = maxZIndexSiteControlActiveElement == minZIndexNetworkActiveElement || (maxZIndexSiteControlActiveElement > minZIndexNetworkActiveElement && ((e.Parameter as NetworkLink).ZIndex < maxZIndexSiteControlActiveElement && !((e.Parameter as NetworkLink).ZIndex < minZIndexNetworkActiveElement)));
                    break;
                case SiteControl:
                    // Same rule as for links, applied to the site control's own z-index.
                    e.CanExecute = maxZIndexSiteControlActiveElement == minZIndexNetworkActiveElement || (maxZIndexSiteControlActiveElement > minZIndexNetworkActiveElement && ((e.Parameter as SiteControl).ZIndexSiteControl < maxZIndexSiteControlActiveElement && !((e.Parameter as SiteControl).ZIndexSiteControl < minZIndexNetworkActiveElement)));
                    break;
                default:
                    // Any other parameter, including null, leaves the command disabled.
                    e.CanExecute = false;
                    break;
            }
        }

        #endregion Input command handlers
    }
}
