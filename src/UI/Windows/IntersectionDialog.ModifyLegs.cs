/*
 * Carries edits from a leg in the dialog onto the matching stored leg. ModifyLegProperties copies
 * the name, distances, angle, points and bunching values. Then, depending on the site's control
 * type, it copies either the area type factor or the approach control, and sets a ref flag when
 * the control changes. ModifyLegGeometry switches on the stored leg's old geometry, adds or
 * removes approach and exit lanes to suit the new one, sets its own ref flag and fills a shared
 * set of origin-destination pairs touched by the change. The two AddEffectedODs helpers build
 * those pairs, mapping the other legs' orientations through Site.LegRemap by the negated rotation.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Windows
{
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Both ref flags in this file are only ever set to true, never cleared, so a caller can
        /// pass one flag across many legs and read it once afterward.
        /// </summary>
        private void ModifyLegProperties(Leg dbLeg, Leg dialogLeg, ref bool isApproachControlChanged)
        {
            dbLeg.Name = dialogLeg.Name;

            // Distance, angle and point fields are written only when they differ, so a value that
            // is already equal is left untouched.
            if (dbLeg.Approach_distance != dialogLeg.Approach_distance)
            {
                dbLeg.Approach_distance = dialogLeg.Approach_distance;
            }

            if (dbLeg.Exit_distance_user != dialogLeg.Exit_distance_user)
            {
                dbLeg.Exit_distance_user = dialogLeg.Exit_distance_user;
            }

            if (dbLeg.Exit_distance != dialogLeg.Exit_distance)
            {
                dbLeg.Exit_distance = dialogLeg.Exit_distance;
            }

            if (dbLeg.LayoutAngle != dialogLeg.LayoutAngle)
            {
                dbLeg.LayoutAngle = dialogLeg.LayoutAngle;
            }

            if (dbLeg.Approach_start_point != dialogLeg.Approach_start_point)
            {
                dbLeg.Approach_start_point = dialogLeg.Approach_start_point;
            }

            if (dbLeg.Exit_start_point_user != dialogLeg.Exit_start_point_user)
            {
                dbLeg.Exit_start_point_user = dialogLeg.Exit_start_point_user;
            }

            if (dbLeg.Exit_start_point != dialogLeg.Exit_start_point)
            {
                dbLeg.Exit_start_point = dialogLeg.Exit_start_point;
            }

            if (dbLeg.Approach_end_point != dialogLeg.Approach_end_point)
            {
                dbLeg.Approach_end_point = dialogLeg.Approach_end_point;
            }

            if (dbLeg.Exit_end_point_user != dialogLeg.Exit_end_point_user)
            {
                dbLeg.Exit_end_point_user = dialogLeg.Exit_end_point_user;
            }

            if (dbLeg.Exit_end_point != dialogLeg.Exit_end_point)
            {
                dbLeg.Exit_end_point = dialogLeg.Exit_end_point;
            }

            // The user flag is copied from the dialog leg along with the bunching value.
            dbLeg.Extra_bunching_user = dialogLeg.Extra_bunching_user;
            dbLeg.Extra_bunching = dialogLeg.Extra_bunching;
            dbLeg.Extra_bunching_nw_user = dialogLeg.Extra_bunching_nw_user;
            dbLeg.Extra_bunching_nw = dialogLeg.Extra_bunching_nw;

            // Signal sites take the area type factor and stop here. Approach control is handled
            // only for sign-controlled sites. Any other site type leaves after the bunching copy.
            if (Site.IsSignals)
            {
                dbLeg.Area_type_factor = dialogLeg.Area_type_factor;
                return;
            }

            if (!Site.IsSignControlled)
            {
                return;
            }

            if (dbLeg.Approach_control != dialogLeg.Approach_control)
            {
                // Both sides are read before the assignment below, because after it the stored
                // value would equal the new one. For example, a change from GiveWay to any other
                // control gives wasGiveWay true and isGiveWay false, which can trigger the reset.
                var wasGiveWay = dbLeg.Approach_control == (int)enumSILegStyleOfControl.GiveWay;
                var isGiveWay = dialogLeg.Approach_control == (int)enumSILegStyleOfControl.GiveWay;

                dbLeg.Approach_control = dialogLeg.Approach_control;
                // Any change of control raises the flag, so the site's priorities are made anew.
                isApproachControlChanged = true;

                // The new geometry is tested, so only legs that keep approach lanes (normal or
                // merge) get the reset. A leg that is also becoming an off-ramp is skipped here.
                if (wasGiveWay != isGiveWay
                    && (dialogLeg.LegGeometry == (int)enumSILegGeometry.normalLeg
                        || dialogLeg.LegGeometry == (int)enumSILegGeometry.mergeLeg))
                {
                    dbLeg.ResetGapAcceptanceData();
                }
            }
        }

        private void ModifyLegGeometry(Leg dbLeg, Leg dialogLeg, ref bool isLegGeometryChanged, HashSet<EffectedOD> effectedODs, int rotation)
        {
            // Only the old geometry chooses the case. A new geometry equal to the old one, or any
            // pair not handled below, changes nothing and leaves the flag as it was passed in.
            var oldGeo = (enumSILegGeometry)dbLeg.LegGeometry;

            switch (oldGeo)
            {
                case enumSILegGeometry.normalLeg:
                    {
                        var newGeo = (enumSILegGeometry)dialogLeg.LegGeometry;

                        if (newGeo == enumSILegGeometry.mergeLeg)
                        {
                            isLegGeometryChanged = true;
                            // A merge leg keeps its approach lanes but loses its exits. The
                            // effected set is handed to the removal call rather than filled here.
                            dbLeg.RemoveExitLanes(effectedODs);
                        }
                        else if (newGeo == enumSILegGeometry.offRamp)
                        {
                            // This is called before RemoveApproachLanes, so it runs while the leg
                            // still has its approach lanes.
                            DetectEffectedODs_DeletingLowAngleSlip(effectedODs, dbLeg, rotation);

                            isLegGeometryChanged = true;

                            dbLeg.RemoveApproachLanes();
                        }

                        break;
                    }

                case enumSILegGeometry.mergeLeg:
                    {
                        var newGeo = (enumSILegGeometry)dialogLeg.LegGeometry;

                        if (newGeo == enumSILegGeometry.normalLeg)
                        {
                            isLegGeometryChanged = true;
                            dbLeg.AddDefaultExitLanes();

                            // The new exit makes this leg a destination, so every leg with
                            // approach lanes is paired with it as an origin.
                            AddEffectedODsByDestination(effectedODs, (int)dbLeg.Orientation, rotation);
                        }
                        else if (newGeo == enumSILegGeometry.offRamp)
                        {
                            // An off-ramp has exits but no approaches, so both lane sets change,
                            // and the pairs are added by destination as in the merge-to-normal
                            // case.
                            DetectEffectedODs_DeletingLowAngleSlip(effectedODs, dbLeg, rotation);

                            isLegGeometryChanged = true;

                            dbLeg.RemoveApproachLanes();

                            dbLeg.AddDefaultExitLanes();

                            AddEffectedODsByDestination(effectedODs, (int)dbLeg.Orientation, rotation);
                        }

                        break;
                    }

                case enumSILegGeometry.offRamp:
                    {
                        // Going from off-ramp to merge drops the exits first. The block below then
                        // adds approaches for both normal and merge.
                        if (dialogLeg.LegGeometry == (int)enumSILegGeometry.mergeLeg)
                        {
                            dbLeg.RemoveExitLanes(effectedODs);
                        }

                        var newGeo = (enumSILegGeometry)dialogLeg.LegGeometry;

                        if (newGeo == enumSILegGeometry.normalLeg || newGeo == enumSILegGeometry.mergeLeg)
                        {
                            isLegGeometryChanged = true;

                            // The targets for the new approach lanes are the legs with exits,
                            // normal or off-ramp, taken in SortedLegs order.
                            var orientations = SiteInternal.SortedLegs
                                .Where(l => l.LegGeometry == (int)enumSILegGeometry.normalLeg || l.LegGeometry == (int)enumSILegGeometry.offRamp)
                                .Select(l => l.Orientation)
                                .ToArray();

                            // With rotation 0 the orientations are used as they are. Otherwise
                            // each one goes through Site.LegRemap with the negated rotation, so a
                            // rotation of 2 remaps by -2.
                            if (rotation != 0)
                            {
                                int rot = rotation * -1;
                                for (int i = 0; i < orientations.Length; i++)
                                {
                                    orientations[i] = Site.LegRemap(orientations[i], rot);
                                }
                            }

                            dbLeg.AddDefaultApproachLanes(orientations);
                            // The leg now has approaches, so it becomes an origin paired with
                            // every exit leg.
                            AddEffectedODsByOrigin(effectedODs, (int)dbLeg.Orientation, rotation);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Pairs the given origin with each normal or off-ramp leg in SiteInternal.Legs, so unlike
        /// the lane setup above it does not use SortedLegs. The origin is cast as given, and only
        /// the destinations are remapped. Because the set is shared, pairs gathered from several
        /// legs accumulate in one place.
        /// </summary>
        private void AddEffectedODsByOrigin(HashSet<EffectedOD> effectedODs, int ori, int rotation)
        {
            var destinations = SiteInternal.Legs
                .Where(l => l.LegGeometry == (int)enumSILegGeometry.normalLeg || l.LegGeometry == (int)enumSILegGeometry.offRamp)
                .Select(l => l.Orientation)
                .ToArray();

            if (rotation != 0)
            {
                int rot = rotation * -1;
                for (int i = 0; i < destinations.Length; i++)
                {
                    destinations[i] = Site.LegRemap(destinations[i], rot);
                }
            }

            for (int i = 0; i < destinations.Length; i++)
            {
                var destination = destinations[i];
                effectedODs.Add(new EffectedOD { Origin = (enumSILegOrientations)ori, Destination = destination });
            }
        }

        /// <summary>
        /// Mirror of AddEffectedODsByOrigin: the origins are the legs with approach lanes, normal
        /// or merge, and only they are remapped. The given destination is used as it is.
        /// </summary>
        private void AddEffectedODsByDestination(HashSet<EffectedOD> effectedODs, int dest, int rotation)
        {
            var origins = SiteInternal.Legs
                .Where(l => l.LegGeometry == (int)enumSILegGeometry.normalLeg || l.LegGeometry == (int)enumSILegGeometry.mergeLeg)
                .Select(l => l.Orientation)
                .ToArray();

            if (rotation != 0)
            {
                int rot = -1 * rotation;
                for (int i = 0; i < origins.Length; i++)
                {
                    origins[i] = Site.LegRemap(origins[i], rot);
                }
            }

            for (int i = 0; i < origins.Length; i++)
            {
                var origin = origins[i];
                effectedODs.Add(new EffectedOD { Origin = origin, Destination = (enumSILegOrientations)dest });
            }
        }
    }
}
