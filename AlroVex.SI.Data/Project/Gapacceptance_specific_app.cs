namespace AlroVex.SI.Data
{
    public partial class Gapacceptance_specific_app : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app>
    {
        public Gapacceptance_specific_app()
            : this(null)
        {
        }

        public Gapacceptance_specific_app(AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app entity)
            : base(entity)
        {
        }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
    }
}
