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
    }
}
