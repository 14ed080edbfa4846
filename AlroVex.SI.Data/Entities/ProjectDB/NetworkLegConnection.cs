using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkLegConnection
    {
        public int NetworkLegConnection_id { get; set; }
        public int ConnectionType { get; set; }
        public bool IsShortNetworkSection { get; set; }
        public int Leg1Orientation { get; set; }
        public int Leg2Orientation { get; set; }
        public int NetworkLeg1_id { get; set; }
        public int? NetworkLeg2_id { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public float Spare_real_4 { get; set; }
        public float Spare_real_5 { get; set; }
        public int ZIndex { get; set; }
        public bool IsPerfectlyAligned { get; set; }
        public bool HasBreakSymbol { get; set; }
        public virtual NetworkLeg NetworkLeg1 { get; set; }
        public virtual NetworkLeg NetworkLeg2 { get; set; }
    }
}
