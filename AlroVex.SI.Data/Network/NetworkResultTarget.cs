using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkResultTarget : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkResultTarget>
    {
        public NetworkResultTarget()
            : this(null)
        {
        }

        public NetworkResultTarget(AlroVex.SI.Entities.ProjectDB.NetworkResultTarget entity)
            : base(entity)
        {
        }

        public int Option { get => Entity.Option; set => Set(Entity.Option, value, v => Entity.Option = v, nameof(Option)); }
        public int NetworkResultTarget_id { get => Entity.NetworkResultTarget_id; set => Set(Entity.NetworkResultTarget_id, value, v => Entity.NetworkResultTarget_id = v, nameof(NetworkResultTarget_id)); }
        public int Analysis_level { get => Entity.Analysis_level; set => Set(Entity.Analysis_level, value, v => Entity.Analysis_level = v, nameof(Analysis_level)); }
        public int? NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int? Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }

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
                    _Network.Entity.NetworkResultTargets.Remove(Entity);
                    _Network.NetworkResultTargets.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.NetworkResultTargets.Add(this);
                    if (!value.Entity.NetworkResultTargets.Contains(Entity))
                        value.Entity.NetworkResultTargets.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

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
                    _NetworkSite.Entity.NetworkResultTargets.Remove(Entity);
                    _NetworkSite.NetworkResultTargets.Remove(this);
                }
                _NetworkSite = value;
                Entity.NetworkSite = value?.Entity;
                if (value != null)
                {
                    value.NetworkResultTargets.Add(this);
                    if (!value.Entity.NetworkResultTargets.Contains(Entity))
                        value.Entity.NetworkResultTargets.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkSite));
            }
        }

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
                    _Route.Entity.NetworkResultTargets.Remove(Entity);
                    _Route.NetworkResultTargets.Remove(this);
                }
                _Route = value;
                Entity.Route = value?.Entity;
                if (value != null)
                {
                    value.NetworkResultTargets.Add(this);
                    if (!value.Entity.NetworkResultTargets.Contains(Entity))
                        value.Entity.NetworkResultTargets.Add(Entity);
                }
                SendPropertyChanged(nameof(Route));
            }
        }
    }
}
