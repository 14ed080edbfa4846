using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignConvergeHistoryRecord : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignConvergeHistoryRecord>
    {
        public OutputAssignConvergeHistoryRecord()
            : this(null)
        {
        }

        public OutputAssignConvergeHistoryRecord(AlroVex.SI.Entities.ProjectDB.OutputAssignConvergeHistoryRecord entity)
            : base(entity)
        {
        }

        public int OutputAssignConvergeHistoryRecord_id { get => Entity.OutputAssignConvergeHistoryRecord_id; set => Set(Entity.OutputAssignConvergeHistoryRecord_id, value, v => Entity.OutputAssignConvergeHistoryRecord_id = v, nameof(OutputAssignConvergeHistoryRecord_id)); }
        public int OutputAssignScheme_id { get => Entity.OutputAssignScheme_id; set => Set(Entity.OutputAssignScheme_id, value, v => Entity.OutputAssignScheme_id = v, nameof(OutputAssignScheme_id)); }
        public int Iteration { get => Entity.Iteration; set => Set(Entity.Iteration, value, v => Entity.Iteration = v, nameof(Iteration)); }
        public float Duality_gap { get => Entity.Duality_gap; set => Set(Entity.Duality_gap, value, v => Entity.Duality_gap = v, nameof(Duality_gap)); }
        public float Consistency_index { get => Entity.Consistency_index; set => Set(Entity.Consistency_index, value, v => Entity.Consistency_index = v, nameof(Consistency_index)); }
        public float Travel_time_change { get => Entity.Travel_time_change; set => Set(Entity.Travel_time_change, value, v => Entity.Travel_time_change = v, nameof(Travel_time_change)); }
        public float Route_flow_change { get => Entity.Route_flow_change; set => Set(Entity.Route_flow_change, value, v => Entity.Route_flow_change = v, nameof(Route_flow_change)); }
        public float Movement_flow_change { get => Entity.Movement_flow_change; set => Set(Entity.Movement_flow_change, value, v => Entity.Movement_flow_change = v, nameof(Movement_flow_change)); }

        internal OutputAssignScheme _OutputAssignScheme;

        public OutputAssignScheme OutputAssignScheme
        {
            get => _OutputAssignScheme;
            set
            {
                if (_OutputAssignScheme == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignScheme != null)
                {
                    _OutputAssignScheme.Entity.OutputAssignConvergeHistoryRecords.Remove(Entity);
                    _OutputAssignScheme.OutputAssignConvergeHistoryRecords.Remove(this);
                }
                _OutputAssignScheme = value;
                Entity.OutputAssignScheme = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignConvergeHistoryRecords.Add(this);
                    if (!value.Entity.OutputAssignConvergeHistoryRecords.Contains(Entity))
                        value.Entity.OutputAssignConvergeHistoryRecords.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignScheme));
            }
        }
    }
}
