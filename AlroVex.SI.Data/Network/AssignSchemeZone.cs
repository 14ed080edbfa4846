using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeZone : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeZone>
    {
        public AssignSchemeZone()
            : this(null)
        {
        }

        public AssignSchemeZone(AlroVex.SI.Entities.ProjectDB.AssignSchemeZone entity)
            : base(entity)
        {
        }

        public float LayoutX { get => Entity.LayoutX; set => Set(Entity.LayoutX, value, v => Entity.LayoutX = v, nameof(LayoutX)); }
        public float LayoutY { get => Entity.LayoutY; set => Set(Entity.LayoutY, value, v => Entity.LayoutY = v, nameof(LayoutY)); }
        public int Number { get => Entity.Number; set => Set(Entity.Number, value, v => Entity.Number = v, nameof(Number)); }
        public int ZIndex { get => Entity.ZIndex; set => Set(Entity.ZIndex, value, v => Entity.ZIndex = v, nameof(ZIndex)); }
        public int AssignSchemeZone_id { get => Entity.AssignSchemeZone_id; set => Set(Entity.AssignSchemeZone_id, value, v => Entity.AssignSchemeZone_id = v, nameof(AssignSchemeZone_id)); }
        public int AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }
        public int? Zone_id { get => Entity.Zone_id; set => Set(Entity.Zone_id, value, v => Entity.Zone_id = v, nameof(Zone_id)); }
        public int? NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }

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
                    _AssignScheme.Entity.SchemeZones.Remove(Entity);
                    _AssignScheme.SchemeZones.Remove(this);
                }
                _AssignScheme = value;
                Entity.AssignScheme = value?.Entity;
                if (value != null)
                {
                    value.SchemeZones.Add(this);
                    if (!value.Entity.SchemeZones.Contains(Entity))
                        value.Entity.SchemeZones.Add(Entity);
                }
                SendPropertyChanged(nameof(AssignScheme));
            }
        }

        private HashSet<AssignSchemeZoneConnection> _ZoneConnections;

        public HashSet<AssignSchemeZoneConnection> ZoneConnections
        {
            get
            {
                if (_ZoneConnections == null)
                {
                    _ZoneConnections = new HashSet<AssignSchemeZoneConnection>();
                    foreach (AlroVex.SI.Entities.ProjectDB.AssignSchemeZoneConnection childEntity in Entity.ZoneConnections.ToList())
                        _ZoneConnections.Add(new AssignSchemeZoneConnection(childEntity) { _SchemeZone = this });
                }
                return _ZoneConnections;
            }
        }
    }
}
