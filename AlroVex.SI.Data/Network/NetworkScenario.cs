using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkScenario : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkScenario>
    {
        public NetworkScenario()
            : this(null)
        {
        }

        public NetworkScenario(AlroVex.SI.Entities.ProjectDB.NetworkScenario entity)
            : base(entity)
        {
        }

        public bool Analyse { get => Entity.Analyse; set => Set(Entity.Analyse, value, v => Entity.Analyse = v, nameof(Analyse)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public enumSINetworkScenarioVolumeTypes VolumeType { get => (enumSINetworkScenarioVolumeTypes)Entity.VolumeType; set => Set(Entity.VolumeType, (int)value, v => Entity.VolumeType = v, nameof(VolumeType)); }
        public int NetworkScenario_id { get => Entity.NetworkScenario_id; set => Set(Entity.NetworkScenario_id, value, v => Entity.NetworkScenario_id = v, nameof(NetworkScenario_id)); }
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
                    _Network.Entity.NetworkScenarios.Remove(Entity);
                    _Network.NetworkScenarios.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.NetworkScenarios.Add(this);
                    if (!value.Entity.NetworkScenarios.Contains(Entity))
                        value.Entity.NetworkScenarios.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

        private HashSet<NetworkSiteScenario> _NetworkSiteScenarios;

        public HashSet<NetworkSiteScenario> NetworkSiteScenarios
        {
            get
            {
                if (_NetworkSiteScenarios == null)
                {
                    _NetworkSiteScenarios = new HashSet<NetworkSiteScenario>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkSiteScenario childEntity in Entity.NetworkSiteScenarios.ToList())
                        _NetworkSiteScenarios.Add(new NetworkSiteScenario(childEntity) { _NetworkScenario = this });
                }
                return _NetworkSiteScenarios;
            }
        }
    }
}
