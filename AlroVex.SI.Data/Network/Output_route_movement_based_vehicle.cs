using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_route_movement_based_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle>
    {
        public Output_route_movement_based_vehicle()
            : this(null)
        {
        }

        public Output_route_movement_based_vehicle(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle entity)
            : base(entity)
        {
        }

        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int LevelOfService { get => Entity.LevelOfService; set => Set(Entity.LevelOfService, value, v => Entity.LevelOfService = v, nameof(LevelOfService)); }
        public float RouteStopRate { get => Entity.RouteStopRate; set => Set(Entity.RouteStopRate, value, v => Entity.RouteStopRate = v, nameof(RouteStopRate)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public int Output_route_movement_based_vehicle_id { get => Entity.Output_route_movement_based_vehicle_id; set => Set(Entity.Output_route_movement_based_vehicle_id, value, v => Entity.Output_route_movement_based_vehicle_id = v, nameof(Output_route_movement_based_vehicle_id)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public float RouteStopRate_rate { get => Entity.RouteStopRate_rate; set => Set(Entity.RouteStopRate_rate, value, v => Entity.RouteStopRate_rate = v, nameof(RouteStopRate_rate)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float TravelDelayAverage_rate { get => Entity.TravelDelayAverage_rate; set => Set(Entity.TravelDelayAverage_rate, value, v => Entity.TravelDelayAverage_rate = v, nameof(TravelDelayAverage_rate)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
        public float TravelTimeAverage_rate { get => Entity.TravelTimeAverage_rate; set => Set(Entity.TravelTimeAverage_rate, value, v => Entity.TravelTimeAverage_rate = v, nameof(TravelTimeAverage_rate)); }
        public float TravelTimeTotal { get => Entity.TravelTimeTotal; set => Set(Entity.TravelTimeTotal, value, v => Entity.TravelTimeTotal = v, nameof(TravelTimeTotal)); }

        internal NetworkOutput _NetworkOutput;

        public NetworkOutput NetworkOutput
        {
            get => _NetworkOutput;
            set
            {
                if (_NetworkOutput == value)
                    return;
                SendPropertyChanging();
                if (_NetworkOutput != null)
                {
                    _NetworkOutput.Entity.Output_route_movement_based_vehicles.Remove(Entity);
                    _NetworkOutput.Output_route_movement_based_vehicles.Remove(this);
                }
                _NetworkOutput = value;
                Entity.NetworkOutput = value?.Entity;
                if (value != null)
                {
                    value.Output_route_movement_based_vehicles.Add(this);
                    if (!value.Entity.Output_route_movement_based_vehicles.Contains(Entity))
                        value.Entity.Output_route_movement_based_vehicles.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }

        private HashSet<Output_route_movement_based_vehicle_mc> _Output_route_movement_based_vehicle_mcs;

        public HashSet<Output_route_movement_based_vehicle_mc> Output_route_movement_based_vehicle_mcs
        {
            get
            {
                if (_Output_route_movement_based_vehicle_mcs == null)
                {
                    _Output_route_movement_based_vehicle_mcs = new HashSet<Output_route_movement_based_vehicle_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc childEntity in Entity.Output_route_movement_based_vehicle_mcs.ToList())
                        _Output_route_movement_based_vehicle_mcs.Add(new Output_route_movement_based_vehicle_mc(childEntity) { _Output_route_movement_based_vehicle = this });
                }
                return _Output_route_movement_based_vehicle_mcs;
            }
        }
    }
}
