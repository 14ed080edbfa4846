/*
 * Builds the default approach lanes for one leg of the intersection being edited and appends them
 * to a list supplied by the caller. It collects the site legs that traffic can leave by and turns
 * each one into a LegTurn. A LegTurn pairs the destination orientation with the local turn as seen
 * from the dialog leg. ApproachTurnContext then sorts these turns into left, straight-ahead and
 * right groups. Empty groups are filled from neighbouring groups so that every lane gets at least
 * one destination; if no turns exist at all, the method returns without adding lanes. A switch on
 * the site's intersection type, the drive side and, for interchanges, whether the leg is
 * freeway-aligned decides how many lanes are added and which group each lane serves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Test.Mock;
using AlroVex.SI.Resources;
using Leg = AlroVex.SI.Data.Leg;
using Leg_item = AlroVex.SI.Graphics.Layout.Test.Mock.Leg_item;
using Lane_approach = AlroVex.SI.Graphics.Layout.Test.Mock.Lane_approach;

namespace AlroVex.SI.UI.Windows
{
    public partial class IntersectionDialog
    {
        /// <summary>
        /// Only appends to legItems and never removes or reorders entries already in it. The lane
        /// indices written here start at 0 whatever the list already holds. defaultLaneWidth is
        /// passed unchanged to every lane created.
        /// </summary>
        private void NewLayoutApproach(
            Leg dialogLeg, List<Leg_item> legItems, 
            float defaultLaneWidth)
        {
            // The context holds the dialog leg, which is the origin for every local turn, and the
            // dialog itself, which supplies the drive side. Both fields are set here, before any
            // of its methods run, because ToLegTurn and the turn tests read them.
            var turnContext = new ApproachTurnContext
            {
                dialogLeg = dialogLeg,
                dialog = this
            };

            // Only legs whose geometry, cast to enumEditLegGeometry, is EditTwoWayLeg or
            // EditOneWayExitLeg become destinations; legs of any other geometry never appear in a
            // lane. Nothing here excludes the dialog leg itself. Orientations are sorted ascending
            // before mapping, so every turn group below keeps that order, and that order decides
            // what straightAhead.First() and Last() return when the group holds more than one
            // turn.
            LegTurn<enumSILegOrientations, enumSILocalTurns>[] turns =
                SiteInternal.Legs.Where(l =>
                        new[]
                        {
                            enumEditLegGeometry.EditTwoWayLeg,
                            enumEditLegGeometry.EditOneWayExitLeg
                        }.Contains((enumEditLegGeometry)l.LegGeometry))
                    .Select(l => l.Orientation)
                    .OrderBy(d => d)
                    .ToArray()
                    .Select(d => turnContext.ToLegTurn(d))
                    .ToArray();

            // A U-turn lands in this group only on drive-on-right sites; L1 to L3 always do.
            LegTurn<enumSILegOrientations, enumSILocalTurns>[] leftTurns =
                turns.Where(d => turnContext.IsLeftTurn(d)).ToArray();

            // Straight ahead is matched on the local turn alone, so this group can hold several
            // turns or none. When it is empty, the block below borrows a turn from a neighbouring
            // group.
            LegTurn<enumSILegOrientations, enumSILocalTurns>[] straightAhead =
                turns.Where(d =>
                    d.LocalDestination == enumSILocalTurns.StraightAhead).ToArray();

            // Mirror of leftTurns: a U-turn joins this group only on drive-on-left sites. A turn
            // that is none of L1–L3, R1–R3, U-turn or StraightAhead falls into no group and gets
            // no lane.
            LegTurn<enumSILegOrientations, enumSILocalTurns>[] rightTurns =
                turns.Where(d => turnContext.IsRightTurn(d)).ToArray();

            // With no straight-ahead destination, the middle lanes still need something to serve,
            // so one left or right turn stands in. The borrowed turn is not removed from its own
            // group, so its destination then appears on two lanes.
            if (!straightAhead.Any())
            {
                // Takes the left turn with the highest enum value. FirstOrDefault yields null when
                // leftTurns is empty, because LegTurn is a reference type.
                LegTurn<enumSILegOrientations, enumSILocalTurns> nearestLeft =
                    leftTurns.OrderByDescending(d => d.LocalDestination).FirstOrDefault();

                // Takes the right turn with the lowest enum value, or null when rightTurns is
                // empty.
                LegTurn<enumSILegOrientations, enumSILocalTurns> nearestRight =
                    rightTurns.OrderBy(d => d.LocalDestination).FirstOrDefault();

                // When both turns exist, each one's integer value is compared by its distance from
                // 4. Example on a drive-on-left site: values 3 and 6 give distances 1 and 2, so
                // the left turn is used. Values 3 and 5 both give distance 1, and the tie picks
                // the left turn on this side and the right turn on drive-on-right sites.
                if (nearestLeft != null && nearestRight != null)
                {
                    if (Site.Driveonleft)
                    {
                        // When both neighbours exist, the one nearer straight ahead is used; on
                        // drive-on-left sites a tie goes to the left turn.
                        straightAhead = Math.Abs(4 -
                                                 (int)(nearestLeft
                                                     .LocalDestination)) <=
                                        Math.Abs(4 -
                                                 (int)(nearestRight
                                                     .LocalDestination))
                            ? new[] { nearestLeft }
                            : new[] { nearestRight };
                    }
                    else
                    {
                        // On drive-on-right sites a tie goes to the right turn.
                        straightAhead = Math.Abs(4 -
                                                 (int)(nearestRight
                                                     .LocalDestination)) <=
                                        Math.Abs(4 -
                                                 (int)(nearestLeft
                                                     .LocalDestination))
                            ? new[] { nearestRight }
                            : new[] { nearestLeft };
                    }
                }
                else if (nearestLeft != null)
                {
                    // Only a left turn exists, so it is used however far its value is from 4.
                    straightAhead = new[] { nearestLeft };
                }
                else if (nearestRight != null)
                {
                    // Only a right turn exists, so it is used however far its value is from 4.
                    straightAhead = new[] { nearestRight };
                }

                // No straight, left or right turn exists at all. The method returns here without
                // adding anything, leaving legItems as it was.
                if (!straightAhead.Any())
                    return;
            }

            // From here straightAhead is never empty, so First() cannot throw. An empty left group
            // reuses the first straight-ahead turn, so the left lane shares that destination with
            // the middle lane.
            if (!leftTurns.Any())
            {
                leftTurns = new[]
                {
                    straightAhead.First()
                };
            }

            // An empty right group reuses the last straight-ahead turn. Example: with two
            // straight-ahead turns sorted by orientation and no left or right turns, the left
            // group gets the first one and the right group the second. With a single
            // straight-ahead turn, both outer groups get that same turn.
            if (!rightTurns.Any())
            {
                rightTurns = new[]
                {
                    straightAhead.Last()
                };
            }

            // The intersection type picks the lane count and layout. Any type the switch does not
            // list falls through to the two-lane default.
            enumSIIntersectionTypes intersectionType = 
                Site.Sitetype;

            switch (intersectionType)
            {
                // Signals: three shared lanes, uncontrolled at the lane and with Stop on the
                // approach, serving the left, straight-ahead and right groups at indices 0, 1 and
                // 2.
                case enumSIIntersectionTypes.Signals:
                {
                    // The drive side decides which outer lane is short. On drive-on-left sites it
                    // is the right-group lane at index 2; otherwise it is the left-group lane at
                    // index 0. Both short lanes take the same extra arguments, false and 1.
                    if (Site.Driveonleft)
                    {
                        // Full-length lane at index 0 for the left group.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                0,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(leftTurns))));

                        // Full-length middle lane carrying the straight-ahead group, which may be
                        // a turn borrowed above.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                1,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Short lane at index 2 for the right group, built with the extra
                        // arguments false and 1.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                2,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 1,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(rightTurns))));
                    }
                    else
                    {
                        // Short lane at index 0 for the left group, built with the same extra
                        // arguments that the drive-on-left branch uses for its right lane.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                0,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 1,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(leftTurns))));

                        // Full-length middle lane for the straight-ahead group.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                1,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Full-length lane at index 2 for the right group.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                2,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(rightTurns))));
                    }

                    break;
                }
                // Interchange: the lane count and the position of the slip lane depend on whether
                // the leg is freeway-aligned and on the drive side.
                case enumSIIntersectionTypes.Interchange:
                {
                    // Freeway-aligned legs get three full-length lanes, and none of them serves
                    // straightAhead. The outer lane is a Slip lane with Stop control: on the left
                    // for drive-on-left sites, on the right otherwise.
                    if (dialogLeg.IsFreewayAlignedLeg)
                    {
                        // On drive-on-left sites the slip lane is index 0, serving the left group
                        // with the first Lane_approach flag set. On drive-on-right sites it is
                        // index 2, serving the right group with the second flag set instead.
                        if (Site.Driveonleft)
                        {
                            // Slip lane at index 0 for the left group.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    0,
                                    enumSILaneTypes.Slip,
                                    enumSILaneControlTypes.Stop,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        true, false, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(leftTurns))));

                            // Indices 1 and 2 both serve the right group, so each right-turn
                            // destination appears on two lanes.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    1,
                                    enumSILaneTypes.Shared,
                                    enumSILaneControlTypes.Uncontrolled,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        false, false, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(rightTurns))));

                            // Second lane for the right group, identical to index 1 apart from its
                            // index.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    2,
                                    enumSILaneTypes.Shared,
                                    enumSILaneControlTypes.Uncontrolled,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        false, false, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(rightTurns))));
                        }
                        else
                        {
                            // Drive-on-right mirror: indices 0 and 1 both serve the left group as
                            // plain shared lanes.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    0,
                                    enumSILaneTypes.Shared,
                                    enumSILaneControlTypes.Uncontrolled,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        false, false, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(leftTurns))));

                            // Second lane for the left group, identical to index 0 apart from its
                            // index.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    1,
                                    enumSILaneTypes.Shared,
                                    enumSILaneControlTypes.Uncontrolled,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        false, false, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(leftTurns))));

                            // Slip lane at index 2 for the right group; only the second
                            // Lane_approach flag is set.
                            legItems.Add(Leg_item
                                .FullLengthApproachLane(
                                    2,
                                    enumSILaneTypes.Slip,
                                    enumSILaneControlTypes.Stop,
                                    defaultLaneWidth,
                                    new Lane_approach(
                                        false, true, false,
                                        enumSILaneControlTypes.Stop,
                                        Destinations(rightTurns))));
                        }
                    }
                    else if (Site.Driveonleft)
                    {
                        // Non-freeway legs on drive-on-left sites get five lanes. A left slip lane
                        // sits at 0, two straight-ahead lanes at 1 and 2, and two short
                        // right-group lanes at 3 and 4.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                0,
                                enumSILaneTypes.Slip,
                                enumSILaneControlTypes.Stop,
                                defaultLaneWidth,
                                new Lane_approach(
                                    true, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(leftTurns))));

                        // First of the two straight-ahead lanes.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                1,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Second straight-ahead lane, identical to index 1 apart from its index.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                2,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Short right-group lane at index 3, with 2 as its numeric argument.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                3,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 2,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(rightTurns))));

                        // Short right-group lane at index 4, with 3 as its numeric argument.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                4,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 3,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(rightTurns))));
                    }
                    else
                    {
                        // Drive-on-right mirror: two short left-group lanes at 0 and 1, two
                        // straight-ahead lanes at 2 and 3, and a right slip lane at 4 with the
                        // second flag set. This short lane uses 1 as its numeric argument.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                0,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 1,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(leftTurns))));

                        // Second short left-group lane, with 2 as its numeric argument.
                        legItems.Add(Leg_item
                            .ShortApproachLane(
                                1,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                false, 2,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(leftTurns))));

                        // First of the two straight-ahead lanes.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                2,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Second straight-ahead lane, identical to index 2 apart from its index.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                3,
                                enumSILaneTypes.Shared,
                                enumSILaneControlTypes.Uncontrolled,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, false, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(straightAhead))));

                        // Slip lane at index 4 for the right group, with Stop control at the lane.
                        legItems.Add(Leg_item
                            .FullLengthApproachLane(
                                4,
                                enumSILaneTypes.Slip,
                                enumSILaneControlTypes.Stop,
                                defaultLaneWidth,
                                new Lane_approach(
                                    false, true, false,
                                    enumSILaneControlTypes.Stop,
                                    Destinations(rightTurns))));
                    }

                    break;
                }
                // TwoWaySign: three full-length shared lanes for the left, straight-ahead and
                // right groups, laid out the same way on both drive sides.
                case enumSIIntersectionTypes.TwoWaySign:
                {
                    // Lane index 0 takes the left group on every site.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            0,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Uncontrolled,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(leftTurns))));

                    // Middle lane for the straight-ahead group.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            1,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Uncontrolled,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(straightAhead))));

                    // Lane index 2 takes the right group.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            2,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Uncontrolled,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(rightTurns))));

                    break;
                }
                // AllWayStop: the same three-lane split as TwoWaySign, but each lane also carries
                // Stop control at the lane.
                case enumSIIntersectionTypes.AllWayStop:
                {
                    // Left-group lane, Stop at both lane and approach.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            0,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Stop,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(leftTurns))));

                    // Straight-ahead lane, Stop at both lane and approach.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            1,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Stop,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(straightAhead))));

                    // Right-group lane, Stop at both lane and approach.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            2,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Stop,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(rightTurns))));

                    break;
                }
                // Roundabout: two lanes, both NoPriority, and both serve only the straight-ahead
                // group. The left and right groups, including any filled entries, are not used
                // here. A Union of straightAhead with itself returns its distinct turns in order,
                // so a repeated LegTurn is listed once.
                case enumSIIntersectionTypes.Roundabout:
                {
                    // Lane 0 lists the straight-ahead destinations.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            0,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.NoPriority,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.NoPriority,
                                Destinations(straightAhead.Union(straightAhead)))));

                    // Lane 1 lists the same destinations as lane 0.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            1,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.NoPriority,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.NoPriority,
                                Destinations(straightAhead.Union(straightAhead)))));

                    break;
                }
                // These three roundabout types share one case: three lanes, each built exactly
                // like the lanes of the single Roundabout case.
                case enumSIIntersectionTypes.MultiLaneRoundabout:
                case enumSIIntersectionTypes.SignalisedRoundabout:
                case enumSIIntersectionTypes.MeteredRoundabout:
                {
                    // Lane 0 lists the distinct straight-ahead destinations.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            0,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.NoPriority,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.NoPriority,
                                Destinations(straightAhead.Union(straightAhead)))));

                    // Lane 1 lists the same destinations as lane 0.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            1,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.NoPriority,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.NoPriority,
                                Destinations(straightAhead.Union(straightAhead)))));

                    // Lane 2 lists the same destinations again.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            2,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.NoPriority,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.NoPriority,
                                Destinations(straightAhead.Union(straightAhead)))));

                    break;
                }
                // Any other type gets two lanes: lane 0 serves left plus straight ahead, and lane
                // 1 serves right plus straight ahead. Union keeps the first sequence's order,
                // appends unseen items from the second, and drops a turn copied into an outer
                // group by the filling above. Example: with straightAhead [S] and an empty left
                // group filled to [S], lane 0 gets [S], not [S, S].
                default:
                {
                    // Left-group destinations come first, then any straight-ahead ones not already
                    // listed.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            0,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Uncontrolled,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(leftTurns.Union(straightAhead)))));

                    // Right-group destinations come first, then any straight-ahead ones not
                    // already listed.
                    legItems.Add(Leg_item
                        .FullLengthApproachLane(
                            1,
                            enumSILaneTypes.Shared,
                            enumSILaneControlTypes.Uncontrolled,
                            defaultLaneWidth,
                            new Lane_approach(
                                false, false, false,
                                enumSILaneControlTypes.Stop,
                                Destinations(rightTurns.Union(straightAhead)))));

                    break;
                }
            }

            // Projects each turn to its destination orientation, in the order of the source, and
            // builds a new array on each call. The local turn is dropped, so a lane records only
            // where its traffic goes.
            enumSILegOrientations[] Destinations(
                IEnumerable<LegTurn<enumSILegOrientations, enumSILocalTurns>> source) =>
                source.Select(d => d.Destination).ToArray();
        }

        /// <summary>
        /// A leg traffic can leave by, with the turn it is from the approach leg. Two are equal when
        /// both parts are, so the turn groups can be united without repeats.
        /// </summary>
        private sealed record LegTurn<TDestination, TLocalDestination>(TDestination Destination, TLocalDestination LocalDestination);

        /// <summary>
        /// The approach leg whose default lanes are being made, and the turns from it: left turns
        /// are L1 to L3, right turns R1 to R3, and the U-turn goes with the turns across the
        /// opposing traffic (right where traffic drives on the left, else left).
        /// </summary>
        private sealed class ApproachTurnContext
        {
            /// <summary>
            /// The origin of every local turn that ToLegTurn computes.
            /// </summary>
            public Leg dialogLeg;
            /// <summary>
            /// Read only for Site.Driveonleft, which decides the group a U-turn joins.
            /// </summary>
            public IntersectionDialog dialog;

            /// <summary>
            /// Passes both orientations as ints to Movement_vehicle_od.CovertODToLocalTurn and
            /// casts the int result back to enumSILocalTurns. The enum numbering must therefore
            /// match what that method uses.
            /// </summary>
            public LegTurn<enumSILegOrientations, enumSILocalTurns> ToLegTurn(enumSILegOrientations destination) =>
                new(destination, (enumSILocalTurns)Movement_vehicle_od.CovertODToLocalTurn((int)dialogLeg.Orientation, (int)destination));

            /// <summary>
            /// L1 to L3 count as left turns on every site; a U-turn counts only when the site
            /// drives on the right. Together with IsRightTurn, this puts each U-turn in exactly one
            /// group.
            /// </summary>
            public bool IsLeftTurn(LegTurn<enumSILegOrientations, enumSILocalTurns> turn) =>
                turn.LocalDestination is enumSILocalTurns.L1 or enumSILocalTurns.L2 or enumSILocalTurns.L3
                || (turn.LocalDestination == enumSILocalTurns.U_Turn && !dialog.Site.Driveonleft);

            /// <summary>
            /// R1 to R3 count as right turns on every site; a U-turn counts only on drive-on-left
            /// sites, which is the opposite condition to IsLeftTurn.
            /// </summary>
            public bool IsRightTurn(LegTurn<enumSILegOrientations, enumSILocalTurns> turn) =>
                turn.LocalDestination is enumSILocalTurns.R1 or enumSILocalTurns.R2 or enumSILocalTurns.R3
                || (turn.LocalDestination == enumSILocalTurns.U_Turn && dialog.Site.Driveonleft);
        }
    }
}
