using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignVolumeMC>
    {
        public AssignVolumeMC()
            : this(null)
        {
        }

        public AssignVolumeMC(AlroVex.SI.Entities.ProjectDB.AssignVolumeMC entity)
            : base(entity)
        {
        }

        public bool IsIncluded { get => Entity.IsIncluded; set => Set(Entity.IsIncluded, value, v => Entity.IsIncluded = v, nameof(IsIncluded)); }
        public int MCClass { get => Entity.MCClass; set => Set(Entity.MCClass, value, v => Entity.MCClass = v, nameof(MCClass)); }
        public bool IsUserClass { get => Entity.IsUserClass; set => Set(Entity.IsUserClass, value, v => Entity.IsUserClass = v, nameof(IsUserClass)); }
        public int AssignVolumeMC_id { get => Entity.AssignVolumeMC_id; set => Set(Entity.AssignVolumeMC_id, value, v => Entity.AssignVolumeMC_id = v, nameof(AssignVolumeMC_id)); }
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
                    _VolumeBin.Entity.VolumeMCs.Remove(Entity);
                    _VolumeBin.VolumeMCs.Remove(this);
                }
                _VolumeBin = value;
                Entity.VolumeBin = value?.Entity;
                if (value != null)
                {
                    value.VolumeMCs.Add(this);
                    if (!value.Entity.VolumeMCs.Contains(Entity))
                        value.Entity.VolumeMCs.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBin));
            }
        }
    }
}
