using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_network_person : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_network_person>
    {
        public Output_network_person()
            : this(null)
        {
        }

        public Output_network_person(AlroVex.SI.Entities.ProjectDB.Output_network_person entity)
            : base(entity)
        {
        }

        public float ArrivalFlowTotal { get => Entity.ArrivalFlowTotal; set => Set(Entity.ArrivalFlowTotal, value, v => Entity.ArrivalFlowTotal = v, nameof(ArrivalFlowTotal)); }
        public float DelayControlAverage { get => Entity.DelayControlAverage; set => Set(Entity.DelayControlAverage, value, v => Entity.DelayControlAverage = v, nameof(DelayControlAverage)); }
        public float DelayControlAverageWorstMovement { get => Entity.DelayControlAverageWorstMovement; set => Set(Entity.DelayControlAverageWorstMovement, value, v => Entity.DelayControlAverageWorstMovement = v, nameof(DelayControlAverageWorstMovement)); }
        public float DelayControlTotal { get => Entity.DelayControlTotal; set => Set(Entity.DelayControlTotal, value, v => Entity.DelayControlTotal = v, nameof(DelayControlTotal)); }
        public float DemandFlowTotal { get => Entity.DemandFlowTotal; set => Set(Entity.DemandFlowTotal, value, v => Entity.DemandFlowTotal = v, nameof(DemandFlowTotal)); }
        public float OperatingCostTotal { get => Entity.OperatingCostTotal; set => Set(Entity.OperatingCostTotal, value, v => Entity.OperatingCostTotal = v, nameof(OperatingCostTotal)); }
        public float PerformanceIndex { get => Entity.PerformanceIndex; set => Set(Entity.PerformanceIndex, value, v => Entity.PerformanceIndex = v, nameof(PerformanceIndex)); }
        public float ProportionQueued { get => Entity.ProportionQueued; set => Set(Entity.ProportionQueued, value, v => Entity.ProportionQueued = v, nameof(ProportionQueued)); }
        public float StopRate { get => Entity.StopRate; set => Set(Entity.StopRate, value, v => Entity.StopRate = v, nameof(StopRate)); }
        public float StopsTotal { get => Entity.StopsTotal; set => Set(Entity.StopsTotal, value, v => Entity.StopsTotal = v, nameof(StopsTotal)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeTotal { get => Entity.TravelTimeTotal; set => Set(Entity.TravelTimeTotal, value, v => Entity.TravelTimeTotal = v, nameof(TravelTimeTotal)); }
        public int Output_network_person_id { get => Entity.Output_network_person_id; set => Set(Entity.Output_network_person_id, value, v => Entity.Output_network_person_id = v, nameof(Output_network_person_id)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public float TravelDelay { get => Entity.TravelDelay; set => Set(Entity.TravelDelay, value, v => Entity.TravelDelay = v, nameof(TravelDelay)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }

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
                    _NetworkOutput.Entity.Output_network_persons.Remove(Entity);
                    _NetworkOutput.Output_network_persons.Remove(this);
                }
                _NetworkOutput = value;
                Entity.NetworkOutput = value?.Entity;
                if (value != null)
                {
                    value.Output_network_persons.Add(this);
                    if (!value.Entity.Output_network_persons.Contains(Entity))
                        value.Entity.Output_network_persons.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }
    }
}
