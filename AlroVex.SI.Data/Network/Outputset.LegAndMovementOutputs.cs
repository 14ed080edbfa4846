using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The outputs of one processing of a site: of the site alone, as a site of a network, or as
    /// a site of a network under an assignment scheme.
    /// </summary>
    public partial class Outputset
    {
        private Site _Site;

        /// <summary>
        /// The site whose outputs these are.
        /// </summary>
        public Site Site
        {
            get
            {
                if (_Site == null && Entity.DBSite != null)
                    _Site = DBNetwork?.Project?.AllSites.FirstOrDefault(s => s.Entity == Entity.DBSite);
                return _Site;
            }
            set
            {
                _Site = value;
                Entity.DBSite = value?.Entity;
            }
        }

        public Network Network
        {
            get { return DBNetwork; }
        }

        /// <summary>
        /// The scheme whose processing made these outputs (none for a site or network run).
        /// </summary>
        public AssignScheme AssignScheme
        {
            get
            {
                if (Entity.AssignScheme == null || DBNetwork == null)
                    return null;
                return DBNetwork.AssignSchemeFolders.SelectMany(f => f.AssignSchemes).FirstOrDefault(s => s.Entity == Entity.AssignScheme);
            }
        }

        /// <summary>
        /// True when the level of service (1 = A ... 6 = F) is worse than the target of the
        /// outputs' network (no target: never).
        /// </summary>
        internal static bool IsWorseThanTarget(Outputset outputset, int levelOfService)
        {
            int target = outputset?.Network?.LOSTarget ?? 0;
            return target > 0 && levelOfService > target;
        }

        #region Version and messages

        /// <summary>
        /// The version that made the outputs, to two parts (e.g. "10.1").
        /// </summary>
        public string GetShortGeneratedByVersion()
        {
            return NetworkOutput.ShortVersion(GeneratedByVersion);
        }

        public string ProcessingTimestampString
        {
            get { return NetworkOutput.Timestamp(GeneratedTime_string); }
        }

        /// <summary>
        /// True when the processing reported that the all-way stop model gave no settled result.
        /// </summary>
        public bool HasSIDRUNAWSCMsg
        {
            get { return (SIDRUNMessageType & 1) != 0; }
        }

        /// <summary>
        /// True when the processing reported unsettled iterations.
        /// </summary>
        public bool HasSIDRUNUnsettledMsg
        {
            get { return (SIDRUNMessageType & 2) != 0; }
        }

        public IEnumerable<SIDiagnostic> SortedSIDiagnostics
        {
            get
            {
                if (Entity.DBSite == null)
                    return Enumerable.Empty<SIDiagnostic>();
                IEnumerable<AlroVex.SI.Entities.ProjectDB.SIDiagnostic> records = DBNetwork != null
                    ? DBNetwork.Entity.SIDiagnostics.Where(d => d.Site == Entity.DBSite && d.Route == null)
                    : Entity.DBSite.SIDiagnostics.Where(d => d.Network == null);
                return records.ToList().Select(d => new SIDiagnostic(d)).OrderByDescending(d => d.Entity.Message_type).ThenBy(d => d.Entity.SIDiagnostic_id).ToList();
            }
        }

        #endregion

        #region Legs and movements

        public IEnumerable<Output_leg> SortedOutput_legs
        {
            get { return Output_legs.OrderBy(l => l.Entity.Orientation).ToList(); }
        }

        /// <summary>
        /// The legs in the order the user chose for reports: clockwise (legOrder 0) or
        /// anticlockwise from startingLeg; with pairLegs, opposite legs follow one another.
        /// </summary>
        public IEnumerable<Output_leg> SortedOutput_Legs_User_Settings(int legOrder, enumSILegOrientations startingLeg, bool pairLegs)
        {
            const int directions = 8;
            int start = (int)startingLeg;
            Func<Output_leg, int> step = l =>
            {
                int offset = ((l.Entity.Orientation - start) % directions + directions) % directions;
                return legOrder == 0 ? offset : (directions - offset) % directions;
            };
            if (!pairLegs)
                return Output_legs.OrderBy(step).ToList();
            return Output_legs.OrderBy(l => step(l) % (directions / 2)).ThenBy(step).ToList();
        }

        /// <summary>
        /// The movement outputs of the movements that exist at the site.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od> Output_movement_vehicle_ods_exists
        {
            get { return Output_movement_vehicle_ods.Where(o => o.MovVehOD != null).ToList(); }
        }

        public IEnumerable<Output_movement_vehicle_od> SortedOutput_movement_vehicle_ods_exists
        {
            get { return Output_movement_vehicle_ods_exists.OrderBy(o => o.Entity.Origin).ThenBy(o => o.Entity.Destination).ToList(); }
        }

        public IEnumerable<Output_movement_ped> SortedOutputMovementPeds
        {
            get { return Output_movement_peds.OrderBy(o => o.Entity.Origin).ThenBy(o => o.Entity.Type).ThenBy(o => o.Entity.Stage_no).ToList(); }
        }

        /// <summary>
        /// The pedestrian movement outputs of the movements that exist at the site.
        /// </summary>
        public IEnumerable<Output_movement_ped> CurrentVersionOutputMovementPeds
        {
            get { return SortedOutputMovementPeds.Where(o => o.Movement_ped != null).ToList(); }
        }

        /// <summary>
        /// The output of the diagonal pedestrian crossing (movement type 4), if any.
        /// </summary>
        public Output_movement_ped OutputMovementPed_DiagonalCrossing
        {
            get { return Output_movement_peds.FirstOrDefault(o => o.Entity.Type == 4); }
        }

        /// <summary>
        /// The green periods of the critical movements of the class from origin to destination.
        /// </summary>
        public List<Output_movement_vehicle_od_mc_gp> GetOutputCriticalMovODMCgps_byODMC(enumSILegOrientations origin, enumSILegOrientations destination, int mcClass)
        {
            return Output_movement_vehicle_ods.Where(o => o.Entity.Origin == (int)origin && o.Entity.Destination == (int)destination)
                .SelectMany(o => o.Output_movement_vehicle_od_mcs).Where(m => m.MC_class == mcClass)
                .SelectMany(m => m.Output_movement_vehicle_od_mc_gps).Where(g => g.Critical_mov)
                .OrderBy(g => g.Start_phase).ToList();
        }

        /// <summary>
        /// The green periods of the critical movements that start at the leg.
        /// </summary>
        public List<Output_movement_vehicle_od_mc_gp> GetOutputCriticalMovODMCgps_byOrigin(enumSILegOrientations origin)
        {
            return Output_movement_vehicle_ods.Where(o => o.Entity.Origin == (int)origin)
                .SelectMany(o => o.Output_movement_vehicle_od_mcs).SelectMany(m => m.Output_movement_vehicle_od_mc_gps)
                .Where(g => g.Critical_mov).OrderBy(g => g.Start_phase).ToList();
        }

        #endregion

        #region Single outputs

        /// <summary>
        /// The sequence outputs of the sequence in use: the one selected at the site, else the
        /// first.
        /// </summary>
        public Output_sequence CurrentOutputSequence
        {
            get
            {
                List<Output_sequence> sequences = Output_sequences.OrderBy(s => s.Position).ToList();
                return sequences.FirstOrDefault(s => s.Sequence != null && s.Sequence.Is_selected) ?? sequences.FirstOrDefault();
            }
        }

        public Output_site_vehicle OutputSiteVehicle
        {
            get { return Output_site_vehicles.FirstOrDefault(); }
        }

        public Output_site_person OutputSitePerson
        {
            get { return Output_site_persons.FirstOrDefault(); }
        }

        public Output_site_pedestrian OutputSitePed
        {
            get { return Output_site_pedestrians.FirstOrDefault(); }
        }

        public Output_site_meteredroundabout OutputMeteredRoundabout
        {
            get { return Output_site_meteredroundabouts.FirstOrDefault(); }
        }

        public Output_analysis_design_life OutputAnalysisDesignLife
        {
            get { return Output_analysis_design_lifes.FirstOrDefault(); }
        }

        public Output_analysis_flow_scale OutputAnalysisFlowScale
        {
            get { return Output_analysis_flow_scales.FirstOrDefault(); }
        }

        public Output_analysis_sensitivity OutputAnalysisSensitivity
        {
            get { return Output_analysis_sensitivities.FirstOrDefault(); }
        }

        public bool HasGraphOutput
        {
            get { return Output_graph_tuples.Any(); }
        }

        #endregion
    }
}
