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
    }
}
