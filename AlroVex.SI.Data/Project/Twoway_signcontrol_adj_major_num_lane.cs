namespace AlroVex.SI.Data
{
    public partial class Twoway_signcontrol_adj_major_num_lane : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_major_num_lane>
    {
        public Twoway_signcontrol_adj_major_num_lane()
            : this(null)
        {
        }

        public Twoway_signcontrol_adj_major_num_lane(AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_major_num_lane entity)
            : base(entity)
        {
        }
        public int Movement_type { get => Entity.Movement_type; set => Set(Entity.Movement_type, value, v => Entity.Movement_type = v, nameof(Movement_type)); }
        public int Major_num_lane { get => Entity.Major_num_lane; set => Set(Entity.Major_num_lane, value, v => Entity.Major_num_lane = v, nameof(Major_num_lane)); }
        public float Critical_gap_adj { get => Entity.Critical_gap_adj; set => Set(Entity.Critical_gap_adj, value, v => Entity.Critical_gap_adj = v, nameof(Critical_gap_adj)); }
        public float Followup_headway_adj { get => Entity.Followup_headway_adj; set => Set(Entity.Followup_headway_adj, value, v => Entity.Followup_headway_adj = v, nameof(Followup_headway_adj)); }
    }
}
