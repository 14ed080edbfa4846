/*
 * Colours in light green the link controls on the network layout that can start a route, reports
 * whether more than one route site is chosen, and sets the dialog title once content has rendered.
 * The title joins a resource string, the route name and the network name, each cut to 50
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using GongSolutions.Wpf.DragDrop;
using Serilog;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignRouteConfigurationWindow: MasterRouteBasedDialog
    {
        #region methods
        /// <summary>
        /// Colouring only ever sets LightGreen and never resets other links to a different brush.
        /// </summary>
        private void ColourValidFirstLegs()
        {
            foreach (var siteControl in layout.Children.OfType<SimpleNetworkLayoutControl>())
            {
                if (siteControl.NetworkSite.HasNwLegConnection)
                {
                    foreach(var linkControl in siteControl.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
                    {
                        var networkLeg = siteControl.NetworkSite.NetworkLegs.Single(nl => nl.Leg == linkControl.Leg);
                        // A leg qualifies when any of its destination legs, looked up as this
                        // site's network leg, has an exit-connected leg. Single throws if a lookup
                        // finds no match or more than one.
                        var validLegs = networkLeg.Leg.SortedExistingDestinationLegs.Select(nl => siteControl.NetworkSite.NetworkLegs.Single(x => x.Leg == nl)).Any(nl => nl.ExitConnectedLeg != null);
                        if (validLegs && linkControl.IsExitOnly == false && networkLeg.Leg.HasApproachLane == true)
                        {
                            // With no scheme, every qualifying leg is coloured. Otherwise the leg
                            // must appear in some zone connection of the scheme.
                            if (AssignScheme == null || AssignScheme.SchemeZones.Any(sz => sz.ZoneConnections.Any(zc => zc.NetworkLeg == networkLeg)))
                            {
                                linkControl.Brush = Brushes.LightGreen;
                            }
                        }
                    }
                }
            }
        }

        internal override bool OverrideProcessCheck()
        {
            return RouteSites.Count > 1;

        }

        private void UpdateDialogTitle()
        {
            // Remove(50) keeps the first 50 characters, so a 60-character name shows 50. When
            // Route is null the title stays unchanged.
            if (Route != null)
                Title = $"{FindResource("dialogtextAssignRouteConfigurationDialogTitle")} - {(RouteName.Length > 50 ? RouteName.Remove(50) : RouteName)} (Assign Network: {(Route.Network.Name.Length > 50 ? Route.Network.Name.Remove(50) : Route.Network.Name)})";
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            UpdateDialogTitle();
        }
        #endregion
    }
}
