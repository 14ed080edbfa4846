using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkSite : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkSite>
    {
        public NetworkSite()
            : this(null)
        {
        }

        public NetworkSite(AlroVex.SI.Entities.ProjectDB.NetworkSite entity)
            : base(entity)
        {
        }

        public int CoordinatedOption { get => Entity.CoordinatedOption; set => Set(Entity.CoordinatedOption, value, v => Entity.CoordinatedOption = v, nameof(CoordinatedOption)); }
        public enumSIDiagnosticStatus DiagnosticStatus { get => (enumSIDiagnosticStatus)Entity.DiagnosticStatus; set => Set(Entity.DiagnosticStatus, (int)value, v => Entity.DiagnosticStatus = v, nameof(DiagnosticStatus)); }
        public bool IsIncludedInProjectSummary { get => Entity.IsIncludedInProjectSummary; set => Set(Entity.IsIncludedInProjectSummary, value, v => Entity.IsIncludedInProjectSummary = v, nameof(IsIncludedInProjectSummary)); }
        public bool IsReference { get => Entity.IsReference; set => Set(Entity.IsReference, value, v => Entity.IsReference = v, nameof(IsReference)); }
        public float LayoutX { get => Entity.LayoutX; set => Set(Entity.LayoutX, value, v => Entity.LayoutX = v, nameof(LayoutX)); }
        public float LayoutY { get => Entity.LayoutY; set => Set(Entity.LayoutY, value, v => Entity.LayoutY = v, nameof(LayoutY)); }
        public int? NetworkCCG_id { get => Entity.NetworkCCG_id; set => Set(Entity.NetworkCCG_id, value, v => Entity.NetworkCCG_id = v, nameof(NetworkCCG_id)); }
        public int Offset { get => Entity.Offset; set => Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
        public int ZIndex { get => Entity.ZIndex; set => Set(Entity.ZIndex, value, v => Entity.ZIndex = v, nameof(ZIndex)); }
        public int NetworkSite_id { get => Entity.NetworkSite_id; set => Set(Entity.NetworkSite_id, value, v => Entity.NetworkSite_id = v, nameof(NetworkSite_id)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int? Site_id { get => Entity.Site_id; set => Set(Entity.Site_id, value, v => Entity.Site_id = v, nameof(Site_id)); }
        public int Spare_int_1 { get => Entity.Spare_int_1; set => Set(Entity.Spare_int_1, value, v => Entity.Spare_int_1 = v, nameof(Spare_int_1)); }
        public int Spare_int_2 { get => Entity.Spare_int_2; set => Set(Entity.Spare_int_2, value, v => Entity.Spare_int_2 = v, nameof(Spare_int_2)); }
        public int Spare_int_3 { get => Entity.Spare_int_3; set => Set(Entity.Spare_int_3, value, v => Entity.Spare_int_3 = v, nameof(Spare_int_3)); }
        public int Spare_int_4 { get => Entity.Spare_int_4; set => Set(Entity.Spare_int_4, value, v => Entity.Spare_int_4 = v, nameof(Spare_int_4)); }
        public int Spare_int_5 { get => Entity.Spare_int_5; set => Set(Entity.Spare_int_5, value, v => Entity.Spare_int_5 = v, nameof(Spare_int_5)); }
        public float Spare_real_1 { get => Entity.Spare_real_1; set => Set(Entity.Spare_real_1, value, v => Entity.Spare_real_1 = v, nameof(Spare_real_1)); }
        public float Spare_real_2 { get => Entity.Spare_real_2; set => Set(Entity.Spare_real_2, value, v => Entity.Spare_real_2 = v, nameof(Spare_real_2)); }
        public float Spare_real_3 { get => Entity.Spare_real_3; set => Set(Entity.Spare_real_3, value, v => Entity.Spare_real_3 = v, nameof(Spare_real_3)); }
        public float Spare_real_4 { get => Entity.Spare_real_4; set => Set(Entity.Spare_real_4, value, v => Entity.Spare_real_4 = v, nameof(Spare_real_4)); }
        public float Spare_real_5 { get => Entity.Spare_real_5; set => Set(Entity.Spare_real_5, value, v => Entity.Spare_real_5 = v, nameof(Spare_real_5)); }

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
                    _Network.Entity.NetworkSites.Remove(Entity);
                    _Network.NetworkSites.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.NetworkSites.Add(this);
                    if (!value.Entity.NetworkSites.Contains(Entity))
                        value.Entity.NetworkSites.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

        internal NetworkCCG _NetworkCCG;

        public NetworkCCG NetworkCCG
        {
            get => _NetworkCCG ??= Entity.NetworkCCG == null ? null : Network?.NetworkCCGs.FirstOrDefault(c => c.Entity == Entity.NetworkCCG);
            set
            {
                if (_NetworkCCG == value)
                    return;
                SendPropertyChanging();
                if (_NetworkCCG != null)
                {
                    _NetworkCCG.Entity.NetworkSites.Remove(Entity);
                    _NetworkCCG.NetworkSites.Remove(this);
                }
                _NetworkCCG = value;
                Entity.NetworkCCG = value?.Entity;
                if (value != null)
                {
                    value.NetworkSites.Add(this);
                    if (!value.Entity.NetworkSites.Contains(Entity))
                        value.Entity.NetworkSites.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkCCG));
            }
        }

        private HashSet<NetworkLeg> _NetworkLegs;

        public HashSet<NetworkLeg> NetworkLegs
        {
            get
            {
                if (_NetworkLegs == null)
                {
                    _NetworkLegs = new HashSet<NetworkLeg>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkLeg childEntity in Entity.NetworkLegs.ToList())
                        _NetworkLegs.Add(new NetworkLeg(childEntity) { _NetworkSite = this });
                }
                return _NetworkLegs;
            }
        }

        private HashSet<RouteNwSite> _RouteNwSites;

        public HashSet<RouteNwSite> RouteNwSites
        {
            get
            {
                if (_RouteNwSites == null)
                {
                    _RouteNwSites = new HashSet<RouteNwSite>();
                    foreach (AlroVex.SI.Entities.ProjectDB.RouteNwSite childEntity in Entity.RouteNwSites.ToList())
                        _RouteNwSites.Add(new RouteNwSite(childEntity) { _NetworkSite = this });
                }
                return _RouteNwSites;
            }
        }

        private HashSet<NetworkResultTarget> _NetworkResultTargets;

        public HashSet<NetworkResultTarget> NetworkResultTargets
        {
            get
            {
                if (_NetworkResultTargets == null)
                {
                    _NetworkResultTargets = new HashSet<NetworkResultTarget>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkResultTarget childEntity in Entity.NetworkResultTargets.ToList())
                        _NetworkResultTargets.Add(new NetworkResultTarget(childEntity) { _NetworkSite = this });
                }
                return _NetworkResultTargets;
            }
        }
    }
}
