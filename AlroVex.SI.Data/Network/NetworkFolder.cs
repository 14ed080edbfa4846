using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkFolder>
    {
        public NetworkFolder()
            : this(null)
        {
        }

        public NetworkFolder(AlroVex.SI.Entities.ProjectDB.NetworkFolder entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int NetworkFolder_id { get => Entity.NetworkFolder_id; set => Set(Entity.NetworkFolder_id, value, v => Entity.NetworkFolder_id = v, nameof(NetworkFolder_id)); }
        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }
        public int Project_id { get => Entity.Project_id; set => Set(Entity.Project_id, value, v => Entity.Project_id = v, nameof(Project_id)); }

        private HashSet<Network> _Networks;

        public HashSet<Network> Networks
        {
            get
            {
                if (_Networks == null)
                {
                    _Networks = new HashSet<Network>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Network childEntity in Entity.Networks.ToList())
                        _Networks.Add(new Network(childEntity) { _NetworkFolder = this });
                }
                return _Networks;
            }
        }
    }
}
