using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Records = AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Copies stored records of networks and routes: their values, and the records under them,
    /// with new keys (the database gives them on saving).
    /// </summary>
    internal static class RecordCopier
    {
        private static readonly Type[] ValueTypes = { typeof(int), typeof(int?), typeof(float), typeof(double), typeof(bool), typeof(string), typeof(long) };

        /// <summary>
        /// A new record of the same type with the values (not the keys, parents or children) of
        /// the record.
        /// </summary>
        internal static T CopyValues<T>(T source) where T : class, new()
        {
            T copy = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || !ValueTypes.Contains(property.PropertyType))
                    continue;
                if (property.Name.EndsWith("_id", StringComparison.Ordinal))
                    continue;
                property.SetValue(copy, property.GetValue(source));
            }
            return copy;
        }

        /// <summary>
        /// Copies the network record with its sites, legs and their connections, common control
        /// groups, movement class settings, result targets, scenarios and routes. siteMap maps
        /// the site records to those the copy stands on (null: the same sites). Outputs are not
        /// copied.
        /// </summary>
        internal static Records.Network CloneNetwork(Records.Network source, Dictionary<Records.Site, Records.Site> siteMap,
            bool includeAssignSchemes, Records.AssignVolumeBin volumeBin)
        {
            Records.Network copy = CopyValues(source);
            copy.Project = source.Project;
            copy.NetworkFolder = source.NetworkFolder;

            Dictionary<Records.NetworkCCG, Records.NetworkCCG> ccgs = new Dictionary<Records.NetworkCCG, Records.NetworkCCG>();
            foreach (Records.NetworkCCG ccg in source.NetworkCCGs)
            {
                Records.NetworkCCG ccgCopy = CopyValues(ccg);
                ccgCopy.Network = copy;
                copy.NetworkCCGs.Add(ccgCopy);
                ccgs[ccg] = ccgCopy;
            }

            Dictionary<Records.NetworkSite, Records.NetworkSite> sites = new Dictionary<Records.NetworkSite, Records.NetworkSite>();
            Dictionary<Records.NetworkLeg, Records.NetworkLeg> legs = new Dictionary<Records.NetworkLeg, Records.NetworkLeg>();
            foreach (Records.NetworkSite networkSite in source.NetworkSites)
            {
                Records.NetworkSite siteCopy = CopyValues(networkSite);
                siteCopy.Network = copy;
                siteCopy.Site = siteMap == null || networkSite.Site == null ? networkSite.Site : siteMap[networkSite.Site];
                if (networkSite.NetworkCCG != null)
                    siteCopy.NetworkCCG = ccgs[networkSite.NetworkCCG];
                copy.NetworkSites.Add(siteCopy);
                sites[networkSite] = siteCopy;
                foreach (Records.NetworkLeg networkLeg in networkSite.NetworkLegs)
                {
                    Records.NetworkLeg legCopy = CopyValues(networkLeg);
                    legCopy.NetworkSite = siteCopy;
                    legCopy.Leg = MapLeg(networkLeg.Leg, networkSite.Site, siteCopy.Site);
                    siteCopy.NetworkLegs.Add(legCopy);
                    legs[networkLeg] = legCopy;
                }
            }

            foreach (Records.NetworkLeg networkLeg in legs.Keys.ToList())
            {
                foreach (Records.NetworkLegConnection connection in networkLeg.NetworkLegConnection1s)
                {
                    if (connection.NetworkLeg2 == null || !legs.ContainsKey(connection.NetworkLeg2))
                        continue;
                    Records.NetworkLegConnection connectionCopy = CopyValues(connection);
                    connectionCopy.NetworkLeg1 = legs[networkLeg];
                    connectionCopy.NetworkLeg2 = legs[connection.NetworkLeg2];
                    legs[networkLeg].NetworkLegConnection1s.Add(connectionCopy);
                    legs[connection.NetworkLeg2].NetworkLegConnection2s.Add(connectionCopy);
                }
            }

            foreach (Records.Network_mc networkMC in source.Network_mcs)
            {
                Records.Network_mc mcCopy = CopyValues(networkMC);
                mcCopy.Network = copy;
                copy.Network_mcs.Add(mcCopy);
            }

            Dictionary<Records.Route, Records.Route> routes = new Dictionary<Records.Route, Records.Route>();
            foreach (Records.Route route in source.Routes)
            {
                Records.Route routeCopy = CloneRoute(route, ns => sites[ns]);
                routeCopy.Network = copy;
                copy.Routes.Add(routeCopy);
                routes[route] = routeCopy;
            }

            foreach (Records.NetworkResultTarget target in source.NetworkResultTargets)
            {
                Records.NetworkResultTarget targetCopy = CopyValues(target);
                targetCopy.Network = copy;
                targetCopy.NetworkSite = target.NetworkSite == null ? null : sites[target.NetworkSite];
                targetCopy.Route = target.Route == null ? null : routes[target.Route];
                copy.NetworkResultTargets.Add(targetCopy);
            }

            foreach (Records.NetworkScenario scenario in source.NetworkScenarios)
            {
                Records.NetworkScenario scenarioCopy = CopyValues(scenario);
                scenarioCopy.Network = copy;
                foreach (Records.NetworkSiteScenario siteScenario in scenario.NetworkSiteScenarios)
                {
                    Records.NetworkSiteScenario siteScenarioCopy = CopyValues(siteScenario);
                    siteScenarioCopy.NetworkScenario = scenarioCopy;
                    siteScenarioCopy.NetworkSite = siteScenario.NetworkSite == null ? null : sites[siteScenario.NetworkSite];
                    scenarioCopy.NetworkSiteScenarios.Add(siteScenarioCopy);
                }
                copy.NetworkScenarios.Add(scenarioCopy);
            }

            foreach (Records.Analysis analysis in source.Analyses)
                copy.Analyses.Add(CopyValues(analysis));

            if (includeAssignSchemes)
            {
                foreach (Records.AssignSchemeFolder folder in source.AssignSchemeFolders)
                {
                    Records.AssignSchemeFolder folderCopy = CopyValues(folder);
                    folderCopy.Network = copy;
                    foreach (Records.AssignScheme scheme in folder.AssignSchemes)
                    {
                        Records.AssignScheme schemeCopy = CloneAssignScheme(scheme, sites, legs, volumeBin ?? scheme.VolumeBin);
                        schemeCopy.AssignSchemeFolder = folderCopy;
                        folderCopy.AssignSchemes.Add(schemeCopy);
                    }
                    copy.AssignSchemeFolders.Add(folderCopy);
                }
            }
            return copy;
        }

        private static Records.Leg MapLeg(Records.Leg leg, Records.Site from, Records.Site to)
        {
            if (leg == null || to == null || from == to)
                return leg;
            return to.Legs.FirstOrDefault(l => l.Orientation == leg.Orientation);
        }

        /// <summary>
        /// Copies the route record with its sites (mapped by siteMap), lane approaches and
        /// movement class settings.
        /// </summary>
        internal static Records.Route CloneRoute(Records.Route source, Func<Records.NetworkSite, Records.NetworkSite> siteMap)
        {
            Records.Route copy = CopyValues(source);
            copy.Network = source.Network;
            copy.RouteFolder = source.RouteFolder;
            foreach (Records.RouteNwSite routeSite in source.RouteNwSites)
            {
                Records.RouteNwSite routeSiteCopy = CopyValues(routeSite);
                routeSiteCopy.Route = copy;
                routeSiteCopy.NetworkSite = routeSite.NetworkSite == null ? null : siteMap(routeSite.NetworkSite);
                foreach (Records.RouteLaneApproach laneApproach in routeSite.RouteLaneApproaches)
                {
                    Records.RouteLaneApproach laneApproachCopy = CopyValues(laneApproach);
                    laneApproachCopy.RouteNwSite = routeSiteCopy;
                    routeSiteCopy.RouteLaneApproaches.Add(laneApproachCopy);
                }
                copy.RouteNwSites.Add(routeSiteCopy);
            }
            foreach (Records.Route_mc routeMC in source.Route_mcs)
            {
                Records.Route_mc mcCopy = CopyValues(routeMC);
                mcCopy.Route = copy;
                copy.Route_mcs.Add(mcCopy);
            }
            return copy;
        }

        /// <summary>
        /// Copies the scheme record with its parameters, zones (on the copied sites and legs) and
        /// demand scenarios; outputs are not copied.
        /// </summary>
        internal static Records.AssignScheme CloneAssignScheme(Records.AssignScheme source, Dictionary<Records.NetworkSite, Records.NetworkSite> sites,
            Dictionary<Records.NetworkLeg, Records.NetworkLeg> legs, Records.AssignVolumeBin volumeBin)
        {
            Records.AssignScheme copy = CopyValues(source);
            copy.VolumeBin = volumeBin;
            foreach (Records.AssignSchemeParameter parameter in source.AssignSchemeParameters)
            {
                Records.AssignSchemeParameter parameterCopy = CopyValues(parameter);
                parameterCopy.AssignScheme = copy;
                copy.AssignSchemeParameters.Add(parameterCopy);
            }
            foreach (Records.AssignSchemeZone zone in source.SchemeZones)
            {
                Records.AssignSchemeZone zoneCopy = CopyValues(zone);
                zoneCopy.AssignScheme = copy;
                zoneCopy.Zone = volumeBin == source.VolumeBin || zone.Zone == null ? zone.Zone
                    : volumeBin?.Zones.FirstOrDefault(z => z.ID == zone.Zone.ID);
                zoneCopy.NetworkSite = zone.NetworkSite == null || sites == null ? zone.NetworkSite : sites[zone.NetworkSite];
                foreach (Records.AssignSchemeZoneConnection connection in zone.ZoneConnections)
                {
                    Records.AssignSchemeZoneConnection connectionCopy = CopyValues(connection);
                    connectionCopy.SchemeZone = zoneCopy;
                    connectionCopy.NetworkLeg = connection.NetworkLeg == null || legs == null ? connection.NetworkLeg : legs[connection.NetworkLeg];
                    zoneCopy.ZoneConnections.Add(connectionCopy);
                }
                copy.SchemeZones.Add(zoneCopy);
            }
            foreach (Records.AssignSchemeDemandScenario scenario in source.SchemeDemandScenarios)
            {
                Records.AssignSchemeDemandScenario scenarioCopy = CopyValues(scenario);
                scenarioCopy.AssignScheme = copy;
                foreach (Records.AssignSchemeVolumeSet volumeSet in scenario.SchemeVolumeSets)
                {
                    Records.AssignSchemeVolumeSet volumeSetCopy = CopyValues(volumeSet);
                    volumeSetCopy.DemandScenario = scenarioCopy;
                    volumeSetCopy.VolumeSet = volumeBin == source.VolumeBin || volumeSet.VolumeSet == null ? volumeSet.VolumeSet
                        : volumeBin?.VolumeSets.FirstOrDefault(v => v.ID == volumeSet.VolumeSet.ID);
                    scenarioCopy.SchemeVolumeSets.Add(volumeSetCopy);
                }
                copy.SchemeDemandScenarios.Add(scenarioCopy);
            }
            return copy;
        }

        /// <summary>
        /// Copies the zone group with its zones, classes, O-D selections and volume sets (each
        /// with its trip matrix on the copied zones).
        /// </summary>
        internal static Records.AssignVolumeBin CloneVolumeBin(Records.AssignVolumeBin source)
        {
            Records.AssignVolumeBin copy = CopyValues(source);
            Dictionary<Records.AssignZone, Records.AssignZone> zones = new Dictionary<Records.AssignZone, Records.AssignZone>();
            foreach (Records.AssignZone zone in source.Zones)
            {
                Records.AssignZone zoneCopy = CopyValues(zone);
                zoneCopy.VolumeBin = copy;
                copy.Zones.Add(zoneCopy);
                zones[zone] = zoneCopy;
            }
            foreach (Records.AssignVolumeMC volumeMC in source.VolumeMCs)
            {
                Records.AssignVolumeMC mcCopy = CopyValues(volumeMC);
                mcCopy.VolumeBin = copy;
                copy.VolumeMCs.Add(mcCopy);
            }
            foreach (Records.AssignVolumeSet volumeSet in source.VolumeSets)
            {
                Records.AssignVolumeSet setCopy = CloneVolumeSet(volumeSet, z => z == null ? null : zones[z]);
                setCopy.VolumeBin = copy;
                copy.VolumeSets.Add(setCopy);
            }
            foreach (Records.AssignZoneODSelection selection in source.ODSelections)
            {
                Records.AssignZoneODSelection selectionCopy = CopyValues(selection);
                selectionCopy.VolumeBin = copy;
                foreach (Records.AssignZoneODSelectionItem item in selection.AssignZoneODSelectionItems)
                {
                    Records.AssignZoneODSelectionItem itemCopy = CopyValues(item);
                    itemCopy.AssignZoneODSelection = selectionCopy;
                    itemCopy.OriginZone = item.OriginZone == null ? null : zones[item.OriginZone];
                    itemCopy.DestinationZone = item.DestinationZone == null ? null : zones[item.DestinationZone];
                    selectionCopy.AssignZoneODSelectionItems.Add(itemCopy);
                }
                copy.ODSelections.Add(selectionCopy);
            }
            return copy;
        }

        /// <summary>
        /// Copies the volume set with its trip matrix; zoneMap gives the zones of the copy.
        /// </summary>
        internal static Records.AssignVolumeSet CloneVolumeSet(Records.AssignVolumeSet source, Func<Records.AssignZone, Records.AssignZone> zoneMap)
        {
            Records.AssignVolumeSet copy = CopyValues(source);
            copy.VolumeBin = source.VolumeBin;
            foreach (Records.AssignTripMatrix matrix in source.TripMatrices)
            {
                Records.AssignTripMatrix matrixCopy = CopyValues(matrix);
                matrixCopy.VolumeSet = copy;
                foreach (Records.AssignTripMatrixZone matrixZone in matrix.MatrixZones)
                {
                    Records.AssignTripMatrixZone zoneCopy = CopyValues(matrixZone);
                    zoneCopy.TripMatrix = matrixCopy;
                    zoneCopy.Zone = zoneMap(matrixZone.Zone);
                    foreach (Records.AssignTripMatrixZoneMC zoneMC in matrixZone.ZoneMCs)
                    {
                        Records.AssignTripMatrixZoneMC zoneMCCopy = CopyValues(zoneMC);
                        zoneMCCopy.MatrixZone = zoneCopy;
                        zoneCopy.ZoneMCs.Add(zoneMCCopy);
                    }
                    matrixCopy.MatrixZones.Add(zoneCopy);
                }
                foreach (Records.AssignTripMatrixZoneOD od in matrix.MatrixZoneODs)
                {
                    Records.AssignTripMatrixZoneOD odCopy = CopyValues(od);
                    odCopy.TripMatrix = matrixCopy;
                    odCopy.OriginZone = zoneMap(od.OriginZone);
                    odCopy.DestinationZone = zoneMap(od.DestinationZone);
                    foreach (Records.AssignTripMatrixZoneODMC odMC in od.MatrixZoneODMCs)
                    {
                        Records.AssignTripMatrixZoneODMC odMCCopy = CopyValues(odMC);
                        odMCCopy.MatrixZoneOD = odCopy;
                        odCopy.MatrixZoneODMCs.Add(odMCCopy);
                    }
                    matrixCopy.MatrixZoneODs.Add(odCopy);
                }
                copy.TripMatrices.Add(matrixCopy);
            }
            return copy;
        }
    }
}
