using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network
    {
        /// <summary>
        /// A new route of the type at the end of the network's routes, with the model's route
        /// settings.
        /// </summary>
        public Route AddNewRoute(enumSIRouteTypes routeType)
        {
            Route route = new Route();
            route.SetDefaultValuesFromModel(Model);
            route.RouteType = routeType;
            route.Name = Project.GetNewUniqueName("Route", Routes.Select(r => r.Name));
            route.RouteID = Project.GetNewUniqueName("R", Routes.Select(r => r.RouteID));
            route.Position = Routes.Count;
            route.SignalOffsetPriority = Routes.Count;
            route.InitialiseCreatedModifiedInfo();
            AddRoute(route);
            Project.RaiseProjectEvent(enumSIProjectEventType.RouteAdd, route.Name, route.Position, route);
            return route;
        }

        /// <summary>
        /// Adds a route back along each route given, named and placed by the user's options as a
        /// clone is; returns the new routes.
        /// </summary>
        public List<Route> ReverseRoutes(List<Route> routes, int namingSuffixOption, int placementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            List<Route> reversed = CopyRoutes(routes, namingSuffixOption, placementOption, idSuffixOption, separatorOption);
            reversed.ForEach(r => r.ReverseSites());
            foreach (Route route in reversed)
                Project.RaiseProjectEvent(enumSIProjectEventType.RouteReverse, route.Name, route.Position, route);
            return reversed;
        }

        public string MinViableVersionL2
        {
            get { return MinViableVersionL2_Version.ToString(); }
        }

        public string MinViableVersionL3
        {
            get { return MinViableVersionL3_Version.ToString(); }
        }

        /// <summary>
        /// True when the network is a model network (a template of the program): its category is
        /// that of the model.
        /// </summary>
        public bool IsModelNetwork
        {
            get { return Model != null && string.Equals(Category, Model.Name, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// True when, at every site of the route, each class included at the sites has the same
        /// base class as at the other sites.
        /// </summary>
        public bool IsAllRouteNetworkSitesIncludedMCCLassesHaveConsistentBaseClasses(Route route)
        {
            Dictionary<int, int> baseClasses = new Dictionary<int, int>();
            foreach (Site site in route.SortedNwSites_Distinct.Select(ns => ns.Site).Where(s => s != null))
            {
                foreach (Movement_class movementClass in site.IncludedMovementClasses)
                {
                    int baseClass;
                    if (baseClasses.TryGetValue(movementClass.MC_class, out baseClass))
                    {
                        if (baseClass != movementClass.Base_class)
                            return false;
                    }
                    else
                    {
                        baseClasses[movementClass.MC_class] = movementClass.Base_class;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the outputs of the scheme's processing.
        /// </summary>
        public void RemoveSchemeOutputs(AssignScheme scheme)
        {
            foreach (NetworkOutput networkOutput in NetworkOutputs.Where(o => o.Entity.AssignScheme == scheme.Entity).ToList())
                RemoveNetworkOutput(networkOutput);
            foreach (Outputset outputset in Outputsets.Where(o => o.Entity.AssignScheme == scheme.Entity).ToList())
                RemoveOutputset(outputset);
            foreach (OutputAssignScheme output in scheme.OutputAssignSchemes.ToList())
            {
                scheme.OutputAssignSchemes.Remove(output);
                scheme.Entity.OutputAssignSchemes.Remove(output.Entity);
            }
        }

        /// <summary>
        /// Makes the flows the scheme assigned at the sites of the source network the volumes of
        /// the movements of this network's sites (each the copy, at the same place of the layout,
        /// of a site of the source).
        /// </summary>
        public void TakeAssignFlowsFrom(Network source, AssignScheme scheme)
        {
            foreach (NetworkSite networkSite in NetworkSites.Where(ns => ns.Site != null))
            {
                NetworkSite sourceSite = source.NetworkSites.FirstOrDefault(ns => ns.LayoutX == networkSite.LayoutX && ns.LayoutY == networkSite.LayoutY);
                Outputset outputset = sourceSite == null ? null : scheme.GetNetworkSiteOutputset(sourceSite);
                if (outputset == null)
                    continue;
                foreach (Output_movement_vehicle_od output in outputset.Output_movement_vehicle_ods)
                {
                    Movement_vehicle_od movement = networkSite.Site.Movement_vehicle_ods
                        .FirstOrDefault(m => (int)m.Origin == output.Entity.Origin && (int)m.Destination == output.Entity.Destination);
                    if (movement == null)
                        continue;
                    foreach (Output_movement_vehicle_od_mc outputMC in output.Output_movement_vehicle_od_mcs)
                    {
                        Movement_vehicle_od_mc movementMC = movement.Movement_vehicle_od_mcs
                            .FirstOrDefault(m => m.Movement_class != null && m.Movement_class.MC_class == outputMC.MC_class);
                        if (movementMC != null)
                            movementMC.Volume = outputMC.Flow;
                    }
                    // The movement's total is the sum of its class volumes again (in every volume form).
                    movement.CalculateTotalVolume();
                }
            }
        }

        public void MoveRoute(Route route, bool moveDown)
        {
            MoveInOrder(SortedRoutes.ToList(), route, !moveDown, r => r.Position, (r, p) => r.Position = p);
            SendPropertyChanged(nameof(SortedRoutes));
        }

        private string DisplayTitle(string kind, int displayNumber)
        {
            string number = displayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return SIResourceManager.GetStringResource(kind + number) ?? ("Display " + number);
        }

        private string DisplaySubtitle(string kind, int displayNumber)
        {
            string subtitle = SIResourceManager.GetStringResource(kind + displayNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return string.IsNullOrEmpty(subtitle) ? Name : string.Format("{0} - {1}", Name, subtitle);
        }

        /// <summary>
        /// The subtitles of the network's approach, movement and lane displays: the network's name
        /// and the display's description.
        /// </summary>
        public string GetApproachDisplayFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringMovementDisplaySubtitle_", displayNumber);

        public string GetMovementDisplayFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringMovementDisplaySubtitle_", displayNumber);

        public string GetLaneDisplayFormattedSubtitle(int displayNumber) => DisplaySubtitle("stringLaneDisplaySubtitle_", displayNumber);

        /// <summary>
        /// The title of a route display by its number: for all classes (summary option 0) or for
        /// the one class chosen; for the network (by routes) it begins with "Network", as the lane
        /// title of the network by routes does.
        /// </summary>
        public string GetRouteDisplayTitle(int summaryOption, int displayNumber, bool isNetwork = false)
        {
            string title = DisplayTitle("stringMovementDisplayTitle_", displayNumber) + (summaryOption == 1 ? " (one class)" : string.Empty);
            return isNetwork ? "Network " + title : title;
        }

        public string GetRouteLaneDisplayTitle(int summaryOption, int displayNumber)
        {
            return DisplayTitle("stringLaneDisplayTitle_", displayNumber) + (summaryOption == 1 ? " (one class)" : string.Empty);
        }

        public string GetNetworkLaneDisplayByRoutesTitle(int summaryOption, int displayNumber, bool isNetwork = true)
        {
            string title = GetRouteLaneDisplayTitle(summaryOption, displayNumber);
            return isNetwork ? "Network " + title : title;
        }
    }
}
