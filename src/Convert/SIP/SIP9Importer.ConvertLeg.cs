/*
 * Copies one leg from the V9 data classes into the new Data model. It copies the leg's own fields
 * first, then the optional roundabout record, then each leg item in sorted order as either a lane
 * or an island. New lanes and islands are built from the shared model templates and attached
 * before their fields are copied. Their child records (movements, merge parameters, segments,
 * movement classes) are looked up on the new objects rather than created, so those records must
 * already exist there. Leg geometry is recomputed once at the end, after every item has been
 * added.
 */
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.Resources;
using AlroVex.SI.Convert.SIP.DataV9;
using Lane = AlroVex.SI.Convert.SIP.DataV9.Lane;
using Lane_approach = AlroVex.SI.Convert.SIP.DataV9.Lane_approach;
using Lane_segment_mc = AlroVex.SI.Convert.SIP.DataV9.Lane_segment_mc;
using Leg = AlroVex.SI.Convert.SIP.DataV9.Leg;
using Site = AlroVex.SI.Convert.SIP.DataV9.Site;
using static AlroVex.SI.Resources.ObjectReflector;



namespace AlroVex.SI.Convert.SIP
{
    partial class SIP9Importer
    {
        /// <summary>
        /// When defaultRouLaneWidth_midblock has a value, it replaces the old lane width as the
        /// third lane constructor argument; when it is null, the old width is passed twice. For
        /// example, null with an old width of 3.5 passes 3.5 and 3.5, while a value of 4.0 passes
        /// 3.5 and 4.0.
        /// </summary>
        private void ConvertLeg(Leg oldLeg, Data.Leg newLeg, Model newModel, float? defaultRouLaneWidth_midblock)
        {
           
            // The listed names are skipped, so ids, parent keys and spare fields keep whatever the
            // new objects already hold.
            CopySIDataClassToClass(oldLeg, newLeg, false,
                "Leg_id", "Site_id", "Spare_int_1", "Spare_int_2", "Spare_int_3", "Spare_int_4", "Spare_int_5", "Spare_real_1", "Spare_real_2", "Spare_real_3", "Spare_real_4", "Spare_real_5");
            // This runs after the bulk copy, so it replaces any value the copy wrote to this
            // option.
            newLeg.PedMainCrossingVolumeOption = enumSIPedMovMainCrossingVolumeOptions.PedMainCrossingVolumeOption2016;


            Site oldSite = oldLeg.Site;
            Data.Site newSite = newLeg.Site;

            // roundabout
            var oldLegRou = oldLeg.LegRoundabout;
            // The new leg's LegRoundabout is used without a null check, so this branch relies on
            // it being present whenever the old leg has one.
            if (oldLegRou != null)
            {
                var newLegRou = newLeg.LegRoundabout;
                CopySIDataClassToClass(oldLegRou, newLegRou, false,
                    "Leg_roundabout_id", "Leg_id",
                    "Circulating_transition_line",
                    "Environment_factor_user",
                    "Entry_circ_adj_user",
                    "Dominantlane_totalvolume_percent_twolanes_user",
                    "Dominantlane_totalvolume_percent_twolanes",
                    "Dominantlane_totalvolume_percent_greatertwolanes_user",
                    "Dominantlane_totalvolume_percent_greatertwolanes");
                foreach (var oldLegRouHCM in oldLegRou.Leg_rou_hcms)
                {
                    // Rows are matched by Hcm_model, and an old row with no counterpart is skipped
                    // here, whereas the lane lookups below use Single and throw.
                    var newLegRouHCM = newLegRou.Leg_rou_hcms.FirstOrDefault(o => o.Hcm_model == oldLegRouHCM.Hcm_model);
                    if (newLegRouHCM == null) continue;
                    CopySIDataClassToClass(oldLegRouHCM, newLegRouHCM, false,
                        "Leg_rou_hcm_id", "Leg_roundabout_id", "Hcm_model");
                }
            }

            // leg data
            Model_lane modelLane = newModel.ModelLane;
            foreach (var oldLegItem in oldLeg.SortedLegItems)
            {
                // Each item is attached to the leg before its lane or island is added. Position is
                // set explicitly because the item is not filled by the bulk copy.
                Data.Leg_item newLegItem = new Data.Leg_item();
                newLeg.AddLeg_item(newLegItem);
                newLegItem.Position = oldLegItem.Position;
                if (oldLegItem.Lane != null)
                {
                    Lane oldLane = oldLegItem.Lane;
                    Lane_approach oldLaneAppr = oldLane.LaneApproach;

                    // This flag is passed to the lane constructor and also controls the approach
                    // copy below. The new LaneApproach is read only when the flag is true.
                    bool isLaneApproach = oldLaneAppr != null;
                    Data.Lane newLane = new Data.Lane(
                        modelLane,
                        oldLane.Width,
                        defaultRouLaneWidth_midblock ?? oldLane.Width,
                        null,
                        isLaneApproach,
                        oldLane.Laneno,
                        newLeg);
                    newLegItem.AddLane(newLane);
                    // The flag is cleared only around the bulk copy and is then set to true
                    // regardless of its earlier value.
                    newLane.IsAutoSetOverflowMergeDataEnabled = false;
                    CopySIDataClassToClass(oldLane, newLane, false,
                        "Lane_id", "Leg_item_id");
                    newLane.IsAutoSetOverflowMergeDataEnabled = true;


                    // lane approach data
                    if (isLaneApproach)
                    {
                        Data.Lane_approach newLaneAppr = newLane.LaneApproach;
                        CopySIDataClassToClass(oldLaneAppr, newLaneAppr, false,
                            "Lane_approach_id", "Lane_id",
                            "Initial_demand_flow_rate_user",
                            "Initial_demand_flow_rate",
                            "Arrival_flow_rate_user",
                            "Arrival_flow_rate",
                            "Saturation_flow_rate_user",
                            "Saturation_flow_rate",
                            "Initial_demand_vol_user",
                            "Has_bike_box",
                            "Bike_box_length",
                            "Satn_flow_factor_gp1",
                            "Satn_flow_factor_gp2",
                            "Shortlane_green_constraint",
                            "Slip_min_departure_per_cycle");
                        // Destinations are compared as integers because the new movement's
                        // Destination is cast to int before matching the old value.
                        foreach (var oldLaneApprMov in oldLaneAppr.SortedPossibleLaneApproachMovements_AllMC)
                        {
                            // Single throws if the new approach has no movement, or more than one,
                            // to the same destination, so every old movement must already exist
                            // exactly once on the new lane approach.
                            Data.Lane_approach_movement newLaneApprMov = newLaneAppr.Lane_approach_movements.Single(o => (int)o.Destination == oldLaneApprMov.Destination);
                            // Only Free_queue is copied from the movement itself; its
                            // movement-class flags follow.
                            newLaneApprMov.Free_queue = oldLaneApprMov.Free_queue;

                            // Only old movement classes that exist and are included are visited.
                            // Their new counterparts are switched on, and the others keep whatever
                            // Exists value they already had.
                            foreach (var oldLaneApprMovMC in oldLaneApprMov.Lane_approach_movement_mcs.Where(m => m.Exists && m.Movement_class.Is_included))
                            {
                                var newLaneApprMovMC = newLaneApprMov.CurrentVersionLaneApproachMovementMCs.Single(m => m.Movement_class.MC_class == oldLaneApprMovMC.Movement_class.MC_class);
                                newLaneApprMovMC.Exists = true;

                            }
                        }
                    }

                    // lane exit data
                    var oldLaneExit = oldLane.LaneExit;
                    // Exit data is copied only when the old lane has an exit, and the new lane's
                    // LaneExit is then assumed to be present.
                    if (oldLaneExit != null)
                    {
                        Data.Lane_exit newLaneExit = newLane.LaneExit;
                        CopySIDataClassToClass(oldLaneExit, newLaneExit, false,
                            "Lane_exit_id", "Lane_id"
                            );
                        foreach (var oldMergParam in oldLaneExit.Lane_exit_merge_params)
                        {
                            // Merge parameters are paired one-to-one by Merge_type, and Single
                            // throws on a missing or duplicate type.
                            Data.Lane_exit_merge_param newMergParam = newLaneExit.Lane_exit_merge_params.Single(o => o.Merge_type == oldMergParam.Merge_type);
                            CopySIDataClassToClass(oldMergParam, newMergParam, false
                                , "Lane_exit_merge_param_id", 
                                "Lane_exit_id", "Merge_type");
                        }
                    }


                    // Segments are processed in ascending Segment_no order and matched to new
                    // segments by number.
                    foreach (var oldLaneSeg in oldLane.Lane_segments.OrderBy(s => s.Segment_no))
                    {
                        Data.Lane_segment newLaneSeg = newLane.Lane_segments.Single(o => o.Segment_no == oldLaneSeg.Segment_no);

                        newLaneSeg.Type = oldLaneSeg.Type;
                        newLaneSeg.Length = oldLaneSeg.Length;
                        newLaneSeg.Fill_style = oldLaneSeg.Fill_style;
                        newLaneSeg.Colour = oldLaneSeg.Colour;
                        newLaneSeg.Display_id = oldLaneSeg.Display_id;

                        // The overflow merge lane number is carried over only for the first
                        // segment, and only when the new lane's Configuration is not 1.
                        if (newLaneSeg.Segment_no == 1 && newLane.Configuration != 1)
                        {
                            newLaneSeg.Overflow_merge_lane_num_1 = oldLaneSeg.Overflow_merge_lane_num_1;
                        }

                        // lane segment_mc data from oldLaneSeg to newLaneSeg
                        foreach (var oldLaneSegMC in oldLaneSeg.Lane_segment_mcs.Where(o => o.Movement_class.Is_included).OrderBy<Lane_segment_mc, int>(o => o.Movement_class.MC_class))
                        {
                            // Only movement classes included on the old side are copied. New
                            // classes are matched by MC_class, and Single throws if there is no
                            // match or more than one.
                            Data.Lane_segment_mc newLaneSegMC = newLaneSeg.CurrentVersionLaneSegmentMCs.Single(o => o.Movement_class.MC_class == oldLaneSegMC.Movement_class.MC_class);
                            newLaneSegMC.Exists = oldLaneSegMC.Exists;
                            newLaneSegMC.Percent_change_to_left = oldLaneSegMC.Percent_change_to_left;
                            newLaneSegMC.Percent_change_to_right = oldLaneSegMC.Percent_change_to_right;
                        }
                    }

                }
                else
                {
                    // island data (roundabout splitter islands use their own model)
                    var oldIsland = oldLegItem.Island;
                    // Roundabout splitter islands are built from their own model template; all
                    // other islands use the general island model.
                    Model_island modelIsland = oldIsland.Is_rou_splitter ? newModel.ModelIslandRouSplitter : newModel.ModelIsland;
                    Data.Island newIsland = new Data.Island(modelIsland);
                    newLegItem.AddIsland(newIsland);
                    CopySIDataClassToClass(oldIsland, newIsland, false,
                        "Island_id", "Leg_item_id", "Lane_id");
                }

            }
            // Geometry is updated once, after every lane and island is attached, so it sees the
            // leg's complete item list.
            newLeg.UpdateLegGeometry();
        }

    }
}
