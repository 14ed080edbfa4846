/*
 * Fills an information popup for one link on the host canvas with the flows around that link. It
 * shows per-movement values leaving the upstream site onto the link, per-movement values entering
 * the downstream site from it, pedestrian crossings at the downstream leg, and the totals and net
 * inflow between the two ends. Popup_Populate runs as one top-to-bottom pass: it resolves the
 * upstream and downstream output data, picks the scenario volume sources, and builds two movement
 * lists and a pedestrian list. It then chooses a rotation of 0, 90, 180 or 270 degrees, writes the
 * total labels for that rotation, sets titles and caption, hands the lists to the struct helpers
 * that draw them, and resizes the popup. The local functions at the end share the method's locals,
 * most of all the host canvas's selected movement class, and are called from the steps above them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.Controls
{
    public partial class CanvasInfoPopupInOutFlows : CanvasInfoPopup
    {

        /// <summary>
        /// Populates the various elements contained within the popup with data relevant to the selected Link's In/Out flows.
        /// </summary>
        public override void Popup_Populate()
        {
            // Display settings are keyed by the current movement display id; the bracket
            // visibility, the scale and all later sizing read from this one entry.
            DisplayIdSettings displaySettings = DisplayIdSettings.displayIdSettingsDict[(enumSIResourcesMovementDisplays)Movementdisplay_id];

            bool driveOnLeft = cHostCanvas.DriveOnLeft;
            bool inBracketVisible = displaySettings.inBracketVisible;
            bool outBracketVisible = displaySettings.outBracketVisible;
            // scale multiplies the per-item height or width that the popup gets when the output
            // bracket is hidden.
            double scale = displaySettings.scale;

            // Both totals start at 0 so that downstream flows can be added to outFlow; a total set
            // to null later means no value and is shown as "NA".
            double? inFlow = 0;     // The flow leaving the upstream site
            double? outFlow = 0;    // The flow entering the downstream site

            // list1 is filled only for the upstream side and drawn only when the input bracket is
            // visible; list2 takes the downstream items in every display.
            List<CanvasInfoPopupIOFlowsODStruct> list1 = new List<CanvasInfoPopupIOFlowsODStruct>();   // upstream O/D values
            List<CanvasInfoPopupIOFlowsODStruct> list2 = new List<CanvasInfoPopupIOFlowsODStruct>();   // downstream O/D values
            List<CanvasInfoPopupPedFlowsStruct> pedList = new List<CanvasInfoPopupPedFlowsStruct>();

            IEnumerable<Output_movement_vehicle_od> upstreamODs = null;
            IEnumerable<Output_movement_vehicle_od> downstreamODs = null;
            IEnumerable<Output_movement_ped> downstreamPeds = null;
            IEnumerable<Movement_vehicle_od> existingMovVehODs = null;
            IEnumerable<RouteNwSite> rnwsites;

            Output_leg upstreamLeg = null;
            Output_leg downstreamLeg = null;

            // The host canvas is tried as a single-site display and as a network display; scenario
            // lookup, input volumes, captions and pedestrian rules below branch on which cast
            // succeeded.
            SiteSimpleDisplay siteDisplay = cHostCanvas as SiteSimpleDisplay;
            NetworkDisplay networkDisplay = cHostCanvas as NetworkDisplay;

            // If the host is not a network display, or has no network or assignment scheme, the
            // flag is false, so movements without demand are greyed out further down.
            bool isMinimumDemandApplied = networkDisplay?.Network?.AssignScheme?.SchemeParameter.IsMinimumSiteMovementDemandApplied ?? false;

            // Reference to enumerable of routes
            IEnumerable<Route> routes = networkDisplay?.Routes;
            rnwsites = null;

            // Group id 5 takes a separate path that lists only the downstream site's existing
            // input movements, with no output data and no totals from output legs.
            bool isPedStats = Movementdisplay_group_id == 5;

            // ------------------------------------------------------------

            #region Object reference

            if (isPedStats)
            {
                // Without a site node at the link's end there is nothing to list, so the method
                // returns before any control of the popup has been changed.
                if (!(link.EndNode is SimpleDisplayNode pedEndNode))
                {
                    return;
                }

                // Orientation enums of different types are compared through their int values; only
                // movements whose origin is the leg the link arrives on are kept.
                existingMovVehODs = pedEndNode.Site.SortedExistingMovVehODs.Where(m => (int)m.Origin == (int)link.EndOrientation);
            }
            else
            {
                // the simple display node object from which the link emanates
                if (link.StartNode is SimpleDisplayNode startNode)
                {
                    // The upstream side keeps movements whose destination is the link's start
                    // orientation, i.e. flows leaving the start site onto this link, plus the
                    // output leg on that same orientation.
                    Outputset upstreamOutputset = startNode.SiteOutputset;
                    upstreamODs = upstreamOutputset.Output_movement_vehicle_ods.Where(o => (int)o.Destination == (int)link.StartOrientation);
                    upstreamLeg = upstreamOutputset.Output_legs.Where(o => (int)o.Leg.Orientation == (int)link.StartOrientation).FirstOrDefault();
                }

                // the simple display node object where the link terminates
                if (link.EndNode is SimpleDisplayNode endNode)
                {
                    // The downstream side keeps movements whose origin is the link's end
                    // orientation, i.e. flows arriving from the link, plus that leg's output
                    // record, its pedestrian outputs and the site's existing input movements from
                    // that leg.
                    Outputset downstreamOutputset = endNode.SiteOutputset;

                    if (routes != null && routes.Any())
                    {
                        rnwsites = routes.SelectMany(s => s.RouteNwSites).Where(r => r.NetworkSite.Site == endNode.Site);
                    }

                    downstreamODs = downstreamOutputset.Output_movement_vehicle_ods.Where(o => (int)o.Origin == (int)link.EndOrientation);
                    downstreamLeg = downstreamOutputset.Output_legs.Where(o => (int)o.Leg.Orientation == (int)link.EndOrientation).FirstOrDefault();
                    downstreamPeds = downstreamOutputset.CurrentVersionOutputMovementPeds.Where(p => (int)p.Leg.Orientation == (int)link.EndOrientation);
                    existingMovVehODs = endNode.Site.SortedExistingMovVehODs.Where(m => (int)m.Origin == (int)link.EndOrientation);
                }
            }

            #endregion

            #region Brackets

            // Without the input bracket its two ticks are hidden too, and the main flow line is
            // moved and given a new end point; the popup itself is narrowed to match in the size
            // region.
            if (!inBracketVisible)
            {
                InBracket.Visibility = Visibility.Hidden;
                InTick1.Visibility = Visibility.Hidden;
                InTick2.Visibility = Visibility.Hidden;
                Canvas.SetLeft(MainFlow, 120);
                MainFlow.X2 = 40;
            }

            // Hiding the output bracket also hides the main flow line and its arrowhead, leaving
            // only the movement items; the popup size is then derived from list2 in the size
            // region.
            if (!outBracketVisible)
            {
                OutBracket.Visibility = Visibility.Hidden;
                OutTick1.Visibility = Visibility.Hidden;
                OutTick2.Visibility = Visibility.Hidden;
                MainFlow.Visibility = Visibility.Hidden;
                OutArrowhead.Visibility = Visibility.Hidden;
            }

            #endregion

            #region Scenarios

            // Stays empty unless a downstream output leg supplies its net inflow.
            string diffText = string.Empty;   // The value shown in the 'DiffIn' labels
            // downstreamScenario and siteScenario are the ones read by the input-volume branches
            // below; networkScenario is only the step used to reach downstreamScenario.
            NetworkScenario networkScenario = null;
            SiteScenario siteScenario = null, downstreamScenario = null;
            NetworkSite downstreamNetworkSite = null, upstreamNetworkSite = null;

            // Network sites are found by matching each leg's site, within the first scope that
            // applies: the selected network site's group, the selected site itself, the selected
            // route, all routes, or the whole network.
            if (networkDisplay != null)
            {
                if (networkDisplay.SelectedNetworkSite != null)
                {
                    if (networkDisplay.SelectedNetworkSite.NetworkCCG != null)
                    {
                        if (downstreamLeg != null)
                        {
                            downstreamNetworkSite = networkDisplay.SelectedNetworkSite.NetworkCCG.NetworkSites.FirstOrDefault(s => s.Site == downstreamLeg.Leg.Site);
                        }

                        if (upstreamLeg != null)
                        {
                            upstreamNetworkSite = networkDisplay.SelectedNetworkSite.NetworkCCG.NetworkSites.FirstOrDefault(s => s.Site == upstreamLeg.Leg.Site);
                        }
                    }
                    else
                    {
                        // A selected site outside any group serves as both ends, whatever the
                        // link's legs are.
                        downstreamNetworkSite = networkDisplay.SelectedNetworkSite;
                        upstreamNetworkSite = downstreamNetworkSite;
                    }
                }
                else if (networkDisplay.Route != null)
                {
                    if (downstreamLeg != null)
                    {
                        downstreamNetworkSite = networkDisplay.Route.SortedNwSites_Distinct.FirstOrDefault(s => s.Site == downstreamLeg.Leg.Site);
                    }

                    if (upstreamLeg != null)
                    {
                        upstreamNetworkSite = networkDisplay.Route.SortedNwSites_Distinct.FirstOrDefault(s => s.Site == upstreamLeg.Leg.Site);
                    }
                }
                else if (networkDisplay.Routes != null)
                {
                    if (downstreamLeg != null)
                    {
                        // Sites shared by several routes are kept once by Distinct, and the first
                        // match in route order is taken.
                        downstreamNetworkSite = networkDisplay.Routes.SelectMany(m => m.SortedNwSites_Distinct).Distinct().FirstOrDefault(s => s.Site == downstreamLeg.Leg.Site);
                    }

                    if (upstreamLeg != null)
                    {
                        upstreamNetworkSite = networkDisplay.Routes.SelectMany(m => m.SortedNwSites_Distinct).Distinct().FirstOrDefault(s => s.Site == upstreamLeg.Leg.Site);
                    }
                }
                else
                {
                    if (downstreamLeg != null)
                    {
                        downstreamNetworkSite = networkDisplay.Network.NetworkSites.FirstOrDefault(s => s.Site == downstreamLeg.Leg.Site);
                    }

                    if (upstreamLeg != null)
                    {
                        upstreamNetworkSite = networkDisplay.Network.NetworkSites.FirstOrDefault(s => s.Site == upstreamLeg.Leg.Site);
                    }
                }

                // The scenario comes from the network of the upstream site when one was found,
                // otherwise from the downstream site's network.
                if (upstreamNetworkSite != null)
                {
                    networkScenario = upstreamNetworkSite.Network.SelectedNetworkScenario;
                }
                else if (downstreamNetworkSite != null)
                {
                    networkScenario = downstreamNetworkSite.Network.SelectedNetworkScenario;
                }

                if (upstreamNetworkSite != null && networkScenario != null)
                {
                    networkScenario.GetSiteScenarioByNetworkSite(upstreamNetworkSite);
                }

                if (downstreamNetworkSite != null && networkScenario != null)
                {
                    // The downstream site's scenario in the selected network scenario decides
                    // whether input values come from a scenario volume bin.
                    downstreamScenario = networkScenario.GetSiteScenarioByNetworkSite(downstreamNetworkSite);
                }
            }
            else if (siteDisplay != null)
            {
                // On a single-site display the site's own selected scenario is the only scenario
                // volume source.
                siteScenario = siteDisplay.Site.SelectedSiteScenario;
            }

            #endregion

            #region OD Population

            if (isPedStats)
            {
                if (existingMovVehODs != null)
                {
                    // A non-zero MCClass means one movement class is selected; 0 shows totals over
                    // all classes.
                    if (cHostCanvas.MCClass != 0)
                    {
                        // Items are sorted by their rotational offset, the number of orientation
                        // steps from origin to destination modulo 8; e.g. origin 1 and destination
                        // 3 give (3 + 8 - 1) % 8 = 2, and origin 3 with destination 1 gives 6.
                        foreach (Movement_vehicle_od movVehOD in existingMovVehODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)movVehOD.Destination + 8 - (int)movVehOD.Origin) % 8;
                            // With drive on left an offset of 0 is stored as 8 after sorting, so
                            // such an item keeps its first sorted place yet carries 8, and the
                            // later step that moves offset-0 items to the end, which runs only for
                            // drive on right, never sees it.
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            // Only the first existing class entry that matches the host's selected
                            // class is used.
                            Movement_vehicle_od_mc movVehODMC = movVehOD.ExistingMovVehODMCs.FirstOrDefault(m => IsSelectedClass(m.Movement_class));
                            string text = movVehODMC == null ? "NA" : cHostCanvas.GetInputMovementODMCTextValue(movVehODMC);

                            // Movements are listed only when they are on the route and have an
                            // entry for the class; these items are always grey with no value
                            // colour.
                            if (IsOnRoute((int)movVehOD.Origin, (int)movVehOD.Destination) && movVehODMC != null)
                            {
                                list2.Add(new CanvasInfoPopupIOFlowsODStruct(text, rotationalOffset, Brushes.Gray, false, null));
                            }
                        }
                    }
                    else
                    {
                        foreach (Movement_vehicle_od movVehOD in existingMovVehODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)movVehOD.Destination + 8 - (int)movVehOD.Origin) % 8;
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            // Text and colour both come from the host canvas; only on-route
                            // movements are added.
                            string text = cHostCanvas.GetInputMovementODTextValue(movVehOD);

                            if (IsOnRoute((int)movVehOD.Origin, (int)movVehOD.Destination))
                            {
                                list2.Add(new CanvasInfoPopupIOFlowsODStruct(text, rotationalOffset, Brushes.Gray, false, cHostCanvas.GetInputMovementODTextColour(movVehOD)));
                            }
                        }
                    }
                }
            }
            else if (cHostCanvas.MCClass != 0)
            {
                // Class-specific output leg records; each is null when its leg is missing or has
                // no entry for the selected class.
                Output_leg_mc downstreamLegMC = downstreamLeg?.CurrentVersionOutputLegMCs.Where(m => IsSelectedClass(m.MovementClass)).FirstOrDefault();
                Output_leg_mc upstreamLegMC = upstreamLeg?.CurrentVersionOutputLegMCs.Where(m => IsSelectedClass(m.MovementClass)).FirstOrDefault();

                // upstream link
                if (upstreamODs != null && Movementdisplay_id == 29)
                {
                    // On the upstream side the offset runs from destination to origin, the reverse
                    // of the downstream side: origin 1 and destination 3 give (1 + 8 - 3) % 8 = 6.
                    foreach (Output_movement_vehicle_od od in upstreamODs.OrderBy(m => ((int)m.Origin + 8 - (int)m.Destination) % 8))
                    {
                        // Orientation difference
                        int rotationalOffset = ((int)od.Origin + 8 - (int)od.Destination) % 8;
                        if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                        IEnumerable<Output_movement_vehicle_od_mc> odMCs = od.CurrentVersionOutputMovementVehicleODMCs.Where(m => IsSelectedClass(m.MovementClass));

                        // An OD with no entry for the class is left out; otherwise the matching
                        // entries are summed, e.g. entries of 40 and 15 give 55.
                        if (odMCs.Count() > 0)
                        {
                            double flow = cHostCanvas.ShowArrivalValues ? odMCs.Sum(m => m.Flow_capconstr) : odMCs.Sum(m => m.Flow);
                            list1.Add(new CanvasInfoPopupIOFlowsODStruct(flow, rotationalOffset, Brushes.Orange, false, null));
                        }
                    }

                    // This reads the selected class from the start node's site; if that site has
                    // no such class, the class counts as not included.
                    bool upstreamClassIncluded = (link.StartNode as SimpleDisplayNode).Site.SortedMovementClasses.FirstOrDefault(IsSelectedClass)?.Is_included ?? false;

                    // For upstream output leg, the flow of vehicles exiting the intersection
                    if (upstreamLegMC != null && upstreamClassIncluded)
                    {
                        // Capacity-constrained exiting flow when arrival values are shown,
                        // otherwise the plain exiting flow.
                        inFlow = cHostCanvas.ShowArrivalValues ? upstreamLegMC.Exiting_flow_capconstr : upstreamLegMC.Exiting_flow;
                    }
                    else
                    {
                        // A missing class record or a class not included at the start site shows
                        // "NA" as the in total.
                        inFlow = null;
                    }
                }

                // downstream link
                if (downstreamODs != null)
                {
                    // Display ids 29 and 34 list numeric flows, which are also summed into
                    // outFlow; other ids list text from the host canvas per class entry and leave
                    // outFlow at 0.
                    if (Movementdisplay_id == 29 || Movementdisplay_id == 34)
                    {
                        foreach (Output_movement_vehicle_od od in downstreamODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)od.Destination + 8 - (int)od.Origin) % 8;
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            IEnumerable<Output_movement_vehicle_od_mc> odMCs = od.CurrentVersionOutputMovementVehicleODMCs.Where(m => IsSelectedClass(m.MovementClass));

                            // A skipped OD adds nothing to outFlow and gets no item.
                            if (odMCs.Count() == 0) continue;

                            // The value source is chosen in order: arrival values, then input
                            // volumes, then the modelled output flow.
                            double flow = 0;

                            if (cHostCanvas.ShowArrivalValues)
                            {
                                flow = odMCs.Sum(m => m.Flow_capconstr);
                            }
                            else if (cHostCanvas.ShowInputValues)
                            {
                                try
                                {
                                    // Input volumes come from the downstream site's scenario
                                    // volume bin on a network display, from the site's scenario
                                    // bin on a site display, and otherwise from the leg's existing
                                    // movement class volumes; a scenario whose volume type is None
                                    // is passed over.
                                    if (networkDisplay != null && downstreamScenario != null && downstreamScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                                    {
                                        SiteVolumeMovVehOD volumeOD = downstreamScenario.SelectedVolumeBin?.VolumeMovVehODs.FirstOrDefault(v => (int)v.Origin == (int)od.Origin && (int)v.Destination == (int)od.Destination);
                                        // The class entry inside the volume OD is matched by
                                        // MCClass number rather than by movement class object.
                                        SiteVolumeMovVehODMC volumeODMC = volumeOD?.SiteVolumeMovVehODMCs.FirstOrDefault(m => m.MCClass == cHostCanvas.MCClass);

                                        if (volumeOD != null) flow = volumeODMC.Volume;
                                    }
                                    else if (siteDisplay != null && siteScenario != null && siteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                                    {
                                        SiteVolumeMovVehOD volumeOD = siteScenario.SelectedVolumeBin?.VolumeMovVehODs.FirstOrDefault(v => (int)v.Origin == (int)od.Origin && (int)v.Destination == (int)od.Destination);
                                        SiteVolumeMovVehODMC volumeODMC = volumeOD?.SiteVolumeMovVehODMCs.FirstOrDefault(m => m.MCClass == cHostCanvas.MCClass);

                                        if (volumeOD != null) flow = volumeODMC.Volume;
                                    }
                                    else
                                    {
                                        Movement_vehicle_od_mc movVehODMC = downstreamLeg.Leg.SortedExistingMovVehODs
                                            .FirstOrDefault(m => (int)m.Origin == (int)od.Origin && (int)m.Destination == (int)od.Destination)
                                            .CurrentVersionMovementVehicleODMCs.Where(movmc => movmc.Exists)
                                            .FirstOrDefault(m => IsSelectedClass(m.Movement_class));

                                        if (movVehODMC != null) flow = movVehODMC.Volume;
                                    }
                                }
                                catch (NullReferenceException) { flow = 0; }
                            }
                            else
                            {
                                flow = odMCs.Sum(m => m.Flow);
                            }

                            list2.Add(new CanvasInfoPopupIOFlowsODStruct(flow, rotationalOffset, Brushes.Orange, false, null));
                            // outFlow sums only the listed ODs, so the out total equals the sum of
                            // the shown items; e.g. 120, 300 and 45 give 465.
                            outFlow += flow;
                        }
                    }
                    else
                    {
                        foreach (Output_movement_vehicle_od od in downstreamODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)od.Destination + 8 - (int)od.Origin) % 8;
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            // ODs without an existing output entry for the class are skipped
                            // before the route check.
                            Output_movement_vehicle_od_mc odMC = od.ExistingOutputMovVehODMCs.FirstOrDefault(m => IsSelectedClass(m.MovementClass));
                            if (odMC == null) continue;

                            string text = cHostCanvas.GetMovementODMCTextValue(odMC);
                            if (!IsOnRoute((int)od.Origin, (int)od.Destination)) continue;

                            SiteVolumeMovVehODMC networkVolume = null, siteVolume = null;

                            // These two lookups use the same scenario tests as the input-volume
                            // branch above; when both exist, the network volume decides the
                            // greying.
                            if (networkDisplay != null && downstreamScenario != null && downstreamScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                            {
                                networkVolume = odMC.MovVehODMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(downstreamScenario.SelectedVolumeBin);
                            }

                            if (siteDisplay != null && siteScenario != null && siteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                            {
                                siteVolume = odMC.MovVehODMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(siteScenario.SelectedVolumeBin);
                            }

                            // Movements without demand are greyed out, unless the minimum site movement demand is applied
                            bool isCongested;
                            // Tests run in order: the minimum-demand flag, the network scenario
                            // volume, the site scenario volume, then the movement's own volume;
                            // e.g. a network volume of 0 greys the item even when the movement's
                            // own volume is 200.
                            if (isMinimumDemandApplied) isCongested = false;
                            else if (networkVolume != null) isCongested = networkVolume.Volume == 0;
                            else if (siteVolume != null) isCongested = siteVolume.Volume == 0;
                            else isCongested = odMC.MovVehODMC.Volume == 0;

                            #region color selection
                            System.Windows.Media.Brush colour;

                            if (isCongested)
                            {
                                // Greyed items get this fixed colour and the host canvas is not
                                // asked for one.
                                colour = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#868686");
                            }
                            else
                            {
                                colour = cHostCanvas.GetMovementODMCArrowColour(odMC);
                            }
                            #endregion

                            list2.Add(new CanvasInfoPopupIOFlowsODStruct(text, rotationalOffset, colour, isCongested, null));
                        }
                    }
                }

                // diffText holds the net inflow rounded to a whole number by F0, e.g. 12.6 becomes
                // "13".
                if (downstreamLegMC != null)
                {
                    diffText = string.Format("{0:F0}", cHostCanvas.ShowArrivalValues ? downstreamLegMC.Net_inflow_capconstr : downstreamLegMC.Net_inflow);
                }

                // If the end node is not a site node or its site has no entry for the selected
                // class, the class counts as not included.
                bool downstreamClassIncluded = (link.EndNode as SimpleDisplayNode)?.Site.SortedMovementClasses.FirstOrDefault(IsSelectedClass)?.Is_included ?? false;

                // A missing class leg record or an excluded class shows "NA" for the out total,
                // discarding any sum gathered above.
                if (downstreamLegMC == null || !downstreamClassIncluded)
                {
                    outFlow = null;
                }
            }
            else
            {
                // upstream link
                if (upstreamODs != null && Movementdisplay_id == 29)
                {
                    // The all-classes branch uses the same offset rule as above but reads the OD
                    // totals directly, with no class filter.
                    foreach (Output_movement_vehicle_od od in upstreamODs.OrderBy(m => ((int)m.Origin + 8 - (int)m.Destination) % 8))
                    {
                        // Orientation difference
                        int rotationalOffset = ((int)od.Origin + 8 - (int)od.Destination) % 8;
                        if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                        // Capacity-constrained total when arrival values are shown, otherwise the
                        // plain total.
                        double flow = cHostCanvas.ShowArrivalValues ? od.Flow_total_capconstr : od.Flow_total;
                        list1.Add(new CanvasInfoPopupIOFlowsODStruct(flow, rotationalOffset, Brushes.Orange, false, null));
                    }

                    // For upstream output leg, the flow of vehicles exiting the intersection
                    if (upstreamLeg != null)
                    {
                        // Without an upstream output leg the in total shows "NA".
                        inFlow = cHostCanvas.ShowArrivalValues ? upstreamLeg.Exiting_flow_capconstr : upstreamLeg.Exiting_flow;
                    }
                    else
                    {
                        inFlow = null;
                    }
                }

                // downstream link
                if (downstreamODs != null)
                {
                    if (Movementdisplay_id == 29 || Movementdisplay_id == 34)
                    {
                        // Same source order as the class branch: arrival values, then input
                        // volumes, then the modelled total.
                        foreach (Output_movement_vehicle_od od in downstreamODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)od.Destination + 8 - (int)od.Origin) % 8;
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            double flow = 0;

                            if (cHostCanvas.ShowArrivalValues)
                            {
                                flow = od.Flow_total_capconstr;
                            }
                            else if (cHostCanvas.ShowInputValues)
                            {
                                if (networkDisplay != null && downstreamScenario != null && downstreamScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                                {
                                    // Unlike the class-specific branch, this is not wrapped in a
                                    // try block.
                                    SiteVolumeMovVehOD volumeOD = downstreamScenario.SelectedVolumeBin?.VolumeMovVehODs.FirstOrDefault(v => (int)v.Origin == (int)od.Origin && (int)v.Destination == (int)od.Destination);
                                    // Total_volume is used here, the sum over all classes, in
                                    // place of one class's volume.
                                    if (volumeOD != null) flow = volumeOD.Total_volume;
                                }
                                else if (siteDisplay != null && siteScenario != null && siteScenario.VolumeType != enumSISiteScenarioVolumeTypes.None)
                                {
                                    SiteVolumeMovVehOD volumeOD = siteScenario.SelectedVolumeBin?.VolumeMovVehODs.FirstOrDefault(v => (int)v.Origin == (int)od.Origin && (int)v.Destination == (int)od.Destination);
                                    if (volumeOD != null) flow = volumeOD.Total_volume;
                                }
                                else
                                {
                                    // Falls back to the leg's existing movement total volume; an
                                    // OD without a matching movement keeps 0.
                                    Movement_vehicle_od movVehOD = downstreamLeg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => (int)m.Origin == (int)od.Origin && (int)m.Destination == (int)od.Destination);
                                    if (movVehOD != null) flow = movVehOD.Total_volume;
                                }
                            }
                            else
                            {
                                flow = od.Flow_total;
                            }

                            // Each listed flow is added to outFlow, so the out total matches the
                            // sum of the items.
                            outFlow += flow;
                            list2.Add(new CanvasInfoPopupIOFlowsODStruct(flow, rotationalOffset, Brushes.Orange, false, null));
                        }
                    }
                    else
                    {
                        foreach (Output_movement_vehicle_od od in downstreamODs.OrderBy(m => ((int)m.Destination + 8 - (int)m.Origin) % 8))
                        {
                            int rotationalOffset = ((int)od.Destination + 8 - (int)od.Origin) % 8;
                            if (driveOnLeft && rotationalOffset == 0) rotationalOffset = 8;

                            // Text and arrow colour come from the host canvas; only on-route
                            // movements get an item.
                            string text = cHostCanvas.GetMovementTextValue(od);

                            if (IsOnRoute((int)od.Origin, (int)od.Destination))
                            {
                                list2.Add(new CanvasInfoPopupIOFlowsODStruct(text, rotationalOffset, cHostCanvas.GetMovementArrowColour(od), false, null));
                            }
                        }
                    }
                }

                // pedestrian movements
                if (downstreamPeds != null)
                {
                    // Pedestrian outputs of the downstream leg are ordered by crossing type and
                    // then by stage number before drawing.
                    foreach (Output_movement_ped ped in downstreamPeds.OrderBy(m => m.Type).ThenBy(m => m.Stage_no))
                    {
                        pedList.Add(new CanvasInfoPopupPedFlowsStruct(ped, (enumSIPedMovTypes)ped.Type, cHostCanvas.GetPedMovementTextValue(ped), cHostCanvas.GetPedMovementArrowColour(ped), ped.Stage_no));
                    }
                }

                if (downstreamLeg != null)
                {
                    // Net inflow, capacity-constrained when arrival values are shown, rounded by
                    // F0.
                    diffText = string.Format("{0:F0}", cHostCanvas.ShowArrivalValues ? downstreamLeg.Net_inflow_capconstr : downstreamLeg.Net_inflow);
                }
                else
                {
                    // Without a downstream leg the out total shows "NA" and diffText stays empty.
                    outFlow = null;
                }
            }

            #endregion

            #region Rotation

            // The rotation picks which of the four label sets is filled and how the popup is laid
            // out and sized.
            int rotation = 0;

            // When the end orientation is opposite the start (a difference of 4 steps modulo 8),
            // rotation follows the start orientation: North gives 90, South 270, the three eastern
            // orientations 0 and the three western ones 180.
            if (link.StartNode != null && link.EndNode != null && ((int)link.EndOrientation - (int)link.StartOrientation + 8) % 8 == 4)
            {
                switch (link.StartOrientation)
                {
                    case enumSILegOrientations.North:
                        rotation = 90;
                        break;
                    case enumSILegOrientations.NorthEast:
                    case enumSILegOrientations.East:
                    case enumSILegOrientations.SouthEast:
                        rotation = 0;
                        break;
                    case enumSILegOrientations.South:
                        rotation = 270;
                        break;
                    case enumSILegOrientations.SouthWest:
                    case enumSILegOrientations.West:
                    case enumSILegOrientations.NorthWest:
                        rotation = 180;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The angle is shifted by 90 and brought into 0 to 360; e.g. a text point angle of
                // 10 gives -80, then 280, which lies in the 250 to 290 band and gives 270.
                double angle = link.TextPointAngle - 90;

                while (angle < 0)
                {
                    angle += 360;
                }

                angle %= 360;

                // Bands: up to 70 gives 0, below 110 gives 90, up to 250 gives 180, below 290
                // gives 270, the rest 0; e.g. 100 gives 90 and 200 gives 180.
                if (angle <= 70) rotation = 0;
                else if (angle < 110) rotation = 90;
                else if (angle <= 250) rotation = 180;
                else if (angle < 290) rotation = 270;
                else rotation = 0;
            }

            #endregion

            #region Setting the TotIn, TotOut and DiffIn items

            // All sixteen total and net-inflow labels are hidden first so that only the set for
            // the chosen rotation can show.
            TotIn000.Visibility = Visibility.Hidden;
            TotOut000.Visibility = Visibility.Hidden;
            DiffIn000L.Visibility = Visibility.Hidden;
            DiffIn000R.Visibility = Visibility.Hidden;
            TotIn090.Visibility = Visibility.Hidden;
            TotOut090.Visibility = Visibility.Hidden;
            DiffIn090L.Visibility = Visibility.Hidden;
            DiffIn090R.Visibility = Visibility.Hidden;
            TotIn180.Visibility = Visibility.Hidden;
            TotOut180.Visibility = Visibility.Hidden;
            DiffIn180L.Visibility = Visibility.Hidden;
            DiffIn180R.Visibility = Visibility.Hidden;
            TotIn270.Visibility = Visibility.Hidden;
            TotOut270.Visibility = Visibility.Hidden;
            DiffIn270L.Visibility = Visibility.Hidden;
            DiffIn270R.Visibility = Visibility.Hidden;

            // sizeOfText is the character limit passed to FormatSiteText and TrimToLength; 45
            // stays only for horizontal layouts of display id 29.
            int sizeOfText = 45;

            string outText;

            if (!outFlow.HasValue)
            {
                outText = "NA";
            }
            else if (Movementdisplay_id == 3)
            {
                // Display id 3 shows the downstream leg's LOS string in place of a number.
                outText = downstreamLeg.LOS;
            }
            else
            {
                outText = string.Format("{0:F0}", outFlow);
            }

            // F0 rounds to a whole number, e.g. 1234.4 shows as "1234"; a null in total shows
            // "NA".
            string inText = !inFlow.HasValue ? "NA" : string.Format("{0:F0}", inFlow);

            // Each case fills that rotation's labels; the net inflow is shown only together with
            // the in total, on the left label for drive on left and the right one otherwise.
            switch (rotation)
            {
                case 0:

                    #region case 0:

                    if (outBracketVisible)
                    {
                        TotOut000.Content = outText;
                        TotOut000.Visibility = Visibility.Visible;
                    }

                    if (inBracketVisible)
                    {
                        TotIn000.Content = inText;
                        TotIn000.Visibility = Visibility.Visible;

                        if (driveOnLeft)
                        {
                            DiffIn000L.Content = diffText;
                            DiffIn000L.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            DiffIn000R.Content = diffText;
                            DiffIn000R.Visibility = Visibility.Visible;
                        }
                    }

                    #endregion

                    break;

                case 90:

                    #region case 90:

                    if (outBracketVisible)
                    {
                        TotOut090.Content = outText;
                        TotOut090.Visibility = Visibility.Visible;
                    }

                    if (inBracketVisible)
                    {
                        TotIn090.Content = inText;
                        TotIn090.Visibility = Visibility.Visible;

                        if (driveOnLeft)
                        {
                            DiffIn090L.Content = diffText;
                            DiffIn090L.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            DiffIn090R.Content = diffText;
                            DiffIn090R.Visibility = Visibility.Visible;
                        }
                    }

                    #endregion

                    break;

                case 180:

                    #region case 180:

                    if (outBracketVisible)
                    {
                        TotOut180.Content = outText;
                        TotOut180.Visibility = Visibility.Visible;
                    }

                    if (inBracketVisible)
                    {
                        TotIn180.Content = inText;
                        TotIn180.Visibility = Visibility.Visible;

                        if (driveOnLeft)
                        {
                            DiffIn180L.Content = diffText;
                            DiffIn180L.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            DiffIn180R.Content = diffText;
                            DiffIn180R.Visibility = Visibility.Visible;
                        }
                    }

                    #endregion

                    break;

                case 270:

                    #region case 270:

                    if (outBracketVisible)
                    {
                        TotOut270.Content = outText;
                        TotOut270.Visibility = Visibility.Visible;
                    }

                    if (inBracketVisible)
                    {
                        TotIn270.Content = inText;
                        TotIn270.Visibility = Visibility.Visible;

                        if (driveOnLeft)
                        {
                            DiffIn270L.Content = diffText;
                            DiffIn270L.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            DiffIn270R.Content = diffText;
                            DiffIn270R.Visibility = Visibility.Visible;
                        }
                    }

                    #endregion

                    break;

                default:
                    break;
            }

            #endregion

            #region Set sizeOfText, site titles and caption

            // Vertical rotations use a fixed 277 by 180 frame and move the rotatable and totals
            // canvases; the text limit is 27 with any bracket, else at least 22 and 7 per item,
            // e.g. 5 items give 35.
            if (rotation == 90 || rotation == 270)
            {
                Height = 277;
                Width = 180;

                sizeOfText = outBracketVisible || inBracketVisible ? 27 : Math.Max(22, 7 * list2.Count);

                Canvas.SetLeft(Rotateable, -21);
                Canvas.SetTop(Rotateable, 95);
                Canvas.SetTop(FlowValCanvas, 15);
            }
            else if (Movementdisplay_id != 29)
            {
                // Other horizontal displays get a limit of 22.
                sizeOfText = 22;
            }

            // Either node may be null when the link does not end at a site node; FormatSiteText
            // receives them as they are.
            SimpleDisplayNode ant = link.StartNode as SimpleDisplayNode; // the simple display node object from which the link emanates
            SimpleDisplayNode subj = link.EndNode as SimpleDisplayNode;   // the simple display node object where the link terminates

            if (Movementdisplay_id == 29)
            {
                FormatSiteText(FlowsTitle, "From Site", ant, null, sizeOfText);
                // The end orientation is cast to its short form for the To Site title.
                FormatSiteText(ToSiteTitle, "To Site", subj, (SI.Resources.enumSIOrientationShort)link.EndOrientation, sizeOfText);

                // The arrow points out of the link when more flow leaves the upstream site than enters the downstream site
                double? difference = inFlow.HasValue && outFlow.HasValue ? inFlow.GetValueOrDefault() - outFlow.GetValueOrDefault() : null;
                // Example: in 500 and out 480 give 20, so outflow unless the net inflow text is
                // "0"; a missing out total also counts as outflow, while a missing in total gives
                // a null difference, the comparison is false and inflow is chosen.
                bool isOutflow = (difference > 0.1 || !outFlow.HasValue) && diffText != "0";

                // The arrow points South for outflow with drive on right, and the choice is
                // mirrored for drive on left.
                enumSILegOrientations arrowOrientation = isOutflow
                    ? (driveOnLeft ? enumSILegOrientations.North : enumSILegOrientations.South)
                    : (driveOnLeft ? enumSILegOrientations.South : enumSILegOrientations.North);

                Arrow arrow = new Arrow()
                {
                    UnselectedBrush = Brushes.Orange,
                    Orientation = arrowOrientation,
                    LocalDestination = enumSILocalTurns.Through_turn,
                    IsSelectable = false,
                    IsRunning = true,
                    Scale = 0.75,
                    Margin = new Thickness(3),
                    Visibility = Visibility.Visible
                };
                // The arrow is measured at 12 by 12 before being added, then placed at left 100
                // and at top 4 or 44 depending on the side of the road.
                arrow.Measure(new Size(12, 12));
                Rotateable.Children.Add(arrow);
                Canvas.SetLeft(arrow, 100);
                Canvas.SetTop(arrow, driveOnLeft ? 4 : 44);

                SetCaption(isOutflow ? "Outflow" : "Inflow");
            }
            else
            {
                // Dummy-arrow links are titled as exits, all others as approaches.
                string prefix = link.IsDummyArrow ? "Exit: " : "App: ";

                FormatSiteText(FlowsTitle, "Site", subj, null, sizeOfText);

                string toSiteText;
                // The name of the downstream site's leg on the link's end orientation.
                string legName = subj?.Site.Legs.Where(l => (int)l.Orientation == (int)link.EndOrientation).FirstOrDefault().Name;

                // A non-empty leg name is appended in brackets, e.g. "App: North [Main]";
                // otherwise only the prefix and orientation are shown.
                if (subj != null && !legName.Equals(""))
                {
                    toSiteText = prefix + link.EndOrientation.ToString() + " [" + legName + "]";
                }
                else
                {
                    toSiteText = prefix + link.EndOrientation.ToString();
                }

                // The title is cut to the same character limit as the site titles.
                ToSiteTitle.Content = TrimToLength(toSiteText, sizeOfText);

                SetCaption(cHostCanvas.GetPopupTitle());
            }

            #endregion

            #region Populate canvases

            // The movement straight ahead is drawn last
            if (!driveOnLeft)
            {
                // Only the first item with offset 0 in each list is moved to the end; the others
                // keep their sorted order.
                if (list1.Any(i => i.OrientationDiff == 0))
                {
                    CanvasInfoPopupIOFlowsODStruct item = list1[list1.FindIndex(x => x.OrientationDiff == 0)];
                    list1.Remove(item);
                    list1.Add(item);
                }

                if (list2.Any(i => i.OrientationDiff == 0))
                {
                    CanvasInfoPopupIOFlowsODStruct item = list2[list2.FindIndex(x => x.OrientationDiff == 0)];
                    list2.Remove(item);
                    list2.Add(item);
                }
            }

            bool pedsAreOn;

            // Assignment movement displays never show pedestrian crossings.
            if (networkDisplay != null && networkDisplay.IsAssignDisplay && networkDisplay.isMovementDisplay)
            {
                pedsAreOn = false;
            }
            else
            {
                pedsAreOn = cHostCanvas.ShowPedMovements && pedList.Any();
            }

            // For other network displays with no selected site and peds still off, peds turn on
            // when the list is non-empty and either end passes the display test: one of three
            // display kinds flagged as a movement display, ids 1 or 11, or id 17 with that end's
            // site IsSignals true.
            if (!pedsAreOn && networkDisplay != null && !(networkDisplay.IsAssignDisplay && networkDisplay.isMovementDisplay) && networkDisplay.SelectedNetworkSite == null)
            {
                NetworkSimpleDisplayProportionQueued proportionQueuedDisplay = networkDisplay as NetworkSimpleDisplayProportionQueued;
                NetworkSimpleDisplayDegSatn degSatnDisplay = networkDisplay as NetworkSimpleDisplayDegSatn;
                NetworkSimpleDisplayLOS losDisplay = networkDisplay as NetworkSimpleDisplayLOS;

                bool displayShowsPeds = (proportionQueuedDisplay != null && proportionQueuedDisplay.isMovementDisplay)
                    || (degSatnDisplay != null && degSatnDisplay.isMovementDisplay)
                    || (losDisplay != null && losDisplay.isMovementDisplay)
                    || Movementdisplay_id == 1
                    || Movementdisplay_id == 11;

                if (link.StartNode != null && (displayShowsPeds || (Movementdisplay_id == 17 && ant != null && ant.Site.IsSignals)))
                {
                    pedsAreOn = pedList.Any();
                }

                if (link.EndNode != null && (displayShowsPeds || (Movementdisplay_id == 17 && subj != null && subj.Site.IsSignals)))
                {
                    pedsAreOn = pedList.Any();
                }
            }

            // These flags let both drawing helpers and the size rules below leave room for
            // slip-lane and staged crossings.
            bool slipLanePeds = pedList.Any(pm => pm.crossingType == enumSIPedMovTypes.Slip_Lane);
            bool stagedPeds = pedList.Any(pm => pm.crossingType == enumSIPedMovTypes.Staged);

            // in0Width is a fixed 100 reserved for the input items; the other three widths start
            // at 0 and are written by the helpers through ref, so the second call and the
            // pedestrian call see what the first call stored.
            double in0Width = 100;
            double in90Width = 0;
            double out90Width = 0;
            double out0Width = 0;

            if (inBracketVisible)
            {
                CanvasInfoPopupIOFlowsODStruct.AddItemsToCanvas(list1, HorizontalAlignment.Left, Rotateable, ODValCanvas, rotation, driveOnLeft, (enumSIResourcesMovementDisplays)Movementdisplay_id, pedsAreOn, slipLanePeds, stagedPeds, MainPopupCanvas.ActualWidth - in0Width, ref in90Width, ref out90Width, in0Width, ref out0Width, InTick1, InTick2, cHostCanvas);
            }

            // Downstream items are always drawn, on the right-hand side, whatever the bracket
            // settings.
            CanvasInfoPopupIOFlowsODStruct.AddItemsToCanvas(list2, HorizontalAlignment.Right, Rotateable, ODValCanvas, rotation, driveOnLeft, (enumSIResourcesMovementDisplays)Movementdisplay_id, pedsAreOn, slipLanePeds, stagedPeds, MainPopupCanvas.ActualWidth - in0Width, ref in90Width, ref out90Width, in0Width, ref out0Width, InTick1, InTick2, cHostCanvas);

            if (pedsAreOn)
            {
                // Pedestrian crossings are drawn after the movement items and are given list2's
                // count.
                CanvasInfoPopupPedFlowsStruct.AddItemsToCanvas(pedList, Rotateable, LabelCanvas, rotation, driveOnLeft, (enumSIResourcesMovementDisplays)Movementdisplay_id, list2.Count, ref in90Width, ref out90Width);
            }

            // ActualWidth and ActualHeight come from the last WPF layout pass; the two overlay
            // canvases take the full size before being trimmed below.
            FlowValCanvas.Width = MainPopupCanvas.ActualWidth;
            FlowValCanvas.Height = MainPopupCanvas.ActualHeight;
            ODValCanvas.Width = MainPopupCanvas.ActualWidth;
            ODValCanvas.Height = MainPopupCanvas.ActualHeight;

            #endregion

            #region Size of the popup

            // Without the input bracket, the space reserved for the input flows is removed
            if (!inBracketVisible)
            {
                // For rotation 0 the content shifts left by the reserved 100 and shrinks, for 90
                // it shifts up; 180 and 270 only shrink the popup. Rotations 0 and 90 keep 10 of
                // the 100, e.g. a size reduction of 90.
                switch (rotation)
                {
                    case 0:
                        Canvas.SetLeft(Rotateable, Canvas.GetLeft(Rotateable) - in0Width);
                        Rotateable.Width = Rotateable.Width - in0Width;
                        ODValCanvas.Width = ODValCanvas.Width - in0Width;
                        FlowValCanvas.Width = FlowValCanvas.Width - in0Width;
                        Width -= in0Width - 10;
                        break;

                    case 90:
                        Canvas.SetTop(Rotateable, Canvas.GetTop(Rotateable) - in0Width);
                        Canvas.SetTop(ODValCanvas, Canvas.GetTop(ODValCanvas) - in0Width);
                        Canvas.SetTop(FlowValCanvas, Canvas.GetTop(FlowValCanvas) - in0Width);
                        ODValCanvas.Height = ODValCanvas.Height - in0Width;
                        FlowValCanvas.Height = FlowValCanvas.Height - in0Width;
                        Height -= in0Width - 10;
                        break;

                    case 180:
                        Width -= in0Width;
                        break;

                    case 270:
                        Height -= in0Width;
                        break;

                    default:
                        break;
                }
            }

            if (!outBracketVisible)
            {
                // Height grows with the item count: at scale 1 with 3 items it is 75 + 84 = 159;
                // slip lanes raise it to at least 135, staged crossings add 30, and no items give
                // a fixed 132 or 100.
                if (rotation == 0 || rotation == 180)
                {
                    Width = 130;
                    Height = 75 + 28 * scale * list2.Count;

                    if (pedsAreOn & slipLanePeds)
                    {
                        Height = Math.Max(Height, 135);
                    }

                    if (pedsAreOn & stagedPeds)
                    {
                        Height += 30;
                    }

                    if (!list2.Any())
                    {
                        Height = slipLanePeds ? 132 : 100;
                    }
                }
                else if (rotation == 90 || rotation == 270)
                {
                    // The vertical width is at least 120, else 10 plus 50 per item at the given
                    // scale, e.g. 160 for 3 items at scale 1; height is 120, or 140 with peds,
                    // plus 5 for staged crossings, or a fixed 90 with no items.
                    Width = Math.Max(120, 10 + 50 * scale * list2.Count);
                    Height = 120 + (pedsAreOn ? 20 : 0);

                    if (pedsAreOn & stagedPeds)
                    {
                        Height += 5;

                        if (slipLanePeds || list2.Count > 2)
                        {
                            Width += 30;
                        }
                    }

                    if (!list2.Any())
                    {
                        Height = 90;
                    }
                }
            }

            if (outBracketVisible && Movementdisplay_id == 34 && (rotation == 0 || rotation == 180))
            {
                Width = 120;
            }

            // The width of the pop-up follows the widest of its titles and the input values
            double captionWidth = TextWidth(Caption);
            // Each width is the measured text plus 5, from the local TextWidth.
            double flowsTitleWidth = TextWidth(FlowsTitle);
            double toSiteTitleWidth = TextWidth(ToSiteTitle);
            // in90Width, set by the drawing helpers, competes with the three titles for the widest
            // element.
            double maxWidth = new double[] { captionWidth, flowsTitleWidth, toSiteTitleWidth, in90Width }.Max();
            double extraWidth;

            // The padding keeps the popup at about caption width plus 25 when the widest title is
            // only slightly longer; e.g. caption 100 and flows title 112 give extra 13 and width
            // 125, while a flows title of 140 gives extra 5 and width 145. Ties go to the caption
            // first.
            if (maxWidth == captionWidth)
            {
                extraWidth = 25;
            }
            else if (maxWidth == flowsTitleWidth)
            {
                extraWidth = flowsTitleWidth - captionWidth < 20 ? 25 - (flowsTitleWidth - captionWidth) : 5;
            }
            else if (maxWidth == toSiteTitleWidth)
            {
                extraWidth = toSiteTitleWidth - captionWidth < 20 ? 25 - (toSiteTitleWidth - captionWidth) : 5;
            }
            else
            {
                // When the input values are widest the padding uses 28 and 10 in place of 25 and
                // 5.
                extraWidth = in90Width - captionWidth < 20 ? 28 - (in90Width - captionWidth) : 10;
            }

            bool isFlowDisplay = Movementdisplay_id == 29 || Movementdisplay_id == 34;

            // For vertical flow displays with output values, rotatable children move down for 90
            // and up for 270 by out0Width, and overlay children move left; TotIn270 is positioned
            // from its right edge, so its right offset grows instead. The method then sets the
            // width and returns, skipping the seven-item step below.
            if (isFlowDisplay && (rotation == 90 || rotation == 270) && out0Width != 0)
            {
                // Reposition all elements to make room for the output values
                foreach (UIElement child in Rotateable.Children)
                {
                    if (rotation == 90)
                    {
                        Canvas.SetTop(child, Canvas.GetTop(child) + out0Width);
                    }
                    else if (rotation == 270)
                    {
                        Canvas.SetTop(child, Canvas.GetTop(child) - out0Width);
                    }
                }

                foreach (UIElement child in ODValCanvas.Children)
                {
                    Canvas.SetLeft(child, Canvas.GetLeft(child) - out0Width);
                }

                foreach (UIElement child in FlowValCanvas.Children)
                {
                    if ((child as Label).Name == TotIn270.Name)
                    {
                        Canvas.SetRight(child, Canvas.GetRight(child) + out0Width);
                    }
                    else
                    {
                        Canvas.SetLeft(child, Canvas.GetLeft(child) - out0Width);
                    }
                }

                Width = maxWidth + extraWidth;
                return;
            }

            // With seven items in either list on a horizontal flow display, all three canvases
            // move down 20 and the popup grows 20 higher.
            if (isFlowDisplay && (rotation == 0 || rotation == 180) && (list1.Count == 7 || list2.Count == 7))
            {
                Canvas.SetTop(Rotateable, Canvas.GetTop(Rotateable) + 20);
                Canvas.SetTop(ODValCanvas, Canvas.GetTop(ODValCanvas) + 20);
                Canvas.SetTop(FlowValCanvas, Canvas.GetTop(FlowValCanvas) + 20);
                Height += 20;
            }

            Width = maxWidth + extraWidth;

            #endregion

            #region Local functions

            bool IsSelectedClass(Movement_class movementClass)
            {
                // A null class never matches; the class is matched by ID against the host's
                // MCClass.
                return movementClass != null && movementClass.ID == cHostCanvas.MCClass;
            }

            // The Movement_class's display abbreviation (short name)
            string ShortName()
            {
                // The resource key is built from the class number; the result is null when no such
                // resource is found.
                return TryFindResource("mc_outputdisplay_shortname_" + cHostCanvas.MCClass)?.ToString();
            }

            string ClassDisplayID(Site site)
            {
                // Uses the display id of the first included class at the site that matches the
                // selection.
                return site.IncludedMovementClasses.FirstOrDefault(IsSelectedClass).Display_id;
            }

            // The label of a user defined class; false when no caption applies
            bool TryGetUserClassLabel(out string label)
            {
                // A site display, or a network display with a selected site, takes that site's
                // display id; otherwise the sites in the route, routes or network scope that
                // include the class are checked. With none, the whole-network scope gives no label
                // while route scopes fall back to the short name.
                label = null;

                if (siteDisplay != null)
                {
                    label = ClassDisplayID(siteDisplay.Site);
                    return true;
                }

                if (networkDisplay == null)
                {
                    return false;
                }

                if (networkDisplay.SelectedNetworkSite != null)
                {
                    label = ClassDisplayID(networkDisplay.SelectedNetworkSite.Site);
                    return true;
                }

                IEnumerable<Site> sites;

                if (networkDisplay.Route != null)
                {
                    sites = networkDisplay.Route.SortedRouteNwSites.Select(r => r.NetworkSite.Site);
                }
                else if (networkDisplay.Routes != null)
                {
                    sites = networkDisplay.Routes.SelectMany(r => r.SortedRouteNwSites).Select(r => r.NetworkSite.Site);
                }
                else
                {
                    sites = networkDisplay.Network.SortedNetworkSites.Select(s => s.Site);
                }

                List<Site> classSites = sites.Where(s => s.IncludedMovementClasses.Any(IsSelectedClass)).ToList();

                if (classSites.Count == 0)
                {
                    if (networkDisplay.Route == null && networkDisplay.Routes == null)
                    {
                        return false;
                    }

                    label = ShortName();
                    return true;
                }

                // The class's display id is shown when all sites agree on it
                string displayID = ClassDisplayID(classSites[0]);
                // When every site with the class reports the same display id it is shown; any
                // disagreement shows the short name.
                label = classSites.All(s => ClassDisplayID(s) == displayID) ? displayID : ShortName();
                return true;
            }

            void SetCaption(string title)
            {
                // MCClass 0 adds " *", other values up to 6 add the short name, values up to 12
                // add the user label in parentheses when one is found; otherwise the caption is
                // left unchanged.
                if (cHostCanvas.MCClass == 0)
                {
                    Caption.Content = title + " *";
                }
                else if (cHostCanvas.MCClass <= 6)
                {
                    Caption.Content = title + " " + ShortName();
                }
                else if (cHostCanvas.MCClass <= 12 && TryGetUserClassLabel(out string label))
                {
                    Caption.Content = title + " (" + label + ")";
                }
            }

            double TextWidth(ContentControl label)
            {
                // Measures the label's own text with its own font family, style, weight, stretch
                // and size, at 1 pixel per DIP, and adds a margin of 5.
                FormattedText formattedText = new FormattedText(label.Content as string, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface(label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch), label.FontSize, Brushes.Black, 1d);

                return formattedText.Width + 5;
            }

            #endregion
        }
    }
}
