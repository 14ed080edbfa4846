using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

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

        public float Maximum_movement_change { get => Entity.Maximum_movement_change; set => Set(Entity.Maximum_movement_change, value, v => Entity.Maximum_movement_change = v, nameof(Maximum_movement_change)); }
        public float Maximum_route_change { get => Entity.Maximum_route_change; set => Set(Entity.Maximum_route_change, value, v => Entity.Maximum_route_change = v, nameof(Maximum_route_change)); }
        public float Total_trip_cost_change_pct { get => Entity.Total_trip_cost_change_pct; set => Set(Entity.Total_trip_cost_change_pct, value, v => Entity.Total_trip_cost_change_pct = v, nameof(Total_trip_cost_change_pct)); }
        public int OutputAssignConvergeHistoryRecord_id { get => Entity.OutputAssignConvergeHistoryRecord_id; set => Set(Entity.OutputAssignConvergeHistoryRecord_id, value, v => Entity.OutputAssignConvergeHistoryRecord_id = v, nameof(OutputAssignConvergeHistoryRecord_id)); }
        public int OutputAssignScheme_id { get => Entity.OutputAssignScheme_id; set => Set(Entity.OutputAssignScheme_id, value, v => Entity.OutputAssignScheme_id = v, nameof(OutputAssignScheme_id)); }
        public int Iteration { get => Entity.Iteration; set => Set(Entity.Iteration, value, v => Entity.Iteration = v, nameof(Iteration)); }
        public float Duality_gap { get => Entity.Duality_gap; set => Set(Entity.Duality_gap, value, v => Entity.Duality_gap = v, nameof(Duality_gap)); }
        public float Consistency_index { get => Entity.Consistency_index; set => Set(Entity.Consistency_index, value, v => Entity.Consistency_index = v, nameof(Consistency_index)); }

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
