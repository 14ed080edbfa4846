using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows;


public partial class AssignRouteConfigurationWindow : MasterRouteBasedDialog
{
    private void AddRouteSite(NetworkLeg selectedNetworkLeg)
    {
        RouteConfigurationListItem lastPath = null;
        int origin;
        int destination;

        if (RouteSites.Any())
        {
            // Continue the route from the exit of the last site in the route
            lastPath = RouteSites.Last();
            // Single throws unless exactly one leg of the last site has an orientation equal to
            // its stored Destination.
            var lastLeg = lastPath.NetworkSite.NetworkLegs
                .Single(leg => (int)leg.Orientation == lastPath.Destination);
            if (!lastLeg.ConnectedLegs.Any())
            {
                return;
            }

            // If the user picked a leg on the last site itself, step across to the neighbouring
            // site through its exit connection.
            if (lastLeg.ExitConnectedLeg.NetworkSite == selectedNetworkLeg.NetworkSite)
            {
                selectedNetworkLeg = selectedNetworkLeg.ExitConnectedLeg;
            }

            // The selected site must be adjacent to the last site in the route
            if (lastLeg.ExitConnectedLeg.Leg.Site != selectedNetworkLeg.ApproachConnectedLeg.Leg.Site)
            {
                return;
            }

            origin = (int)lastLeg.ExitConnectedLeg.Orientation;
        }
        else
        {
            if (firstLeg == null)
            {
                return;
            }

            // Same step as for later sites: a leg on the starting site is swapped for the
            // connected leg on the next site.
            if (firstLeg.NetworkSite == selectedNetworkLeg.NetworkSite && selectedNetworkLeg.ExitConnectedLeg != null)
            {
                selectedNetworkLeg = selectedNetworkLeg.ExitConnectedLeg;
            }

            if (selectedNetworkLeg.ApproachConnectedLeg == null)
            {
                return;
            }

            if (selectedNetworkLeg.ApproachConnectedLeg.Leg.Site != firstLeg.Leg.Site)
            {
                return;
            }

            origin = (int)firstLeg.Orientation;
            // Clearing firstLeg means it seeds only the first site; later sites chain from the
            // last entry in RouteSites instead.
            firstLeg = null;
        }

        // The destination is the orientation of the approach leg the route enters by, so the next
        // call continues from it.
        destination = (int)selectedNetworkLeg.ApproachConnectedLeg.Orientation;
        Movement_vehicle_od mvod = selectedNetworkLeg.ApproachConnectedLeg.Leg.Site.Movement_vehicle_ods
            .SingleOrDefault(vod => (int)vod.Origin == origin && (int)vod.Destination == destination);

        // Add the site to the route unless its OD movement is not possible or marked as not existing
        if (mvod == null || mvod.IsPossibleAndExisting)
        {
            // Positions run 0, 1, 2… in the order sites are added, one past the last entry's
            // Position.
            RouteSites.Add(new(selectedNetworkLeg.ApproachConnectedLeg.NetworkSite, origin, destination, lastPath == null ? 0 : lastPath.Position + 1));
        }
    }

    protected override bool DoValidateChanges()
    {
        // The number of sites must be 2 or more
        if (RouteSites.Count <= 1)
        {
            _ = MessageBox.Show("A Route must include at least two movements belonging to two separate Sites.",
                "Route Configuration Error", MessageBoxButton.OK, MessageBoxImage.Warning);

            return false;
        }

        // If there are input errors, the Route ID is not unique
        if (HasInputError(this))
        {
            _ = MessageBox.Show("The Route ID in the Network must be unique.",
                "Route ID Error", MessageBoxButton.OK, MessageBoxImage.Warning);

            return false;
        }

        return true;
    }
}
