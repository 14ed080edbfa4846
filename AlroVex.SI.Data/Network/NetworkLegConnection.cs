using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkLegConnection : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkLegConnection>
    {
        public NetworkLegConnection()
            : this(null)
        {
        }

        public NetworkLegConnection(AlroVex.SI.Entities.ProjectDB.NetworkLegConnection entity)
            : base(entity)
        {
        }

        public bool IsPerfectlyAligned { get => Entity.IsPerfectlyAligned; set => Set(Entity.IsPerfectlyAligned, value, v => Entity.IsPerfectlyAligned = v, nameof(IsPerfectlyAligned)); }
        public bool IsShortNetworkSection { get => Entity.IsShortNetworkSection; set => Set(Entity.IsShortNetworkSection, value, v => Entity.IsShortNetworkSection = v, nameof(IsShortNetworkSection)); }
        public int ZIndex { get => Entity.ZIndex; set => Set(Entity.ZIndex, value, v => Entity.ZIndex = v, nameof(ZIndex)); }
        public bool HasBreakSymbol { get => Entity.HasBreakSymbol; set => Set(Entity.HasBreakSymbol, value, v => Entity.HasBreakSymbol = v, nameof(HasBreakSymbol)); }
        public int NetworkLegConnection_id { get => Entity.NetworkLegConnection_id; set => Set(Entity.NetworkLegConnection_id, value, v => Entity.NetworkLegConnection_id = v, nameof(NetworkLegConnection_id)); }
        public int ConnectionType { get => Entity.ConnectionType; set => Set(Entity.ConnectionType, value, v => Entity.ConnectionType = v, nameof(ConnectionType)); }
        public int Leg1Orientation { get => Entity.Leg1Orientation; set => Set(Entity.Leg1Orientation, value, v => Entity.Leg1Orientation = v, nameof(Leg1Orientation)); }
        public int Leg2Orientation { get => Entity.Leg2Orientation; set => Set(Entity.Leg2Orientation, value, v => Entity.Leg2Orientation = v, nameof(Leg2Orientation)); }
        public int NetworkLeg1_id { get => Entity.NetworkLeg1_id; set => Set(Entity.NetworkLeg1_id, value, v => Entity.NetworkLeg1_id = v, nameof(NetworkLeg1_id)); }
        public int? NetworkLeg2_id { get => Entity.NetworkLeg2_id; set => Set(Entity.NetworkLeg2_id, value, v => Entity.NetworkLeg2_id = v, nameof(NetworkLeg2_id)); }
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
    }
}
