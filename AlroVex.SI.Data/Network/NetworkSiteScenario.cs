using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkSiteScenario : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkSiteScenario>
    {
        public NetworkSiteScenario()
            : this(null)
        {
        }

        public NetworkSiteScenario(AlroVex.SI.Entities.ProjectDB.NetworkSiteScenario entity)
            : base(entity)
        {
        }

        public int NetworkSiteScenario_id { get => Entity.NetworkSiteScenario_id; set => Set(Entity.NetworkSiteScenario_id, value, v => Entity.NetworkSiteScenario_id = v, nameof(NetworkSiteScenario_id)); }
        public int NetworkScenario_id { get => Entity.NetworkScenario_id; set => Set(Entity.NetworkScenario_id, value, v => Entity.NetworkScenario_id = v, nameof(NetworkScenario_id)); }
        public int? NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }
        public string SiteScenarioID { get => Entity.SiteScenarioID; set => Set(Entity.SiteScenarioID, value, v => Entity.SiteScenarioID = v, nameof(SiteScenarioID)); }

        internal NetworkScenario _NetworkScenario;

        public NetworkScenario NetworkScenario
        {
            get => _NetworkScenario;
            set
            {
                if (_NetworkScenario == value)
                    return;
                SendPropertyChanging();
                if (_NetworkScenario != null)
                {
                    _NetworkScenario.Entity.NetworkSiteScenarios.Remove(Entity);
                    _NetworkScenario.NetworkSiteScenarios.Remove(this);
                }
                _NetworkScenario = value;
                Entity.NetworkScenario = value?.Entity;
                if (value != null)
                {
                    value.NetworkSiteScenarios.Add(this);
                    if (!value.Entity.NetworkSiteScenarios.Contains(Entity))
                        value.Entity.NetworkSiteScenarios.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkScenario));
            }
        }
    }
}
