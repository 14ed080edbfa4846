/*
 * Turns a chosen movement-display measure into the object that renders it, in two parallel forms:
 * a site display and a network display. Each factory method switches on the measure and constructs
 * a dedicated display subclass, passing the movement-display flag only to the constructors that
 * accept it. Any measure without a dedicated class falls through to the plain base display.
 * CreateQueryFunction reuses the site factory to hand out a per-movement text function. The class
 * keeps no state, so calls can come in any order, and every branch returns a newly constructed
 * object.
 */
using System.Windows;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Holds only static methods and has no access modifier, so it is internal to its assembly;
    /// nothing is cached between calls.
    /// </summary>
    class SimpleDisplayFactory
    {
        /// <summary>
        /// Maps a measure to a new site display. isMovementDisplay defaults to true here but to
        /// false in CreateNetworkDisplay. It reaches only the constructors that take it: LOS,
        /// degree of saturation, the three queue measures and their percent forms, proportion
        /// queued, blockage probability, capacity reduction and speed efficiency. Every other
        /// branch ignores it, so the same measure built through both factories with defaults gets
        /// opposite flag values.
        /// </summary>
        public static SiteSimpleDisplay CreateSiteSimpleDisplay(enumSIResourcesMovementDisplays displayType, bool isMovementDisplay = true)
        {
            // The match is on the enum value alone; any value the switch does not name takes the
            // default branch and gets a base SiteSimpleDisplay rather than a measure-specific
            // class.
            switch (displayType)
            {
            case enumSIResourcesMovementDisplays.DelayAver:
                return new SiteSimpleDisplayDelayAverage();

            case enumSIResourcesMovementDisplays.DelayGeom:
                return new SiteSimpleDisplayDelayGeometric();

            case enumSIResourcesMovementDisplays.LOS:
                // LOS and degree of saturation are the first branches whose constructor takes the
                // flag; for example, CreateSiteSimpleDisplay(LOS) builds the LOS display with
                // true, while CreateSiteSimpleDisplay(LOS, false) builds it with false.
                return new SiteSimpleDisplayLOS(isMovementDisplay);

            case enumSIResourcesMovementDisplays.SatnDegr:
                return new SiteSimpleDisplayDegSatn(isMovementDisplay);

            case enumSIResourcesMovementDisplays.PracSpareCap:
                return new SiteSimpleDisplayPracticalSpareCap();

            case enumSIResourcesMovementDisplays.Capacity:
                return new SiteSimpleDisplayCapacity();

            case enumSIResourcesMovementDisplays.QueueVeh:
                return new SiteSimpleDisplayQueueVeh(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueDist:
                return new SiteSimpleDisplayQueueDistance(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueStorageRatio:
                return new SiteSimpleDisplayQueueStorageRatio(isMovementDisplay);

            case enumSIResourcesMovementDisplays.PropnQueued:
                return new SiteSimpleDisplayProportionQueued(isMovementDisplay);

            case enumSIResourcesMovementDisplays.StopRate:
                return new SiteSimpleDisplayStopRate();

            case enumSIResourcesMovementDisplays.TotalStop:
                return new SiteSimpleDisplayTotalStop();

            case enumSIResourcesMovementDisplays.TravelSpeed:
                return new SiteSimpleDisplayTravelSpeed();

            case enumSIResourcesMovementDisplays.RunningSpeed:
                return new SiteSimpleDisplayRunningSpeed();

            case enumSIResourcesMovementDisplays.CruiseSpeed:
                return new SiteSimpleDisplayCruiseSpeed();

            case enumSIResourcesMovementDisplays.TravelTimeTotal:
                return new SiteSimpleDisplayTravelTimeTotal();

            case enumSIResourcesMovementDisplays.CostTotal:
                return new SiteSimpleDisplayCostTotal();

            case enumSIResourcesMovementDisplays.FuelTotal:
                return new SiteSimpleDisplayFuelTotal();

            case enumSIResourcesMovementDisplays.CO2Total:
                return new SiteSimpleDisplayCO2Total();

            case enumSIResourcesMovementDisplays.COTotal:
                return new SiteSimpleDisplayCOTotal();

            case enumSIResourcesMovementDisplays.HCTotal:
                return new SiteSimpleDisplayHCTotal();

            case enumSIResourcesMovementDisplays.NOxTotal:
                return new SiteSimpleDisplayNOxTotal();

            // DelayStopTotal is served by a class named for the stop line; DelayStopAver, listed
            // further down, has no dedicated class and falls to the default.
            case enumSIResourcesMovementDisplays.DelayStopTotal:
                return new SiteSimpleDisplayDelayStopLine();

            case enumSIResourcesMovementDisplays.QueueVehPercent:
                return new SiteSimpleDisplayQueueVehPercent(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueDistPercent:
                return new SiteSimpleDisplayQueueDistancePercent(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueStorageRatioPercent:
                return new SiteSimpleDisplayQueueStorageRatioPercent(isMovementDisplay);

            // BlockageProb and CapacityReduction have dedicated site displays here, but the
            // network factory sends both to its base NetworkDisplay.
            case enumSIResourcesMovementDisplays.BlockageProb:
                return new SiteSimpleDisplayBlockageProbability(isMovementDisplay);

            case enumSIResourcesMovementDisplays.CapacityReduction:
                return new SiteSimpleDisplayCapacityReduction(isMovementDisplay);

            case enumSIResourcesMovementDisplays.SignalCoord:
                return new SiteSimpleDisplaySignalCoordination();

            case enumSIResourcesMovementDisplays.SpeedEfficiency:
                return new SiteSimpleDisplaySpeedEfficiency(isMovementDisplay);

            case enumSIResourcesMovementDisplays.TravelDistAver:
                return new SiteSimpleDisplayTravelDistAver();

            case enumSIResourcesMovementDisplays.TravelDistTotal:
                return new SiteSimpleDisplayTravelDistTotal();

            case enumSIResourcesMovementDisplays.TravelTimeAver:
                return new SiteSimpleDisplayTravelTimeAver();

            case enumSIResourcesMovementDisplays.ExitCruiseSpeed:
                return new SiteSimpleDisplayExitCruiseSpeed();

            // These values are listed only to show that they share the default result, so removing
            // one from this group changes nothing. Giving one its own display means moving it into
            // a separate case above. Input-side measures such as InputMovementIDs are not listed
            // but also reach the default here, since only the network factory handles them.
            case enumSIResourcesMovementDisplays.Mimevia1L:
            case enumSIResourcesMovementDisplays.Mimevia2L:
            case enumSIResourcesMovementDisplays.Mimevia3L:
            case enumSIResourcesMovementDisplays.Volume:
            case enumSIResourcesMovementDisplays.DelayStopAver:
            case enumSIResourcesMovementDisplays.VolPropn:
            case enumSIResourcesMovementDisplays.QueueProbNonZero:
            case enumSIResourcesMovementDisplays.Mimevia4L:
            case enumSIResourcesMovementDisplays.QueueProbPer50:
            case enumSIResourcesMovementDisplays.QueueProbPer95:
            case enumSIResourcesMovementDisplays.EquivalentOverlapRate:
            case enumSIResourcesMovementDisplays.ArrivalStopRate:
            case enumSIResourcesMovementDisplays.QueueUpstreamStopLine:
            case enumSIResourcesMovementDisplays.QueueUpstreamStopLineRate:
            case enumSIResourcesMovementDisplays.DegreeOfSaturationGreen:
            case enumSIResourcesMovementDisplays.PowerConsumption:
            case enumSIResourcesMovementDisplays.OpexAndCarbonCost:
            case enumSIResourcesMovementDisplays.CarbonCost:
            case enumSIResourcesMovementDisplays.OpexCost:
            case enumSIResourcesMovementDisplays.SflowPerLane:
            case enumSIResourcesMovementDisplays.QueueSpaceRatio:
            case enumSIResourcesMovementDisplays.MovementID:
            case enumSIResourcesMovementDisplays.MovementDescription:
            case enumSIResourcesMovementDisplays.NodeDescription:
            // The default also catches any integer cast to the enum type that matches no declared
            // member.
            default:
                return new SiteSimpleDisplay();
            }
        }

        /// <summary>
        /// The text a display of the measure shows on a movement's arrow, as the site display of
        /// the measure gives it.
        /// </summary>
        public static System.Func<AlroVex.SI.Data.Output_movement_vehicle_od, string> CreateQueryFunction(enumSIResourcesMovementDisplays displayType)
        {
            // Each call builds a new site display with isMovementDisplay left at its default of
            // true, and the returned delegate is bound to that instance, keeping it alive as long
            // as the delegate is held. A measure with no dedicated site class yields the
            // GetMovementTextValue of a base SiteSimpleDisplay.
            return CreateSiteSimpleDisplay(displayType).GetMovementTextValue;
        }

        /// <summary>
        /// Network counterpart of CreateSiteSimpleDisplay, returning a new NetworkDisplay or
        /// subclass. Because its isMovementDisplay defaults to false, calling both factories with
        /// only a measure gives, for example, a LOS site display built with true and a LOS network
        /// display built with false. It also covers the Input measures, which the site factory
        /// leaves to its default.
        /// </summary>
        public static NetworkDisplay CreateNetworkDisplay(enumSIResourcesMovementDisplays displayType, bool isMovementDisplay = false)
        {
            switch (displayType)
            {
            case enumSIResourcesMovementDisplays.DelayAver:
                return new NetworkSimpleDisplayDelayAverage();

            case enumSIResourcesMovementDisplays.DelayGeom:
                return new NetworkSimpleDisplayDelayGeometric();

            case enumSIResourcesMovementDisplays.LOS:
                return new NetworkSimpleDisplayLOS(isMovementDisplay);

            case enumSIResourcesMovementDisplays.SatnDegr:
                return new NetworkSimpleDisplayDegSatn(isMovementDisplay);

            case enumSIResourcesMovementDisplays.PracSpareCap:
                return new NetworkSimpleDisplayPracticalSpareCap();

            case enumSIResourcesMovementDisplays.Capacity:
                return new NetworkSimpleDisplayCapacity();

            case enumSIResourcesMovementDisplays.QueueVeh:
                return new NetworkSimpleDisplayQueueVeh(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueDist:
                return new NetworkSimpleDisplayQueueDistance(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueStorageRatio:
                return new NetworkSimpleDisplayQueueStorageRatio(isMovementDisplay);

            case enumSIResourcesMovementDisplays.PropnQueued:
                return new NetworkSimpleDisplayProportionQueued(isMovementDisplay);

            case enumSIResourcesMovementDisplays.StopRate:
                return new NetworkSimpleDisplayStopRate();

            case enumSIResourcesMovementDisplays.TotalStop:
                return new NetworkSimpleDisplayTotalStop();

            case enumSIResourcesMovementDisplays.TravelSpeed:
                return new NetworkSimpleDisplayTravelSpeed();

            case enumSIResourcesMovementDisplays.RunningSpeed:
                return new NetworkSimpleDisplayRunningSpeed();

            case enumSIResourcesMovementDisplays.CruiseSpeed:
                return new NetworkSimpleDisplayCruiseSpeed();

            case enumSIResourcesMovementDisplays.TravelTimeTotal:
                return new NetworkSimpleDisplayTravelTimeTotal();

            case enumSIResourcesMovementDisplays.CostTotal:
                return new NetworkSimpleDisplayCostTotal();

            case enumSIResourcesMovementDisplays.FuelTotal:
                return new NetworkSimpleDisplayFuelTotal();

            case enumSIResourcesMovementDisplays.CO2Total:
                return new NetworkSimpleDisplayCO2Total();

            case enumSIResourcesMovementDisplays.COTotal:
                return new NetworkSimpleDisplayCOTotal();

            case enumSIResourcesMovementDisplays.HCTotal:
                return new NetworkSimpleDisplayHCTotal();

            case enumSIResourcesMovementDisplays.NOxTotal:
                return new NetworkSimpleDisplayNOxTotal();

            case enumSIResourcesMovementDisplays.DelayStopTotal:
                return new NetworkSimpleDisplayDelayStopLine();

            case enumSIResourcesMovementDisplays.QueueVehPercent:
                return new NetworkSimpleDisplayQueueVehPercent(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueDistPercent:
                return new NetworkSimpleDisplayQueueDistancePercent(isMovementDisplay);

            case enumSIResourcesMovementDisplays.QueueStorageRatioPercent:
                return new NetworkSimpleDisplayQueueStorageRatioPercent(isMovementDisplay);

            case enumSIResourcesMovementDisplays.InputPriority:
                return new NetworkSimpleDisplayInputApproachExitDistance();

            case enumSIResourcesMovementDisplays.SignalCoord:
                return new NetworkSimpleDisplaySignalCoordination();

            case enumSIResourcesMovementDisplays.SpeedEfficiency:
                return new NetworkSimpleDisplaySpeedEfficiency(isMovementDisplay);

            case enumSIResourcesMovementDisplays.TravelDistAver:
                return new NetworkSimpleDisplayTravelDistAver();

            case enumSIResourcesMovementDisplays.TravelDistTotal:
                return new NetworkSimpleDisplayTravelDistTotal();

            case enumSIResourcesMovementDisplays.TravelTimeAver:
                return new NetworkSimpleDisplayTravelTimeAver();

            case enumSIResourcesMovementDisplays.InputMovementIDs:
                return new NetworkSimpleDisplayInputMovementIDs();

            case enumSIResourcesMovementDisplays.InputApproachSpeed:
                return new NetworkSimpleDisplayInputApproachSpeed();

            case enumSIResourcesMovementDisplays.InputExitSpeed:
                return new NetworkSimpleDisplayInputExitSpeed();

            // The negotiation-speed measures have no classes of their own.
            // InputApproachNegotiationSpeed builds the same NetworkSimpleDisplayInputApproachSpeed
            // as InputApproachSpeed, and InputExitNegotiationSpeed below builds the same
            // exit-speed display as InputExitSpeed. The two members of each pair therefore yield
            // displays of one type.
            case enumSIResourcesMovementDisplays.InputApproachNegotiationSpeed:
                return new NetworkSimpleDisplayInputApproachSpeed();

            case enumSIResourcesMovementDisplays.InputExitNegotiationSpeed:
                return new NetworkSimpleDisplayInputExitSpeed();

            case enumSIResourcesMovementDisplays.InputMaxQueueLength:
                return new NetworkSimpleDisplayInputQueueLength();

            case enumSIResourcesMovementDisplays.InputVehicleLength:
                return new NetworkSimpleDisplayInputVehicleLength();

            case enumSIResourcesMovementDisplays.InputVehicleOccupancy:
                return new NetworkSimpleDisplayInputVehicleOccupancy();

            case enumSIResourcesMovementDisplays.InputTurningVehicleFactor:
                return new NetworkSimpleDisplayInputTurningVehicleFactor();

            case enumSIResourcesMovementDisplays.InputGapAcceptanceFactor:
                return new NetworkSimpleDisplayInputGapAcceptanceFactor();

            case enumSIResourcesMovementDisplays.InputOpposingVehicleFactor:
                return new NetworkSimpleDisplayInputOpposingVehicleFactor();

            // Practical and target degree of saturation share one display type, and the
            // constructor gets no argument that tells the two apart.
            case enumSIResourcesMovementDisplays.InputPracDegOfSaturation:
            case enumSIResourcesMovementDisplays.InputTargetDegOfSaturation:
                return new NetworkSimpleDisplayInputPracDegOfSaturation();

            case enumSIResourcesMovementDisplays.ExitCruiseSpeed:
                return new NetworkSimpleDisplayExitCruiseSpeed();

            // Listing BlockageProb and CapacityReduction here gives them only the base
            // NetworkDisplay, unlike the site factory. As in the site list, the rest of the group
            // only marks values that share the default result.
            case enumSIResourcesMovementDisplays.BlockageProb:
            case enumSIResourcesMovementDisplays.CapacityReduction:
            case enumSIResourcesMovementDisplays.Mimevia1L:
            case enumSIResourcesMovementDisplays.Mimevia2L:
            case enumSIResourcesMovementDisplays.Mimevia3L:
            case enumSIResourcesMovementDisplays.Volume:
            case enumSIResourcesMovementDisplays.DelayStopAver:
            case enumSIResourcesMovementDisplays.VolPropn:
            case enumSIResourcesMovementDisplays.QueueProbNonZero:
            case enumSIResourcesMovementDisplays.Mimevia4L:
            case enumSIResourcesMovementDisplays.QueueProbPer50:
            case enumSIResourcesMovementDisplays.QueueProbPer95:
            case enumSIResourcesMovementDisplays.EquivalentOverlapRate:
            case enumSIResourcesMovementDisplays.ArrivalStopRate:
            case enumSIResourcesMovementDisplays.QueueUpstreamStopLine:
            case enumSIResourcesMovementDisplays.QueueUpstreamStopLineRate:
            case enumSIResourcesMovementDisplays.DegreeOfSaturationGreen:
            case enumSIResourcesMovementDisplays.PowerConsumption:
            case enumSIResourcesMovementDisplays.OpexAndCarbonCost:
            case enumSIResourcesMovementDisplays.CarbonCost:
            case enumSIResourcesMovementDisplays.OpexCost:
            case enumSIResourcesMovementDisplays.SflowPerLane:
            case enumSIResourcesMovementDisplays.QueueSpaceRatio:
            case enumSIResourcesMovementDisplays.MovementID:
            case enumSIResourcesMovementDisplays.MovementDescription:
            case enumSIResourcesMovementDisplays.NodeDescription:
            default:
                return new NetworkDisplay();
            }
        }
    }
}
