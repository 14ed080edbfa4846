using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using Xunit;

namespace RALTELOR.Tests.Graphics
{
    public class NetworkConfigurationTests
    {
        private static Leg LegWith(int approachLanes, int exitLanes, float approachDistance, float? userExitDistance = null)
        {
            var leg = new Leg { Approach_distance = approachDistance, Exit_distance = approachDistance };
            if (userExitDistance.HasValue)
            {
                leg.Exit_distance_user = true;
                leg.Exit_distance = userExitDistance.Value;
            }
            for (int i = 0; i < approachLanes + exitLanes; i++)
            {
                var lane = new Lane();
                if (i < approachLanes)
                    lane.Lane_approaches.Add(new Lane_approach());
                var item = new Leg_item();
                item.AddLane(lane);
                leg.AddLeg_item(item);
            }
            return leg;
        }

        [Theory]
        // The lanes leaving each site match the lanes arriving at the other.
        [InlineData(2, 1, 1, 2, enumSINetworkLegConnectionValidationState.Valid)]
        // Site 2 sends one lane where site 1 takes two; then both directions wrong.
        [InlineData(2, 1, 1, 1, enumSINetworkLegConnectionValidationState.LaneConnectionErrorExitOnly)]
        [InlineData(1, 1, 2, 1, enumSINetworkLegConnectionValidationState.LaneConnectionErrorApproachOnly)]
        [InlineData(2, 2, 1, 1, enumSINetworkLegConnectionValidationState.LaneConnectionError)]
        public void LinkBetweenTwoSitesNeedsMatchingLanes(int leg1Approaches, int leg1Exits, int leg2Approaches, int leg2Exits, enumSINetworkLegConnectionValidationState expected)
        {
            var link = new NetworkConfigurationLink(null, LegWith(leg1Approaches, leg1Exits, 100f), LegWith(leg2Approaches, leg2Exits, 100f));

            Assert.Equal(expected, link.ValidateConnection());
        }

        [Theory]
        // An approach may not be longer than the exit it is fed from; the exit distance the user
        // gave counts over the leg's approach distance.
        [InlineData(150f, 100f, null, null, enumSINetworkLegConnectionValidationState.InboundApproachDistanceGreaterThanOutBoundExitDistance)]
        [InlineData(100f, 150f, null, null, enumSINetworkLegConnectionValidationState.OutBoundApproachDistanceGreaterThanInBoundExitDistance)]
        [InlineData(150f, 150f, 100f, 100f, enumSINetworkLegConnectionValidationState.ConflictingValuesError)]
        [InlineData(150f, 100f, null, 200f, enumSINetworkLegConnectionValidationState.Valid)]
        public void LinkApproachDistanceMayNotExceedTheExitItIsFedFrom(float leg1Approach, float leg2Approach, float? leg1UserExit, float? leg2UserExit, enumSINetworkLegConnectionValidationState expected)
        {
            var link = new NetworkConfigurationLink(null, LegWith(1, 1, leg1Approach, leg1UserExit), LegWith(1, 1, leg2Approach, leg2UserExit));

            Assert.Equal(expected, link.ValidateConnection());
        }
    }
}
