using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_route_movement_based_person : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person>
    {
        public Output_route_movement_based_person()
            : this(null)
        {
        }

        public Output_route_movement_based_person(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person entity)
            : base(entity)
        {
        }

        public float RouteStopRate { get => Entity.RouteStopRate; set => Set(Entity.RouteStopRate, value, v => Entity.RouteStopRate = v, nameof(RouteStopRate)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }
        public int Output_route_movement_based_person_id { get => Entity.Output_route_movement_based_person_id; set => Set(Entity.Output_route_movement_based_person_id, value, v => Entity.Output_route_movement_based_person_id = v, nameof(Output_route_movement_based_person_id)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public float RouteStopRate_rate { get => Entity.RouteStopRate_rate; set => Set(Entity.RouteStopRate_rate, value, v => Entity.RouteStopRate_rate = v, nameof(RouteStopRate_rate)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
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
                    _NetworkOutput.Entity.Output_route_movement_based_persons.Remove(Entity);
                    _NetworkOutput.Output_route_movement_based_persons.Remove(this);
                }
                _NetworkOutput = value;
                Entity.NetworkOutput = value?.Entity;
                if (value != null)
                {
                    value.Output_route_movement_based_persons.Add(this);
                    if (!value.Entity.Output_route_movement_based_persons.Contains(Entity))
                        value.Entity.Output_route_movement_based_persons.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }
    }
}
