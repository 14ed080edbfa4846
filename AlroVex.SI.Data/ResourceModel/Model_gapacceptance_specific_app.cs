using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_gapacceptance_specific_app record of the resource database.
    /// </summary>
    public partial class Model_gapacceptance_specific_app : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app>
    {
        public Model_gapacceptance_specific_app()
            : this(null)
        {
        }

        public Model_gapacceptance_specific_app(global::AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app entity)
            : base(entity)
        {
        }

        public float Critical_gap
        {
            get { return Entity.Critical_gap; }
            set { Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        }

        public float End_departures
        {
            get { return Entity.End_departures; }
            set { Set(Entity.End_departures, value, v => Entity.End_departures = v, nameof(End_departures)); }
        }

        public float Exit_flow_effect
        {
            get { return Entity.Exit_flow_effect; }
            set { Set(Entity.Exit_flow_effect, value, v => Entity.Exit_flow_effect = v, nameof(Exit_flow_effect)); }
        }

        public float Followup_headway
        {
            get { return Entity.Followup_headway; }
            set { Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        }

        public float Minimum_departures
        {
            get { return Entity.Minimum_departures; }
            set { Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        }

        public int Model_gapacceptance_specific_app_id
        {
            get { return Entity.Model_gapacceptance_specific_app_id; }
            set { Set(Entity.Model_gapacceptance_specific_app_id, value, v => Entity.Model_gapacceptance_specific_app_id = v, nameof(Model_gapacceptance_specific_app_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public float Percent_opposed_by_nearest
        {
            get { return Entity.Percent_opposed_by_nearest; }
            set { Set(Entity.Percent_opposed_by_nearest, value, v => Entity.Percent_opposed_by_nearest = v, nameof(Percent_opposed_by_nearest)); }
        }

        public int Type
        {
            get { return Entity.Type; }
            set { Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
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
                    previous.Entity.Model_gapacceptance_specific_apps.Remove(Entity);
                    _model = null;
                    previous.Model_gapacceptance_specific_apps.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_gapacceptance_specific_apps.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_gapacceptance_specific_apps.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
