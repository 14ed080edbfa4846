/*
 * Holds small predicate classes for the input comparison report, each keeping one public field
 * that its methods compare against the item passed in. A caller sets the field first, then hands a
 * method on as a test for legs, leg items, lanes, lane movements, movement classes,
 * origin-destination entries or lane segments. Orientations, origins and destinations are enum
 * values cast to int before comparison, so the int fields hold the enum's underlying numbers.
 * Where a class has several methods, each repeats the same test, so any of them gives the same
 * result.
 */
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;
using System.Windows;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        private sealed partial class MovementClassSiteControlFilter
        {
            /// <summary>
            /// Read only after the control type matches, through an as-cast to
            /// Movement_vehicle_od_mc; if it holds another type the cast gives null and reading
            /// MC_class throws NullReferenceException.
            /// </summary>
            public object firstObject;

            /// <summary>
            /// True only for SMSA entries whose MC_class equals firstObject's; e.g. SMSA with class
            /// 2 against firstObject class 2 gives true, while a Signalised entry gives false
            /// without reading firstObject.
            /// </summary>
            internal bool MatchesSmsaClass(Model_movement_class_sitecontroltype m)
            {
                if (m.Sitecontroltype == enumSISiteControlTypes.SMSA)
                {
                    return m.MC_class == (firstObject as Movement_vehicle_od_mc).MC_class;
                }
                return false;
            }
            /// <summary>
            /// Same test as MatchesSmsaClass but for the SMSB control type.
            /// </summary>
            internal bool MatchesSmsbClass(Model_movement_class_sitecontroltype m)
            {
                if (m.Sitecontroltype == enumSISiteControlTypes.SMSB)
                {
                    return m.MC_class == (firstObject as Movement_vehicle_od_mc).MC_class;
                }
                return false;
            }
            /// <summary>
            /// Same test restricted to the Signalised control type.
            /// </summary>
            internal bool MatchesSignalisedClass(Model_movement_class_sitecontroltype m)
            {
                if (m.Sitecontroltype == enumSISiteControlTypes.Signalised)
                {
                    return m.MC_class == (firstObject as Movement_vehicle_od_mc).MC_class;
                }
                return false;
            }
            /// <summary>
            /// Gives exactly the result of MatchesSmsaClass for every input.
            /// </summary>
            internal bool MatchesSmsaClassAlternate(Model_movement_class_sitecontroltype m)
            {
                if (m.Sitecontroltype == enumSISiteControlTypes.SMSA)
                {
                    return m.MC_class == (firstObject as Movement_vehicle_od_mc).MC_class;
                }
                return false;
            }
        }
        private sealed class OrientationFilter
        {
            /// <summary>
            /// Holds the int value of the leg orientation enum, since Leg.Orientation is cast to
            /// int before comparing.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            /// <summary>
            /// Same comparison as Matches.
            /// </summary>
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class MovementClassIdFilter
        {
            /// <summary>
            /// Compared with Movement_class.MC_class by all three methods.
            /// </summary>
            public int id;
            internal bool MatchesClass(Movement_class m)
            {
                return m.MC_class == id;
            }
            internal bool MatchesClass2(Movement_class m)
            {
                return m.MC_class == id;
            }
            internal bool MatchesClass3(Movement_class m)
            {
                return m.MC_class == id;
            }
        }
        private sealed class OrientationFilter2
        {
            /// <summary>
            /// Int value of the orientation enum, used as in OrientationFilter.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class OrientationOriginFilter
        {
            /// <summary>
            /// Compared both with a leg's orientation and with an entry's Origin, both cast to int.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            /// <summary>
            /// Needs both a matching origin and Exists true; an entry from the right origin with
            /// Exists false is rejected, and Exists is read only after the origin matches.
            /// </summary>
            internal bool MatchesOrigin(Movement_vehicle_od m)
            {
                if ((int)m.Origin == orientation)
                {
                    return m.Exists;
                }
                return false;
            }
            /// <summary>
            /// Same test as MatchesOrigin.
            /// </summary>
            internal bool MatchesOrigin2(Movement_vehicle_od m)
            {
                if ((int)m.Origin == orientation)
                {
                    return m.Exists;
                }
                return false;
            }
        }
        private sealed class LocalTurnFilter
        {
            /// <summary>
            /// Int value matched against LocalDestination cast to int.
            /// </summary>
            public int localTurn;
            internal bool MatchesDestination(Movement_vehicle_od m)
            {
                return (int)m.LocalDestination == localTurn;
            }
            internal bool MatchesDestination2(Movement_vehicle_od m)
            {
                return (int)m.LocalDestination == localTurn;
            }
        }
        private sealed class OrientationFilter3
        {
            /// <summary>
            /// Int value of the orientation enum, matched as in OrientationFilter.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class OrientationFilter4
        {
            /// <summary>
            /// Int value of the orientation enum, matched as in OrientationFilter.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class LastApproachLaneFilter
        {
            /// <summary>
            /// Must be set before use, though it is read only for approach-lane items.
            /// </summary>
            public Leg leg2;
            /// <summary>
            /// Non-lane items and lanes that are not approach lanes are rejected first; otherwise
            /// the target is NumApproachLanes minus one, e.g. 3 approach lanes selects Laneno 2,
            /// and 0 lanes gives a target of -1 that no Laneno of 0 or above meets.
            /// </summary>
            internal bool IsLastApproachLane(Leg_item l)
            {
                if (l.IsLane && l.Lane.IsApproachLane)
                {
                    return l.Lane.Laneno == leg2.NumApproachLanes - 1;
                }
                return false;
            }
        }
        private sealed class PositionFilter
        {
            /// <summary>
            /// Compared for equality with Leg_item.Position.
            /// </summary>
            public int position;
            internal bool MatchesPosition(Leg_item l)
            {
                return l.Position == position;
            }
            internal bool MatchesPosition2(Leg_item l)
            {
                return l.Position == position;
            }
        }
        private sealed class OpenLegFilter
        {
            /// <summary>
            /// Int value of the orientation enum that a leg must have before its lanes are checked.
            /// </summary>
            public int orientation;
            /// <summary>
            /// A leg counts only if its orientation matches and some approach lane, or failing that
            /// some exit lane, has a Configuration other than 1; a leg with no lanes, or with every
            /// lane at 1, gives false because Any on those gives false.
            /// </summary>
            internal bool IsOpenLeg(Leg l)
            {
                if ((int)l.Orientation != orientation)
                {
                    return false;
                }
                if (l.ApproachLanes.Any((Lane i) => i.Configuration != 1))
                {
                    return true;
                }
                return l.ExitLanes.Any((Lane i) => i.Configuration != 1);
            }
            /// <summary>
            /// Same test as IsOpenLeg, step for step.
            /// </summary>
            internal bool IsOpenLeg2(Leg l)
            {
                if ((int)l.Orientation != orientation)
                {
                    return false;
                }
                if (l.ApproachLanes.Any((Lane i) => i.Configuration != 1))
                {
                    return true;
                }
                return l.ExitLanes.Any((Lane i) => i.Configuration != 1);
            }
        }
        private sealed class PositionFilter2
        {
            /// <summary>
            /// Compared for equality with Leg_item.Position.
            /// </summary>
            public int position;
            internal bool MatchesPosition(Leg_item l)
            {
                return l.Position == position;
            }
            internal bool MatchesPosition2(Leg_item l)
            {
                return l.Position == position;
            }
        }
        private sealed class OrientationFilter5
        {
            /// <summary>
            /// Int value of the orientation enum, matched as in OrientationFilter.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class LaneNumberFilter
        {
            /// <summary>
            /// Compared with Lane.Laneno by both methods.
            /// </summary>
            public int number;
            internal bool MatchesLane(Lane l)
            {
                return l.Laneno == number;
            }
            internal bool MatchesLane2(Lane l)
            {
                return l.Laneno == number;
            }
        }
        private sealed class LaneLocalTurnFilter
        {
            /// <summary>
            /// Compared directly with Lane_approach_movement.LocalDestination, which needs no cast
            /// here.
            /// </summary>
            public int localTurn;
            internal bool MatchesMovement(Lane_approach_movement m)
            {
                return m.LocalDestination == localTurn;
            }
            internal bool MatchesMovement2(Lane_approach_movement m)
            {
                return m.LocalDestination == localTurn;
            }
        }
        private sealed class OrientationFilter6
        {
            /// <summary>
            /// Int value of the orientation enum, matched as in OrientationFilter.
            /// </summary>
            public int orientation;
            internal bool Matches(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
            internal bool MatchesOther(Leg l)
            {
                return (int)l.Orientation == orientation;
            }
        }
        private sealed class SegmentClassFilter
        {
            /// <summary>
            /// Must be set before MatchesSegment runs, since its MC_class is read on every call.
            /// </summary>
            public Movement_class mc1;
            internal bool MatchesSegment(Lane_segment_mc i)
            {
                return i.MC_class == mc1.MC_class;
            }
        }
        private sealed class PositionFilter3
        {
            /// <summary>
            /// Compared for equality with Leg_item.Position.
            /// </summary>
            public int position;
            internal bool MatchesPosition(Leg_item l)
            {
                return l.Position == position;
            }
            internal bool MatchesPosition2(Leg_item l)
            {
                return l.Position == position;
            }
        }
        private sealed partial class ClassIdHolder
        {
            /// <summary>
            /// Plain int value with no methods here to read it.
            /// </summary>
            public int id;
        }
    }
}
