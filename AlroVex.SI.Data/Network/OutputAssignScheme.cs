using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignScheme : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignScheme>
    {
        public OutputAssignScheme()
            : this(null)
        {
        }

        public OutputAssignScheme(AlroVex.SI.Entities.ProjectDB.OutputAssignScheme entity)
            : base(entity)
        {
        }

        public float Duality_gap { get => Entity.Duality_gap; set => Set(Entity.Duality_gap, value, v => Entity.Duality_gap = v, nameof(Duality_gap)); }
        public string GeneratedByVersion { get => Entity.GeneratedByVersion; set => Set(Entity.GeneratedByVersion, value, v => Entity.GeneratedByVersion = v, nameof(GeneratedByVersion)); }
        public int Number_iterations { get => Entity.Number_iterations; set => Set(Entity.Number_iterations, value, v => Entity.Number_iterations = v, nameof(Number_iterations)); }
        public string ProcessingTimestampString { get => Entity.ProcessingTimestampString; set => Set(Entity.ProcessingTimestampString, value, v => Entity.ProcessingTimestampString = v, nameof(ProcessingTimestampString)); }
        public int UE_iterations { get => Entity.UE_iterations; set => Set(Entity.UE_iterations, value, v => Entity.UE_iterations = v, nameof(UE_iterations)); }
        public int OutputAssignScheme_id { get => Entity.OutputAssignScheme_id; set => Set(Entity.OutputAssignScheme_id, value, v => Entity.OutputAssignScheme_id = v, nameof(OutputAssignScheme_id)); }
        public int AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }

        internal AssignScheme _AssignScheme;

        public AssignScheme AssignScheme
        {
            get => _AssignScheme;
            set
            {
                if (_AssignScheme == value)
                    return;
                SendPropertyChanging();
                if (_AssignScheme != null)
                {
                    _AssignScheme.Entity.OutputAssignSchemes.Remove(Entity);
                    _AssignScheme.OutputAssignSchemes.Remove(this);
                }
                _AssignScheme = value;
                Entity.AssignScheme = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignSchemes.Add(this);
                    if (!value.Entity.OutputAssignSchemes.Contains(Entity))
                        value.Entity.OutputAssignSchemes.Add(Entity);
                }
                SendPropertyChanged(nameof(AssignScheme));
            }
        }

        private HashSet<OutputAssignConvergeHistoryRecord> _OutputAssignConvergeHistoryRecords;

        public HashSet<OutputAssignConvergeHistoryRecord> OutputAssignConvergeHistoryRecords
        {
            get
            {
                if (_OutputAssignConvergeHistoryRecords == null)
                {
                    _OutputAssignConvergeHistoryRecords = new HashSet<OutputAssignConvergeHistoryRecord>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignConvergeHistoryRecord childEntity in Entity.OutputAssignConvergeHistoryRecords.ToList())
                        _OutputAssignConvergeHistoryRecords.Add(new OutputAssignConvergeHistoryRecord(childEntity) { _OutputAssignScheme = this });
                }
                return _OutputAssignConvergeHistoryRecords;
            }
        }

        private HashSet<OutputAssignOD> _OutputAssignODs;

        public HashSet<OutputAssignOD> OutputAssignODs
        {
            get
            {
                if (_OutputAssignODs == null)
                {
                    _OutputAssignODs = new HashSet<OutputAssignOD>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignOD childEntity in Entity.OutputAssignODs.ToList())
                        _OutputAssignODs.Add(new OutputAssignOD(childEntity) { _OutputAssignScheme = this });
                }
                return _OutputAssignODs;
            }
        }
    }
}
