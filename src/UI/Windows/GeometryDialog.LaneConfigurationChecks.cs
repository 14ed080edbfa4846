/*
 * Holds stateless predicates for the nested LaneChecks class. Each lane check compares a lane's
 * Configuration code with fixed values, and each site check returns the site's
 * IsInputDataCompatible flag. The lane checks fall into four groups by the codes they accept:
 * exactly 1, exactly 3, exactly 4, and 2 or 3. The methods read only their argument and change
 * nothing, so they can be called in any order and any number of times. A code outside 1 to 4 fails
 * every lane check here.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        private sealed partial class LaneChecks
        {
            /// <summary>
            /// True only when the code equals 1, so codes 2, 3, 4 and any other value give false.
            /// It reads no other lane field, and the lane is dereferenced with no null check first.
            /// </summary>
            internal bool IsNormalLane1(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// Same test as IsNormalLane1: true only for code 1. The one-code checks are disjoint,
            /// so any lane passes at most one of the 1, 3 and 4 checks.
            /// </summary>
            internal bool IsNormalLane2(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// True for code 2 or 3. This range overlaps the code 3 checks, so a lane with code 3
            /// passes both this check and IsTwoSegmentContinuousLane1.
            /// </summary>
            internal bool IsAnyTwoSegmentLane1(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Uses the same two-step test as IsAnyTwoSegmentLane1, so it accepts the same codes.
            /// For code 4, both comparisons fail and the result is false.
            /// </summary>
            internal bool IsAnyTwoSegmentLane2(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Accepts only code 4. A code 2 lane fails it, and no lane can pass both this check
            /// and any code 1 or code 3 check.
            /// </summary>
            internal bool IsShortLane1(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Gives the same answer as IsShortLane1 for every code, because both make the single
            /// comparison with 4.
            /// </summary>
            internal bool IsShortLane2(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsAnyTwoSegmentLane3(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane4(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsShortLane3(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane4(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Written as a guard. A false flag returns false at once and anything else returns
            /// true, so the result is the flag itself. No other site field is read.
            /// </summary>
            internal bool IsInputDataCompatible1(Site s)
            {
                if (!s.IsInputDataCompatible)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// The order of the tests is inverted here. Any code other than 2 goes on to the code 3
            /// comparison, while 2 skips straight to true. For code 3, the test 3 != 2 holds and 3
            /// == 3 gives true. For code 1, the test 1 != 2 holds and 1 == 3 gives false.
            /// </summary>
            internal bool IsAnyTwoSegmentLane5(Lane l)
            {
                if (l.Configuration != 2)
                {
                    return l.Configuration == 3;
                }

                return true;
            }

            internal bool IsAnyTwoSegmentLane6(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Same result as IsInputDataCompatible1, IsInputDataCompatible3,
            /// IsInputDataCompatible4, IsInputDataCompatible5, IsInputDataCompatible6 and
            /// IsInputDataCompatible7. Every site check here returns IsInputDataCompatible as it
            /// is, so they can be swapped for one another.
            /// </summary>
            internal bool IsInputDataCompatible2(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool IsShortLane5(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane6(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Has the same body as the other two-code checks. If only this copy's codes were
            /// changed, lanes that pass one two-code check would stop passing another.
            /// </summary>
            internal bool IsAnyTwoSegmentLane7(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane8(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// A code 4 lane passes this check, while codes 1, 2 and 3 give false.
            /// </summary>
            internal bool IsShortLane7(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane8(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts only code 3, not 2. This differs from the two-code checks such as
            /// IsAnyTwoSegmentLane6, which also accept 2.
            /// </summary>
            internal bool IsTwoSegmentContinuousLane1(Lane l)
            {
                // The reverse of the overlap does not hold: a code 2 lane passes the two-code
                // checks but gets false here.
                return l.Configuration == 3;
            }

            internal bool IsTwoSegmentContinuousLane2(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool IsShortLane9(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane10(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// The true and false branches mirror the flag, so this matches IsInputDataCompatible2.
            /// </summary>
            internal bool IsInputDataCompatible3(Site s)
            {
                if (s.IsInputDataCompatible)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Accepts only code 3, not 2, like IsTwoSegmentContinuousLane1 and
            /// IsTwoSegmentContinuousLane2.
            /// </summary>
            internal bool IsTwoSegmentContinuousLane3(Lane l)
            {
                return l.Configuration == 3;
            }

            /// <summary>
            /// Same single comparison as IsTwoSegmentContinuousLane3, so the two agree for every
            /// code.
            /// </summary>
            internal bool IsTwoSegmentContinuousLane4(Lane l)
            {
                return l.Configuration == 3;
            }

            /// <summary>
            /// Uses the guard form of IsInputDataCompatible1, and both branches reduce to returning
            /// the flag unchanged.
            /// </summary>
            internal bool IsInputDataCompatible4(Site s)
            {
                if (!s.IsInputDataCompatible)
                {
                    return false;
                }

                return true;
            }

            internal bool IsShortLane11(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane12(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// True only for code 1. Like IsNormalLane1, it accepts no lane that a code 3 or code 4
            /// check accepts.
            /// </summary>
            internal bool IsNormalLane3(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// Same comparison as IsNormalLane1 through IsNormalLane3. A code of 0 or a negative
            /// value also gives false.
            /// </summary>
            internal bool IsNormalLane4(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool IsNormalLane5(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool IsNormalLane6(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// Has the same branch shape as IsInputDataCompatible3 and returns true only when the
            /// flag is set.
            /// </summary>
            internal bool IsInputDataCompatible5(Site s)
            {
                if (s.IsInputDataCompatible)
                {
                    return true;
                }

                return false;
            }

            internal bool IsNormalLane7(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool IsNormalLane8(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// For code 2, this returns true without reaching the second test. For code 3, both
            /// lines run and the second one returns true.
            /// </summary>
            internal bool IsAnyTwoSegmentLane9(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane10(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsShortLane13(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts only code 4, so a lane passing it fails every code 1, code 3 and two-code
            /// check in this class.
            /// </summary>
            internal bool IsShortLane14(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsAnyTwoSegmentLane11(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane12(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsShortLane15(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane16(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Returns the flag directly in a single expression and reads nothing else from the
            /// site.
            /// </summary>
            internal bool IsInputDataCompatible6(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool IsAnyTwoSegmentLane13(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane14(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Same single-expression form as IsInputDataCompatible6 and IsInputDataCompatible2, so
            /// it gives the same value for any site.
            /// </summary>
            internal bool IsInputDataCompatible7(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool IsShortLane17(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane18(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts codes 2 and 3. For code 1 both tests fail, since 1 == 2 and 1 == 3 are both
            /// false.
            /// </summary>
            internal bool IsAnyTwoSegmentLane15(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool IsAnyTwoSegmentLane16(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Accepts only code 4, so a lane with code 4 fails every two-code, code 1 and code 3
            /// check.
            /// </summary>
            internal bool IsShortLane19(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool IsShortLane20(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts only code 3, not 2, like IsTwoSegmentContinuousLane1 and
            /// IsTwoSegmentContinuousLane3.
            /// </summary>
            internal bool IsTwoSegmentContinuousLane5(Lane l)
            {
                return l.Configuration == 3;
            }

            /// <summary>
            /// Accepts only code 3. For code 2 it returns false, although the two-code checks
            /// return true for that same lane.
            /// </summary>
            internal bool IsTwoSegmentContinuousLane6(Lane l)
            {
                return l.Configuration == 3;
            }

            /// <summary>
            /// True only for code 4. It gives the same result as IsShortLane1 and the other code 4
            /// checks.
            /// </summary>
            internal bool IsShortLane21(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Like the other code 4 checks, this depends on Configuration alone and makes no null
            /// check on the lane.
            /// </summary>
            internal bool IsShortLane22(Lane l)
            {
                return l.Configuration == 4;
            }
        }
    }
}
