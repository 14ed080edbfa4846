using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Xunit;

namespace RALTELOR.Tests.Controls
{
    /// <summary>
    /// The phase pairs the critical movements diagram draws its movement paths from.
    /// </summary>
    public class MovementStartEndPhaseTests
    {
        private static Output_movement_ped_gp Ped(enumSILegOrientations origin, int stage, float reqdTime, bool critical = false)
        {
            return new Output_movement_ped_gp
            {
                Output_movement_ped = new Output_movement_ped { Origin = origin, Stage_no = stage },
                Reqd_time = reqdTime,
                Critical_mov = critical
            };
        }

        private static Output_movement_vehicle_od_mc_gp Vehicle(enumSILegOrientations origin, float reqdTime, bool critical = false)
        {
            return new Output_movement_vehicle_od_mc_gp
            {
                Output_movement_vehicle_od_mc = new Output_movement_vehicle_od_mc { Output_movement_vehicle_od = new Output_movement_vehicle_od { Origin = origin } },
                Reqd_time = reqdTime,
                Critical_mov = critical
            };
        }

        [Fact]
        public void PedestrianPeriodsComeFirstByOriginAndStageThenVehiclePeriodsByOrigin()
        {
            var vehicleWest = Vehicle(enumSILegOrientations.West, 10);
            var vehicleNorth = Vehicle(enumSILegOrientations.North, 10);
            var pedSouthStage2 = Ped(enumSILegOrientations.South, 2, 10);
            var pedSouthStage1 = Ped(enumSILegOrientations.South, 1, 10);
            var pedNorth = Ped(enumSILegOrientations.North, 1, 10);

            var pair = new MovementStartEndPhase(1, 2, new IOutput_movement_gp[] { vehicleWest, pedSouthStage2, vehicleNorth, pedSouthStage1, pedNorth });

            Assert.Equal(new IOutput_movement_gp[] { pedNorth, pedSouthStage1, pedSouthStage2, vehicleNorth, vehicleWest }, pair.GreenPeriods);
        }

        [Theory]
        [InlineData(false, false, 2)] // no critical movement: the longest required time (the vehicle's 30 s)
        [InlineData(true, false, 0)]  // a critical movement wins over a longer one
        [InlineData(false, true, 2)]
        [InlineData(true, true, 0)]   // two critical movements: the first in order, the pedestrian
        public void ThePrimaryGreenPeriodIsTheCriticalOneElseTheLongest(bool pedCritical, bool vehicleCritical, int expectedIndex)
        {
            var periods = new IOutput_movement_gp[]
            {
                Ped(enumSILegOrientations.North, 1, 12, pedCritical),
                Ped(enumSILegOrientations.East, 1, 20),
                Vehicle(enumSILegOrientations.North, 30, vehicleCritical),
            };

            var pair = new MovementStartEndPhase(1, 2, periods);

            Assert.Same(periods[expectedIndex], pair.PrimaryGreenPeriod);
        }

        [Fact]
        public void EqualRequiredTimesGoToThePedestrianPeriod()
        {
            var vehicle = Vehicle(enumSILegOrientations.North, 20);
            var ped = Ped(enumSILegOrientations.South, 1, 20);

            var pair = new MovementStartEndPhase(1, 2, new IOutput_movement_gp[] { vehicle, ped });

            Assert.Same(ped, pair.PrimaryGreenPeriod);
        }

        [Theory]
        [InlineData(1, 3, 2, 5, true, false)]  // starts before the other and ends inside it
        [InlineData(2, 5, 1, 3, false, false)] // the same two ranges seen from the other one
        [InlineData(1, 5, 2, 5, false, true)]  // shares the end: covers, does not cross
        [InlineData(2, 4, 2, 4, false, true)]  // a range covers itself
        [InlineData(1, 2, 3, 4, false, false)] // apart
        public void CrossingAndCoveringPhaseRanges(int start, int end, int otherStart, int otherEnd, bool crosses, bool covers)
        {
            var periods = new IOutput_movement_gp[] { Vehicle(enumSILegOrientations.North, 10) };
            var pair = new MovementStartEndPhase(start, end, periods);
            var other = new MovementStartEndPhase(otherStart, otherEnd, periods);

            Assert.Equal(crosses, pair.Crosses(other));
            Assert.Equal(covers, pair.Covers(other));
        }
    }
}
