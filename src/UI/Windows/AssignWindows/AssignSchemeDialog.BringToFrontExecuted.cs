/*
 * Handles a bring-to-front command by checking the command parameter's type and raising that
 * element's z-index on the configuration canvas above a maximum taken from other canvas children.
 * Links, sites and zones each compare against a different set of children, and sites also lift
 * their attached link end points. Each branch writes the new value to the control and its
 * configuration object, applies it with Panel.SetZIndex and flags a minor edit. A parameter of any
 * other type changes nothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using Xceed.Wpf.Toolkit;
using Image = System.Windows.Controls.Image;


namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignSchemeDialog : MasterAssignBasedDialog
    {
        private void commandBringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is NetworkLink ll)
            {
                var coc = (from s in configurationControl.canvas.Children.OfType<SiteControl>() select s).ToList();
                var coc2 = (from c in configurationControl.canvas.Children.OfType<NetworkLink>()
                            where c != ll
                            select c).ToList();

                // When a list is empty its maximum defaults to 1. With no sites and other links at
                // 3 and 5, y is 5 and the link moves to 6.
                int z = coc.Count > 0 ? (from s in coc select s.ZIndexSiteControl).Max() : 1;
                int m2 = coc2.Count > 0 ? (from s in coc2 select s.ZIndex).Max() : 1;
                int y = Math.Max(z, m2);

                ll.ZIndex = y + 1;
                ll.ConfigurationLink.ZIndex = y + 1;
                // The stored property alone does not change drawing order; Panel.SetZIndex applies
                // the value to the canvas.
                Panel.SetZIndex(ll, ll.ZIndex);

                configurationControl.RefreshLinks();
                DialogEdited_Minor = true;

                ll.IsSelected = true;

                // The raised link is also marked selected, and its approach and exit lines are
                // drawn in pink.
                ll.approachLine.Stroke = Brushes.Pink;
                ll.exitLine.Stroke = Brushes.Pink;
                return;
            }
            if (e.Parameter is SiteControl ss)
            {

                // Only other sites that are selected count here, while every link on the canvas
                // counts.
                var coc = (from c in configurationControl.canvas.Children.OfType<SiteControl>()
                           where c != ss && c.ConfigurationSite.IsSelected == true
                           select c).ToList();
                var coc2 = (from c in configurationControl.canvas.Children.OfType<NetworkLink>()
                            select c).ToList();
                // End points are matched by their leg's site: Leg1 for NetworkLinkPoint1 and Leg2
                // for NetworkLinkPoint2.
                var coc3 = (from c in configurationControl.canvas.Children.OfType<NetworkLinkPoint1>()
                            where c.ConfigurationLink.Leg1.Site == ss.ConfigurationSite.Site
                            select c).ToList();
                var coc4 = (from c in configurationControl.canvas.Children.OfType<NetworkLinkPoint2>()
                            where c.ConfigurationLink.Leg2.Site == ss.ConfigurationSite.Site
                            select c).ToList();

                int co = coc.Count > 0 ? (from c in coc select c.ZIndexSiteControl).Max() : 1;

                int l = coc2.Count > 0 ? (from c in coc2 select c.ZIndex).Max() : 1;

                int y1 = Math.Max(l, co);

                ss.ZIndexSiteControl = y1 + 1;
                ss.ConfigurationSite.ZIndex = y1 + 1;
                Panel.SetZIndex(ss, y1 + 1);

                // The site's link end points get the same z-index as the site, so they stay level
                // with it instead of falling behind.
                foreach (NetworkLinkPoint1 p in coc3)
                {
                    p.ZIndex = y1 + 1;
                    Panel.SetZIndex(p, y1 + 1);
                }
                foreach (NetworkLinkPoint2 p in coc4)
                {
                    p.ZIndex = y1 + 1;
                    Panel.SetZIndex(p, y1 + 1);
                }
                DialogEdited_Minor = true;
                return;
            }

            if (e.Parameter is ZoneControl zz)
            {

                // Only other selected zones count, but all sites and all links do, so the zone
                // ends above every site and link.
                var coc = (from c in configurationControl.canvas.Children.OfType<ZoneControl>()
                           where c != zz && c.ConfigurationZone.IsSelected == true
                           select c).ToList();

                var coc2 = (from s in configurationControl.canvas.Children.OfType<SiteControl>() select s).ToList();

                var coc3 = (from c in configurationControl.canvas.Children.OfType<NetworkLink>() select c).ToList();

                int z = coc.Count > 0 ? (from c in coc select c.ZIndex).Max() : 1;
                int q = coc2.Count > 0 ? (from c in coc2 select c.ZIndexSiteControl).Max() : 1;
                int l = coc3.Count > 0 ? (from c in coc3 select c.ZIndex).Max() : 1;


                // With selected zones at 2, sites at most 4 and links at most 3, z1 is 4 and the
                // zone gets 5.
                int z1 = Math.Max(z,
                    Math.Max(q, l));

                zz.ZIndex = z1 + 1;
                zz.ConfigurationZone.ZIndex = z1 + 1;
                Panel.SetZIndex(zz, z1 + 1);

                DialogEdited_Minor = true;
                return;


            }

        }


    }
}
