/*
 * Highlights on the network layout which route steps the user may pick next while building a route
 * configuration. ColourValidChoices finds the site the route enters next, from firstLeg or from
 * the last chosen path's exit, and paints its usable exit links light green. It then paints light
 * green the network links at the legs reachable one site further on. ColourLinkControls paints one
 * chosen path's origin and destination links green. Both read the window's shared layout, and
 * ColourValidChoices also reads RouteSites, firstLeg and AssignScheme.
 */
using System.Windows;
using System.Windows.Controls;
using DragDrop = GongSolutions.Wpf.DragDrop.DragDrop;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using System.Runtime.CompilerServices;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using System.Windows.Controls.Primitives;
using System;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
   public partial class AssignRouteConfigurationWindow : MasterRouteBasedDialog
   {
      /// <summary>
      /// The origin and destination orientations are cast to enumSILegOrientations. The indexer's
      /// second argument selects the approach link when true and the exit link when false. The
      /// method does nothing if the site has no control in the layout, and it leaves a missing link
      /// uncoloured.
      /// </summary>
      private void ColourLinkControls(NetworkSite networkSite, int origin, int destination)
      {
         SimpleNetworkLayoutControl networkSiteControl = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(networkControl => networkControl.NetworkSite == networkSite);

         if (networkSiteControl is null) return;

         SimpleNetworkLayoutLinkControl_Smaller originLinkControl = (SimpleNetworkLayoutLinkControl_Smaller)networkSiteControl[(enumSILegOrientations)origin, true];

         if (originLinkControl is not null)
         {
            originLinkControl.Brush = Brushes.Green;
         }

         SimpleNetworkLayoutLinkControl_Smaller destinationLinkControl = (SimpleNetworkLayoutLinkControl_Smaller)networkSiteControl[(enumSILegOrientations)destination, approach: false];

         if (destinationLinkControl is null)
         {
            return;
         }
         else
         {
            destinationLinkControl.Brush = Brushes.Green;
         }
      }

      private void ColourValidChoices()
      {
         // With no chosen sites and no first leg yet, only candidate first legs are coloured.
         if (RouteSites.Any() == false && firstLeg is null)
         {
            ColourValidFirstLegs();
            return;
         }

         RouteConfigurationListItem lastPath = RouteSites.LastOrDefault();
         NetworkLeg lastPathExitLeg = null;
         NetworkLeg nextSiteOriginLeg;

         // With no chosen sites, the route continues from firstLeg. Otherwise it continues from
         // the leg joined to the exit of the last path's destination leg.
         if (lastPath is null)
         {
            nextSiteOriginLeg = firstLeg;
         }
         else
         {
            lastPathExitLeg = lastPath.NetworkSite.NetworkLegs.Single(leg => (int)leg.Leg.Orientation == lastPath.Destination);
            nextSiteOriginLeg = lastPathExitLeg.ExitConnectedLeg;
         }

         // A route that leads nowhere gets no highlights.
         if (nextSiteOriginLeg is null)
         {
            return;
         }

         NetworkSite nextSite = nextSiteOriginLeg.NetworkSite;
         // Single throws if the next site has no control in the layout or has more than one.
         SimpleNetworkLayoutControl nextSiteControl = layout.Children.OfType<SimpleNetworkLayoutControl>().Single(site => site.NetworkSite == nextSite);

         foreach (SimpleNetworkLayoutLinkControl_Smaller linkControl in nextSiteControl.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
         {
            if (linkControl.IsApproachOnly)
            {
               continue;
            }

            if (linkControl.DragData.HasExitLane == false)
            {
               continue;
            }

            // Leaving by the leg the route entered on is not offered.
            if (linkControl.DragData == nextSiteOriginLeg.Leg)
            {
               continue;
            }

            var nextSiteDestination = linkControl.DragData.Orientation;

            // Single throws unless exactly one movement matches this origin and destination pair.
            if (nextSite.Site.Movement_vehicle_ods.Single(mv => mv.Orig_leg == (int)nextSiteOriginLeg.Leg.Orientation && mv.Dest_leg == (int)nextSiteDestination).IsPossibleAndExisting == false)
            {
               continue;
            }

            if (firstLeg is not null && firstLeg.NetworkSite.NetworkLegs.Single(l => l.Leg == linkControl.DragData).ExitConnectedLeg == null)
            {
               continue;
            }

            HashSet<AssignSchemeZone> usedScheme = null;
            if (AssignScheme is not null)
            {
               usedScheme = AssignScheme.SchemeZones;
            }

            NetworkLeg viaLeg = nextSiteControl.NetworkSite.NetworkLegs.FirstOrDefault(leg => leg.Leg == linkControl.DragData);

            // A leg is rejected only when a scheme exists, no zone connection uses the leg, and
            // the leg has no onward connection. Legs used by zones stay selectable even as dead
            // ends.
            if (usedScheme is not null
                && usedScheme.SelectMany(z => z.ZoneConnections).Select(a => a.NetworkLeg.Leg).Contains(linkControl.DragData) == false
                && viaLeg is not null
                && viaLeg.ExitConnectedLeg == null)
            {
               continue;
            }

            linkControl.Brush = Brushes.LightGreen;
         }

         // This second pass looks one site beyond the next one.
         List<Movement_vehicle_od> existingMovVehOds = nextSite.Site.SortedExistingMovVehODs.ToList();

         foreach (NetworkLeg nextSiteDestLeg in nextSite.NetworkLegs)
         {
            // When both the incoming leg and the candidate leg are two-way, the candidate is
            // skipped if it is the same leg the route entered on.
            if (lastPathExitLeg is not null && lastPathExitLeg.Leg.IsTwoWay
                && nextSiteDestLeg == nextSiteOriginLeg && nextSiteDestLeg.Leg.IsTwoWay)
            {
               continue;
            }

            if (existingMovVehOds.Any(ods => ods.Orig_leg == (int)nextSiteOriginLeg.Leg.Orientation && ods.Dest_leg == (int)nextSiteDestLeg.Leg.Orientation) == false)
            {
               continue;
            }

            NetworkLeg nextNextNwLeg = nextSiteDestLeg.ExitConnectedLeg;

            if (nextNextNwLeg is null)
            {
               continue;
            }

            // Only the side of each link that touches the downstream leg is coloured.
            foreach (NetworkLink link in layout.Children.OfType<NetworkLink>().Where(lnk => lnk.ApproachLeg == nextNextNwLeg.Leg || lnk.ExitLeg == nextNextNwLeg.Leg))
            {
               if (link.ApproachLeg == nextNextNwLeg.Leg)
               {
                  link.ApproachBrush = Brushes.LightGreen;
               }
               else
               {
                  link.ExitBrush = Brushes.LightGreen;
               }
            }
         }
      }
   }
}
