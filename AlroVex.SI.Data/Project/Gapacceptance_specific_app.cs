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
        public float Critical_gap { get => Entity.Critical_gap; set => Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        public float End_departures { get => Entity.End_departures; set => Set(Entity.End_departures, value, v => Entity.End_departures = v, nameof(End_departures)); }
        public float Exit_flow_effect { get => Entity.Exit_flow_effect; set => Set(Entity.Exit_flow_effect, value, v => Entity.Exit_flow_effect = v, nameof(Exit_flow_effect)); }
        public float Followup_headway { get => Entity.Followup_headway; set => Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        public float Minimum_departures { get => Entity.Minimum_departures; set => Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        public float Percent_opposed_by_nearest { get => Entity.Percent_opposed_by_nearest; set => Set(Entity.Percent_opposed_by_nearest, value, v => Entity.Percent_opposed_by_nearest = v, nameof(Percent_opposed_by_nearest)); }
    }
}
