using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_route_movement_based_vehicle_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc>
    {
        public Output_route_movement_based_vehicle_mc()
            : this(null)
        {
        }

        public Output_route_movement_based_vehicle_mc(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc entity)
            : base(entity)
        {
        }

        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int LevelOfService { get => Entity.LevelOfService; set => Set(Entity.LevelOfService, value, v => Entity.LevelOfService = v, nameof(LevelOfService)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float TravelTimeTotal { get => Entity.TravelTimeTotal; set => Set(Entity.TravelTimeTotal, value, v => Entity.TravelTimeTotal = v, nameof(TravelTimeTotal)); }
        public int Output_route_movement_based_vehicle_mc_id { get => Entity.Output_route_movement_based_vehicle_mc_id; set => Set(Entity.Output_route_movement_based_vehicle_mc_id, value, v => Entity.Output_route_movement_based_vehicle_mc_id = v, nameof(Output_route_movement_based_vehicle_mc_id)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public int Output_route_movement_based_vehicle_id { get => Entity.Output_route_movement_based_vehicle_id; set => Set(Entity.Output_route_movement_based_vehicle_id, value, v => Entity.Output_route_movement_based_vehicle_id = v, nameof(Output_route_movement_based_vehicle_id)); }
        public float RouteStopRate { get => Entity.RouteStopRate; set => Set(Entity.RouteStopRate, value, v => Entity.RouteStopRate = v, nameof(RouteStopRate)); }
        public float RouteStopRate_rate { get => Entity.RouteStopRate_rate; set => Set(Entity.RouteStopRate_rate, value, v => Entity.RouteStopRate_rate = v, nameof(RouteStopRate_rate)); }
        public float TravelDelayAverage_rate { get => Entity.TravelDelayAverage_rate; set => Set(Entity.TravelDelayAverage_rate, value, v => Entity.TravelDelayAverage_rate = v, nameof(TravelDelayAverage_rate)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
        public float TravelTimeAverage_rate { get => Entity.TravelTimeAverage_rate; set => Set(Entity.TravelTimeAverage_rate, value, v => Entity.TravelTimeAverage_rate = v, nameof(TravelTimeAverage_rate)); }

        internal Output_route_movement_based_vehicle _Output_route_movement_based_vehicle;

        public Output_route_movement_based_vehicle Output_route_movement_based_vehicle
        {
            get => _Output_route_movement_based_vehicle;
            set
            {
                if (_Output_route_movement_based_vehicle == value)
                    return;
                SendPropertyChanging();
                if (_Output_route_movement_based_vehicle != null)
                {
                    _Output_route_movement_based_vehicle.Entity.Output_route_movement_based_vehicle_mcs.Remove(Entity);
                    _Output_route_movement_based_vehicle.Output_route_movement_based_vehicle_mcs.Remove(this);
                }
                _Output_route_movement_based_vehicle = value;
                Entity.Output_route_movement_based_vehicle = value?.Entity;
                if (value != null)
                {
                    value.Output_route_movement_based_vehicle_mcs.Add(this);
                    if (!value.Entity.Output_route_movement_based_vehicle_mcs.Contains(Entity))
                        value.Entity.Output_route_movement_based_vehicle_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_route_movement_based_vehicle));
            }
        }
    }
}
