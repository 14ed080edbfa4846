/*
 * Decides whether the bring-to-front command is enabled for a zone, site or network link on the
 * configuration canvas. It gathers the z-indices of every zone, site and link there, takes their
 * overall highest and lowest values, and compares the chosen element's z-index against that range.
 * Any other parameter disables the command.
 */
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.AssignWindows
{ 
    /// <summary>
    /// This window controls inserting interventions into a scheme.
    /// </summary>
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {
        // Command: bring to front:

        private void commandBringToFront_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            List<NetworkLink> NetworkLinkElements = (from c in configurationControl.canvas.Children.OfType<NetworkLink>() select c).ToList();
            List<SiteControl> SiteElements = (from c in configurationControl.canvas.Children.OfType<SiteControl>() select c).ToList();
            List<ZoneControl> ZoneElements = (from c in configurationControl.canvas.Children.OfType<ZoneControl>() select c).ToList();

            // Each kind falls back to 1 when none of it is on the canvas, so that 1 still counts
            // toward the overall range below. For example, links at 5 and 8 with no sites or zones
            // give an overall range of 1 to 8.
            int maximumLinkZIndex = NetworkLinkElements.Count > 0 ? NetworkLinkElements.Max(c => c.ZIndex) : 1;
            int minimumLinkZIndex = NetworkLinkElements.Count > 0 ? NetworkLinkElements.Min(c => c.ZIndex) : 1;
            int maximumSiteZIndex = SiteElements.Count > 0 ? SiteElements.Max(s => s.ZIndexSiteControl) : 1;
            int minimumSiteZIndex = SiteElements.Count > 0 ? SiteElements.Min(s => s.ZIndexSiteControl) : 1;

            // Zone extremes also start at 1 and are replaced only when zones exist.
            int maximumZIndex = 1;
            int minimumZIndex = 1;
            int maximumZIndexAll;
            int minimumZIndexAll;
            if (ZoneElements.Count > 0) maximumZIndex = ZoneElements.Max(s => s.ZIndex);
            maximumZIndexAll = Math.Max(maximumZIndex, Math.Max(maximumLinkZIndex, maximumSiteZIndex));
            if (ZoneElements.Count > 0) minimumZIndex = ZoneElements.Min(s => s.ZIndex);
            minimumZIndexAll = Math.Min(minimumZIndex, Math.Min(minimumLinkZIndex, minimumSiteZIndex));

            // The command is enabled when every index is equal, or when the element sits below the
            // top index and not below the bottom one. For example, zones at 2 and 5, a link at 3
            // and a site at 4 give a range of 2 to 5. The zone at 5 is then disabled and the link
            // at 3 is enabled.
            if (e.Parameter is ZoneControl) e.CanExecute = (maximumZIndexAll == minimumZIndexAll || maximumZIndexAll > minimumZIndexAll && ((e.Parameter as ZoneControl).ZIndex < maximumZIndexAll && !((e.Parameter as ZoneControl).ZIndex < minimumZIndexAll)));
            else if (e.Parameter is SiteControl) e.CanExecute = (maximumZIndexAll == minimumZIndexAll || maximumZIndexAll > minimumZIndexAll && ((e.Parameter as SiteControl).ZIndexSiteControl < maximumZIndexAll && !((e.Parameter as SiteControl).ZIndexSiteControl < minimumZIndexAll)));
            else if (e.Parameter is NetworkLink) e.CanExecute = (maximumZIndexAll == minimumZIndexAll || maximumZIndexAll > minimumZIndexAll && ((e.Parameter as NetworkLink).ZIndex < maximumZIndexAll && !((e.Parameter as NetworkLink).ZIndex < minimumZIndexAll)));
            else e.CanExecute = false;
        }
    }
}
