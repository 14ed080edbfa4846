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
    }
}
