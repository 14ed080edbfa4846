using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkCCG : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkCCG>
    {
        public NetworkCCG()
            : this(null)
        {
        }

        public NetworkCCG(AlroVex.SI.Entities.ProjectDB.NetworkCCG entity)
            : base(entity)
        {
        }

        public int CoordinatedOption { get => Entity.CoordinatedOption; set => Set(Entity.CoordinatedOption, value, v => Entity.CoordinatedOption = v, nameof(CoordinatedOption)); }
        public bool Is_multi_sequence_enabled { get => Entity.Is_multi_sequence_enabled; set => Set(Entity.Is_multi_sequence_enabled, value, v => Entity.Is_multi_sequence_enabled = v, nameof(Is_multi_sequence_enabled)); }
        public bool IsReference { get => Entity.IsReference; set => Set(Entity.IsReference, value, v => Entity.IsReference = v, nameof(IsReference)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string NetworkCCGID { get => Entity.NetworkCCGID; set => Set(Entity.NetworkCCGID, value, v => Entity.NetworkCCGID = v, nameof(NetworkCCGID)); }
        public int Offset { get => Entity.Offset; set => Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public enumSISignalAnalysisMethods Signal_analysis_method { get => (enumSISignalAnalysisMethods)Entity.Signal_analysis_method; set => Set(Entity.Signal_analysis_method, (int)value, v => Entity.Signal_analysis_method = v, nameof(Signal_analysis_method)); }
        public int Variable_seq_perf_measure_1 { get => Entity.Variable_seq_perf_measure_1; set => Set(Entity.Variable_seq_perf_measure_1, value, v => Entity.Variable_seq_perf_measure_1 = v, nameof(Variable_seq_perf_measure_1)); }
        public int Variable_seq_perf_measure_2 { get => Entity.Variable_seq_perf_measure_2; set => Set(Entity.Variable_seq_perf_measure_2, value, v => Entity.Variable_seq_perf_measure_2 = v, nameof(Variable_seq_perf_measure_2)); }
        public int Variable_seq_perf_measure_3 { get => Entity.Variable_seq_perf_measure_3; set => Set(Entity.Variable_seq_perf_measure_3, value, v => Entity.Variable_seq_perf_measure_3 = v, nameof(Variable_seq_perf_measure_3)); }
        public int Variable_seq_perf_measure_4 { get => Entity.Variable_seq_perf_measure_4; set => Set(Entity.Variable_seq_perf_measure_4, value, v => Entity.Variable_seq_perf_measure_4 = v, nameof(Variable_seq_perf_measure_4)); }
        public int Variable_seq_perf_measure_5 { get => Entity.Variable_seq_perf_measure_5; set => Set(Entity.Variable_seq_perf_measure_5, value, v => Entity.Variable_seq_perf_measure_5 = v, nameof(Variable_seq_perf_measure_5)); }
        public int NetworkCCG_id { get => Entity.NetworkCCG_id; set => Set(Entity.NetworkCCG_id, value, v => Entity.NetworkCCG_id = v, nameof(NetworkCCG_id)); }
        public bool IsSelected { get => Entity.IsSelected; set => Set(Entity.IsSelected, value, v => Entity.IsSelected = v, nameof(IsSelected)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public bool SYS_DELETED { get => Entity.SYS_DELETED; set => Set(Entity.SYS_DELETED, value, v => Entity.SYS_DELETED = v, nameof(SYS_DELETED)); }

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
                    _Network.Entity.NetworkCCGs.Remove(Entity);
                    _Network.NetworkCCGs.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.NetworkCCGs.Add(this);
                    if (!value.Entity.NetworkCCGs.Contains(Entity))
                        value.Entity.NetworkCCGs.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

        private HashSet<NetworkSite> _NetworkSites;

        public HashSet<NetworkSite> NetworkSites
        {
            get
            {
                if (_NetworkSites == null)
                {
                    _NetworkSites = new HashSet<NetworkSite>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkSite childEntity in Entity.NetworkSites.ToList())
                    {
                        // The network's own wrapper of the site, where the network has it.
                        NetworkSite networkSite = Network?.NetworkSites.FirstOrDefault(ns => ns.Entity == childEntity) ?? new NetworkSite(childEntity);
                        networkSite._NetworkCCG = this;
                        _NetworkSites.Add(networkSite);
                    }
                }
                return _NetworkSites;
            }
        }
    }
}
