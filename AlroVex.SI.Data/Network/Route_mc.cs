using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Route_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Route_mc>
    {
        public Route_mc()
            : this(null)
        {
        }

        public Route_mc(AlroVex.SI.Entities.ProjectDB.Route_mc entity)
            : base(entity)
        {
        }

        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float LowerLimitOfSpeedEfficiency { get => Entity.LowerLimitOfSpeedEfficiency; set => Set(Entity.LowerLimitOfSpeedEfficiency, value, v => Entity.LowerLimitOfSpeedEfficiency = v, nameof(LowerLimitOfSpeedEfficiency)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public bool UseAssignRouteVolumeFactor { get => Entity.UseAssignRouteVolumeFactor; set => Set(Entity.UseAssignRouteVolumeFactor, value, v => Entity.UseAssignRouteVolumeFactor = v, nameof(UseAssignRouteVolumeFactor)); }
        public int Route_mc_id { get => Entity.Route_mc_id; set => Set(Entity.Route_mc_id, value, v => Entity.Route_mc_id = v, nameof(Route_mc_id)); }
        public int Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }
        public float AssignRouteVolumeFactor { get => Entity.AssignRouteVolumeFactor; set => Set(Entity.AssignRouteVolumeFactor, value, v => Entity.AssignRouteVolumeFactor = v, nameof(AssignRouteVolumeFactor)); }

        internal Route _Route;

        public Route Route
        {
            get => _Route;
            set
            {
                if (_Route == value)
                    return;
                SendPropertyChanging();
                if (_Route != null)
                {
                    _Route.Entity.Route_mcs.Remove(Entity);
                    _Route.Route_mcs.Remove(this);
                }
                _Route = value;
                Entity.Route = value?.Entity;
                if (value != null)
                {
                    value.Route_mcs.Add(this);
                    if (!value.Entity.Route_mcs.Contains(Entity))
                        value.Entity.Route_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Route));
            }
        }
    }
}
