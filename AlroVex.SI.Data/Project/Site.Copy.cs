using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region New sites

        private static readonly enumSILegOrientations[] FourLegs = { enumSILegOrientations.South, enumSILegOrientations.East, enumSILegOrientations.North, enumSILegOrientations.West };

        /// <summary>
        /// A new site of the type with the model's defaults: the given number of legs (four, or
        /// three without the west leg), each with one approach lane serving the other legs and one
        /// exit lane (at a give-way or two-way stop site the legs of the major road, the given road
        /// orientation and its opposite, north-south without one, uncontrolled and the others signed,
        /// as a converted site has them; at an all-way stop site every leg stop), the vehicle and pedestrian movements, the sequence of
        /// signals, the default scenario and the priorities.
        /// </summary>
        public Site(enumSIIntersectionTypes sitetype, Model model, enumSIRoadOrientation? orientation, int? numLegs)
            : this(null)
        {
            Model = model;
            SetDefaultValuesFromModel(sitetype);
            InitialiseCreatedModifiedInfo();
            int count = numLegs ?? 4;
            if (IsSegment || IsPedCrossing || IsZebraCrossing)
                count = 2;
            IEnumerable<enumSILegOrientations> orientations = count == 2 ? new[] { enumSILegOrientations.South, enumSILegOrientations.North } : FourLegs.Take(System.Math.Max(1, System.Math.Min(count, 4)));
            BuildLegs(orientations.Select(o => (o, (int)enumEditLegGeometry.EditTwoWayLeg)).ToList());
            if (isGivewayYield || isTwoWayStop || IsAWS)
                SetSigns(leg => !IsAWS && (leg.Orientation == (enumSILegOrientations)(int)orientation.GetValueOrDefault() || leg.Orientation == (enumSILegOrientations)((int)orientation.GetValueOrDefault() + 4)));
            CreateSequenceFromModel();
            CreateDefaultScenario();
            ResetSitePrioritiesData();
        }

        /// <summary>
        /// A new site of the type with the model's defaults and the given legs: each at its
        /// orientation with lanes by its geometry (enumEditLegGeometry), the movements between them,
        /// the sequence of signals, the default scenario and the priorities.
        /// </summary>
        public Site(enumSIIntersectionTypes sitetype, Model model, List<(enumSILegOrientations orientation, int geometry)> legs)
            : this(null)
        {
            Model = model;
            SetDefaultValuesFromModel(sitetype);
            InitialiseCreatedModifiedInfo();
            BuildLegs(legs);
            CreateSequenceFromModel();
            CreateDefaultScenario();
            ResetSitePrioritiesData();
        }

        /// <summary>
        /// A site made to show and edit a volume bin in the volume dialogs: the bin's legs (one lane
        /// each way where the bin's leg geometry has them), included classes, movements and volumes. With
        /// keepBinMovements the movements exist as the bin has them, else every possible movement
        /// exists.
        /// </summary>
        public Site(enumSIIntersectionTypes sitetype, Model model, SiteVolumeBin volumeBin, bool keepBinMovements = true)
            : this(null)
        {
            Model = model;
            SetDefaultValuesFromModel(sitetype);
            Driveonleft = volumeBin.DriveOnLeft;
            Units = volumeBin.Units;
            foreach (Movement_class mc in Movement_classes)
                mc.Is_included = volumeBin.VolumeMCs.Any(m => m.MCClass == mc.MC_class && m.IsIncluded);
            BuildLegs(volumeBin.SortedVolumeLegs.Select(l => (l.Orientation, l.LegGeometry)).ToList());
            foreach (Leg leg in Legs)
                leg.Name = volumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == leg.Orientation)?.Name ?? leg.Name;
            if (keepBinMovements)
            {
                foreach (Movement_vehicle_od od in Movement_vehicle_ods)
                    od.Exists = volumeBin.VolumeMovVehODs.Any(v => v.Origin == od.Origin && v.Destination == od.Destination && v.Exists);
            }
            UpdateInternalSiteVolumesAndFactorsFromVolumeBin(this, volumeBin);
        }

        /// <summary>
        /// A site of the same type and legs as the source site with the given model's defaults, the
        /// sequence of signals, the default scenario and the priorities (to compare the site with a
        /// model's defaults).
        /// </summary>
        public Site(string name, enumSIIntersectionTypes sitetype, Model model, Site source)
            : this(null)
        {
            Model = model;
            SetDefaultValuesFromModel(sitetype);
            Name = name;
            Driveonleft = source.Driveonleft;
            Units = source.Units;
            BuildLegs(source.SortedLegs.Select(l => (l.Orientation, l.LegGeometry)).ToList());
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
                od.Exists = source.Movement_vehicle_ods.Any(m => m.Origin == od.Origin && m.Destination == od.Destination && m.Exists);
            CreateSequenceFromModel();
            CreateDefaultScenario();
            ResetSitePrioritiesData();
        }

        /// <summary>
        /// Makes the legs with their lanes (by geometry) and the movements between them; a metered
        /// roundabout gets its metered and controlling legs.
        /// </summary>
        private void BuildLegs(List<(enumSILegOrientations orientation, int geometry)> legs)
        {
            foreach (var (orientation, geometry) in legs)
            {
                var leg = new Leg(Model?.ModelLeg, Sitecontroltype) { Orientation = orientation, Name = Leg.OrientationFullName(orientation) };
                // Laid out as the Intersection dialog's rotate lays a leg: at its angle turned half way round.
                leg.LayoutAngle = leg.Angle + 180.0;
                AddLeg(leg);
                if (geometry == (int)enumEditLegGeometry.EditTwoWayLeg || geometry == (int)enumEditLegGeometry.EditOneWayExitLeg)
                    leg.AddExitLane(0);
            }
            foreach (var (orientation, geometry) in legs)
            {
                if (geometry == (int)enumEditLegGeometry.EditTwoWayLeg || geometry == (int)enumEditLegGeometry.EditOneWayApproachLeg)
                {
                    Leg leg = Legs.First(l => l.Orientation == orientation);
                    leg.AddApproachLane(Driveonleft ? leg.Leg_items.Count : 0);
                }
            }
            foreach (Leg leg in Legs.ToList())
            {
                leg.UpdateLegGeometry();
                CreateMovementsForLeg(leg);
                // A leg of a roundabout holds its roundabout data, with the model's defaults.
                if (IsRoundabout)
                    ObjectReflector.CopySIDataClassToClass(leg.NumApproachLanes > 1 ? Model?.ModelLegRoundabout_TwoLanes : Model?.ModelLegRoundabout_OneLane, leg.LegRoundabout, false, new string[] { "Model_leg_roundabout_id", "Model_id", "Leg_roundabout_id", "Leg_id" });
            }
            foreach (Lane lane in Legs.SelectMany(l => l.ApproachLanes))
            {
                CreateLaneApproachMovements(lane);
                foreach (Lane_approach_movement movement in lane.LaneApproach.Lane_approach_movements)
                    movement.SetExistsForAllMC(movement.Destination != lane.Leg.Orientation && Legs.Any(l => l.Orientation == movement.Destination && l.HasExitLane));
            }
            ResetMovVehODMC();
            ResetLaneMovementFlowProportions(IncludedMovementClasses, true, true);
            if (IsRoundaboutMetered)
                CheckMeteredRoundaboutLeg();
        }

        #endregion

        #region Copies

        /// <summary>
        /// A copy of the site with all its input (legs, lanes, movements, sequences, scenarios),
        /// not in any project or network and without outputs. Scenario links to volume bins are
        /// pointed at the bins with the same IDs in the given set (the bins of the target project).
        /// </summary>
        public Site Clone(Dictionary<int, SiteVolumeBin> volumeBins = null)
        {
            var clone = new Site(RecordCloner.Clone(Entity, new[] { nameof(Entity.Outputsets), nameof(Entity.SIDiagnostics) }));
            clone._Model = _Model;
            if (volumeBins != null)
            {
                foreach (SiteScenarioVolumeBin link in clone.Scenarios.SelectMany(s => s.ScenarioVolumeBins))
                {
                    int id = link.Entity.SiteVolumeBin?.SiteVolumeBin_id ?? link.Entity.SiteVolumeBin_id ?? 0;
                    if (volumeBins.TryGetValue(id, out SiteVolumeBin bin))
                        link.VolumeBin = bin;
                }
            }
            return clone;
        }

        /// <summary>
        /// A copy of the site (Clone) for the Intersection dialog to edit its legs on: a leg at each
        /// of the eight orientations, with no geometry (no leg) where the site has none, named and
        /// laid out as a new leg (its angle turned half way round, as the dialog's rotate sets it),
        /// so a geometry set there makes OK add the leg.
        /// </summary>
        public Site CloneWithAllOrientations()
        {
            Site clone = Clone();
            foreach (enumSILegOrientations orientation in Enumerable.Range(0, 8).Cast<enumSILegOrientations>().Except(Legs.Select(l => l.Orientation)))
            {
                var leg = new Leg { Orientation = orientation, Name = Leg.OrientationFullName(orientation) };
                leg.LayoutAngle = leg.Angle + 180.0;
                clone.AddLeg(leg);
            }
            return clone;
        }

        /// <summary>
        /// Gives the legs of the major road (those onMajorRoad picks) no control and the other legs
        /// the give-way or stop signs of the site's type (stop at a two-way or all-way stop site).
        /// </summary>
        private void SetSigns(System.Func<Leg, bool> onMajorRoad)
        {
            foreach (Leg leg in Legs)
                leg.Approach_control = (int)(onMajorRoad(leg) ? enumSIApproachControl.Uncontrolled : isGivewayYield ? enumSIApproachControl.GiveWay : enumSIApproachControl.Stop);
        }

        /// <summary>
        /// A site of another type made from this one: the new type's defaults, the legs, lanes by
        /// leg geometry, the movement classes and the volumes, and the sequence of signals. A
        /// give-way or two-way stop site has the legs of the major road uncontrolled and the other
        /// legs give-way or stop: the major road of a give-way or two-way stop site converted (its
        /// uncontrolled legs), else the given road orientation and its opposite, north-south
        /// without one, as the Convert command takes it; an all-way stop site has every leg stop. The
        /// priorities are made for its legs' control.
        /// </summary>
        internal Site ConvertTo(enumSIIntersectionTypes sitetype, enumSIRoadOrientation? orientation)
        {
            var converted = new Site(null) { Modelsignature = Modelsignature, Isusermodel = Isusermodel };
            converted._Model = _Model;
            converted.SetDefaultValuesFromModel(sitetype);
            converted.InitialiseCreatedModifiedInfo();
            converted.Name = Name;
            converted.Intersectionid = Intersectionid;
            converted.Driveonleft = Driveonleft;
            converted.Units = Units;
            converted.Unittimeforvolumes = Unittimeforvolumes;
            converted.Peakflowperiod = Peakflowperiod;
            converted.Volume_data_method = Volume_data_method;
            converted.BuildLegs(SortedLegs.Select(l => (l.Orientation, l.LegGeometry)).ToList());
            foreach (Leg leg in converted.Legs)
                leg.Name = Legs.FirstOrDefault(l => l.Orientation == leg.Orientation)?.Name ?? leg.Name;
            foreach (Movement_vehicle_od od in converted.Movement_vehicle_ods)
            {
                Movement_vehicle_od source = Movement_vehicle_ods.FirstOrDefault(m => m.Origin == od.Origin && m.Destination == od.Destination);
                if (source == null)
                    continue;
                od.Exists = source.Exists;
                foreach (Movement_vehicle_od_mc mc in od.Movement_vehicle_od_mcs)
                {
                    Movement_vehicle_od_mc sourceMC = source.Movement_vehicle_od_mcs.FirstOrDefault(m => m.MC_class == mc.MC_class);
                    if (sourceMC != null)
                    {
                        mc.Volume = sourceMC.Volume;
                        mc.Exists = sourceMC.Exists;
                    }
                }
                od.CalculateTotalVolume();
            }
            if (converted.isGivewayYield || converted.isTwoWayStop || converted.IsAWS)
            {
                int major = (int)orientation.GetValueOrDefault();
                bool ownMajorRoad = (isGivewayYield || isTwoWayStop) && Legs.Any(l => l.Approach_control == (int)enumSIApproachControl.Uncontrolled);
                converted.SetSigns(leg => !converted.IsAWS && (ownMajorRoad ? Legs.Any(l => l.Orientation == leg.Orientation && l.Approach_control == (int)enumSIApproachControl.Uncontrolled) : leg.Orientation == (enumSILegOrientations)major || leg.Orientation == (enumSILegOrientations)(major + 4)));
            }
            converted.CreateSequenceFromModel();
            converted.CreateDefaultScenario();
            converted.ResetSitePrioritiesData();
            return converted;
        }

        #endregion
    }
}
