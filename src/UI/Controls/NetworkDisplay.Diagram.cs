/*
 * Fills in the text and superscript marks of two curved link controls that represent one network
 * leg connection, based on which vehicle arrow property is selected for display. The approach link
 * always shows values from the second leg (leg2Output, movement2Output, NetworkLeg2), and the exit
 * link shows values from the first leg. An MCClass of 0 shows totals, and any other value looks up
 * that class's records. ShowArrivalValues and ShowInputValues choose between capacity-constrained,
 * input-volume and plain output figures. Some cases also record footnotes or set
 * bHasUserSpecifiedCapacityAdj as side effects on the display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

//-------------------------------------------------------------------------------------------------

public partial class NetworkDisplay : SimpleDisplay
{

    //---------------------------------------------------------------------------------------------

    protected virtual void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
    {
        // The selected property decides which case runs. A name that matches no case leaves both
        // controls unchanged, so any text they already hold stays as it was.
        string property = MovementDisplayInfo.Property_arrowtext_vehicle;
        // Both converters are created on every call. The arrow color converter is used only by
        // Prob_blockage and the speed converter only by Travel_speed, where each is called to
        // return a float rather than a color.
        MovementDisplayArrowColorConverter arrowColorConverter = new MovementDisplayArrowColorConverter();
        SpeedEfficiencyArrowColorConverter speedConverter = new SpeedEfficiencyArrowColorConverter();

        // Only the movement outputs are checked here. leg1Output, leg2Output and connection are
        // used without a null check in several cases below.
        if (movement1Output == null || movement2Output == null)
            return;

        switch (property)
        {
            case "Net_inflow":
                // If neither link is on the route, there is nothing to label and the footnote
                // checks further down are skipped as well.
                if (approachLinkControl.NotInRoute && exitLinkControl.NotInRoute)
                    break;

                // Class 0 reads the leg-level totals directly. Any other class falls through to
                // the per-class lookup after this block.
                if (MCClass == 0)
                {
                    float arr_flow, arr_flow1;
                    // Arrival mode shows the capacity-constrained inflow. Otherwise the plain
                    // inflow is shown, and each link reads from its own leg.
                    if (ShowArrivalValues)
                    {
                        arr_flow = leg2Output.Net_inflow_capconstr;
                        arr_flow1 = leg1Output.Net_inflow_capconstr;
                    }
                    else
                    {
                        arr_flow = leg2Output.Net_inflow;
                        arr_flow1 = leg1Output.Net_inflow;
                    }
                    if (!approachLinkControl.NotInRoute)
                        approachLinkControl.Text = string.Format("{0:F0}", arr_flow);
                    if (!exitLinkControl.NotInRoute)
                        exitLinkControl.Text = string.Format("{0:F0}", arr_flow1);
                    break;
                }

                // Per-class inflow takes the first leg record whose MC_class matches. If a leg has
                // no such record, it shows 0 instead of failing.
                double NetFlowMC, NetFlowMC1;
                if (ShowArrivalValues)
                {
                    NetFlowMC = leg2Output.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault()?.Net_inflow_capconstr ?? 0;
                    NetFlowMC1 = leg1Output.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault()?.Net_inflow_capconstr ?? 0;
                }
                else
                {
                    NetFlowMC = leg2Output.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault()?.Net_inflow ?? 0;
                    NetFlowMC1 = leg1Output.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault()?.Net_inflow ?? 0;
                }
                if (!approachLinkControl.NotInRoute)
                    approachLinkControl.Text = string.Format("{0:F0}", NetFlowMC);
                if (!exitLinkControl.NotInRoute)
                    exitLinkControl.Text = string.Format("{0:F0}", NetFlowMC1);

                // Each flag is true when at least one of the leg's existing movements has an
                // existing record for the selected class. The flags decide whether the popup gets
                // a "class not available" footnote.
                bool approachHasMC = leg2Output.Leg.SortedExistingMovVehODs.Any(m => m.CurrentVersionMovementVehicleODMCs.Any(mc => mc.Exists && mc.MC_class == MCClass));
                bool exitHasMC = leg1Output.Leg.SortedExistingMovVehODs.Any(m => m.CurrentVersionMovementVehicleODMCs.Any(mc => mc.Exists && mc.MC_class == MCClass));

                // If neither leg carries the class, a footnote is always added. If only one leg
                // carries it, a footnote is added only when the legs are linked in the matching
                // direction through ApproachConnectedLeg and ExitConnectedLeg, as the two branches
                // below check.
                if (!approachHasMC && !exitHasMC)
                {
                    AddPopupMovClassNAFootnote();
                }
                else if (approachHasMC && !exitHasMC)
                {
                    if (connection.NetworkLeg1.ApproachConnectedLeg == connection.NetworkLeg2 && connection.NetworkLeg2.ExitConnectedLeg == connection.NetworkLeg1)
                        AddPopupMovClassNAFootnote();
                }
                else if (!approachHasMC && exitHasMC)
                {
                    if (connection.NetworkLeg1.ExitConnectedLeg == connection.NetworkLeg2 && connection.NetworkLeg2.ApproachConnectedLeg == connection.NetworkLeg1)
                        AddPopupMovClassNAFootnote();
                }
                break;

            case "Approach_distance":

                // Unlike the other cases, this one ignores NotInRoute, so both links are labelled
                // even when they are off the route.
                Leg leg1 = connection.NetworkLeg1.Leg;
                Leg leg2 = connection.NetworkLeg2.Leg;

                // A superscript "1" marks a mismatch between the two legs' distances. For example,
                // leg2.Approach_distance = 200 and leg1.ExitDistanceApplied = 150 gives the
                // approach link the text "200" with "1" above it, while equal values leave the
                // superscript empty.
                approachLinkControl.SuperRunText = leg2.Approach_distance != leg1.ExitDistanceApplied ? "1" : "";
                exitLinkControl.SuperRunText = leg2.ExitDistanceApplied != leg1.Approach_distance ? "1" : "";
                approachLinkControl.Text = string.Format("{0:F0}", leg2.Approach_distance);
                // The exit link shows leg1's approach distance, which is the value its mismatch
                // check above compares against leg2.ExitDistanceApplied.
                exitLinkControl.Text = string.Format("{0:F0}", leg1.Approach_distance);

                // Each non-empty superscript is passed as a key to addFootnote, so the popup can
                // explain the mark.
                if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
                    addFootnote(fnDict, (approachLinkControl.SuperRunText));
                if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
                    addFootnote(fnDict, (exitLinkControl.SuperRunText));
                break;

            // No text is set for approach speed, so the controls keep whatever text they already
            // had.
            case "Approach_speed":
                break;

            case "Prob_blockage":
                // The converter is asked for the movement's Prob_blockage as a float. "P1" formats
                // it as a percentage with one decimal in the current culture, so 0.125 shows as
                // 12.5 percent.
                if (!approachLinkControl.NotInRoute)
                    approachLinkControl.Text = string.Format("{0:P1}", (float)arrowColorConverter.Convert(new object[] { movement2Output, "Prob_blockage" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                if (!exitLinkControl.NotInRoute)
                    exitLinkControl.Text = string.Format("{0:P1}", (float)arrowColorConverter.Convert(new object[] { movement1Output, "Prob_blockage" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                break;

            case "Capacity_adj":

                if (!approachLinkControl.NotInRoute)
                {
                    int AdjustCapacityMethod2 = 0;
                    string capadjusterror2 = "";
                    // OutputLegCapAdjVal returns the text to show and, through out parameters, a
                    // method code and an error string. The method code decides below whether the
                    // error string becomes the superscript.
                    approachLinkControl.Text = OutputLegCapAdjVal(movement2Output, out AdjustCapacityMethod2, out capadjusterror2);

                    // Method 2 always counts as user-specified. Method 4 counts only when a
                    // network or a selected network site is set. In either case the display-wide
                    // flag is raised and the error string is shown as a superscript.
                    if (AdjustCapacityMethod2 == 2 || (AdjustCapacityMethod2 == 4 && (Network != null || SelectedNetworkSite != null)))
                    {
                        bHasUserSpecifiedCapacityAdj = true;
                        approachLinkControl.SuperRunText = capadjusterror2;
                    }
                }

                if (!exitLinkControl.NotInRoute)
                {
                    // The exit side repeats the approach logic with movement1Output. It sets the
                    // same shared flag, so either link can raise it.
                    int AdjustCapacityMethod1 = 0;
                    string capadjusterror1 = "";
                    exitLinkControl.Text = OutputLegCapAdjVal(movement1Output, out AdjustCapacityMethod1, out capadjusterror1);

                    if (AdjustCapacityMethod1 == 2 || (AdjustCapacityMethod1 == 4 && (Network != null || SelectedNetworkSite != null)))
                    {
                        bHasUserSpecifiedCapacityAdj = true;
                        exitLinkControl.SuperRunText = capadjusterror1;
                    }
                }

                break;

            case "Travel_speed":
                if (!approachLinkControl.NotInRoute)
                {
                    // The speed converter gets the route as its third element when one is set, and
                    // the network otherwise. The result is shown with two decimals, for example
                    // 42.5 becomes "42.50".
                    if (Route != null)
                        approachLinkControl.Text = string.Format("{0:F2}", (float)speedConverter.Convert(new object[] { movement2Output, "Travel_speed", Route }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    else
                        approachLinkControl.Text = string.Format("{0:F2}", (float)speedConverter.Convert(new object[] { movement2Output, "Travel_speed", Network }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
                if (!exitLinkControl.NotInRoute)
                {
                    if (Route != null)
                        exitLinkControl.Text = string.Format("{0:F2}", (float)speedConverter.Convert(new object[] { movement1Output, "Travel_speed", Route }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    else
                        exitLinkControl.Text = string.Format("{0:F2}", (float)speedConverter.Convert(new object[] { movement1Output, "Travel_speed", Network }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
                break;

            case "Lane_change":
                if (!approachLinkControl.NotInRoute)
                {
                    // This property reads the legs' outputs.
                    if (MCClass == 0)
                        approachLinkControl.Text = string.Format("{0:F0}", leg2Output.Total_lane_changes);
                    else
                    {
                        // SingleOrDefault expects at most one record per class for a leg. With
                        // none, mc is null and 0 is shown; with two or more matches, LINQ throws.
                        Output_leg_mc mc = leg2Output.CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                        approachLinkControl.Text = string.Format("{0:F0}", mc?.Total_lane_changes ?? 0);
                    }
                }
                if (!exitLinkControl.NotInRoute)
                {
                    if (MCClass == 0)
                        exitLinkControl.Text = string.Format("{0:F0}", leg1Output.Total_lane_changes);
                    else
                    {
                        Output_leg_mc mc = leg1Output.CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                        exitLinkControl.Text = string.Format("{0:F0}", mc?.Total_lane_changes ?? 0);
                    }
                }
                break;

            // Lane flows always show the capacity-constrained flow and ignore ShowArrivalValues
            // and ShowInputValues.
            case "Approach_lane_flows":
                if (!approachLinkControl.NotInRoute)
                {
                    if (MCClass == 0)
                        approachLinkControl.Text = string.Format("{0:F0}", leg2Output.Flow_total_capconstr);
                    else
                    {
                        Output_leg_mc l = leg2Output.CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                        approachLinkControl.Text = string.Format("{0:F0}", l?.Flow_capconstr ?? 0);
                    }
                }
                if (!exitLinkControl.NotInRoute)
                {
                    if (MCClass == 0)
                        exitLinkControl.Text = string.Format("{0:F0}", leg1Output.Flow_total_capconstr);
                    else
                    {
                        Output_leg_mc l = leg1Output.CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                        exitLinkControl.Text = string.Format("{0:F0}", l?.Flow_capconstr ?? 0);
                    }
                }
                break;

            case "Network_flows":
                if (!approachLinkControl.NotInRoute)
                {
                    // Network flows have three sources: capacity-constrained output in arrival
                    // mode, input volumes in input mode, and plain output flow otherwise.
                    if (ShowArrivalValues)
                    {
                        if (MCClass == 0)
                        {
                            // At class 0 the movement output may be either a whole-leg output or a
                            // single movement output, so the type test chooses which
                            // Flow_total_capconstr to read.
                            if (movement2Output is Output_leg)
                                approachLinkControl.Text = string.Format("{0:F0}", ((Output_leg)movement2Output).Flow_total_capconstr);
                            else
                                approachLinkControl.Text = string.Format("{0:F0}", ((Output_movement_vehicle_od)movement2Output).Flow_total_capconstr);
                        }
                        else
                        {
                            // For a non-zero class on the approach side, the output is used as an
                            // Output_leg directly. A missing class record shows 0 and adds the
                            // "class not available" footnote.
                            Output_leg_mc l = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            approachLinkControl.Text = string.Format("{0:F0}", l?.Flow_capconstr ?? 0);
                            if (l is null)
                                AddPopupMovClassNAFootnote();
                        }
                    }
                    else if (ShowInputValues)
                    {
                        // Input volumes come from the volume bin that is selected in the network's
                        // current scenario for the leg's site. When no bin is selected, the
                        // movements' own volumes are used instead.
                        var volumeBin = connection.NetworkLeg2.NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(connection.NetworkLeg2.NetworkSite).SelectedVolumeBin;
                        if (MCClass == 0)
                        {
                            // With a bin, each existing movement's site volume is looked up in the
                            // bin and Total_volume is summed. For example, movements with 120 and
                            // 80 show "200".
                            if (volumeBin != null)
                                approachLinkControl.Text = string.Format("{0:F0}", leg2Output.Leg.SortedExistingMovVehODs.Select(mov => volumeBin.GetSiteVolumeMovVehOD(mov)).Sum(mv => mv.Total_volume));
                            else
                                approachLinkControl.Text = string.Format("{0:F0}", leg2Output.Leg.SortedExistingMovVehODs.Sum(mov => mov.Total_volume));
                        }
                        else
                        {
                            if (volumeBin != null)
                            {
                                // For a non-zero class, each movement contributes its first MC
                                // record whose class matches. With a bin, the volumes are looked
                                // up in that bin before they are summed.
                                IEnumerable<Movement_vehicle_od_mc> movMCs = leg2Output.Leg.SortedExistingMovVehODs.Select(mov => mov.Movement_vehicle_od_mcs.FirstOrDefault(o => o.Movement_class.MC_class == MCClass));
                                approachLinkControl.Text = string.Format("{0:F0}", movMCs.Select(movMC => volumeBin.GetSiteVolumeMovVehODMC(movMC)).Sum(mov => mov.Volume));
                            }
                            else
                            {
                                IEnumerable<Movement_vehicle_od_mc> movMCs = leg2Output.Leg.SortedExistingMovVehODs.Select(mov => mov.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == MCClass));
                                // Without a bin, only records marked Exists are added to the sum.
                                approachLinkControl.Text = string.Format("{0:F0}", movMCs.Where(mov => mov.Exists).Sum(mov => mov.Volume));
                            }
                        }
                    }
                    else
                    {
                        // When neither arrival nor input values are selected, the plain modelled
                        // flow is shown instead of the capacity-constrained flow.
                        if (MCClass == 0)
                        {
                            if (movement2Output is Output_leg)
                                approachLinkControl.Text = string.Format("{0:F0}", ((Output_leg)movement2Output).Flow_total);
                            else
                                approachLinkControl.Text = string.Format("{0:F0}", ((Output_movement_vehicle_od)movement2Output).Flow_total);
                        }
                        else
                        {
                            Output_leg_mc l = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            approachLinkControl.Text = string.Format("{0:F0}", l?.Flow ?? 0);
                            if (l is null)
                                AddPopupMovClassNAFootnote();
                        }
                    }
                }

                if (!exitLinkControl.NotInRoute)
                {
                    if (ShowArrivalValues)
                    {
                        if (MCClass == 0)
                        {
                            // The exit side follows the same three modes, but it reads
                            // movement1Output and the first leg.
                            if (movement1Output is Output_leg)
                                exitLinkControl.Text = string.Format("{0:F0}", ((Output_leg)movement1Output).Flow_total_capconstr);
                            else
                                exitLinkControl.Text = string.Format("{0:F0}", ((Output_movement_vehicle_od)movement1Output).Flow_total_capconstr);
                        }
                        else if (movement1Output is Output_leg)
                        {
                            Output_leg_mc l = ((Output_leg)movement1Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            exitLinkControl.Text = string.Format("{0:F0}", l?.Flow_capconstr ?? 0);
                            if (l is null)
                                AddPopupMovClassNAFootnote();
                        }
                        else
                        {
                            Output_movement_vehicle_od_mc odMC = ((Output_movement_vehicle_od)movement1Output).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            exitLinkControl.Text = string.Format("{0:F0}", odMC?.Flow_capconstr ?? 0);
                            if (odMC is null)
                                AddPopupMovClassNAFootnote();
                        }
                    }
                    else if (ShowInputValues)
                    {
                        // The volume bin is found through the first leg's site, so the two links
                        // may read from different site scenarios.
                        var volumeBin = connection.NetworkLeg1.NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(connection.NetworkLeg1.NetworkSite).SelectedVolumeBin;
                        if (MCClass == 0)
                        {
                            if (volumeBin != null)
                                exitLinkControl.Text = string.Format("{0:F0}", leg1Output.Leg.SortedExistingMovVehODs.Select(mov => volumeBin.GetSiteVolumeMovVehOD(mov)).Sum(mov => mov.Total_volume));
                            else
                                exitLinkControl.Text = string.Format("{0:F0}", leg1Output.Leg.SortedExistingMovVehODs.Sum(mov => mov.Total_volume));
                        }
                        else
                        {
                            if (volumeBin != null)
                            {
                                IEnumerable<Movement_vehicle_od_mc> movMCs = leg1Output.Leg.SortedExistingMovVehODs.Select(mov => mov.Movement_vehicle_od_mcs.FirstOrDefault(o => o.Movement_class.MC_class == MCClass));
                                // With a bin, records are filtered on Exists before their volumes
                                // are looked up and summed.
                                exitLinkControl.Text = string.Format("{0:F0}", movMCs.Where(mov => mov.Exists).Select(movMC => volumeBin.GetSiteVolumeMovVehODMC(movMC)).Sum(mov => mov.Volume));
                            }
                            else
                            {
                                IEnumerable<Movement_vehicle_od_mc> movMCs = leg1Output.Leg.SortedExistingMovVehODs.Select(mov => mov.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == MCClass));
                                exitLinkControl.Text = string.Format("{0:F0}", movMCs.Where(mov => mov.Exists).Sum(mov => mov.Volume));
                            }
                        }
                    }
                    else
                    {
                        // For plain output values on the exit side, the type test and class lookup
                        // follow the arrival branch above, but they read Flow instead of
                        // Flow_capconstr.
                        if (MCClass == 0)
                        {
                            if (movement1Output is Output_leg)
                                exitLinkControl.Text = string.Format("{0:F0}", ((Output_leg)movement1Output).Flow_total);
                            else
                                exitLinkControl.Text = string.Format("{0:F0}", ((Output_movement_vehicle_od)movement1Output).Flow_total);
                        }
                        else if (movement1Output is Output_leg)
                        {
                            Output_leg_mc l = ((Output_leg)movement1Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            exitLinkControl.Text = string.Format("{0:F0}", l?.Flow ?? 0);
                            if (l is null)
                                AddPopupMovClassNAFootnote();
                        }
                        else
                        {
                            // A movement output with no record for the selected class shows 0 and
                            // adds the "class not available" footnote, the same as a leg output
                            // does.
                            Output_movement_vehicle_od_mc odMC = ((Output_movement_vehicle_od)movement1Output).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                            exitLinkControl.Text = string.Format("{0:F0}", odMC?.Flow ?? 0);
                            if (odMC is null)
                                AddPopupMovClassNAFootnote();
                        }
                    }
                }

                break;
        }
    }

}
