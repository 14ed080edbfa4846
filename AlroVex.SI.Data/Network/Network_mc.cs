using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Network_mc>
    {
        public Network_mc()
            : this(null)
        {
        }

        public Network_mc(AlroVex.SI.Entities.ProjectDB.Network_mc entity)
            : base(entity)
        {
        }

        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float LowerLimitOfSpeedEfficiency { get => Entity.LowerLimitOfSpeedEfficiency; set => Set(Entity.LowerLimitOfSpeedEfficiency, value, v => Entity.LowerLimitOfSpeedEfficiency = v, nameof(LowerLimitOfSpeedEfficiency)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public int Network_mc_id { get => Entity.Network_mc_id; set => Set(Entity.Network_mc_id, value, v => Entity.Network_mc_id = v, nameof(Network_mc_id)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }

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
                    _Network.Entity.Network_mcs.Remove(Entity);
                    _Network.Network_mcs.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.Network_mcs.Add(this);
                    if (!value.Entity.Network_mcs.Contains(Entity))
                        value.Entity.Network_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }
    }
}
