namespace AlroVex.SI.Data
{
    /// <summary>
    /// The gap acceptance of traffic merging into an exit lane, for one kind of merge.
    /// </summary>
    public partial class Lane_exit_merge_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param>
    {
        public Lane_exit_merge_param()
            : this(null)
        {
        }

        public Lane_exit_merge_param(AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param entity)
            : base(entity)
        {
        }

        public int Merge_type { get => Entity.Merge_type; set => Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }
        public float Critical_gap { get => Entity.Critical_gap; set => Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        public float Followup_headway { get => Entity.Followup_headway; set => Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        public float Minimum_departures { get => Entity.Minimum_departures; set => Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        public float Percent_opposing_mergelane { get => Entity.Percent_opposing_mergelane; set => Set(Entity.Percent_opposing_mergelane, value, v => Entity.Percent_opposing_mergelane = v, nameof(Percent_opposing_mergelane)); }
        public float Percent_opposing_shortlane { get => Entity.Percent_opposing_shortlane; set => Set(Entity.Percent_opposing_shortlane, value, v => Entity.Percent_opposing_shortlane = v, nameof(Percent_opposing_shortlane)); }

        internal Lane_exit _Lane_exit;

        /// <summary>
        /// The kind of merge the parameters are for: "Priority" (merge type 1) or "Zipper".
        /// </summary>
        public string MergeParamType
        {
            get { return Merge_type == 1 ? "Priority" : "Zipper"; }
        }
    }
}
