using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeDemandScenario : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeDemandScenario>
    {
        public AssignSchemeDemandScenario()
            : this(null)
        {
        }

        public AssignSchemeDemandScenario(AlroVex.SI.Entities.ProjectDB.AssignSchemeDemandScenario entity)
            : base(entity)
        {
        }

        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int AssignSchemeDemandScenario_id { get => Entity.AssignSchemeDemandScenario_id; set => Set(Entity.AssignSchemeDemandScenario_id, value, v => Entity.AssignSchemeDemandScenario_id = v, nameof(AssignSchemeDemandScenario_id)); }
        public int AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }
        public bool Analyse { get => Entity.Analyse; set => Set(Entity.Analyse, value, v => Entity.Analyse = v, nameof(Analyse)); }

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
                    _AssignScheme.Entity.SchemeDemandScenarios.Remove(Entity);
                    _AssignScheme.SchemeDemandScenarios.Remove(this);
                }
                _AssignScheme = value;
                Entity.AssignScheme = value?.Entity;
                if (value != null)
                {
                    value.SchemeDemandScenarios.Add(this);
                    if (!value.Entity.SchemeDemandScenarios.Contains(Entity))
                        value.Entity.SchemeDemandScenarios.Add(Entity);
                }
                SendPropertyChanged(nameof(AssignScheme));
            }
        }

        private HashSet<AssignSchemeVolumeSet> _SchemeVolumeSets;

        public HashSet<AssignSchemeVolumeSet> SchemeVolumeSets
        {
            get
            {
                if (_SchemeVolumeSets == null)
                {
                    _SchemeVolumeSets = new HashSet<AssignSchemeVolumeSet>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignSchemeVolumeSet childEntity in Entity.SchemeVolumeSets.ToList())
                        _SchemeVolumeSets.Add(new AssignSchemeVolumeSet(childEntity) { _DemandScenario = this });
                }
                return _SchemeVolumeSets;
            }
        }
    }
}
