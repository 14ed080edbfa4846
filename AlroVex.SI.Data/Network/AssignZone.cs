using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignZone : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignZone>
    {
        public AssignZone()
            : this(null)
        {
        }

        public AssignZone(AlroVex.SI.Entities.ProjectDB.AssignZone entity)
            : base(entity)
        {
        }

        public bool CanAttractDesireLines { get => Entity.CanAttractDesireLines; set => Set(Entity.CanAttractDesireLines, value, v => Entity.CanAttractDesireLines = v, nameof(CanAttractDesireLines)); }
        public bool CanGenerateDesireLines { get => Entity.CanGenerateDesireLines; set => Set(Entity.CanGenerateDesireLines, value, v => Entity.CanGenerateDesireLines = v, nameof(CanGenerateDesireLines)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public int AssignZone_id { get => Entity.AssignZone_id; set => Set(Entity.AssignZone_id, value, v => Entity.AssignZone_id = v, nameof(AssignZone_id)); }
        public int VolumeBin_id { get => Entity.VolumeBin_id; set => Set(Entity.VolumeBin_id, value, v => Entity.VolumeBin_id = v, nameof(VolumeBin_id)); }

        internal AssignVolumeBin _VolumeBin;

        public AssignVolumeBin VolumeBin
        {
            get => _VolumeBin;
            set
            {
                if (_VolumeBin == value)
                    return;
                SendPropertyChanging();
                if (_VolumeBin != null)
                {
                    _VolumeBin.Entity.Zones.Remove(Entity);
                    _VolumeBin.Zones.Remove(this);
                }
                _VolumeBin = value;
                Entity.VolumeBin = value?.Entity;
                if (value != null)
                {
                    value.Zones.Add(this);
                    if (!value.Entity.Zones.Contains(Entity))
                        value.Entity.Zones.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBin));
            }
        }
    }
}
