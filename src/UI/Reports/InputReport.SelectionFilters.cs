/*
 * Holds the predicate classes used by the input report. Each keeps its criteria in public fields
 * that the caller must set before calling its test, and each test returns true only when all its
 * conditions hold. Vehicle tests pair a class match with an existence flag, while origin tests
 * compare an orientation with a stored leg or integer.
 */
#pragma warning disable IDE0060
#pragma warning disable IDE0067
namespace AlroVex.SI.UI.Reports {
    using Data;
    using Controls;

    public partial class InputReport : BaseSiteFlowDocument {
        private sealed partial class OpposingPedestrianFilter {
            public Leg opposingColLeg;

            /// <summary>
            /// Conditions are checked left to right, so opposingColLeg is read only for opposing,
            /// existing movements; a null leg still yields false for the rest.
            /// </summary>
            internal bool IsOpposingPedestrian(Opposingmovement_ped i) {
                return i.Opposing &&
                       i.IsOpposingMovPedExisting &&
                       i.Opposingmovement_ped_origin == opposingColLeg.Orientation;
            }
        }

        /// <summary>
        /// The numbered VehicleClassFilter and LegOriginFilter classes run identical tests, and
        /// each instance carries its own mc or leg.
        /// </summary>
        private sealed class VehicleClassFilter1 {
            public Movement_class mc;

            /// <summary>
            /// Needs both the class match and IsPossibleAndExisting; a null mc throws before the
            /// existence flag is read.
            /// </summary>
            internal bool MatchesClassAndExists(Movement_vehicle_od_mc i) {
                return i.MC_class == mc.MC_class && i.IsPossibleAndExisting;
            }
        }

        private sealed class LegOriginFilter1 {
            public Leg leg;

            /// <summary>
            /// Any existing movement whose Origin equals the stored leg's Orientation qualifies.
            /// </summary>
            internal bool IsExistingFromLeg(Movement_vehicle_od m) {
                return m.Origin == leg.Orientation && m.Exists;
            }
        }

        private sealed class VehicleClassFilter2 {
            public Movement_class mc;

            internal bool MatchesClassAndExists(Movement_vehicle_od_mc i) {
                return i.MC_class == mc.MC_class && i.IsPossibleAndExisting;
            }
        }

        private sealed class LegOriginFilter2 {
            public Leg leg;

            internal bool IsExistingFromLeg(Movement_vehicle_od m) {
                return m.Origin == leg.Orientation && m.Exists;
            }
        }

        private sealed class VehicleClassFilter3 {
            public Movement_class mc;

            internal bool MatchesClassAndExists(Movement_vehicle_od_mc i) {
                return i.MC_class == mc.MC_class && i.IsPossibleAndExisting;
            }
        }

        private sealed class LegOriginFilter3 {
            public Leg leg;

            internal bool IsExistingFromLeg(Movement_vehicle_od m) {
                return m.Origin == leg.Orientation && m.Exists;
            }
        }

        private sealed class VehicleClassFilter4 {
            public Movement_class mc;

            internal bool MatchesClassAndExists(Movement_vehicle_od_mc i) {
                return i.MC_class == mc.MC_class && i.IsPossibleAndExisting;
            }
        }

        private sealed class LegOriginFilter4 {
            public Leg leg;

            internal bool IsExistingFromLeg(Movement_vehicle_od m) {
                return m.Origin == leg.Orientation && m.Exists;
            }
        }

        private sealed class PhaseVehicleClassOriginFilter {
            public Movement_class mc;
            /// <summary>
            /// Compared with the movement's origin cast to int, so for origin 2 only movements
            /// whose origin converts to 2 pass.
            /// </summary>
            public int origin;

            /// <summary>
            /// Rejects on origin first, then on class; a survivor is kept if it is running or
            /// counts as a non-signalised slip.
            /// </summary>
            internal bool IsRunningOrSlip(Phasemovement_vehicle phVeh) {
                if ((int)phVeh.Movement_vehicle_origin != origin) {
                    return false;
                }
                if (phVeh.MC_class != mc.MC_class) {
                    return false;
                }
                return phVeh.ExistsAndRunning || phVeh.IsMovODMC_NonSignalsSlip;
            }
        }

        private sealed class PhasePedestrianOriginFilter {
            public int origin;

            /// <summary>
            /// Type 4 movements are always excluded, even when they exist at the matching origin.
            /// </summary>
            internal bool IsExistingPedestrian(Phasemovement_ped phPed) {
                return (int)phPed.Movement_ped_origin == origin &&
                       phPed.MovementPed.Exists &&
                       phPed.Movement_ped_type != 4;
            }
        }

        /// <summary>
        /// Applies origin-only tests to vehicles, pedestrians and legs against one shared origin,
        /// with no class restriction.
        /// </summary>
        private sealed class PhaseOriginFilter {
            public int origin;

            internal bool IsRunningOrSlip(Phasemovement_vehicle phVeh) {
                if ((int)phVeh.Movement_vehicle_origin != origin) {
                    return false;
                }
                return phVeh.ExistsAndRunning || phVeh.IsMovODMC_NonSignalsSlip;
            }

            internal bool IsExistingPedestrian(Phasemovement_ped phPed) {
                return (int)phPed.Movement_ped_origin == origin &&
                       phPed.MovementPed.Exists &&
                       phPed.Movement_ped_type != 4;
            }

            internal bool IsApproachLeg(Leg s) {
                // One-way exit legs are dropped whatever their orientation.
                return !s.IsOneWayExit && (int)s.Orientation == origin;
            }
        }

        private sealed class PhaseVehicleClassFilter {
            public Phasemovement_vehicle phaseMovVeh;

            /// <summary>
            /// Keeps the movement class whose MC_class equals that of the stored phase movement.
            /// </summary>
            internal bool MatchesClass(Movement_class m) {
                return m.MC_class == phaseMovVeh.MC_class;
            }
        }
    }
}
