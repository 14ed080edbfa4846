/*
 * Sets the caption text of an approach link canvas on the network display, choosing which value to
 * show from the vehicle arrow-text property of the movement display settings. Each property name
 * selects one branch, and most branches leave the text untouched when the link is marked not in
 * route. Values come from the passed output object, from the arrow converters, or from site input
 * volumes, and are filtered by the current movement class, where class 0 selects the total fields.
 * Two branches also touch shared display state: the user-specified capacity flag and a footnote
 * for missing movement-class rows.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls;

public partial class NetworkDisplay : SimpleDisplay, IDisposable
{
    /// <summary>
    /// Only approachLinkControl is written (Text, and SuperRunText for capacity). An unrecognised
    /// property name leaves the control unchanged. For Approach_lane_flows, movement2Output is cast
    /// to Output_leg. For Network_flows, it is cast to Output_leg or otherwise to
    /// Output_movement_vehicle_od, so any other type makes the cast throw.
    /// </summary>
    protected virtual void SetExternalLinkControlText(NetworkLeg networkLeg,
                                                      object movement2Output,
                                                      SimpleDisplayLinkCanvas approachLinkControl,
                                                      object movementMC2Output)
    {
        string propertyName = MovementDisplayInfo.Property_arrowtext_vehicle;

        // The first converter serves blockage and site speed efficiency. The second serves the
        // route and network speed-efficiency ratios.
        var converter = new Classes.MovementDisplayArrowColorConverter();
        var converterSpeed = new Classes.SpeedEfficiencyArrowColorConverter();

        if (propertyName == "Approach_distance")
        {
            // Shown even for links not in route; F0 rounds, so 152.6 becomes "153".
            approachLinkControl.Text = $"{networkLeg.Leg.Approach_distance:F0}";
        }
        else if (propertyName == "Prob_blockage")
        {
            if (!approachLinkControl.NotInRoute)
            {
                // P1 scales by 100 with one decimal in the current culture, so 0.1234 shows as
                // about "12.3 %".
                approachLinkControl.Text = $"{(float)converter.Convert([movement2Output, "Prob_blockage"], typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):P1}";
            }
        }
        else if (propertyName == "Capacity_adj")
        {
            if (!approachLinkControl.NotInRoute)
            {
                int capadjstatus = 0;
                string capadjstatusCharacter = "";
                // Returns the display text and reports a status code and a marker character
                // through the out parameters.
                string val = this.OutputLegCapAdjVal(movement2Output, out capadjstatus, out capadjstatusCharacter);
                approachLinkControl.Text = val;
                // Status 2 always adds the marker; status 4 adds it only when a network or a
                // network site is set. This method only ever sets the flag to true.
                if (System.Convert.ToInt32(capadjstatus) == 2)
                {
                    bHasUserSpecifiedCapacityAdj = true;
                    approachLinkControl.SuperRunText = capadjstatusCharacter;
                }
                else if ((Network != null || SelectedNetworkSite != null) && System.Convert.ToInt32(capadjstatus) == 4)
                {
                    bHasUserSpecifiedCapacityAdj = true;
                    approachLinkControl.SuperRunText = capadjstatusCharacter;
                }
            }
        }
        else if (propertyName == "Travel_speed")
        {
            if (!approachLinkControl.NotInRoute)
            {
                // A selected site uses the first converter's SpeedEfficiency value. F2 shows 0.857
                // as "0.86".
                if (SelectedNetworkSite != null)
                {
                    approachLinkControl.Text = $"{(float)(converter.Convert([movement2Output, "SpeedEfficiency"], typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                }

                // When no network site is selected, the route ratio is used when Route is set,
                // and the network ratio otherwise.
                else if (Route != null)
                {
                    approachLinkControl.Text = $"{(float)(converterSpeed.Convert([movement2Output, "SpeedEfficiencyRatioRoute", Route], typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                }
                else
                {
                    approachLinkControl.Text = $"{(float)(converterSpeed.Convert([movement2Output, "SpeedEfficiencyRatioNetwork"], typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                }
            }
        }
        else if (propertyName == "Lane_change")
        {
            if (!approachLinkControl.NotInRoute)
            {
                // Lane changes have no caption, so in-route links get blank text.
                approachLinkControl.Text = "";
            }
        }
        else if (propertyName == "Approach_lane_flows")
        {
            if (!approachLinkControl.NotInRoute)
            {
                if (MCClass == 0)
                {
                    approachLinkControl.Text = $"{((Output_leg)movement2Output).Flow_total_capconstr:F0}";
                }
                else
                {
                    // SingleOrDefault throws if two rows share the class; a missing class shows
                    // "0" without adding a footnote, unlike Network_flows.
                    var gatewayMC = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                    approachLinkControl.Text = $"{gatewayMC?.Flow_capconstr ?? 0f:F0}";
                }
            }
        }
        else if (propertyName == "Network_flows" && !approachLinkControl.NotInRoute)
        {
            // Three modes: arrival values use the capacity-constrained flows, input values sum
            // site volumes, and the remaining mode uses the plain Flow fields. Links not in route
            // never reach here, so their text stays unchanged.
            if (ShowArrivalValues)
            {
                if (MCClass == 0)
                {
                    if (movement2Output is Output_leg)
                    {
                        approachLinkControl.Text = $"{((Output_leg)movement2Output).Flow_total_capconstr:F0}";
                    }
                    else
                    {
                        approachLinkControl.Text = $"{((Output_movement_vehicle_od)movement2Output).Flow_total_capconstr:F0}";
                    }
                }
                else if (movement2Output is Output_leg)
                {
                    var gatewayMCLeg = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                    approachLinkControl.Text = $"{gatewayMCLeg?.Flow_capconstr ?? 0f:F0}";
                    if (gatewayMCLeg == null)
                    {
                        // With no output row for the class, the text reads "0" and a footnote
                        // marks the class as unavailable.
                        AddPopupMovClassNAFootnote();
                    }
                }
                else
                {
                    var gatewayMCLeg = ((Output_movement_vehicle_od)movement2Output).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                    approachLinkControl.Text = $"{gatewayMCLeg?.Flow_capconstr ?? 0f:F0}";
                    if (gatewayMCLeg == null)
                    {
                        AddPopupMovClassNAFootnote();
                    }
                }
            }
            else if (ShowInputValues)
            {
                // The bin is taken from the site scenario of the selected network scenario; when
                // it is null, volumes are read from the movements themselves.
                SiteVolumeBin volumeBin = networkLeg.NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(networkLeg.NetworkSite).SelectedVolumeBin;

                if (MCClass == 0)
                {
                    if (volumeBin != null)
                    {
                        // Each existing movement's volume is looked up in the bin and summed, so
                        // movements of 120 and 80 show "200".
                        approachLinkControl.Text =
                            $"{networkLeg.Leg.SortedExistingMovVehODs.Select(mov => volumeBin.GetSiteVolumeMovVehOD(mov)).Sum(mv => mv.Total_volume):F0}";
                    }
                    else
                    {
                        approachLinkControl.Text = $"{networkLeg.Leg.SortedExistingMovVehODs.Sum(mov => mov.Total_volume):F0}";
                    }
                }
                else if (volumeBin != null)
                {
                    // Picks, per movement, the class entry matched through its Movement_class. The
                    // Where keeps only existing ones before the bin volumes are summed.
                    var outputVehicalVehODs = networkLeg.Leg.SortedExistingMovVehODs.Select(mov => mov
                            .Movement_vehicle_od_mcs
                            .FirstOrDefault(o => o.Movement_class.MC_class == MCClass));
                    approachLinkControl.Text =
                        $"{outputVehicalVehODs
                            .Where(mov => mov.Exists)
                            .Select(mov => volumeBin.GetSiteVolumeMovVehODMC(mov)).Sum(mov => mov.Volume):F0}";
                }
                else
                {
                    // Without a bin, the current-version class rows are matched on MC_class
                    // directly and their own Volume is summed.
                    var outputVehicalVehODs = networkLeg.Leg.SortedExistingMovVehODs.Select(mov => mov.CurrentVersionMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == MCClass));
                    approachLinkControl.Text = $"{outputVehicalVehODs.Where(mov => mov.Exists).Sum(mov => mov.Volume):F0}";
                }
            }
            else
            {
                // Same shape as the arrival branch, but it reads Flow_total and Flow instead of
                // the capacity-constrained fields.
                if (MCClass == 0)
                {
                    if (movement2Output is Output_leg)
                    {
                        approachLinkControl.Text = $"{((Output_leg)movement2Output).Flow_total:F0}";
                    }
                    else
                    {
                        approachLinkControl.Text = $"{((Output_movement_vehicle_od)movement2Output).Flow_total:F0}";
                    }
                }
                else if (movement2Output is Output_leg)
                {
                    // As above, a missing class row shows "0" and adds the footnote.
                    var gatewayMC = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                    approachLinkControl.Text = $"{gatewayMC?.Flow ?? 0f:F0}";
                    if (gatewayMC == null)
                    {
                        AddPopupMovClassNAFootnote();
                    }
                }
                else
                {
                    // Movement-OD outputs are searched through their own class collection with the
                    // same single-match rule.
                    var gatewayMC = ((Output_movement_vehicle_od)movement2Output).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(ol => ol.MC_class == MCClass);
                    approachLinkControl.Text = $"{gatewayMC?.Flow ?? 0f:F0}";
                    if (gatewayMC == null)
                    {
                        AddPopupMovClassNAFootnote();
                    }
                }
            }
        }
    }
}
