using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_lane_exit_merge_param record of the resource database.
    /// </summary>
    public partial class Model_lane_exit_merge_param : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param>
    {
        public Model_lane_exit_merge_param()
            : this(null)
        {
        }

        public Model_lane_exit_merge_param(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param entity)
            : base(entity)
        {
        }

        public float Critical_gap
        {
            get { return Entity.Critical_gap; }
            set { Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        }

        public float Followup_headway
        {
            get { return Entity.Followup_headway; }
            set { Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        }

        public int Merge_type
        {
            get { return Entity.Merge_type; }
            set { Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }
        }

        public float Minimum_departures
        {
            get { return Entity.Minimum_departures; }
            set { Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_lane_exit_merge_param_id
        {
            get { return Entity.Model_lane_exit_merge_param_id; }
            set { Set(Entity.Model_lane_exit_merge_param_id, value, v => Entity.Model_lane_exit_merge_param_id = v, nameof(Model_lane_exit_merge_param_id)); }
        }

        public float Percent_opposing_mergelane
        {
            get { return Entity.Percent_opposing_mergelane; }
            set { Set(Entity.Percent_opposing_mergelane, value, v => Entity.Percent_opposing_mergelane = v, nameof(Percent_opposing_mergelane)); }
        }

        public float Percent_opposing_shortlane
        {
            get { return Entity.Percent_opposing_shortlane; }
            set { Set(Entity.Percent_opposing_shortlane, value, v => Entity.Percent_opposing_shortlane = v, nameof(Percent_opposing_shortlane)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_lane_exit_merge_params.Remove(Entity);
                    _model = null;
                    previous.Model_lane_exit_merge_params.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_lane_exit_merge_params.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_lane_exit_merge_params.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
