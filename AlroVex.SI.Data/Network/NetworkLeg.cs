using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkLeg : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkLeg>
    {
        public NetworkLeg()
            : this(null)
        {
        }

        public NetworkLeg(AlroVex.SI.Entities.ProjectDB.NetworkLeg entity)
            : base(entity)
        {
        }

        public int NetworkLeg_id { get => Entity.NetworkLeg_id; set => Set(Entity.NetworkLeg_id, value, v => Entity.NetworkLeg_id = v, nameof(NetworkLeg_id)); }
        public int? Leg_id { get => Entity.Leg_id; set => Set(Entity.Leg_id, value, v => Entity.Leg_id = v, nameof(Leg_id)); }
        public int NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }

        internal NetworkSite _NetworkSite;

        public NetworkSite NetworkSite
        {
            get => _NetworkSite;
            set
            {
                if (_NetworkSite == value)
                    return;
                SendPropertyChanging();
                if (_NetworkSite != null)
                {
                    _NetworkSite.Entity.NetworkLegs.Remove(Entity);
                    _NetworkSite.NetworkLegs.Remove(this);
                }
                _NetworkSite = value;
                Entity.NetworkSite = value?.Entity;
                if (value != null)
                {
                    value.NetworkLegs.Add(this);
                    if (!value.Entity.NetworkLegs.Contains(Entity))
                        value.Entity.NetworkLegs.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkSite));
            }
        }
    }
}
