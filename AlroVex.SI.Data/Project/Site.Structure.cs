using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Legs

        private HashSet<Leg> _Legs;

        public HashSet<Leg> Legs
        {
            get { return LoadChildren(ref _Legs, Entity.Legs, e => new Leg(e) { _Site = this }); }
        }

        public void AddLeg(Leg leg)
        {
            leg._Site = this;
            AddChild(Legs, Entity.Legs, leg, leg.Entity);
        }

        /// <summary>
        /// Takes the leg off the site, leaving its lanes and the site's movements as they are.
        /// </summary>
        internal void DetachLeg(Leg leg)
        {
            RemoveChild(Legs, Entity.Legs, leg, leg.Entity);
            leg._Site = null;
        }

        public IEnumerable<Leg> SortedLegs
        {
            get { return Legs.OrderBy(l => l.Orientation).ToList(); }
        }

        public IEnumerable<Leg> SortedDescendLegs
        {
            get { return Legs.OrderByDescending(l => l.Orientation).ToList(); }
        }

        /// <summary>
        /// The legs that have lanes.
        /// </summary>
        public IEnumerable<Leg> SortedExistingLegs
        {
            get { return SortedLegs.Where(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg || l.Lanes.Any()).ToList(); }
        }

        /// <summary>
        /// The metered legs of a roundabout.
        /// </summary>
        public IEnumerable<Leg> Rou_MeteredLegs
        {
            get { return SortedLegs.Where(l => l.LegRoundabout != null && l.LegRoundabout.Is_metered).ToList(); }
        }

        public IEnumerable<Leg> SortedLegsWithApproachLanes
        {
            get { return SortedLegs.Where(l => l.HasApproachLane).ToList(); }
        }

        public IEnumerable<Leg> SortedLegsWithPedMovs
        {
            get { return SortedLegs.Where(l => l.HasPedMov).ToList(); }
        }

        /// <summary>
        /// The legs from which some vehicle movement starts.
        /// </summary>
        public IEnumerable<Leg> SortedLegs_HasODMovsAsOrigin
        {
            get { return SortedLegs.Where(l => l.SortedExistingMovVehODs.Any()).ToList(); }
        }

        /// <summary>
        /// The legs in the order the reports use: round the site from the starting leg, clockwise
        /// (order 0) or anti-clockwise, each leg followed by the leg opposite it when pairing.
        /// </summary>
        public IEnumerable<Leg> SortedLegsByUserSettings(int legOrder, enumSILegOrientations startingLeg, bool pairLegs)
        {
            double start = Leg.OrientationAngle(startingLeg);
            int direction = legOrder == 0 ? -1 : 1;
            List<Leg> ordered = Legs.OrderBy(l => ((direction * (Leg.OrientationAngle(l.Orientation) - start)) % 360 + 360) % 360).ToList();
            if (!pairLegs)
                return ordered;
            var paired = new List<Leg>();
            foreach (Leg leg in ordered.Where(l => !paired.Contains(l)))
            {
                paired.Add(leg);
                Leg opposite = ordered.FirstOrDefault(l => !paired.Contains(l) && Math.Abs(Math.Abs(l.Angle - leg.Angle) - 180) < 1);
                if (opposite != null)
                    paired.Add(opposite);
            }
            return paired;
        }

        public IEnumerable<Leg> SortedLegs_Sort_By_User_Settings(int legOrder, enumSILegOrientations startingLeg, bool pairLegs)
        {
            return SortedLegsByUserSettings(legOrder, startingLeg, pairLegs);
        }

        /// <summary>
        /// Rotates an orientation by the angle (in degrees, counter-clockwise).
        /// </summary>
        public static enumSILegOrientations LegRemap(enumSILegOrientations orientation, int angle)
        {
            return Leg.OrientationAt(Leg.OrientationAngle(orientation) + angle);
        }

        /// <summary>
        /// Turns the whole site by the angle: every leg, its movements with their phase and priority
        /// rows, the routes through its network sites, and the freeway orientation.
        /// </summary>
        public void Rotate(int angle)
        {
            foreach (Leg leg in Legs)
                leg.Orientation = LegRemap(leg.Orientation, angle);
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                od.Origin = LegRemap(od.Origin, angle);
                od.Destination = LegRemap(od.Destination, angle);
                foreach (Opposingmovement_vehicle om in od.OpposingMovementVehs)
                {
                    om.Opposingmovement_vehicle_origin = LegRemap(om.Opposingmovement_vehicle_origin, angle);
                    om.Opposingmovement_vehicle_destination = LegRemap(om.Opposingmovement_vehicle_destination, angle);
                }
                foreach (Opposingmovement_ped om in od.Opposingmovement_peds)
                    om.Opposingmovement_ped_origin = LegRemap(om.Opposingmovement_ped_origin, angle);
            }
            foreach (Phase phase in Sequences.SelectMany(s => s.Phases))
            {
                foreach (Phasemovement_vehicle pm in phase.Phasemovement_vehicles)
                {
                    pm.Entity.Movement_vehicle_origin = (int)LegRemap(pm.Movement_vehicle_origin, angle);
                    pm.Entity.Movement_vehicle_destination = (int)LegRemap(pm.Movement_vehicle_destination, angle);
                }
                foreach (Phasemovement_ped pm in phase.Phasemovement_peds)
                    pm.Entity.Movement_ped_origin = (int)LegRemap(pm.Movement_ped_origin, angle);
            }
            foreach (Lane_approach_movement movement in Legs.SelectMany(l => l.ApproachLanes).Where(l => l.LaneApproach != null).SelectMany(l => l.LaneApproach.Lane_approach_movements))
                movement.Destination = LegRemap(movement.Destination, angle);
            foreach (Movement_ped ped in Movement_peds)
                ped.Origin = LegRemap(ped.Origin, angle);
            foreach (RouteNwSite routeSite in NetworkSites.SelectMany(ns => ns.RouteNwSites))
            {
                routeSite.Origin = LegRemap(routeSite.Origin, angle);
                routeSite.Destination = LegRemap(routeSite.Destination, angle);
            }
            Freeway_orientation = LegRemap(Freeway_orientation, angle);
            InvalidateSiteGeometry();
        }

        /// <summary>
        /// True for the two legs along the freeway of an interchange or freeway site.
        /// </summary>
        public bool CheckFreewayAligned(enumSILegOrientations orientation)
        {
            if (!IsSPUI && !IsFreeway)
                return false;
            return orientation == Freeway_orientation || orientation == LegRemap(Freeway_orientation, 180);
        }

        /// <summary>
        /// Adds legs at the orientations, with the names, layout angles and approach controls, of the given legs (made in the intersection dialog), each
        /// with the lanes its geometry asks for: approach lanes serving the legs with exits, and exit
        /// lanes. The vehicle and pedestrian movements of the new legs are added too (once its lanes
        /// are, so the movements from a leg with approach lanes exist), and the approach lanes of the
        /// other legs serve a new leg with exit lanes; the phases hold the new movements (not running).
        /// </summary>
        public void AddLegs(List<Leg> templates, enumSILegOrientations[] exitOrientations, int? laneCount, Model model)
        {
            model = model ?? Model;
            foreach (Leg template in templates)
            {
                var leg = new Leg(model?.ModelLeg, Sitecontroltype) { Orientation = template.Orientation, Name = template.Name ?? Leg.OrientationFullName(template.Orientation), LayoutAngle = template.LayoutAngle, Approach_control = template.Approach_control };
                AddLeg(leg);
                bool approach = template.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || template.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg;
                bool exit = template.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || template.LegGeometry == (int)enumEditLegGeometry.EditOneWayExitLeg;
                for (int i = 0; exit && i < (laneCount ?? 1); i++)
                    leg.AddDefaultExitLanes();
                for (int i = 0; approach && i < (laneCount ?? 1); i++)
                    leg.AddDefaultApproachLanes(exitOrientations.Where(o => o != leg.Orientation));
                CreateMovementsForLeg(leg);
                foreach (Lane lane in Legs.Where(l => l != leg).SelectMany(l => l.ApproachLanes).ToList())
                {
                    CreateLaneApproachMovements(lane);
                    lane.LaneApproach.Lane_approach_movements.First(m => m.Destination == leg.Orientation).SetExistsForAllMC(exit);
                }
                leg.UpdateLegGeometry();
                // A leg of a roundabout holds its roundabout data, with the model's defaults.
                if (IsRoundabout)
                    ObjectReflector.CopySIDataClassToClass(leg.NumApproachLanes > 1 ? model?.ModelLegRoundabout_TwoLanes : model?.ModelLegRoundabout_OneLane, leg.LegRoundabout, false, new string[] { "Model_leg_roundabout_id", "Model_id", "Leg_roundabout_id", "Leg_id" });
            }
            ResetMovVehODMC();
            // Each phase gets a (not running) phase movement for each class of the new legs' vehicle
            // movements and for their pedestrian movements, as a new phase has them.
            List<enumSILegOrientations> added = templates.Select(t => t.Orientation).ToList();
            foreach (Phase phase in Sequences.SelectMany(s => s.Phases).ToList())
            {
                foreach (Movement_vehicle_od od in SortedMovVehODs.Where(m => added.Contains(m.Origin) || added.Contains(m.Destination)))
                {
                    foreach (Movement_vehicle_od_mc mc in od.Movement_vehicle_od_mcs.Where(c => !phase.Phasemovement_vehicles.Any(p => p.MC_class == c.MC_class && p.Movement_vehicle_origin == od.Origin && p.Movement_vehicle_destination == od.Destination)).ToList())
                        phase.AddPhasemovement_vehicle(new Phasemovement_vehicle(mc.MC_class, od, model?.ModelPhaseMovementVehicle));
                }
                foreach (Movement_ped ped in CurrentVersionMovementPeds.Where(m => m.Type != Movement_ped.TypeDiagonal && added.Contains(m.Origin) && !phase.Phasemovement_peds.Any(p => p.Movement_ped_origin == m.Origin && p.Movement_ped_type == m.Type && p.Movement_ped_stage_no == m.Stage_no)).ToList())
                    phase.AddPhasemovement_ped(new Phasemovement_ped(ped));
            }
            InvalidateSiteGeometry();
        }

        /// <summary>
        /// Deletes the leg with its movements (and their phase movements and the priority rows that
        /// name them); the vehicle movements it ended are listed in effectedODs.
        /// </summary>
        public void DeleteLeg(Leg leg, HashSet<EffectedOD> effectedODs)
        {
            leg.RemoveExitLanes(effectedODs);
            leg.RemoveApproachLanes();
            foreach (Movement_vehicle_od od in Movement_vehicle_ods.Where(m => m.Origin == leg.Orientation || m.Destination == leg.Orientation).ToList())
                RemoveMovement_vehicle_od(od);
            foreach (Movement_ped ped in Movement_peds.Where(m => m.Origin == leg.Orientation && m.Type != Movement_ped.TypeDiagonal).ToList())
                RemoveChild(Movement_peds, Entity.Movement_peds, ped, ped.Entity);
            // The phases drop the phase movements of those movements (nothing finds their movements).
            foreach (Phase phase in Sequences.SelectMany(s => s.Phases).ToList())
            {
                foreach (Phasemovement_vehicle pm in phase.Phasemovement_vehicles.Where(m => m.Movement_vehicle_origin == leg.Orientation || m.Movement_vehicle_destination == leg.Orientation).ToList())
                    RemoveChild(phase.Phasemovement_vehicles, phase.Entity.Phasemovement_vehicles, pm, pm.Entity);
                foreach (Phasemovement_ped pm in phase.Phasemovement_peds.Where(m => m.Movement_ped_origin == leg.Orientation && m.Movement_ped_type != Movement_ped.TypeDiagonal).ToList())
                    RemoveChild(phase.Phasemovement_peds, phase.Entity.Phasemovement_peds, pm, pm.Entity);
            }
            // The other movements drop their priority rows naming those movements.
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                foreach (Opposingmovement_vehicle om in od.OpposingMovementVehs.Where(m => m.Opposingmovement_vehicle_origin == leg.Orientation || m.Opposingmovement_vehicle_destination == leg.Orientation).ToList())
                    RemoveChild(od.OpposingMovementVehs, od.Entity.Opposingmovement_vehicles, om, om.Entity);
                foreach (Opposingmovement_ped om in od.Opposingmovement_peds.Where(m => m.Opposingmovement_ped_origin == leg.Orientation && m.Opposingmovement_ped_type != Movement_ped.TypeDiagonal).ToList())
                    RemoveChild(od.Opposingmovement_peds, od.Entity.Opposingmovement_peds, om, om.Entity);
            }
            if (CurrentLeg == leg)
                CurrentLeg = null;
            RemoveChild(Legs, Entity.Legs, leg, leg.Entity);
            leg._Site = null;
            InvalidateSiteGeometry();
        }

        #endregion

        #region Movement classes

        private HashSet<Movement_class> _Movement_classes;

        public HashSet<Movement_class> Movement_classes
        {
            get { return LoadChildren(ref _Movement_classes, Entity.Movement_classes, e => new Movement_class(e) { _Site = this }); }
        }

        public void AddMovement_class(Movement_class movementClass)
        {
            movementClass._Site = this;
            AddChild(Movement_classes, Entity.Movement_classes, movementClass, movementClass.Entity);
        }

        public IEnumerable<Movement_class> SortedMovementClasses
        {
            get { return Movement_classes.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The classes of this version of the program.
        /// </summary>
        public IEnumerable<Movement_class> CurrentVersionMovementClasses
        {
            get { return SortedMovementClasses.Where(m => SIProjectDB.IsCurrentVersionMC(m.MC_class)).ToList(); }
        }

        public IEnumerable<Movement_class> IncludedMovementClasses
        {
            get { return CurrentVersionMovementClasses.Where(m => m.Is_included).ToList(); }
        }

        /// <summary>
        /// The included user classes (U1 to U6).
        /// </summary>
        public IEnumerable<Movement_class> IncludedUserMovementClasses
        {
            get { return IncludedMovementClasses.Where(m => m.Is_userclass).ToList(); }
        }

        /// <summary>
        /// The included classes, led by the class that stands for all of them.
        /// </summary>
        public IEnumerable<Movement_class> IncludedMovementClassesWithAllMC
        {
            get { return new[] { Movement_class.All }.Concat(IncludedMovementClasses).ToList(); }
        }

        /// <summary>
        /// Gives every user class the display ID of its class number again ("U1" to "U6").
        /// </summary>
        public void ResetUserMCDisplayID()
        {
            foreach (Movement_class mc in Movement_classes.Where(m => m.Is_userclass))
                mc.Display_id = "U" + (mc.MC_class - Movement_class.U1 + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        #region Vehicle movements

        private HashSet<Movement_vehicle_od> _Movement_vehicle_ods;

        public HashSet<Movement_vehicle_od> Movement_vehicle_ods
        {
            get { return LoadChildren(ref _Movement_vehicle_ods, Entity.Movement_vehicle_ods, e => new Movement_vehicle_od(e) { _Site = this }); }
        }

        public void AddMovement_vehicle_od(Movement_vehicle_od movement)
        {
            movement._Site = this;
            AddChild(Movement_vehicle_ods, Entity.Movement_vehicle_ods, movement, movement.Entity);
        }

        private void RemoveMovement_vehicle_od(Movement_vehicle_od movement)
        {
            RemoveChild(Movement_vehicle_ods, Entity.Movement_vehicle_ods, movement, movement.Entity);
        }

        public IEnumerable<Movement_vehicle_od> SortedMovVehODs
        {
            get { return Movement_vehicle_ods.OrderBy(m => m.Origin).ThenBy(m => m.LocalDestinationForSorting).ToList(); }
        }

        public IEnumerable<Movement_vehicle_od> SortedExistingMovVehODs
        {
            get { return SortedMovVehODs.Where(m => m.IsPossibleAndExisting).ToList(); }
        }

        public IEnumerable<Movement_vehicle_od> PossibleMovementVehicleODs
        {
            get { return SortedMovVehODs.Where(m => m.IsPossible).ToList(); }
        }

        public IEnumerable<Movement_vehicle_od> SortedPossibleMovement_vehicle_ods
        {
            get { return PossibleMovementVehicleODs; }
        }

        /// <summary>
        /// A movement (not yet existing) from every leg to every leg, U-turns included, for the legs
        /// of a new leg.
        /// </summary>
        private void CreateMovementsForLeg(Leg leg)
        {
            foreach (Leg other in Legs)
            {
                if (!Movement_vehicle_ods.Any(m => m.Origin == leg.Orientation && m.Destination == other.Orientation))
                    AddMovement_vehicle_od(new Movement_vehicle_od(this, leg, other) { Exists = leg != other && leg.HasApproachLane && other.HasExitLane });
                if (other != leg && !Movement_vehicle_ods.Any(m => m.Origin == other.Orientation && m.Destination == leg.Orientation))
                    AddMovement_vehicle_od(new Movement_vehicle_od(this, other, leg) { Exists = other.HasApproachLane && leg.HasExitLane });
            }
            foreach (int type in new[] { Movement_ped.TypeFullCrossing, Movement_ped.TypeSlipLane })
            {
                if (!Movement_peds.Any(m => m.Origin == leg.Orientation && m.Type == type))
                    AddMovement_ped(new Movement_ped(Model, type, leg.Orientation, 0, false, 0, false));
            }
            for (int stage = 0; stage <= 1; stage++)
            {
                if (!Movement_peds.Any(m => m.Origin == leg.Orientation && m.Type == Movement_ped.TypeStaged && m.Stage_no == stage))
                    AddMovement_ped(new Movement_ped(Model, Movement_ped.TypeStaged, leg.Orientation, stage, false, 0, false));
            }
        }

        /// <summary>
        /// Makes sure every movement has one class record for each movement class of the site, and
        /// numbers the movements (their display IDs) leg by leg; a crossing takes its own ID of its
        /// leg's number (Movement_ped.CrossingID: P1, P1S, P1A and P1B on the first leg), again as
        /// the legs are numbered anew unless its ID was typed in, the diagonal crossing with no ID PD.
        /// </summary>
        public void ResetMovVehODMC()
        {
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                foreach (Movement_class mc in Movement_classes.Where(c => !od.Movement_vehicle_od_mcs.Any(m => m.Movement_class == c)).ToList())
                    od.AddMovement_vehicle_od_mc(new Movement_vehicle_od_mc(od, mc));
                foreach (Movement_vehicle_od_mc stale in od.Movement_vehicle_od_mcs.Where(m => m.Movement_class == null).ToList())
                    od.RemoveMovement_vehicle_od_mc(stale);
            }
            int number = 1;
            foreach (Movement_vehicle_od od in SortedMovVehODs.Where(m => m.IsPossible))
                od.Display_od_id = (number++).ToString(System.Globalization.CultureInfo.InvariantCulture);
            NumberCrossings();
        }

        /// <summary>
        /// Gives each crossing with no ID, or with the ID the program gave it, its leg's crossing ID
        /// (the diagonal crossing with none PD), as ResetMovVehODMC numbers them.
        /// </summary>
        internal void NumberCrossings()
        {
            foreach (Movement_ped ped in Movement_peds.Where(p => string.IsNullOrEmpty(p.Display_id) || p.Type != Movement_ped.TypeDiagonal && Enumerable.Range(0, 9).Any(n => p.Display_id == "P" + n || p.Display_id == p.CrossingID(n))))
                ped.Display_id = ped.Type == Movement_ped.TypeDiagonal ? "PD" : ped.CrossingID(Legs.FirstOrDefault(l => l.Orientation == ped.Origin)?.LegNumber ?? 0);
        }

        #endregion

        #region Pedestrian movements

        private HashSet<Movement_ped> _Movement_peds;

        public HashSet<Movement_ped> Movement_peds
        {
            get { return LoadChildren(ref _Movement_peds, Entity.Movement_peds, e => new Movement_ped(e) { _Site = this }); }
        }

        public void AddMovement_ped(Movement_ped movement)
        {
            movement._Site = this;
            AddChild(Movement_peds, Entity.Movement_peds, movement, movement.Entity);
        }

        public IEnumerable<Movement_ped> SortedMovementPeds
        {
            get { return Movement_peds.OrderBy(m => m.Origin).ThenBy(m => m.Type).ThenBy(m => m.Stage_no).ToList(); }
        }

        public IEnumerable<Movement_ped> CurrentVersionMovementPeds
        {
            get { return SortedMovementPeds.Where(m => m.Type != Movement_ped.TypeStaged || m.Stage_no <= 1).ToList(); }
        }

        public IEnumerable<Movement_ped> SortedExistingMovementPeds
        {
            get { return CurrentVersionMovementPeds.Where(m => m.Exists && m.IsPossible).ToList(); }
        }

        /// <summary>
        /// The diagonal crossing of the site (a signalised site gets one, ID PD, the first time it
        /// is asked, and each phase that has none a not-running phase movement of it: a phase added
        /// after a cancelled first read keeps the row it was given). One that the project no longer
        /// holds (a first read in a dialog then cancelled) goes, with its phase rows so dropped, and
        /// is made again, so what the user gives it is saved.
        /// </summary>
        public Movement_ped MovementPedDiagonalCrossing
        {
            get
            {
                Movement_ped diagonal = Movement_peds.FirstOrDefault(m => m.Type == Movement_ped.TypeDiagonal);
                SIProjectDB db = Project?.SIProjectDB;
                bool Dropped(object entity) => db.Entry(entity).State == Microsoft.EntityFrameworkCore.EntityState.Detached;
                if (diagonal != null && db != null && !Dropped(Entity) && Dropped(diagonal.Entity))
                {
                    RemoveChild(Movement_peds, Entity.Movement_peds, diagonal, diagonal.Entity);
                    foreach (Phase phase in Sequences.SelectMany(s => s.Phases).ToList())
                        foreach (Phasemovement_ped pm in phase.Phasemovement_peds.Where(m => m.Movement_ped_type == Movement_ped.TypeDiagonal && Dropped(m.Entity)).ToList())
                            RemoveChild(phase.Phasemovement_peds, phase.Entity.Phasemovement_peds, pm, pm.Entity);
                    diagonal = null;
                }
                if (diagonal == null && IsSignals)
                {
                    diagonal = new Movement_ped(Model, Movement_ped.TypeDiagonal, default(enumSILegOrientations), 0, false, 0, false) { Display_id = "PD" };
                    AddMovement_ped(diagonal);
                    foreach (Phase phase in Sequences.SelectMany(s => s.Phases).Where(p => !p.Phasemovement_peds.Any(m => m.Movement_ped_type == Movement_ped.TypeDiagonal)).ToList())
                        phase.AddPhasemovement_ped(new Phasemovement_ped(diagonal));
                }
                return diagonal;
            }
        }

        /// <summary>
        /// The legs for the pedestrian dialog's selectors, the diagonal crossing (where the site
        /// has one) included, as a set's SortedLegsForPedWithDiagonalCrossing.
        /// </summary>
        public IEnumerable<object> SortedLegsForPedWithDiagonalCrossing
        {
            get
            {
                var legs = SortedLegs.Cast<object>().ToList();
                if (MovementPedDiagonalCrossing != null)
                    legs.Add(MovementPedDiagonalCrossing);
                return legs;
            }
        }

        public bool HasPeds
        {
            get { return SortedExistingMovementPeds.Any(); }
        }

        public bool HasRunningMovementPeds
        {
            get { return HasPeds; }
        }

        public bool HasRunningPedDiagonal
        {
            get { Movement_ped diagonal = Movement_peds.FirstOrDefault(m => m.Type == Movement_ped.TypeDiagonal); return diagonal != null && diagonal.Exists; }
        }

        public bool HasRunningPedsOnLeg
        {
            get { return Legs.Any(l => l.HasPedMov); }
        }

        /// <summary>
        /// True when the only pedestrian movements are unsignalised (zebra) crossings.
        /// </summary>
        public bool HasZebraMovementPedsOnly
        {
            get { return HasPeds && SortedExistingMovementPeds.All(m => m.Control_type == 0 || m.SlipLaneZebraCrossingExists); }
        }

        #endregion

        #region Lanes and lane movements

        /// <summary>
        /// Every lane movement of the site.
        /// </summary>
        public IEnumerable<Lane_movement> AllLaneMovements
        {
            get { return Legs.SelectMany(l => l.ApproachLanes).SelectMany(l => l.Lane_movements_as_SourceLane).ToList(); }
        }

        /// <summary>
        /// The lane movements of a new approach lane: one per destination, with a class record
        /// for each movement class (used by no class yet).
        /// </summary>
        internal void CreateLaneApproachMovements(Lane lane)
        {
            Lane_approach approach = lane.LaneApproach;
            Leg origin = lane.Leg;
            if (approach == null || origin == null)
                return;
            foreach (Leg destination in SortedLegs)
            {
                if (approach.Lane_approach_movements.Any(m => m.Destination == destination.Orientation))
                    continue;
                var movement = new Lane_approach_movement { Destination = destination.Orientation };
                approach.AddLane_approach_movement(movement);
                foreach (Movement_class mc in Movement_classes)
                    movement.AddLane_approach_movement_mc(new Lane_approach_movement_mc { Movement_class = mc, Exists = false });
            }
        }

        /// <summary>
        /// Drops the lane movements from and into the lane.
        /// </summary>
        internal void RemoveLaneMovementsOf(Lane lane)
        {
            foreach (Lane_movement movement in AllLaneMovements.Where(m => m.SourceLane == lane || m.DestinationLane == lane).ToList())
                movement.SourceLane.RemoveLane_movement(movement);
        }

        /// <summary>
        /// Spreads the flow of each approach lane over the exit lanes of each destination it serves:
        /// for each given movement class the lane movements into a destination take equal shares.
        /// Only lanes whose proportions do not add up to 1 are reset unless resetAll is set.
        /// </summary>
        public void ResetLaneMovementFlowProportions(IEnumerable<Movement_class> movementClasses, bool resetAll, bool createMissing)
        {
            List<Movement_class> classes = (movementClasses ?? IncludedMovementClasses).Where(m => !m.IsAllClass).ToList();
            foreach (Lane lane in Legs.SelectMany(l => l.ApproachLanes).ToList())
            {
                foreach (Lane_approach_movement movement in lane.LaneApproach.Lane_approach_movements.Where(m => m.IsPossible).ToList())
                {
                    Leg destination = movement.DestinationLeg;
                    if (destination == null)
                        continue;
                    List<Lane> exits = destination.SortedExitLanes.ToList();
                    if (createMissing)
                    {
                        foreach (Lane exit in exits.Where(e => !lane.Lane_movements_as_SourceLane.Any(m => m.DestinationLane == e)))
                            lane.AddLane_movement(new Lane_movement { DestinationLane = exit, Lane_blockage_calib_factor = 1 });
                    }
                    List<Lane_movement> laneMovements = lane.Lane_movements_as_SourceLane.Where(m => exits.Contains(m.DestinationLane)).ToList();
                    foreach (Movement_class mc in classes)
                    {
                        bool used = movement.Lane_approach_movement_mcs.Any(m => m.Movement_class == mc && m.Exists);
                        List<Lane_movement_mc> shares = laneMovements.Select(m => m.Lane_movement_mcs.FirstOrDefault(s => s.Movement_class == mc) ?? AddShare(m, mc)).ToList();
                        double total = shares.Sum(s => s.Flow_proportion);
                        if (!resetAll && used && Math.Abs(total - 1) < 0.001)
                            continue;
                        foreach (Lane_movement_mc share in shares)
                            share.Flow_proportion = used && shares.Count > 0 ? 1f / shares.Count : 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Spreads the flow again over the exit lanes for the origin-destination movements an edit
        /// changed: every included movement class of an affected movement, or only the affected
        /// classes given for it, gets equal shares over the exit lanes of its destination (missing
        /// lane movements are made).
        /// </summary>
        public void ResetLaneMovementFlowProportions(IEnumerable<EffectedOD> effectedODs, IEnumerable<EffectedODMC> effectedODMCs)
        {
            List<Movement_class> classes = IncludedMovementClasses.Where(m => !m.IsAllClass).ToList();
            List<EffectedOD> ods = (effectedODs ?? Enumerable.Empty<EffectedOD>()).ToList();
            List<EffectedODMC> odMCs = (effectedODMCs ?? Enumerable.Empty<EffectedODMC>()).ToList();
            foreach (Lane lane in Legs.SelectMany(l => l.ApproachLanes).ToList())
            {
                enumSILegOrientations origin = lane.Leg.Orientation;
                foreach (Lane_approach_movement movement in lane.LaneApproach.Lane_approach_movements.Where(m => m.IsPossible).ToList())
                {
                    Leg destination = movement.DestinationLeg;
                    if (destination == null)
                        continue;
                    List<Movement_class> odClasses = ods.Any(od => od.Origin == origin && od.Destination == destination.Orientation)
                        ? classes
                        : classes.Where(mc => odMCs.Any(od => od.Origin == origin && od.Destination == destination.Orientation && od.MC_class == mc.MC_class)).ToList();
                    if (odClasses.Count == 0)
                        continue;
                    List<Lane> exits = destination.SortedExitLanes.ToList();
                    foreach (Lane exit in exits.Where(e => !lane.Lane_movements_as_SourceLane.Any(m => m.DestinationLane == e)))
                        lane.AddLane_movement(new Lane_movement { DestinationLane = exit, Lane_blockage_calib_factor = 1 });
                    List<Lane_movement> laneMovements = lane.Lane_movements_as_SourceLane.Where(m => exits.Contains(m.DestinationLane)).ToList();
                    foreach (Movement_class mc in odClasses)
                    {
                        bool used = movement.Lane_approach_movement_mcs.Any(m => m.Movement_class == mc && m.Exists);
                        List<Lane_movement_mc> shares = laneMovements.Select(m => m.Lane_movement_mcs.FirstOrDefault(s => s.Movement_class == mc) ?? AddShare(m, mc)).ToList();
                        foreach (Lane_movement_mc share in shares)
                            share.Flow_proportion = used && shares.Count > 0 ? 1f / shares.Count : 0f;
                    }
                }
            }
        }

        private static Lane_movement_mc AddShare(Lane_movement movement, Movement_class mc)
        {
            var share = new Lane_movement_mc { Movement_class = mc };
            movement.AddLane_movement_mc(share);
            return share;
        }

        /// <summary>
        /// Checks the lane movements after a change of the geometry: lane movements whose lanes are
        /// gone or no longer serve the movement are dropped and the proportions made good.
        /// </summary>
        public void CheckLaneMovementData()
        {
            foreach (Lane lane in Legs.SelectMany(l => l.ApproachLanes).ToList())
            {
                foreach (Lane_movement movement in lane.Lane_movements_as_SourceLane.ToList())
                {
                    Lane destination = movement.DestinationLane;
                    bool served = destination != null && destination.Leg != null && destination.Leg.Site == this
                        && lane.LaneApproach.Lane_approach_movements.Any(m => m.Destination == destination.Leg.Orientation && m.HasMovMC);
                    if (!served)
                        lane.RemoveLane_movement(movement);
                }
                CreateLaneApproachMovements(lane);
            }
            ResetLaneMovementFlowProportions(IncludedMovementClasses, false, true);
        }

        #endregion
    }
}
