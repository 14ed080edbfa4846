using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeVolumeSet : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeVolumeSet>
    {
        public AssignSchemeVolumeSet()
            : this(null)
        {
        }

        public AssignSchemeVolumeSet(AlroVex.SI.Entities.ProjectDB.AssignSchemeVolumeSet entity)
            : base(entity)
        {
        }

        public int AssignSchemeVolumeSet_id { get => Entity.AssignSchemeVolumeSet_id; set => Set(Entity.AssignSchemeVolumeSet_id, value, v => Entity.AssignSchemeVolumeSet_id = v, nameof(AssignSchemeVolumeSet_id)); }
        public int DemandScenario_id { get => Entity.DemandScenario_id; set => Set(Entity.DemandScenario_id, value, v => Entity.DemandScenario_id = v, nameof(DemandScenario_id)); }
        public int? VolumeSet_id { get => Entity.VolumeSet_id; set => Set(Entity.VolumeSet_id, value, v => Entity.VolumeSet_id = v, nameof(VolumeSet_id)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }

        internal AssignSchemeDemandScenario _DemandScenario;

        public AssignSchemeDemandScenario DemandScenario
        {
            get => _DemandScenario;
            set
            {
                if (_DemandScenario == value)
                    return;
                SendPropertyChanging();
                if (_DemandScenario != null)
                {
                    _DemandScenario.Entity.SchemeVolumeSets.Remove(Entity);
                    _DemandScenario.SchemeVolumeSets.Remove(this);
                }
                _DemandScenario = value;
                Entity.DemandScenario = value?.Entity;
                if (value != null)
                {
                    value.SchemeVolumeSets.Add(this);
                    if (!value.Entity.SchemeVolumeSets.Contains(Entity))
                        value.Entity.SchemeVolumeSets.Add(Entity);
                }
                SendPropertyChanged(nameof(DemandScenario));
            }
        }
    }
}
