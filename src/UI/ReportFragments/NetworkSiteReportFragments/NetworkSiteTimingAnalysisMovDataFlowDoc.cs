/*
 * Declares small private helper classes nested in the report document class. Each holds values in
 * public fields and offers bool predicates that test phases, phase movements or green-period rows
 * against those values. Phase tests match a phase Position against a stored start or end phase
 * number. Movement tests match a movement against the one referenced by a stored output row.
 * Start-phase tests accept only movements that terminate in a phase whose Name equals a stored
 * first start phase. The fields must be assigned before the predicates are called, and no state is
 * shared between instances.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteTimingAnalysisMovDataFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument, System.Windows.Markup.IComponentConnector
    {
        private sealed partial class PedestrianSubsequentGreenScope
        {
            /// <summary>
            /// Green-period row the pedestrian predicates compare against. Its Start_phase and
            /// End_phase are used as phase positions, and its Output_movement_ped supplies the
            /// movement to match.
            /// </summary>
            public AlroVex.SI.Data.Output_movement_ped_gp mov_mc_gp_subsequentgreen;

            internal bool IsStartPhase(AlroVex.SI.Data.Phase p)
            {
                // Matches by position number, not by phase identity: when Start_phase is 2, any
                // phase with Position 2 matches, whatever its name.
                return p.Position == mov_mc_gp_subsequentgreen.Start_phase;
            }

            internal bool IsEndPhase(AlroVex.SI.Data.Phase p)
            {
                // Uses the same position rule as IsStartPhase. A phase can satisfy both tests when
                // Start_phase equals End_phase.
                return p.Position == mov_mc_gp_subsequentgreen.End_phase;
            }

            internal bool IsSameMovement(AlroVex.SI.Data.Phasemovement_ped p)
            {
                // Reads through Output_movement_ped, so both mov_mc_gp_subsequentgreen and that
                // nested reference must be set before this is called.
                return p.MovementPed == mov_mc_gp_subsequentgreen.Output_movement_ped.Movement_ped;
            }
        }

        /// <summary>
        /// Holds the first start phase so the predicates can select pedestrian movements that
        /// terminate in it.
        /// </summary>
        private sealed class PedestrianStartPhaseScope1
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_ped p)
            {
                // Terminates is tested first, so FirstStartPhase is never read for a
                // non-terminating movement. Only terminating movements reach the name comparison.
                if (p.Terminates)
                {
                    // Phases are matched by Name here, unlike the Position tests in the
                    // green-period scopes. A movement whose Phase is a different object with an
                    // equal name still matches.
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_ped p)
            {
                // Same rule as the method above: false unless the movement terminates, then true
                // only on a name match.
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }
        }

        /// <summary>
        /// Same test as PedestrianStartPhaseScope1 written as an early return: a non-terminating
        /// movement yields false before FirstStartPhase is read.
        /// </summary>
        private sealed class PedestrianStartPhaseScope2
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_ped p)
            {
                // Guard clause keeps FirstStartPhase unread for movements that do not terminate.
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_ped p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }
        }

        /// <summary>
        /// Vehicle counterpart of the pedestrian start-phase scopes, testing Phasemovement_vehicle
        /// entries. Both methods require Terminates to be true and the phase names to be equal.
        /// </summary>
        private sealed class VehicleStartPhaseScope1
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // For a terminating movement in phase "A", the result is true only when
                // FirstStartPhase.Name is also "A".
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Early-return form of the same test; the outcome matches the method above for
                // every movement.
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }
        }

        /// <summary>
        /// Holds a reference output phase so IsLaterPhase can select output phases that come after
        /// it by position.
        /// </summary>
        private sealed class LaterPhaseScope
        {
            public AlroVex.SI.Data.Output_phase dum_mov;

            internal bool IsLaterPhase(AlroVex.SI.Data.Output_phase p)
            {
                // Strictly greater. With dum_mov.Position 3, a phase at 4 matches but a phase at
                // 3, including dum_mov itself, does not, so the reference phase is left out of its
                // own result.
                return p.Position > dum_mov.Position;
            }
        }

        /// <summary>
        /// Separate scope instance with its own FirstStartPhase, so it can test against a different
        /// start phase than the other scopes at the same time.
        /// </summary>
        private sealed class VehicleStartPhaseScope2
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Returns false before touching FirstStartPhase, so that field only has to be set
                // when terminating movements are tested.
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }
        }

        /// <summary>
        /// Another independent start-phase holder with the same terminate-and-name rule.
        /// </summary>
        private sealed class VehicleStartPhaseScope3
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Positive-branch form of the same check; non-terminating movements fall through
                // to false.
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }
        }

        /// <summary>
        /// Independent holder; both predicates apply the terminate-then-name rule.
        /// </summary>
        private sealed class VehicleStartPhaseScope4
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }
        }

        /// <summary>
        /// Holds a green-period number and a green-period row. Its predicates select rows in the
        /// current or next green period, and phases or movements that match the row's start phase,
        /// end phase and movement.
        /// </summary>
        private sealed class SubsequentGreenScope
        {
            /// <summary>
            /// Green-period index the period predicates are relative to: rows equal to it are
            /// current, and rows exactly one above it are next.
            /// </summary>
            public int greenPeriod;
            /// <summary>
            /// Row whose Start_phase, End_phase and Output_movement_vehicle_od_mc drive the phase
            /// and movement predicates. It must be set, with that nested reference, before any of
            /// them run.
            /// </summary>
            public AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen;
            /// <summary>
            /// Delegate fields typed to match the predicate methods below. Nothing in this class
            /// assigns them, so they stay null unless set from outside.
            /// </summary>
            public System.Func<AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp, bool> CurrentGreenPeriodFilter;
            public System.Func<AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp, bool> NextGreenPeriodFilter;
            public System.Func<AlroVex.SI.Data.Phase, bool> StartPhaseFilter1;
            public System.Func<AlroVex.SI.Data.Phase, bool> EndPhaseFilter1;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> StartPhaseMovementFilter1;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> EndPhaseMovementFilter1;
            public System.Func<AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp, bool> NextGreenPeriodFilter2;
            public System.Func<AlroVex.SI.Data.Phase, bool> StartPhaseFilter2;
            public System.Func<AlroVex.SI.Data.Phase, bool> EndPhaseFilter2;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> StartPhaseMovementFilter2;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> EndPhaseMovementFilter2;
            public System.Func<AlroVex.SI.Data.Phase, bool> StartPhaseFilter3;
            public System.Func<AlroVex.SI.Data.Phase, bool> EndPhaseFilter3;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> StartPhaseMovementFilter3;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> EndPhaseMovementFilter3;
            public System.Func<AlroVex.SI.Data.Phase, bool> StartPhaseFilter4;
            public System.Func<AlroVex.SI.Data.Phase, bool> EndPhaseFilter4;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> StartPhaseMovementFilter4;
            public System.Func<AlroVex.SI.Data.Phasemovement_vehicle, bool> EndPhaseMovementFilter4;

            internal bool IsCurrentGreenPeriod(AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp i)
            {
                // Exact match only: with greenPeriod 2, rows with Greenperiod 2 qualify and no
                // others.
                return i.Greenperiod == greenPeriod;
            }

            internal bool IsNextGreenPeriod(AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp i)
            {
                // With greenPeriod 2, only rows with Greenperiod 3 match. Rows at 4 or later are
                // rejected, so only the immediately following period is selected.
                return i.Greenperiod == greenPeriod + 1;
            }

            internal bool IsStartPhase1(AlroVex.SI.Data.Phase p)
            {
                // Compares the phase Position with the row's Start_phase number. A phase at
                // Position 1 matches when Start_phase is 1.
                return p.Position == mov_mc_gp_subsequentgreen.Start_phase;
            }

            internal bool IsEndPhase1(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.End_phase;
            }

            internal bool IsStartPhaseMovement1(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Start and end movement tests both use this comparison. Only the movement
                // referenced by the row's Output_movement_vehicle_od_mc passes, whatever phase it
                // belongs to.
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            internal bool IsEndPhaseMovement1(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            internal bool IsNextGreenPeriod2(AlroVex.SI.Data.Output_movement_vehicle_od_mc_gp i)
            {
                // Same rule as IsNextGreenPeriod, relative to the same greenPeriod field.
                return i.Greenperiod == greenPeriod + 1;
            }

            /// <summary>
            /// The second, third and fourth sets repeat the first set's tests against the same
            /// greenPeriod and row. On one instance they give the same results as their first-set
            /// counterparts.
            /// </summary>
            internal bool IsStartPhase2(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.Start_phase;
            }

            internal bool IsEndPhase2(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.End_phase;
            }

            internal bool IsStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            internal bool IsEndPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            /// <summary>
            /// Third set: the same Position and movement comparisons as the first set.
            /// </summary>
            internal bool IsStartPhase3(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.Start_phase;
            }

            internal bool IsEndPhase3(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.End_phase;
            }

            internal bool IsStartPhaseMovement3(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            internal bool IsEndPhaseMovement3(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            /// <summary>
            /// Fourth set: the same comparisons, still reading the one shared
            /// mov_mc_gp_subsequentgreen.
            /// </summary>
            internal bool IsStartPhase4(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.Start_phase;
            }

            internal bool IsEndPhase4(AlroVex.SI.Data.Phase p)
            {
                return p.Position == mov_mc_gp_subsequentgreen.End_phase;
            }

            internal bool IsStartPhaseMovement4(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }

            internal bool IsEndPhaseMovement4(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                return p.MovementVehOD_MC == mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC;
            }
        }

        /// <summary>
        /// Independent start-phase holder for vehicle movements; FirstStartPhase must be set before
        /// a terminating movement is tested.
        /// </summary>
        private sealed class VehicleStartPhaseScope5
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Non-terminating movements skip the name check and return false.
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }
        }

        /// <summary>
        /// Independent holder with its own FirstStartPhase.
        /// </summary>
        private sealed class VehicleStartPhaseScope6
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (p.Terminates)
                {
                    return p.Phase.Name == FirstStartPhase.Name;
                }
                return false;
            }
        }

        /// <summary>
        /// Last independent holder; both predicates return false for movements that do not
        /// terminate.
        /// </summary>
        private sealed class VehicleStartPhaseScope7
        {
            public AlroVex.SI.Data.Phase FirstStartPhase;

            internal bool IsTerminatingStartPhaseMovement(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }

            internal bool IsTerminatingStartPhaseMovement2(AlroVex.SI.Data.Phasemovement_vehicle p)
            {
                // Guard clause form; the result matches IsTerminatingStartPhaseMovement for every
                // movement.
                if (!p.Terminates)
                {
                    return false;
                }
                return p.Phase.Name == FirstStartPhase.Name;
            }
        }
    }
}
