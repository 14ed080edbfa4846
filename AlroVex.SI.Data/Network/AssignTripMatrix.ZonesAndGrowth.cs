using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The trip matrix of an O-D volume set: a row and column for each zone and, for each pair of
    /// zones, the volume of each movement class.
    /// </summary>
    public partial class AssignTripMatrix
    {
        public IEnumerable<AssignTripMatrixZone> SortedMatrixZones
        {
            get { return MatrixZones.Where(z => z.Zone != null).OrderBy(z => z.Zone.Position).ToList(); }
        }

        /// <summary>
        /// The O-D cells by origin, then destination.
        /// </summary>
        public IEnumerable<AssignTripMatrixZoneOD> SortedZoneODs
        {
            get
            {
                return MatrixZoneODs.Where(o => o.OriginZone != null && o.DestinationZone != null)
                    .OrderBy(o => o.OriginZone.Position).ThenBy(o => o.DestinationZone.Position).ToList();
            }
        }

        /// <summary>
        /// Makes the matrix hold exactly the zones given, with a cell for each pair of them and a
        /// volume for each class in each cell; the volumes already there stay.
        /// </summary>
        internal void UpdateZones(List<AssignZone> zones, List<int> mcClasses)
        {
            foreach (AssignTripMatrixZone matrixZone in MatrixZones.Where(z => !zones.Contains(z.Zone)).ToList())
                DeleteMatrixZone(matrixZone);
            foreach (AssignTripMatrixZoneOD od in MatrixZoneODs.Where(o => !zones.Contains(o.OriginZone) || !zones.Contains(o.DestinationZone)).ToList())
                DeleteZoneOD(od);
            foreach (AssignZone zone in zones)
            {
                AssignTripMatrixZone matrixZone = MatrixZones.FirstOrDefault(z => z.Zone == zone);
                if (matrixZone == null)
                {
                    matrixZone = new AssignTripMatrixZone { Zone = zone };
                    matrixZone.TripMatrix = this;
                }
                foreach (int mcClass in mcClasses.Where(c => !matrixZone.ZoneMCs.Any(m => m.MCClass == c)))
                    new AssignTripMatrixZoneMC { MCClass = mcClass }.MatrixZone = matrixZone;
            }
            foreach (AssignZone origin in zones)
            {
                foreach (AssignZone destination in zones)
                {
                    AssignTripMatrixZoneOD od = MatrixZoneODs.FirstOrDefault(o => o.OriginZone == origin && o.DestinationZone == destination);
                    if (od == null)
                    {
                        od = new AssignTripMatrixZoneOD { OriginZone = origin, DestinationZone = destination };
                        od.TripMatrix = this;
                    }
                    foreach (int mcClass in mcClasses.Where(c => !od.MatrixZoneODMCs.Any(m => m.MCClass == c)))
                        new AssignTripMatrixZoneODMC { MCClass = mcClass }.MatrixZoneOD = od;
                }
            }
        }

        /// <summary>
        /// A copy of the cells of the matrix (in no volume set) with their volumes grown over the
        /// years at rates in percent a year, linearly (1 + r n / 100) or compounded
        /// ((1 + r / 100) ^ n): each route volume by its own growth rate; the trip volumes of each
        /// class by the generation growth rates of the origin zones, the attraction growth rates of
        /// the destination zones, or both (balanced by the Furness method), as
        /// FlowScaleGrowthRateApplyOption says.
        /// </summary>
        public AssignTripMatrix GetGrownTripMatrix(bool linear, int years)
        {
            double factor(float rate) => linear ? 1 + rate * years / 100.0 : System.Math.Pow(1 + rate / 100.0, years);

            AssignTripMatrix grown = new AssignTripMatrix
            {
                FlowScaleGrowthRateApplyOption = FlowScaleGrowthRateApplyOption,
                FurnessMethodPercentageStoppingCondition = FurnessMethodPercentageStoppingCondition,
                FurnessMethodMaximumStoppingIterations = FurnessMethodMaximumStoppingIterations
            };

            List<AssignTripMatrixZoneODMC> cells = new List<AssignTripMatrixZoneODMC>();
            foreach (AssignTripMatrixZoneOD od in SortedZoneODs)
            {
                AssignTripMatrixZoneOD copy = new AssignTripMatrixZoneOD { OriginZone = od.OriginZone, DestinationZone = od.DestinationZone };
                copy.TripMatrix = grown;
                foreach (AssignTripMatrixZoneODMC mc in od.SortedMatrixZoneODMCs)
                {
                    AssignTripMatrixZoneODMC cell = new AssignTripMatrixZoneODMC
                    {
                        MCClass = mc.MCClass,
                        Volume = mc.Volume,
                        RouteVolume = (float)(mc.RouteVolume * factor(mc.RouteVolumeGrowthRate)),
                        RouteVolumeGrowthRate = mc.RouteVolumeGrowthRate
                    };
                    cell.MatrixZoneOD = copy;
                    cells.Add(cell);
                }
            }

            bool onGeneration = (FlowScaleGrowthRateApplyOption & enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToGeneration) != 0;
            bool onAttraction = (FlowScaleGrowthRateApplyOption & enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToAttraction) != 0;

            foreach (IGrouping<int, AssignTripMatrixZoneODMC> mcCells in cells.GroupBy(c => c.MCClass))
            {
                AssignTripMatrixZoneMC zoneMC(AssignZone zone) =>
                    MatrixZones.FirstOrDefault(z => z.Zone == zone)?.ZoneMCs.FirstOrDefault(m => m.MCClass == mcCells.Key);
                Dictionary<AssignZone, double> generation = mcCells.Select(c => c.MatrixZoneOD.OriginZone).Distinct()
                    .ToDictionary(z => z, z => factor(zoneMC(z)?.GenerationGrowthRate ?? 0));
                Dictionary<AssignZone, double> attraction = mcCells.Select(c => c.MatrixZoneOD.DestinationZone).Distinct()
                    .ToDictionary(z => z, z => factor(zoneMC(z)?.AttractionGrowthRate ?? 0));

                if (onGeneration && onAttraction)
                    Furness(mcCells.ToList(), generation, attraction);
                else if (onGeneration)
                    foreach (AssignTripMatrixZoneODMC cell in mcCells)
                        cell.Volume = (float)(cell.Volume * generation[cell.MatrixZoneOD.OriginZone]);
                else if (onAttraction)
                    foreach (AssignTripMatrixZoneODMC cell in mcCells)
                        cell.Volume = (float)(cell.Volume * attraction[cell.MatrixZoneOD.DestinationZone]);
            }

            return grown;
        }

        /// <summary>
        /// Balances the cells of one class so that each origin's row sums to its grown generation
        /// and each destination's column to its grown attraction: rows and columns are scaled in
        /// turn until no row is further from its target than the stopping percentage, or the
        /// iterations run out.
        /// </summary>
        private void Furness(List<AssignTripMatrixZoneODMC> cells, Dictionary<AssignZone, double> generation, Dictionary<AssignZone, double> attraction)
        {
            Dictionary<AssignZone, double> originTargets = cells.GroupBy(c => c.MatrixZoneOD.OriginZone)
                .ToDictionary(g => g.Key, g => g.Sum(c => (double)c.Volume) * generation[g.Key]);
            Dictionary<AssignZone, double> destinationTargets = cells.GroupBy(c => c.MatrixZoneOD.DestinationZone)
                .ToDictionary(g => g.Key, g => g.Sum(c => (double)c.Volume) * attraction[g.Key]);

            void scale(System.Func<AssignTripMatrixZoneODMC, AssignZone> zoneOf, Dictionary<AssignZone, double> targets)
            {
                foreach (IGrouping<AssignZone, AssignTripMatrixZoneODMC> line in cells.GroupBy(zoneOf))
                {
                    double total = line.Sum(c => (double)c.Volume);
                    if (total > 0)
                        foreach (AssignTripMatrixZoneODMC cell in line)
                            cell.Volume = (float)(cell.Volume * targets[line.Key] / total);
                }
            }

            for (int iteration = 0; iteration < System.Math.Max(1, FurnessMethodMaximumStoppingIterations); iteration++)
            {
                scale(c => c.MatrixZoneOD.OriginZone, originTargets);
                scale(c => c.MatrixZoneOD.DestinationZone, destinationTargets);

                bool converged = cells.GroupBy(c => c.MatrixZoneOD.OriginZone).All(g =>
                    originTargets[g.Key] <= 0 ||
                    System.Math.Abs(g.Sum(c => (double)c.Volume) - originTargets[g.Key]) / originTargets[g.Key] * 100 <= FurnessMethodPercentageStoppingCondition);
                if (converged)
                    break;
            }
        }

        public void DeleteZoneOD(AssignTripMatrixZoneOD od)
        {
            od.TripMatrix = null;
        }

        public void DeleteMatrixZone(AssignTripMatrixZone matrixZone)
        {
            matrixZone.TripMatrix = null;
        }
    }
}
