using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeBinFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignVolumeBinFolder>
    {
        public AssignVolumeBinFolder()
            : this(null)
        {
        }

        public AssignVolumeBinFolder(AlroVex.SI.Entities.ProjectDB.AssignVolumeBinFolder entity)
            : base(entity)
        {
        }

        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int AssignVolumeBinFolder_id { get => Entity.AssignVolumeBinFolder_id; set => Set(Entity.AssignVolumeBinFolder_id, value, v => Entity.AssignVolumeBinFolder_id = v, nameof(AssignVolumeBinFolder_id)); }
        public int Project_id { get => Entity.Project_id; set => Set(Entity.Project_id, value, v => Entity.Project_id = v, nameof(Project_id)); }

        private HashSet<AssignVolumeBin> _VolumeBins;

        public HashSet<AssignVolumeBin> VolumeBins
        {
            get
            {
                if (_VolumeBins == null)
                {
                    _VolumeBins = new HashSet<AssignVolumeBin>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignVolumeBin childEntity in Entity.VolumeBins.ToList())
                        _VolumeBins.Add(new AssignVolumeBin(childEntity) { _VolumeBinFolder = this });
                }
                return _VolumeBins;
            }
        }
    }
}
