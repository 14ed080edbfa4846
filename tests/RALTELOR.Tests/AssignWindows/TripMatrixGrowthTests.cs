using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using Xunit;

namespace RALTELOR.Tests.AssignWindows
{
    /// <summary>
    /// The volume calculator of a zone group grows the trip matrix of a volume set over a number of
    /// years before it adds it to the new set (AssignTripMatrix.GetGrownTripMatrix).
    /// </summary>
    public class TripMatrixGrowthTests
    {
        private static (AssignTripMatrix matrix, AssignZone[] zones) Matrix(enumSITripMatrixFlowScaleGrowthRateApplyOption option, float[,] volumes,
            float[] generationRates, float[] attractionRates)
        {
            var matrix = new AssignTripMatrix { FlowScaleGrowthRateApplyOption = option, FurnessMethodPercentageStoppingCondition = 0.1f, FurnessMethodMaximumStoppingIterations = 50 };
            AssignZone[] zones = Enumerable.Range(0, volumes.GetLength(0)).Select(i => new AssignZone { ID = "Z" + i, Position = i }).ToArray();
            for (int i = 0; i < zones.Length; i++)
            {
                var matrixZone = new AssignTripMatrixZone { Zone = zones[i] };
                matrixZone.TripMatrix = matrix;
                new AssignTripMatrixZoneMC { MCClass = 1, GenerationGrowthRate = generationRates[i], AttractionGrowthRate = attractionRates[i] }.MatrixZone = matrixZone;
                for (int j = 0; j < zones.Length; j++)
                {
                    var od = new AssignTripMatrixZoneOD { OriginZone = zones[i], DestinationZone = zones[j] };
                    od.TripMatrix = matrix;
                    new AssignTripMatrixZoneODMC { MCClass = 1, Volume = volumes[i, j], RouteVolume = volumes[i, j], RouteVolumeGrowthRate = 10 }.MatrixZoneOD = od;
                }
            }
            return (matrix, zones);
        }

        private static Dictionary<(int, int), AssignTripMatrixZoneODMC> Cells(AssignTripMatrix matrix, AssignZone[] zones)
        {
            return matrix.SortedZoneODs.ToDictionary(od => (System.Array.IndexOf(zones, od.OriginZone), System.Array.IndexOf(zones, od.DestinationZone)),
                od => od.SortedMatrixZoneODMCs.Single());
        }

        [Fact]
        public void TheCalculatorGrowsEachTripByItsOriginsGenerationRateAndEachRouteVolumeByItsOwnRate()
        {
            var (matrix, zones) = Matrix(enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyToGeneration,
                new float[,] { { 0, 100 }, { 200, 0 } }, new float[] { 10, 0 }, new float[] { 50, 50 });

            var compound = Cells(matrix.GetGrownTripMatrix(false, 2), zones);
            var linear = Cells(matrix.GetGrownTripMatrix(true, 2), zones);

            Assert.Equal(121, compound[(0, 1)].Volume, 3);
            Assert.Equal(200, compound[(1, 0)].Volume, 3);
            Assert.Equal(120, linear[(0, 1)].Volume, 3);
            Assert.Equal(242, compound[(1, 0)].RouteVolume, 3);
            // The source matrix keeps its volumes.
            Assert.Equal(100, Cells(matrix, zones)[(0, 1)].Volume);
        }

        [Fact]
        public void GrowthOnGenerationAndAttractionBalancesTheRowsAndColumnsByTheFurnessMethod()
        {
            // Rows of 30 and 70 grow to 60 and 70; columns of 40 and 60 to 60 and 70.
            var (matrix, zones) = Matrix(enumSITripMatrixFlowScaleGrowthRateApplyOption.ApplyOnGenerationAndAttraction,
                new float[,] { { 10, 20 }, { 30, 40 } }, new float[] { 100, 0 }, new float[] { 50, 100f / 6 });

            var cells = Cells(matrix.GetGrownTripMatrix(true, 1), zones);

            Assert.Equal(60, cells[(0, 0)].Volume + cells[(1, 0)].Volume, 1);
            Assert.Equal(70, cells[(0, 1)].Volume + cells[(1, 1)].Volume, 1);
            Assert.Equal(60, cells[(0, 0)].Volume + cells[(0, 1)].Volume, 0);
            Assert.Equal(70, cells[(1, 0)].Volume + cells[(1, 1)].Volume, 0);
            // Not a uniform scaling of the source: the cells' shares in their rows change.
            Assert.NotEqual(10f / 20f, cells[(0, 0)].Volume / cells[(0, 1)].Volume, 2);
        }
    }
}
