namespace AlroVex.SI.Data
{
    public partial class Twoway_signcontrol_adj_geometry_control : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control>
    {
        public Twoway_signcontrol_adj_geometry_control()
            : this(null)
        {
        }

        public Twoway_signcontrol_adj_geometry_control(AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control entity)
            : base(entity)
        {
        }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public float Critical_gap_adj { get => Entity.Critical_gap_adj; set => Set(Entity.Critical_gap_adj, value, v => Entity.Critical_gap_adj = v, nameof(Critical_gap_adj)); }
        public float Followup_headway_adj { get => Entity.Followup_headway_adj; set => Set(Entity.Followup_headway_adj, value, v => Entity.Followup_headway_adj = v, nameof(Followup_headway_adj)); }
    }
}
