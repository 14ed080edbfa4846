using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeFolder>
    {
        public AssignSchemeFolder()
            : this(null)
        {
        }

        public AssignSchemeFolder(AlroVex.SI.Entities.ProjectDB.AssignSchemeFolder entity)
            : base(entity)
        {
        }

        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int AssignSchemeFolder_id { get => Entity.AssignSchemeFolder_id; set => Set(Entity.AssignSchemeFolder_id, value, v => Entity.AssignSchemeFolder_id = v, nameof(AssignSchemeFolder_id)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }

        internal Network _Network;

        public Network Network
        {
            get => _Network;
            set
            {
                if (_Network == value)
                    return;
                SendPropertyChanging();
                if (_Network != null)
                {
                    _Network.Entity.AssignSchemeFolders.Remove(Entity);
                    _Network.AssignSchemeFolders.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.AssignSchemeFolders.Add(this);
                    if (!value.Entity.AssignSchemeFolders.Contains(Entity))
                        value.Entity.AssignSchemeFolders.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

        private HashSet<AssignScheme> _AssignSchemes;

        public HashSet<AssignScheme> AssignSchemes
        {
            get
            {
                if (_AssignSchemes == null)
                {
                    _AssignSchemes = new HashSet<AssignScheme>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignScheme childEntity in Entity.AssignSchemes.ToList())
                        _AssignSchemes.Add(new AssignScheme(childEntity) { _AssignSchemeFolder = this });
                }
                return _AssignSchemes;
            }
        }
    }
}
