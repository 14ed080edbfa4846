using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeZoneConnection : EntityWrapper<AlroVex.SI.Entities.ProjectDB.AssignSchemeZoneConnection>
    {
        public AssignSchemeZoneConnection()
            : this(null)
        {
        }

        public AssignSchemeZoneConnection(AlroVex.SI.Entities.ProjectDB.AssignSchemeZoneConnection entity)
            : base(entity)
        {
        }

        public float Angle { get => Entity.Angle; set => Set(Entity.Angle, value, v => Entity.Angle = v, nameof(Angle)); }
        public int AssignSchemeZoneConnection_id { get => Entity.AssignSchemeZoneConnection_id; set => Set(Entity.AssignSchemeZoneConnection_id, value, v => Entity.AssignSchemeZoneConnection_id = v, nameof(AssignSchemeZoneConnection_id)); }
        public int SchemeZone_id { get => Entity.SchemeZone_id; set => Set(Entity.SchemeZone_id, value, v => Entity.SchemeZone_id = v, nameof(SchemeZone_id)); }
        public int? NetworkLeg_id { get => Entity.NetworkLeg_id; set => Set(Entity.NetworkLeg_id, value, v => Entity.NetworkLeg_id = v, nameof(NetworkLeg_id)); }
        public float ApproachX { get => Entity.ApproachX; set => Set(Entity.ApproachX, value, v => Entity.ApproachX = v, nameof(ApproachX)); }
        public float ApproachY { get => Entity.ApproachY; set => Set(Entity.ApproachY, value, v => Entity.ApproachY = v, nameof(ApproachY)); }
        public float ExitX { get => Entity.ExitX; set => Set(Entity.ExitX, value, v => Entity.ExitX = v, nameof(ExitX)); }
        public float ExitY { get => Entity.ExitY; set => Set(Entity.ExitY, value, v => Entity.ExitY = v, nameof(ExitY)); }

        internal AssignSchemeZone _SchemeZone;

        public AssignSchemeZone SchemeZone
        {
            get => _SchemeZone;
            set
            {
                if (_SchemeZone == value)
                    return;
                SendPropertyChanging();
                if (_SchemeZone != null)
                {
                    _SchemeZone.Entity.ZoneConnections.Remove(Entity);
                    _SchemeZone.ZoneConnections.Remove(this);
                }
                _SchemeZone = value;
                Entity.SchemeZone = value?.Entity;
                if (value != null)
                {
                    value.ZoneConnections.Add(this);
                    if (!value.Entity.ZoneConnections.Contains(Entity))
                        value.Entity.ZoneConnections.Add(Entity);
                }
                SendPropertyChanged(nameof(SchemeZone));
            }
        }
    }
}
